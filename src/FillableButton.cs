/*
 * Shows whether a pointer is over the button by swapping its sprite through the IsTouching setter.
 * Enter and exit events set the flag, and enabling or disabling resets it to false. SetFill sets
 * the separate fill bar's amount, clamped to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;


public class FillableButton : MonoBehaviour, IPointerExitHandler,IPointerEnterHandler {

    private bool isTouching = false;
    [SerializeField]
    private Image buttonImage;
    [SerializeField]
    private Sprite normalSprite;
    [SerializeField]
    private Sprite pressedSprite;

    public bool IsTouching {
        get {
            return isTouching;
        }

        private set {
            isTouching = value;
            if(value)
                buttonImage.sprite = pressedSprite;
            else
                buttonImage.sprite = normalSprite;
        }
    }

    [SerializeField]
    private Image barImage;

    public void OnPointerExit(PointerEventData eventData) {
        IsTouching = false;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        IsTouching = true;
    }

    void OnEnable() {
        IsTouching = false;
    }

    void OnDisable() {
        IsTouching = false;
    }

    public void SetFill(float val) {
        barImage.fillAmount = Mathf.Clamp01(val);
    }
}
