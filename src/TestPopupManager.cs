/*
 * Keeps the first instance as the global access point to the popups, and any later copy destroys
 * its own GameObject. Instance is null until an Awake has run.
 */
using UnityEngine;


public class TestPopupManager : MonoBehaviour {
	private static TestPopupManager instance;

	public static TestPopupManager Instance {
		get {
			return instance;
		}
	}

	public TestMessagePopup TestMessagePopup;
	public TestLoadSettingPopup TestLoadSettingPopup;
	public TestSaveSettingPopup TestSaveSettingPopup;
	public TestVerifyActionPopup TestVerifyActionPopup;
	public TestDeleteSettingPopup TestDeleteSettingPopup;

	private void Awake() {
		if (instance == null) {
			instance = this;
		}
		else {
			Destroy(gameObject);
		}
	}
}
