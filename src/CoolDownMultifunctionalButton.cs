/*
 * Dims a fill bar and the icon of a sibling MultifuctionalButton to half alpha while Interactible
 * is false, and restores full alpha when it is true. SetFill sets the bar fill, clamped to 0..1.
 * Only image alpha changes; this code leaves the button's input handling alone.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MultifuctionalButton))]
public class CoolDownMultifunctionalButton : MonoBehaviour
{
	[SerializeField]
	private Image barImage;

	private MultifuctionalButton MultifuctionalButton;

	private bool m_Initialized;
	private bool m_Interactible = true;
	public bool Interactible
	{
		get => m_Interactible;
		set
		{
			m_Interactible = value;
			// Before Awake the button reference is unset, so the value is only stored. Awake
			// applies it if it differs from the button's enabled flag.
			if (m_Initialized)
				SetButtonStatus(m_Interactible);
		}
	}

	private void Awake()
	{
		MultifuctionalButton = GetComponent<MultifuctionalButton>();
		m_Initialized = true;
		if (m_Interactible != MultifuctionalButton.enabled)
			SetButtonStatus(m_Interactible);
	}

	public void SetFill(float val)
	{
		barImage.fillAmount = Mathf.Clamp01(val);
	}

	private void SetButtonStatus(bool value)
	{
		if (value)
		{
			SetImageAlpha(barImage, 1f);
			SetImageAlpha(MultifuctionalButton.IconImage, 1f);
		}
		else
		{
			SetImageAlpha(barImage, .5f);
			SetImageAlpha(MultifuctionalButton.IconImage, .5f);
		}
	}

	private void SetImageAlpha(Image image, float alpha)
	{
		var color = image.color;
		color.a = alpha;
		image.color = color;
	}
}
