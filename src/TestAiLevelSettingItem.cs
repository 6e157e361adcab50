/*
 * One UI row for an AI level entry: SetValues shows its chance, level and score range as text, and
 * GetValues parses the four fields into a new AiLevelData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TestAiLevelSettingItem : MonoBehaviour
{
	public InputField chance;
	public InputField level;
	public InputField sMin;
	public InputField sMax;

	public void SetValues(AiLevelData data)
	{
		chance.text = data.chancePercentage.ToString();
		level.text = data.level.ToString();
		sMin.text = data.scoreMin.ToString();
		sMax.text = data.scoreMax.ToString();
	}

	public AiLevelData GetValues()
	{
		return new AiLevelData(Single.Parse(chance.text), Int32.Parse(level.text),
			Int32.Parse(sMin.text), Int32.Parse(sMax.text));
	}
}
