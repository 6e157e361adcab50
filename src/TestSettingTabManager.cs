/*
 * Keeps a list of named setting entries in setting.json under the persistent data path; each entry
 * holds a Values object serialized to a JSON string. The list is seeded from the default_settings
 * resource. On Awake it loads or creates that file, binds every child tab to the shared ValuesData
 * and loads the last used entry into it. Popups raise static events that this object handles to
 * load, save or delete entries. Saving pulls each tab's UI into ValuesData, stores its JSON under
 * the chosen name and rewrites the whole file.
 */
using System;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Initializes the test setting tabs found under this object
/// Handles user input
/// Handles Save/Load/Delete/Play operations
/// </summary>
public class TestSettingTabManager : MonoBehaviour
{
    /// <summary>
    /// A second manager destroys its own GameObject in Awake.
    /// </summary>
    private static TestSettingTabManager _instance;

    /// <summary>
    /// Every tab gets this object through Initialize, so all tabs read and write the same instance.
    /// </summary>
    public Values ValuesData;

    private TestSettingTab[] m_TestSettingTabs;

    [Header("Buttons")] public Button ShareButton;
    public Button ResetButton,
        SaveButton,
        PlayButton,
        LoadButton,
        DeleteButton;

    private string m_SettingsRootPath;
    private string m_SettingsFilePath;

    private int m_SelectedTabIndex;
    private TestSettingList TestSettingList;

    public static TestSettingTabManager Instance => _instance;

    /// <summary>
    /// Stored in PlayerPrefs so the last loaded or saved name survives restarts; it reads as
    /// "default" when never set.
    /// </summary>
    private string m_CurrentSettingName
    {
        get => PlayerPrefs.GetString("m_CurrentSettingName", "default");
        set => PlayerPrefs.SetString("m_CurrentSettingName", value);
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        m_SettingsRootPath = Application.persistentDataPath;
        m_SettingsFilePath = Path.Combine(m_SettingsRootPath, "setting.json");

        // BUTTONS
        ShareButton.onClick.AddListener(Handle_ShareButton);
        ResetButton.onClick.AddListener(Handle_ResetButton);
        PlayButton.onClick.AddListener(Handle_PlayButton);
        SaveButton.onClick.AddListener(Handle_SaveButton);
        LoadButton.onClick.AddListener(Handle_LoadButton);
        DeleteButton.onClick.AddListener(Handle_DeleteButton);

        // Missing fields are filled and written back before the file is read again, so the second
        // read parses the patched content.
        if (File.Exists(m_SettingsFilePath))
        {
            CheckAllDataFields(File.ReadAllText(m_SettingsFilePath));
            TestSettingList = JsonUtility.FromJson<TestSettingList>(File.ReadAllText(m_SettingsFilePath));
        }
        else
        {
            // First run: the bundled defaults become the settings file.
            TextAsset asset = Resources.Load("default_settings") as TextAsset;
            TestSettingList = JsonUtility.FromJson<TestSettingList>(asset.text);

            SaveSetting(JsonUtility.ToJson(TestSettingList, true), m_SettingsFilePath);
        }

        // A tab's index is its position in the hierarchy, and OpenPage uses that index.
        m_TestSettingTabs = transform.GetComponentsInChildren<TestSettingTab>();

        for (int i = 0; i < m_TestSettingTabs.Length; i++)
        {
            m_TestSettingTabs[i].Initialize(i, ValuesData);
            // Tabs first show ValuesData as set in the scene; LoadSelectedData then overwrites it
            // with the chosen entry.
            m_TestSettingTabs[i].SetValues();
        }

        LoadSelectedData();
        OpenPage(0);
    }

    private void OnEnable()
    {
        // The events are static, so OnDisable removes the same handlers.
        TestSettingTab.OnTabSelected += OpenPage;
        TestLoadSettingPopup.OnSettingSelected += TestLoadSettingPopup_OnSettingSelected;
        TestSaveSettingPopup.OnSettingNameSelected += TestSaveSettingPopup_OnSettingNameSelected;
        TestDeleteSettingPopup.OnSettingsSelected += TestDeleteSettingPopup_OnSettingsSelected;
    }

    private void OnDisable()
    {
        TestSettingTab.OnTabSelected -= OpenPage;
        TestLoadSettingPopup.OnSettingSelected -= TestLoadSettingPopup_OnSettingSelected;
        TestSaveSettingPopup.OnSettingNameSelected -= TestSaveSettingPopup_OnSettingNameSelected;
        TestDeleteSettingPopup.OnSettingsSelected -= TestDeleteSettingPopup_OnSettingsSelected;
    }

    /// <summary>
    /// Copies the named entry's JSON over ValuesData field by field, then records the name and
    /// resets the tabs. The name is recorded only when the overwrite did not throw.
    /// </summary>
    private void TestLoadSettingPopup_OnSettingSelected(string settingName)
    {
        try
        {
            string jsonData = GetSettingFromName(settingName);
            JsonUtility.FromJsonOverwrite(jsonData, ValuesData);
            m_CurrentSettingName = settingName;
            ResetUI();
        }
        catch (Exception e)
        {
            Debug.LogFormat("<color=cyan>Error while loading : {0}</color>", e.StackTrace);
            TestPopupManager.Instance.TestMessagePopup.Show($"Error while loading : {e.Message}");
        }
    }

    private void TestSaveSettingPopup_OnSettingNameSelected(string settingName)
    {
        Save(settingName);
    }

    private void TestDeleteSettingPopup_OnSettingsSelected(string[] settings)
    {
        // Each name removes only its first matching entry.
        foreach (var setting in settings)
        {
            for (var i = 0; i < TestSettingList.settingList.Count; i++)
            {
                var tempTS = TestSettingList.settingList[i];
                if (tempTS.settingName.Equals(setting))
                {
                    TestSettingList.settingList.RemoveAt(i);
                    break;
                }
            }
        }

        SaveSetting(JsonUtility.ToJson(TestSettingList, true), m_SettingsFilePath);

        // If the current entry was deleted, this falls back to the first one, and an emptied list
        // is reseeded from the defaults.
        LoadSelectedData();
    }

    private void Handle_PlayButton()
    {
        SceneManager.LoadScene(1);
    }

    public void Handle_ResetButton()
    {
        // Only a confirmed popup resets the tabs; ValuesData is not reloaded here.
        TestPopupManager.Instance.TestVerifyActionPopup.Show("Data will reset to last save!", (result) =>
        {
            if (result)
                ResetUI();
        });
    }

    private void ResetUI()
    {
        foreach (var tab in m_TestSettingTabs)
        {
            tab.Reset();
        }
    }

    public void Handle_LoadButton()
    {
        TestPopupManager.Instance.TestLoadSettingPopup.Show(TestSettingList.GetSettingNames(), m_CurrentSettingName);
    }

    public void Handle_SaveButton()
    {
        foreach (var tab in m_TestSettingTabs)
        {
            // The first failing tab shows its error and keeps the save popup from opening.
            if (!tab.Validate(out string error))
            {
                TestPopupManager.Instance.TestMessagePopup.Show(error);
                return;
            }
        }

        TestPopupManager.Instance.TestSaveSettingPopup.Show(m_CurrentSettingName, TestSettingList.GetSettingNames());
    }

    public void Handle_DeleteButton()
    {
        TestPopupManager.Instance.TestDeleteSettingPopup.Show(TestSettingList.GetSettingNames());
    }

    /// <summary>
    /// Tabs write their fields into ValuesData first, so the JSON taken below reflects the UI.
    /// Every entry with this name is updated, and a new entry is added only when none matched.
    /// </summary>
    public void Save(string settingName)
    {
        foreach (var tab in m_TestSettingTabs)
        {
            tab.Save();
        }

        var isSettingFound = false;
        foreach (var tempTS in TestSettingList.settingList)
        {
            if (tempTS.settingName.Equals(settingName))
            {
                tempTS.jsonData = GetCurrentValuesAsJSON();
                isSettingFound = true;
            }
        }

        if (!isSettingFound)
        {
            TestSettingList.AddItem(settingName, GetCurrentValuesAsJSON());
        }

        // The name is remembered only after the file write succeeded.
        if (SaveSetting(JsonUtility.ToJson(TestSettingList, true), m_SettingsFilePath))
        {
            m_CurrentSettingName = settingName;
        }
    }

    public void Handle_ShareButton()
    {
        if (File.Exists(m_SettingsFilePath))
        {
            try
            {
                // Shares the text of the whole settings file, not just the current entry.
                NativeShare.Share(File.ReadAllText(m_SettingsFilePath), null, null, string.Empty, "text/plain", false,
                    "Select sharing app");
            }
            catch (Exception e)
            {
                Debug.LogFormat("<color=cyan>Error while sharing : {0}</color>", e.Message);
            }
        }
        else
        {
            Debug.Log("<color=yellow>Settings file doesn't exist!</color>");
        }
    }

    public void OpenPage(int index)
    {
        // Hides the tab shown before switching; index must be a valid tab position.
        m_TestSettingTabs[m_SelectedTabIndex].HidePanel();
        m_SelectedTabIndex = index;
        m_TestSettingTabs[m_SelectedTabIndex].ShowPanel();
    }

    private string GetCurrentValuesAsJSON()
    {
        // Compact JSON, stored as a string inside an entry, while the list file itself is written
        // pretty printed.
        return JsonUtility.ToJson(ValuesData);
    }

    private bool SaveSetting(string settings, string filePath)
    {
        try
        {
            // A StreamWriter given only a path creates or overwrites the file, so each call
            // replaces the whole settings file.
            StreamWriter writer = new StreamWriter(filePath);

            Debug.LogFormat("path : {0}\nval : {1}", filePath, settings);

            // writes the json settings to the setting file.
            writer.Write(settings);
            writer.Close();
            return true;
        }
        catch (Exception e)
        {
            // Failures are logged and shown in a popup, and callers get false so they can skip
            // follow-up steps.
            Debug.LogFormat("Error while saving : {0}", e.Message);
            TestPopupManager.Instance.TestMessagePopup.Show($"Error while saving : {e.Message}");
            return false;
        }
    }

    private string GetSettingFromName(string settingName)
    {
        foreach (var tempTS in TestSettingList.settingList)
        {
            if (tempTS.settingName.Equals(settingName))
            {
                return tempTS.jsonData;
            }
        }

        return null;
    }

    private void LoadSelectedData()
    {
        // Prefers the remembered name, then the first entry. With no entries, the defaults are
        // reloaded, written out, and their first entry loaded.
        if (TestSettingList != null && TestSettingList.settingList.Count > 0)
        {
            if (TestSettingList.GetSettingNames().Contains(m_CurrentSettingName))
            {
                TestLoadSettingPopup_OnSettingSelected(m_CurrentSettingName);
            }
            else
            {
                TestLoadSettingPopup_OnSettingSelected(TestSettingList.settingList[0].settingName);
            }
        }
        else
        {
            TextAsset asset = Resources.Load("default_settings") as TextAsset;
            TestSettingList = JsonUtility.FromJson<TestSettingList>(asset.text);

            SaveSetting(JsonUtility.ToJson(TestSettingList, true), m_SettingsFilePath);
            TestLoadSettingPopup_OnSettingSelected(TestSettingList.settingList[0].settingName);
        }
    }

    public TestSettingTab GetTabByType(Type type)
    {
        foreach (var tab in m_TestSettingTabs)
        {
            // Matches any component of the given type on the tab's GameObject, and returns the
            // first such tab in hierarchy order.
            if (tab.GetComponent(type) != null)
            {
                return tab;
            }
        }

        return null;
    }

    /// <summary>
    /// This method ensures that if a data field is missing, it's inserted automatically.
    /// </summary>
    /// <param name="savedDataJSON"></param>
    private void CheckAllDataFields(string savedDataJSON)
    {
        // The first default entry's jsonData defines the key set that each saved entry is checked
        // against.
        TextAsset asset = Resources.Load("default_settings") as TextAsset;
        JSONNode defaultData = JSON.Parse(asset.text);
        JSONNode defaultDataJSON = JSON.Parse(defaultData["settingList"][0]["jsonData"].Value);
        JSONNode loaded = JSON.Parse(savedDataJSON).AsObject;
        JSONArray settingList = loaded["settingList"].AsArray;

        // For each saved entry, every top-level default key it lacks is copied in with its default
        // value, and the entry's jsonData string is rebuilt. Example: the defaults hold keys A and
        // B and an entry holds only A, so B is added with the default's value.
        for (int i = 0, j = settingList.Count; i < j; i++)
        {
            JSONObject o = JSON.Parse(settingList[i]["jsonData"].Value).AsObject;
            foreach (JSONNode x in defaultDataJSON.Keys)
            {
                if (o[x.Value] == null)
                {
                    o[x.Value] = defaultDataJSON[x.Value];
                    loaded["settingList"][i]["jsonData"] = o.ToString();
                }
            }
        }

        // The file is rewritten with two-space indentation on every call, even when no key was
        // added.
        SaveSetting(loaded.ToString(2), m_SettingsFilePath);
    }
}
