/*
 * Flags the SkinScreen entry in SkinStoreManager.UIScreensEnableCheck as true while shown and
 * false while hidden; the close button returns to the menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events; 

public class SkinScreen : UIScreen {

    public Button CloseButton;

    public void Awake()
    {
        // The controller instance is read during Awake, so UIScreenController.Instance must
        // already be set by then.
        CloseButton.onClick.AddListener(UIScreenController.Instance.OpenMenuScreen);
    }

    protected override void ShowScreen()
    {
        SkinStoreManager.Instance.UIScreensEnableCheck[SkinStoreManager.UIScreens.SkinScreen] = true;
    }

    protected override void HideScreen()
    {
        SkinStoreManager.Instance.UIScreensEnableCheck[SkinStoreManager.UIScreens.SkinScreen] = false;
    }

}
