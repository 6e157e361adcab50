/*
 * In-match HUD. Other code pushes score, kills, survival time and cooldown fills into it through
 * setters, and the danger-zone overlay is toggled only when its state changes. ShowScreen resets
 * controls, feedback objects and text scale for a new match. Start wires the ability button to the
 * player's stealth ability, and a press while it is unavailable shows feedback for one second. The
 * screenshot coroutine hides the HUD canvas groups while CaptureScreenshot captures, then restores
 * them and plays a preview. m_ScreenshotInProgress blocks overlapping captures.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class GameScreen : UIScreen
{
	[Header("Controls")]
	public GameObject AttackButtonObject;
    public GameObject DynamicAnalogObject;
    public GameObject AnalogObject;
	public GameObject WebShealthPanel;

    [Header("Screenshot")]
	public TakeScreenshotButton TakeScreenshotButton;
	public Animator ScreenshotAnim;
	public RectTransform ScreenshotHolderRect;
	public RawImage ScreenshotImage;
	bool m_ScreenshotInProgress;

	[Header("Canvas Groups")]
	public CanvasGroup ControlsCanvasGroup;
	public CanvasGroup StatsCanvasGroup;
	public CanvasGroup LeaderboardCanvasGroup;
	public CanvasGroup NotifiersCanvasGroup;
	public CanvasGroup KilledNotifierCanvasGroup;
	public Text KilledNotifierText;
	public GameObject AbilityFeedback;
	public GameObject AbilityWebFeedback;

	RectTransform m_RootCanvasRect;
    [SerializeField]
    TextMeshProUGUI m_ScoreText;
    [SerializeField]
    TextMeshProUGUI m_KillCountText;
    [SerializeField]
    Text m_MissileCountText;
    public TextMeshProUGUI CurrentSurviveTime;
    public CoolDownButton AbilityButton;
	public CoolDownMultifunctionalButton AttackButton;
	
	bool m_DeadZoneStatus;
	public GameObject DeadZone;
    [SerializeField]
    Image webBarImage;

    private void Awake()
	{
		// Sizes come from the root canvas RectTransform, so they are in canvas units rather than
		// raw pixels.
		m_RootCanvasRect = GetComponent<Canvas>().rootCanvas.GetComponent<RectTransform>();
		int screenHeight = (int) m_RootCanvasRect.sizeDelta.y;
		// Integer division rounds the height down to a multiple of 5. For example, 1923 gives
		// (1923 / 5) * 5 = 384 * 5 = 1920.
		int holderWidth = (screenHeight / 5) * 5;
		ScreenshotHolderRect.sizeDelta = new Vector2(holderWidth, screenHeight);
		this.TakeScreenshotButton.OnButtonClicked += Handle_TakeScreenshotButtonClick;
        WebGlConfigrations();
	}

	void Start()
	{
		// GameManager.Instance.Player must already be set when Start runs.
		AbilityButton.OnClick += GameManager.Instance.Player.UseStealthAbility;
		AbilityButton.OnUnavailable += AbilityButton_OnUnavailable;
	}
	public void SetDangerZoneStatus(bool isActive)
	{
		// SetActive is called only on a real change, and the cached flag keeps track of what is
		// shown.
		if(isActive != m_DeadZoneStatus)
		{
			DeadZone.SetActive(isActive);
			m_DeadZoneStatus = isActive;
		}
	}


	protected override void ShowScreen()
	{
		m_ScreenshotInProgress = false;
		AbilityFeedback.SetActive(false);
		AbilityWebFeedback.SetActive(false);
		DynamicAnalogObject.SetActive(false);
		AttackButtonObject.SetActive(true);
		AnalogObject.SetActive(true);
		KilledNotifierCanvasGroup.alpha = 0f;
		m_ScoreText.transform.localScale = Utilities.v3_one;
		m_KillCountText.transform.localScale = Utilities.v3_one;
	}

    public void SetScoreText(int score)
    {
        m_ScoreText.text = score.ToString();

				// The pulse runs only for a positive score when no tween is already playing on the
				// transform, so rapid updates do not stack. Two yoyo loops scale up to 1.25 over
				// 0.25 s and back to 1.
				if(score > 0 && !DOTween.IsTweening(m_ScoreText.transform, true))
				{
				  m_ScoreText.transform.DOScale(Utilities.v3_one * 1.25f, 0.25f).SetLoops(2, LoopType.Yoyo);
				}
    }

    public void SetKillCountText(int killCount)
	{
		m_KillCountText.text = killCount.ToString();

        if (killCount > 0 && !DOTween.IsTweening(m_KillCountText.transform, true))
        {
            m_KillCountText.transform.DOScale(Utilities.v3_one * 1.25f, 0.25f).SetLoops(2, LoopType.Yoyo);
        }
    }

    public void SetCurrentSurviveTime(float time)
    {
        // The "0" format rounds to whole seconds, so 12.6 shows as "13".
        CurrentSurviveTime.text = time.ToString("0");
    }

    public void SetAbilityButtonValue(float value)
	{
		AbilityButton.SetFill(value);
	}

	public void SetAttackButtonValue(float value)
	{
		AttackButton.SetFill(value);
	}

	void AbilityButton_OnUnavailable()
	{
		// While the feedback is visible, further presses schedule no extra hide calls.
		if(!AbilityFeedback.activeSelf && !AbilityWebFeedback.activeSelf)
		{
			AbilityFeedback.SetActive(true);
			AbilityWebFeedback.SetActive(true);
			// Invoke finds the method by its string name, so renaming HideAbilityFeedback would
			// silently stop the hide.
			Invoke("HideAbilityFeedback", 1f);
		}
	}

	void HideAbilityFeedback()
	{

		AbilityFeedback.SetActive(false);
		AbilityWebFeedback.SetActive(false);
	}

	void Handle_TakeScreenshotButtonClick()
	{
		if(!m_ScreenshotInProgress)
		{
			StartCoroutine(TakeScreenshot());
		}
	}

	public void ShowKilledText(string name)
	{
		KilledNotifierText.text = string.Format("\"{0}\"", name);
		// Fades the notifier in over one second. ShowScreen resets its alpha to 0 for the next
		// match.
		DOTween.To(()=> KilledNotifierCanvasGroup.alpha, x=> KilledNotifierCanvasGroup.alpha = x, 1f, 1f);
	}

	WaitForSeconds wf1s = new WaitForSeconds(1f);
	public IEnumerator TakeScreenshot()
	{
		m_ScreenshotInProgress = true;
		ControlsCanvasGroup.alpha = 0f;
		StatsCanvasGroup.alpha = 0f;
		LeaderboardCanvasGroup.alpha = 0f;
		NotifiersCanvasGroup.alpha = 0f;
		this.TakeScreenshotButton.gameObject.SetActive(false);

		// Waits until the capture coroutine finishes, so the HUD stays hidden for the whole
		// capture.
		yield return StartCoroutine(CaptureScreenshot.instance.TakeScreenshotCoroutine());

		ControlsCanvasGroup.alpha = 1f;
		StatsCanvasGroup.alpha = 1f;
		LeaderboardCanvasGroup.alpha = 1f;
		NotifiersCanvasGroup.alpha = 1f;
		ScreenshotAnim.Play("TakeScreenshot", 0, 0);
		ScreenshotImage.texture = CaptureScreenshot.instance.ScreenshotTexture;

	    // The button stays hidden for one more second while the preview animation plays.
	    yield return wf1s;
	    
	    this.TakeScreenshotButton.gameObject.SetActive(true);
	    m_ScreenshotInProgress = false;
	}


    void WebglAbilityFill(float val)
    {
        // Clamps the fill to the 0..1 range that Image.fillAmount uses.
        webBarImage.fillAmount = Mathf.Clamp01(val);
    }


    private void WebGlConfigrations()
    {
    }
}
