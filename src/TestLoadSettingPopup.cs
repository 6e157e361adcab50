/*
 * Lists setting names as toggles in one ToggleGroup, pre-checks the current one, and on Load
 * reports the checked name through the static OnSettingSelected delegate, then hides. Each Show
 * grows or shrinks the pooled item list to the name count, so items persist between openings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestLoadSettingPopup : TestPopup {
	public delegate void LoadSettingAction(string settingName);
	public static LoadSettingAction OnSettingSelected;

	public ToggleGroup ToggleGroup;
	public TestSettingItem TestLoadSettingItemPrefab;
	public Button LoadButton;

	private List<TestSettingItem> m_TestLoadSettingItems = new List<TestSettingItem>();

	protected override void Awake() {
		base.Awake();
		LoadButton.onClick.AddListener(Handle_LoadButton);
	}

	public void Show(string[] settings, string currentSetting) {
		try {
			Show();

			if (m_TestLoadSettingItems.Count < settings.Length) {
				for (int i = 0, length = settings.Length - m_TestLoadSettingItems.Count; i < length; i++) {
					m_TestLoadSettingItems.Add(Instantiate(TestLoadSettingItemPrefab, Vector3.zero, Quaternion.identity, ToggleGroup.transform));
				}
			}
			// Destroy unused items
			else if (m_TestLoadSettingItems.Count > settings.Length) {
				for (int i = 0, length = m_TestLoadSettingItems.Count - settings.Length; i < length; i++) {
					Destroy(m_TestLoadSettingItems[0].gameObject);
					m_TestLoadSettingItems.RemoveAt(0);
				}
			}

			for (int i = 0; i < settings.Length; i++) {
				// This is an exact string match: if currentSetting matches no name, nothing starts
				// checked.
				m_TestLoadSettingItems[i].Initialize(settings[i], ToggleGroup, settings[i].Equals(currentSetting));
			}
		}
		catch (System.Exception e) {
			TestPopupManager.Instance.TestMessagePopup.Show(e.Message);
		}
	}

	private void Handle_LoadButton() {
		// Only the first checked item is reported. With none checked, the popup still hides
		// without firing.
		for (int i = 0; i < m_TestLoadSettingItems.Count; i++) {
			if (m_TestLoadSettingItems[i].Toggle.isOn) {
				if (OnSettingSelected != null) {
					OnSettingSelected(m_TestLoadSettingItems[i].SettingName);
				}
				break;
			}
		}
		Hide();
	}
}
