/*
 * Offers a trial skin through a spinning wheel. ShowScreen stores the skin and plays the show
 * animation, and OnAnimationEnd then starts a spin, which is free when no rewarded ad is loaded. A
 * free spin lands at 0 and starts the game with the skin. An ad spin lands on 90, 180 or 270 and
 * shows a rewarded ad. The ad-result handler, subscribed only while the popup is enabled, starts
 * the game after a finished view and otherwise just hides the popup.
 */
using DG.Tweening;
using UnityEngine;

public class TrySkinPopup : MonoBehaviour
{
  public Animator Animator;

  public RectTransform WheelTransform;
  public RectTransform WheelShadowTransform;

  private SkinData m_SkinData;
  private bool m_IsFree;
  private bool m_IsSpin;

  [SerializeField]
  private CanvasGroup m_CanvasGroup;

  private WaitForSeconds m_WaitForFreeAnim = new WaitForSeconds(5);
  private WaitForEndOfFrame m_WaitForEndOfFrame = new WaitForEndOfFrame();

  private float Dist;

  /// <summary>
  /// Stored in PlayerPrefs as 1 or 0, and any stored value other than 1 reads as false.
  /// </summary>
  public bool TryButtonClicked
  {
    get
    {
      return PlayerPrefs.GetInt("TryButtonClicked", 0) == 1;
    }
    set
    {
      PlayerPrefs.SetInt("TryButtonClicked", value ? 1 : 0);
    }
  }

  private void OnEnable()
  {
    AdManager.OnRewardedAdResult += AdManager_OnTryAdWatched;
  }

  private void OnDisable()
  {
    AdManager.OnRewardedAdResult -= AdManager_OnTryAdWatched;
    m_IsSpin = false;
  }

  public void ShowScreen(SkinData skin)
  {
    gameObject.SetActive(true);
    m_SkinData = skin;
    Animator.Play("Show", -1, 0);
  }

  public void OnAnimationEnd()
  {
    Spin(!AdManager.Instance.IsRewardedAdLoaded());
  }

  void Spin(bool free = false)
  {
    m_IsFree = free;
    if (m_IsFree)
    {
      StartFree();
    }
    else
    {
      StartAd();
    }
  }

  void StartFree()
  {
    RotateWheel(0, 4, StartGameWithSkin);
  }
  void StartAd()
  {
    if (AdManager.Instance.IsRewardedAdLoaded())
    {
      // The integer Random.Range(1, 4) returns 1 to 3, so the wheel stops at 90, 180 or 270, while
      // 0 is kept for the free path.
      RotateWheel(Random.Range(1, 4) * 90, 4, () =>
        {
          DataManager.RewardedAdCount++;
          AnalyticManager.SetRewardedFirebaseAnalyticUserProperty(DataManager.RewardedAdCount);
          // Input on this canvas group is disabled for 2 seconds while the ad opens.
          UIScreenController.Instance.DisableUIInteraction(2f, m_CanvasGroup);
          AdManager.Instance.ShowRewardedAd(AdManager.RewardedAdFrom.TrySkin);
        });
    }
    else
    {
      RotateWheel(0, 4, StartGameWithSkin);
    }
  }

  void StartGameWithSkin()
  {
    gameObject.SetActive(false);
    GameManager.Instance.StartGame(false, m_SkinData);
  }

  void RotateWheel(int finishAngle, float duration, System.Action OnComplete)
  {
    var randAngle = Random.Range(0, 360);
    WheelTransform.eulerAngles = new Vector3(0, 0, randAngle);
    // The wheel starts at a random angle and turns to finishAngle - 1800, which is five extra full
    // turns in the negative direction. For example, 90 targets -1710, which ends at the same
    // orientation as 90. OutQuint slows the spin near the end.
    WheelTransform.DORotate(new Vector3(0, 0, finishAngle - 1800), duration, RotateMode.FastBeyond360)
      .SetEase(Ease.OutQuint)
      .OnUpdate(() =>
        {
          // Copies the wheel's rotation on every tween update so the shadow turns with it.
          WheelShadowTransform.eulerAngles = WheelTransform.eulerAngles;

        })
      .OnComplete(() =>
        {
          OnComplete?.Invoke();
        });
  }

  void AdManager_OnTryAdWatched(AdManager.RewardedAdFrom from, AdManager.AdStatus status, AdManager.RewardedVideoResult result)
  {
    if (from == AdManager.RewardedAdFrom.TrySkin)
    {
      if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED)
      {
        AnalyticManager.SendEvent("AD_Try");
        AnalyticManager.LogUI_PopupEvent("AD_Try", string.Empty);
        StartGameWithSkin();
      }
      else
      {
        gameObject.SetActive(false);
      }
    }
  }
}
