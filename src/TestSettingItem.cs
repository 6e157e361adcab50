/*
 * One row of a settings popup: it holds a setting name, shows it as the label and sets the row's
 * toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestSettingItem : MonoBehaviour {
	public Text LabelText;
	public Toggle Toggle;

	private string m_SettingName;

	public string SettingName {
		get { return m_SettingName; }
	}

	public void Initialize(string settingName, ToggleGroup group, bool isToggleOn) {
		m_SettingName = settingName;
		LabelText.text = m_SettingName;
		Toggle.group = group;
		Toggle.isOn = isToggleOn;
	}
}
