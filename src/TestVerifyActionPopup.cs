/*
 * Asks a yes/no question and passes the answer to a one-shot callback: yes reports true, while
 * cancel and close report false. Each button then clears the callback and hides. Awake replaces
 * the base wiring rather than calling base.Awake, so the close button reports its result before
 * hiding.
 */
using System;
using UnityEngine.UI;

public class TestVerifyActionPopup : TestPopup {
    public Button YesButton;
    public Button CancelButton;
    public Text MessageText;

    private Action<bool> m_OnResult;

    protected override void Awake() {
        YesButton.onClick.AddListener(
            () => {
                if (m_OnResult != null) {
                    m_OnResult(true);
                }
                m_OnResult = null;
                Hide();
            }
        );
        CancelButton.onClick.AddListener(
            () => {
                if (m_OnResult != null) {
                    m_OnResult(false);
                }
                m_OnResult = null;
                Hide();
            }
        );
        CloseButton.onClick.AddListener(
            () => {
                if (m_OnResult != null) {
                    m_OnResult(false);
                }
                m_OnResult = null;
                Hide();
            }
        );
    }

    public void Show(string message, Action<bool> callback) {
        // A new Show replaces any callback still pending, and the replaced one never fires.
        m_OnResult = callback;
        MessageText.text = message;
        base.Show();
    }
}
