/*
 * Asks for a setting name to save under and reports it through the static OnSettingNameSelected
 * delegate. Show opens the existing panel for overwriting the current name and stores the known
 * names. The New panel accepts a typed name only if it isn't among those names.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TestSaveSettingPopup : TestPopup {
	public delegate void SaveSettingAction(string settingName);
	public static SaveSettingAction OnSettingNameSelected;

	public GameObject ExistingPanel;
	private string m_CurrentSettingName;
	public Text CurrentSettingNameText;
	public Button NewButton;
	public Button SaveButton;

	public GameObject NewPanel;
	public InputField SettingNameInputField;
	public Button SaveNewButton;

	public Text WarningText;

	private string[] m_SettingNames;

	protected override void Awake() {
		base.Awake();

		// Panel buttons
		NewButton.onClick.AddListener(
			() => {
				NewPanel.SetActive(true);
				ExistingPanel.SetActive(false);
			}
		);
		SaveButton.onClick.AddListener(
			() => {
				if (OnSettingNameSelected != null) {
					OnSettingNameSelected(m_CurrentSettingName);
				}
				Hide();
			}
		);

		// New panel buttons
		SaveNewButton.onClick.AddListener(
			() => {
				// Does an exact Linq Contains check against the names passed to Show, so Show must
				// run first. A duplicate keeps the popup open and shows a warning.
				if (!m_SettingNames.Contains(SettingNameInputField.text)) {
					if (OnSettingNameSelected != null) {
						OnSettingNameSelected(SettingNameInputField.text);
					}
					Hide();
					SettingNameInputField.text = string.Empty;
				}
				else {
					WarningText.text = "Setting already exist!";
				}
			}
		);
	}

	public void Show(string settingName, string[] settingNames) {
		NewPanel.SetActive(false);
		ExistingPanel.SetActive(true);
		WarningText.text = string.Empty;
		m_CurrentSettingName = settingName;
		CurrentSettingNameText.text = settingName;
		m_SettingNames = settingNames;
		Show();
	}
}
