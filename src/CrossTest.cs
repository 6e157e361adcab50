/*
 * A debug panel that shows one request and its response as text. AddRequest clears the text and
 * writes the request, and AddResponse or AddResponseParseError then append below it. The first
 * instance becomes the static instance and any later one destroys its GameObject.
 * SetAdvertisementId lets other code fill the advertising id field.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrossTest : MonoBehaviour
{
    public static CrossTest instance;
    public InputField IPInput, BundleIdInput, OSInput, AdvertisementIdInput, SessionIdInput, KeyInput, SecretInput;
    public Button SendButton;
    public Text ResultText;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    private void Start()
    {
        SendButton.onClick.AddListener(() =>
        {
            // The send button only resets the text to a placeholder; no request is made from this
            // class.
            ResultText.text = "response field";
        });
    }

    public void AddRequest(string request)
    {
        ResultText.text = string.Empty;
        // The leading newline means the request block always starts on the second line of the
        // text.
        ResultText.text += $"\nREQUEST\n{request}\n";
    }

    public void AddResponse(string statusCode, string result)
    {
        ResultText.text += $"\nRESPONSE\ncode : {statusCode}\n{result}\n";
    }

    public void AddResponseParseError(string statusCode, string error)
    {
        ResultText.text += $"\nRESPONSE PARSE ERROR\ncode : {statusCode}\nerror : {error}\n";
    }

    public void SetAdvertisementId(string adId)
    {
        AdvertisementIdInput.text = adId;
    }
}
