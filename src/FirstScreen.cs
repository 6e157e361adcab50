/*
 * The play button clears the active canvas with UIScreenType.None and opens the tutorial popup.
 * StartGame is static, so it can be called without an instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstScreen : MonoBehaviour
{
  public Button playButton;
  public RectTransform ScreenContainer;
  static UnityEngine.Events.UnityAction ig;

  private void Start()
  {
    playButton.onClick.AddListener(StartGame);
  }

  public static void StartGame()
  {
    
    UIScreenController.Instance.ChangeCanvas(UIScreenType.None, null);
    UIScreenController.Instance.TutorialPopup.ShowPopup();
  }


}
