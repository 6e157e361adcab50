/*
 * Sets the message text, then opens the panel to display it.
 */
using UnityEngine.UI;

public class TestMessagePopup : TestPopup {
    public Text MessageText;

    public void Show(string message) {
        MessageText.text = message;
        Show();
    }
}
