/*
 * Shows the last match's results: the player's skin plus the score, kills and survival time from
 * ScoreManager. It leaves after 2.5 seconds, or earlier if the close button is pressed. Leaving
 * opens the screenshot screen when GameManager reports a screenshot was taken, and otherwise opens
 * the menu.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DeathScreen : UIScreen
{
	public Animator Animator;

	public Button CloseButton;


	[SerializeField]
	private Image m_SkinImage;
	[SerializeField]
	private TextMeshProUGUI m_ScoreText;
	[SerializeField]
	private TextMeshProUGUI m_KillText;
	[SerializeField]
	private TextMeshProUGUI m_SurviveTimeText;

	/// <summary>
	/// Created once and reused by each WaitAndClose run.
	/// </summary>
	WaitForSeconds m_WaitTime = new WaitForSeconds(2.5f);

	private void Awake()
	{
		CloseButton.onClick.AddListener(Handle_CloseButtonClick);
	}

	protected override void ShowScreen()
	{
		base.ShowScreen();
		Animator.Play("Show",-1, 0);
		m_SkinImage.sprite = GameManager.Instance.Player.SkinData.SkinSprite;
		m_ScoreText.text = ScoreManager.LastScore.ToString();
		m_KillText.text = ScoreManager.LastKill.ToString();
		m_SurviveTimeText.text = ScoreManager.LastSurviveTime.ToString();
		StartCoroutine(WaitAndClose());
	}

	void Handle_CloseButtonClick()
	{
		if(GameManager.Instance.ScreenshotTaken)
		{
			UIScreenController.Instance.OpenScreenshotScreen();
		}
		else
		{
			UIScreenController.Instance.OpenMenuScreen();
		}
	}


	/// <summary>
	/// The close button does not stop this coroutine, so once the delay has passed it runs the same
	/// navigation again unless the object has been disabled by then.
	/// </summary>
	IEnumerator WaitAndClose()
	{
		yield return m_WaitTime;
		Handle_CloseButtonClick();
	}
}
