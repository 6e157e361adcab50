/*
 * One UI row for a level hardness entry: it shows the row's index and hunter count, and parses the
 * count back into a new LevelHardnessData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TestLevelHardnessSettingItem : MonoBehaviour
{
	public Text Index;
	public InputField HunterCount;

	public void SetValues( int index, LevelHardnessData data)
	{
		Index.text = index.ToString();
		HunterCount.text = data.hunterCount.ToString();
	}

	public LevelHardnessData GetValues()
	{
		return new LevelHardnessData(
			Int32.Parse(HunterCount.text));
	}
}
