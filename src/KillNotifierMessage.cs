/*
 * Shows a kill message and its points, with a plus sign before the points.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class KillNotifierMessage : MonoBehaviour
{
	public Text MessageText;
	public TextMeshProUGUI PointText;

	public void SetData(string message, int point)
	{
		MessageText.text = message;
		PointText.SetText("+{0}", point);
	}
}
