/*
 * Wraps a UI button whose fill bar shows a cooldown. Each click runs OnClick when interactable, or
 * OnUnavailable otherwise, and then empties the bar; callers refill it through SetFill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoolDownButton : MonoBehaviour
{
    public Action OnClick;
    /// <summary>
    /// Runs instead of OnClick when the button is not interactable.
    /// </summary>
    public Action OnUnavailable;

    [SerializeField]
    private Button button;
    [SerializeField]
    private Image barImage;
    [SerializeField]
    private Image iconImage;

    private bool m_Interactable;
    public bool Interactable { get { return m_Interactable; } private set { m_Interactable = value; } }

    private void Awake()
    {
        m_Interactable = true;
        button.onClick.AddListener(Handle_ButtonClick);
    }

    public void SetFill(float val)
    {
        barImage.fillAmount = Mathf.Clamp01(val);

        // The state changes only at the ends: exactly 1 restores full opacity and interaction,
        // below 0.05 dims both images to half and blocks it, and values in between keep the
        // current state. So after a click the button stays unavailable until a fill of exactly 1
        // arrives.
        if (val == 1)
        {
            SetImageAlpha(barImage, 1f);
            SetImageAlpha(iconImage, 1f);
            m_Interactable = true;
        }
        else if (val < 0.05f)
        {
            SetImageAlpha(barImage, 0.5f);
            SetImageAlpha(iconImage, 0.5f);
            m_Interactable = false;
        }
    }

    void Handle_ButtonClick()
    {
        if (m_Interactable)
        {
            if (OnClick != null)
                OnClick();
        }
        else
        {
            if (OnUnavailable != null)
                OnUnavailable();
        }

        SetFill(0);
    }

    private void SetImageAlpha(Image image, float alpha)
    {
        Color tmpColor = image.color;
        tmpColor.a = alpha;
        image.color = tmpColor;
    }
}
