/*
 * Settings tab that shows point values from the shared Values object and parses them back on Save.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TestScoreSettingTab : TestSettingTab
{
    public InputField ComboScoreFactor,
        PointByTargetedHit,
        PointByAimlessHit,
        PointByDodge,
        PointByKillPercentage;

    public override void SetValues()
    {
        PointByTargetedHit.text = m_Values.PointByTargetedHit.ToString();
        PointByAimlessHit.text = m_Values.PointByAimlessHit.ToString();
        PointByKillPercentage.text = m_Values.PointByKillPercentage.ToString();
        PointByDodge.text = m_Values.PointByDodge.ToString();
    }

    public override void Save()
    {
        // Hit and dodge points parse as int and reject decimal text, while the kill percentage
        // parses as a float.
        m_Values.PointByTargetedHit = int.Parse(PointByTargetedHit.text);
        m_Values.PointByAimlessHit = int.Parse(PointByAimlessHit.text);
        m_Values.PointByKillPercentage = float.Parse(PointByKillPercentage.text);
        m_Values.PointByDodge = int.Parse(PointByDodge.text);
    }
}
