/*
 * Serializable containers that pair a setting name with its JSON text, collected in a list that
 * yields the names in insertion order.
 */
using System.Collections.Generic;

[System.Serializable]
public class TestSetting {
    public string settingName;
    public string jsonData;

    public TestSetting(string settingName, string jsonData) {
        this.settingName = settingName;
        this.jsonData = jsonData;
    }
}

[System.Serializable]
public class TestSettingList {
    public List<TestSetting> settingList;

    public TestSettingList() {
        settingList = new List<TestSetting>();
    }

    public void AddItem(string settingName, string jsonData) {
        // Appends without checking names, so duplicates stay as separate entries.
        settingList.Add(new TestSetting(settingName, jsonData));
    }

    public string[] GetSettingNames() {
        // Copies the names in list order into a fresh array, which is empty when the list is.
        string[] settingNames = new string[settingList.Count];
        for (int i = 0; i < settingNames.Length; i++) {
            settingNames[i] = settingList[i].settingName;
        }
        return settingNames;
    }
}
