/*
 * Shows the most recent captured screenshot and lets the player share it to Instagram with the
 * store link. Closing returns to the menu, and both close and hide clear
 * GameManager.ScreenshotTaken. Because OpenMenuScreen may redirect, closing can land on the
 * congrats screen instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShareScreenshotScreen : UIScreen
{
    public Animator Animator;
    public Button ShareButton;
    public RawImage SSImage;
    public Button CloseButton;
    Texture2D texture;

    void Start()
    {
        CloseButton.onClick.AddListener(() =>
        {
            GameManager.Instance.ScreenshotTaken = false;
            UIScreenController.Instance.OpenMenuScreen();
        });
        ShareButton.onClick.AddListener(ShareOnInstagram);
    }

    protected override void ShowScreen()
    {
        base.ShowScreen();
        AnalyticManager.SendEvent("UI_Popup_Screenshot");
        AnalyticManager.LogUI_PopupEvent("Screenshot");

        SSImage.texture = CaptureScreenshot.instance.ScreenshotTexture;
        // The width is rescaled to the texture's aspect at the current height. For example, a
        // height of 800 with a 1080x1920 texture gives a width of 450.
        Vector2 size = new Vector2(SSImage.rectTransform.sizeDelta.y * ((float)SSImage.texture.width/SSImage.texture.height), SSImage.rectTransform.sizeDelta.y);
        SSImage.rectTransform.sizeDelta = size;
        
        Animator.Play("Show",-1,0);
    }

    protected override void HideScreen()
    {
        base.HideScreen();
        GameManager.Instance.ScreenshotTaken = false;
    }

    public void ShareOnInstagram()
    {
        if (SSImage.texture != null)
        {
            AnalyticManager.SendEvent("UI_Button_ScreenshotPopup_Share");
            AnalyticManager.LogUI_ButtonEvent("ScreenshotPopup", "Share");
            // A share after finishing first additionally logs a victory share.
            if (ScoreManager.LastRank == 1)
            {
                AnalyticManager.SendEvent("UI_Button_ScreenshotPopup_VictoryShare");
                AnalyticManager.LogUI_ButtonEvent("ScreenshotPopup", "VictoryShare");
            }
            UM_ShareUtility.InstagramShare("Hey! Look at that awesome screenshot from #skyroyaleio ! " + Utils.StorePageURL, CaptureScreenshot.instance.ScreenshotTexture);
        }
        else
        {
            Debug.Log("null");
        }
    }
}
