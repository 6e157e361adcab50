/*
 * Lists setting names as independent toggles and, after a yes in the verify popup, reports every
 * checked name through the static OnSettingsSelected delegate. Show reuses one pooled item list
 * across calls, and DeleteAction later reads the toggles of that same list. Errors while building
 * the list go to the shared message popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestDeleteSettingPopup : TestPopup {
	public delegate void DeleteSettingAction(string[] settingNames);
	public static DeleteSettingAction OnSettingsSelected;

	public Button DeleteButton;
	public Transform Container;
	public TestSettingItem TestLoadSettingItemPrefab;

	private List<TestSettingItem> m_TestLoadSettingItems = new List<TestSettingItem>();

	protected override void Awake() {
		base.Awake();

		DeleteButton.onClick.AddListener(
			() => {
				TestPopupManager.Instance.TestVerifyActionPopup.Show(
				"Delete selected files!",
				(result) => {
					if (result) {
						DeleteAction();
						return;
					}
				}
				);
			}
		);
	}

	private void DeleteAction() {
		List<string> settingsToDelete = new List<string>();
		foreach (TestSettingItem item in m_TestLoadSettingItems) {
			if (item.Toggle.isOn) {
				settingsToDelete.Add(item.SettingName);
			}
		}
		if (OnSettingsSelected != null) {
			OnSettingsSelected(settingsToDelete.ToArray());
		}
		Hide();
	}

	public void Show(string[] settings) {
		try {
			Show();

			if (m_TestLoadSettingItems.Count < settings.Length) {
				for (int i = 0, length = settings.Length - m_TestLoadSettingItems.Count; i < length; i++) {
					m_TestLoadSettingItems.Add(Instantiate(TestLoadSettingItemPrefab, Vector3.zero, Quaternion.identity, Container));
				}
			}
			// Destroy unused items
			else if (m_TestLoadSettingItems.Count > settings.Length) {
				for (int i = 0, length = m_TestLoadSettingItems.Count - settings.Length; i < length; i++) {
					// Always removes index 0. For example, 5 items for 3 names destroys the first
					// two, and the rest shift down.
					Destroy(m_TestLoadSettingItems[0].gameObject);
					m_TestLoadSettingItems.RemoveAt(0);
				}
			}

			for (int i = 0; i < settings.Length; i++) {
				// A null group leaves the toggles independent, and every item starts unchecked.
				m_TestLoadSettingItems[i].Initialize(settings[i], null, false);
			}
		}
		catch (System.Exception e) {
			TestPopupManager.Instance.TestMessagePopup.Show(e.Message);
		}
	}
}
