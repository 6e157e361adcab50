/*
 * Shows or hides one Panel object. Awake wires the close button to Hide, so subclasses call
 * base.Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestPopup : MonoBehaviour {
    public GameObject Panel;

    public Button CloseButton;

    protected virtual void Awake() {
        CloseButton.onClick.AddListener(Hide);
    }

    public virtual void Hide() {
        Panel.SetActive(false);
    }

    public virtual void Show() {
        Panel.SetActive(true);
    }
}
