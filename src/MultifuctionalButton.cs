/*
 * Turns pointer input on one UI element into button states, broadcast through a static event
 * shared by every instance. The states are Down on press, Pressing each frame while held, Up on
 * release, and None on enable or disable. A release less than 0.1 seconds after the press also
 * raises a static click event. The button image swaps between the pressed and normal sprites to
 * match.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MultifuctionalButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public delegate void MultifuctionalButtonPressEvent(ButtonStatus status);
    /// <summary>
    /// Because the event is static, subscribers hear every button. The Status setter raises it on
    /// every assignment, even when the value is unchanged.
    /// </summary>
    public static event MultifuctionalButtonPressEvent OnButtonStatus;
    public delegate void MultifuctionalButtonClickEvent();
    public static event MultifuctionalButtonClickEvent OnButtonClick;

    [SerializeField]
    protected Image buttonImage;
    [SerializeField]
    protected Sprite normalSprite;
    [SerializeField]
    protected Sprite pressedSprite;
    [SerializeField]
    protected Image iconImage;

    public Image IconImage => iconImage;

    protected float downTime;
    protected bool isTouching = false;

    protected ButtonStatus status;
    public ButtonStatus Status
    {
        get { return status; }
        set
        {
            status = value;
            OnButtonStatus?.Invoke(value);
        }
    }

    protected void OnEnable()
    {
        ResetButton();
    }

    protected void OnDisable()
    {
        ResetButton();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        downTime = Time.time;
        isTouching = true;
        Status = ButtonStatus.Down;
        buttonImage.sprite = pressedSprite;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isTouching = false;
        Status = ButtonStatus.Up;
        buttonImage.sprite = normalSprite;
        if (Time.time - downTime < 0.1f)
            OnButtonClick?.Invoke();
    }

    private void Update()
    {
        if (isTouching)
            Status = ButtonStatus.Pressing;
    }

    private void ResetButton()
    {
        Status = ButtonStatus.None;
        isTouching = false;
        buttonImage.sprite = normalSprite;
    }
}
