/*
 * Video tutorial popup. ShowPopup picks the layout: on the first-ever showing, or when coming from
 * the First screen, a smaller, higher video with a Play button that starts the game, and otherwise
 * a larger video with a Close button back to the menu. The first showing sets TutorialShowed in
 * PlayerPrefs. A coroutine moves the progress slider along with the video every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class TutorialPopup : MonoBehaviour
{
  public Animator Animator;

  public VideoPlayer TutorialVideo;
  public VideoClip TutorialVideoClip;
  public Slider TutorialDuration;
  public Button PlayButton;
  public Button CloseButton;
  public static bool TutorialShowed
  {
    get
    {
      return PlayerPrefs.GetInt("TutorialShowed", 0) > 0;
    }
    private set
    {
      PlayerPrefs.SetInt("TutorialShowed", value ? 1 : 0);
    }
  }

  private void Awake()
  {
    TutorialVideo.clip = TutorialVideoClip;
    PlayButton.onClick.AddListener(()=> {
      GameManager.Instance.StartGame(false);
      HidePopup();
      } );
    CloseButton.onClick.AddListener(() => {
      UIScreenController.Instance.OpenMenuScreen();
      HidePopup();
    } );
  }

  public static bool isStarted;
  public void ShowPopup()
  {

    gameObject.SetActive(true);
    // TutorialShowed is read here before it is set below, so the very first showing always gets
    // the Play layout.
    if(!TutorialShowed || UIScreenController.Instance.PreviousScreenType == UIScreenType.First)
    {
      TutorialVideo.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 330f);
      TutorialVideo.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(648f, 360f);
      PlayButton.gameObject.SetActive(true);
      CloseButton.gameObject.SetActive(false);
    }
    else
    {
      TutorialVideo.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 270f);
      TutorialVideo.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(810f, 450f);
      PlayButton.gameObject.SetActive(false);
      CloseButton.gameObject.SetActive(true);
    }
    if (!TutorialShowed)
    {
      TutorialShowed = true;
    }

    isStarted = true;
    // VideoRoutine loops without end and stops only when the object is deactivated, as HidePopup
    // does. Each ShowPopup starts a fresh one.
    StartCoroutine(VideoRoutine());
    Animator.Play("Show", -1, 0);
  }

  public void HidePopup()
  {
    // Rewinding to frame 0 makes the next showing start from the beginning.
    TutorialVideo.frame = 0;
    gameObject.SetActive(false);
  }

  private IEnumerator VideoRoutine()
  {
    while(true)
    {
      yield return null;
      // The float cast avoids integer division between the frame counters, so frame 150 of 300
      // gives 0.5.
      TutorialDuration.value = (float)TutorialVideo.frame / TutorialVideo.frameCount;
    }
  }
}
