/*
 * Slide-based tutorial. ShowPopup resets to the first image, and Next and Prev move one step
 * within bounds. ImageIndexChanged swaps the sprite and sets which buttons show. On the last slide
 * only Play or only Close appears, chosen by the same first-showing or First-screen rule as the
 * video tutorial, but with its own PlayerPrefs key.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWebPopup : MonoBehaviour
{
  public Animator Animator;

  public Image TutorialImageHolder;
  public Sprite[] TutorialImages;
  public Button NextButton;
  public Button PrevButton;
  public Button PlayButton;
  public Button CloseButton;

  private int _imageIndex;
  public static bool TutorialShowed
  {
    get
    {
      return PlayerPrefs.GetInt("WebTutorialShowed", 0) > 0;
    }
    private set
    {
      PlayerPrefs.SetInt("WebTutorialShowed", value ? 1 : 0);
    }
  }

  private void Awake()
  {
      NextButton.onClick.AddListener(ShowNext);
      PrevButton.onClick.AddListener(ShowPrev);
      PlayButton.onClick.AddListener(StartGame);
      CloseButton.onClick.AddListener(() =>
      {
          UIScreenController.Instance.OpenMenuScreen();
          HidePopup();
      });
  }

  public static bool isStarted;
  public void ShowPopup()
  {
    gameObject.SetActive(true);
    ResetImageIndex();
    isStarted = true;
    Animator.Play("Show", -1, 0);
  }

  public void HidePopup()
  {
    gameObject.SetActive(false);
     
  }

  private void ShowNext()
  {
    IncreaseImageIndex();
  }
  private void ShowPrev()
  {
    DecreaseImageIndex();
  }
  private void StartGame()
  {
    GameManager.Instance.StartGame(false);
    HidePopup();
  }



  void IncreaseImageIndex()
  {
    // At either end the click does nothing, which keeps the index within 0..Length-1.
    if(_imageIndex < TutorialImages.Length - 1)
    {
      _imageIndex++;
      ImageIndexChanged();
    }
  }

  void DecreaseImageIndex()
  {
    if(_imageIndex > 0)
    {
      _imageIndex--;
      ImageIndexChanged();
    }
  }

  void ResetImageIndex()
  {
    _imageIndex = 0;
    // ImageIndexChanged is called even when the index is already 0, so each showing reapplies the
    // first sprite and button states.
    ImageIndexChanged();
  }

  void ImageIndexChanged()
  {

    TutorialImageHolder.sprite = TutorialImages[_imageIndex];

    // The first-slide check comes before the last-slide check.
    if(_imageIndex == 0)
    {
      PrevButton.gameObject.SetActive(false);
      PlayButton.gameObject.SetActive(false);
      NextButton.gameObject.SetActive(true);
      CloseButton.gameObject.SetActive(false);
    }
    else if(_imageIndex == TutorialImages.Length - 1)
    {
      PrevButton.gameObject.SetActive(false);
      NextButton.gameObject.SetActive(false);
          if (!TutorialShowed || UIScreenController.Instance.PreviousScreenType == UIScreenType.First)
          {
              PlayButton.gameObject.SetActive(true);
              CloseButton.gameObject.SetActive(false);
              // The tutorial is marked as seen only when the user reaches the last slide, not when
              // the popup opens.
              if (!TutorialShowed)
              {
                  TutorialShowed = true;
              }
          }
      else
      {
        PlayButton.gameObject.SetActive(false);
        CloseButton.gameObject.SetActive(true);
      }
    }
    else
    {
      PrevButton.gameObject.SetActive(true);
      NextButton.gameObject.SetActive(true);
      PlayButton.gameObject.SetActive(false);
      CloseButton.gameObject.SetActive(false);
    }
  }
}
