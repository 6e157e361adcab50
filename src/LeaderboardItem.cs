/*
 * Fills one leaderboard row from a ship: skin colours and sprite, name and score. The rank is
 * zero-based and shown from 1, so index 0 reads "1".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaderboardItem : MonoBehaviour
{
	public RectTransform RectTransform;
	public Image LabelImage;
	public Image ValueImage;
	public Image ShipImage;
	public TextMeshProUGUI RankText;
	public Text NameText;
	public TextMeshProUGUI ValueText;

	public void SetData(int index, Ship ship)
	{
		LabelImage.color = ship.SkinData.UILightColor;
		ValueImage.color = ship.SkinData.UIDarkColor;
		ShipImage.sprite = ship.SkinData.SkinSprite;
		NameText.text = ship.Name;
		ValueText.text = string.Format("{0}", ship.Score);
		RankText.text = (index + 1).ToString();
	}
}
