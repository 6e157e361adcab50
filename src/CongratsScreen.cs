/*
 * Shows newly unlocked skins one at a time, reading skin indices from the front of
 * SkinCollection.Instance.IndexList and looking each one up in the skin store. ShowScreen and the
 * close button both call ChangeStatus. Each call either moves to the next queued skin or, once the
 * queue is empty, goes to the skin screen if that was the previous screen and otherwise to the
 * menu. Sharing reuses the cached skin screenshot when its texture name matches the current skin,
 * and otherwise captures a new one first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CongratsScreen : UIScreen
{
	public Animator Animator;
	public GameObject Panel;

	public Image SkinImage;
	public TextMeshProUGUI SkinName;
	public Button CloseButton;
	public Button InstagramButton;
	public Sprite twitterSprite;

	private string m_NameOfSkin;
	SkinData m_CurrentSkinData;
	int m_CurrentIndex;
	int m_ShotenIndex;

	public void Awake()
	{
		CloseButton.onClick.AddListener(ChangeStatus);
		InstagramButton.onClick.AddListener(ShareOnInstagram);
	}

	protected override void ShowScreen()
	{
		base.ShowScreen();
		// The index is reset before ChangeStatus runs, so it stays -1 only when the queue is
		// already empty.
		m_CurrentIndex = -1;
		ChangeStatus();
		// These events use the name that ChangeStatus just stored, so they must come after that
		// call.
		AnalyticManager.SendEvent(string.Format("UI_Popup_UnlockedSkin_{0}", m_NameOfSkin));
		AnalyticManager.LogUI_PopupEvent("UnlockedSkin", m_NameOfSkin);
		Animator.Play("Show", -1, 0);
	}

	public void ChangeStatus()
	{
		if(SkinCollection.Instance.IndexList.Count > 0)
		{
			m_CurrentIndex = SkinCollection.Instance.IndexList[0];
			m_CurrentSkinData = SkinStoreManager.Instance.SkinStore.skins[m_CurrentIndex].SkinData;
			m_NameOfSkin = m_CurrentSkinData.SkinName;
			SkinImage.sprite = m_CurrentSkinData.SkinSprite;
			SkinName.text = m_NameOfSkin;

			// The front entry is removed after it has been read. A queue of [3, 7] shows skin 3,
			// then skin 7 on the first close, and the second close navigates away.
			SkinCollection.Instance.IndexList.RemoveAt(0);
		
		}
		else if(UIScreenController.Instance.PreviousScreenType == UIScreenType.Skin)
		{
			UIScreenController.Instance.OpenSkinScreen();
		}
		else
		{
			UIScreenController.Instance.OpenMenuScreen();
		}
	}

	public void ShareOnInstagram()
	{
		// Blocks repeated taps while a capture is pending. The button is turned back on only after
		// a share call has been made.
		InstagramButton.enabled = false;
		Texture2D tempTexture = CaptureScreenshot.instance.SkinshotTexture;

		// The cached texture counts as current only when its name equals the current skin's name.
		if(tempTexture == null || !tempTexture.name.Equals(m_CurrentSkinData.SkinName))
		{
			CaptureScreenshot.instance.TakeSkinShoot(m_CurrentIndex, () => {
				if(CaptureScreenshot.instance.SkinshotTexture != null)
				{
					UM_ShareUtility.InstagramShare("Hey! Check out #skyroyaleio. I've got a new skin! " + Utils.StorePageURL, CaptureScreenshot.instance.SkinshotTexture);
					InstagramButton.enabled = true;

					AnalyticManager.SendEvent(string.Format("UI_Button_UnlockedSkinPopup_Instagram_{0}", m_NameOfSkin));
					AnalyticManager.LogUI_ButtonEvent("UnlockedSkinPopup", "Instagram", new AnalyticExtra("SkinName", m_NameOfSkin));
				}
			});
		}
		else
		{
			UM_ShareUtility.InstagramShare("Hey! Check out #skyroyaleio. I've got a new skin! " + Utils.StorePageURL, tempTexture);
			InstagramButton.enabled = true;

			AnalyticManager.SendEvent(string.Format("UI_Button_UnlockedSkinPopup_Instagram_{0}", m_NameOfSkin));
			AnalyticManager.LogUI_ButtonEvent("UnlockedSkinPopup", "Instagram", new AnalyticExtra("SkinName", m_NameOfSkin));
		}
	}
}
