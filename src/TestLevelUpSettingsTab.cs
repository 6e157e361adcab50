/*
 * Binds per-level growth amounts for the ship and camera to input fields, plus a set of level
 * hardness rows found under a container. Initialize gathers the rows once. SetValues writes values
 * into the fields and rows, passing each row its index. Save parses every field back and rebuilds
 * LevelHardnessDataList from the rows.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TestLevelUpSettingsTab : TestSettingTab
{
    public InputField ShipScaleChangeAmount,
        ShipAttackAngleChangeAmount,
        ShipAttackRangeChangeAmount,
        ShipSpeedChangeAmount,
        ShipHealthChangeAmount,
        CameraSizeChangeAmount;

    public Transform LevelHardnessSettingItemContainer;
    private TestLevelHardnessSettingItem[] testLevelHardnessSettings;

    public override void Initialize(int tabIndex, Values values)
    {
        base.Initialize(tabIndex, values);

        // Rows come back in hierarchy order, so the first child row edits list index 0.
        testLevelHardnessSettings = LevelHardnessSettingItemContainer
            .GetComponentsInChildren<TestLevelHardnessSettingItem>();
    }

    public override void Save()
    {
        // float.Parse uses the current culture and throws on empty or non-numeric text, which ends
        // Save there; fields above it stay assigned and the list below is not rebuilt.
        m_Values.ShipScaleChangeAmount = float.Parse(ShipScaleChangeAmount.text);
        m_Values.ShipAttackAngleChangeAmount = float.Parse(ShipAttackAngleChangeAmount.text);
        m_Values.ShipAttackRangeChangeAmount = float.Parse(ShipAttackRangeChangeAmount.text);
        m_Values.ShipSpeedChangeAmount = float.Parse(ShipSpeedChangeAmount.text);
        m_Values.ShipHealthChangeAmount = float.Parse(ShipHealthChangeAmount.text);
        m_Values.CameraSizeChangeAmount = float.Parse(CameraSizeChangeAmount.text);

        // The row count wins: if the list length differs, a new array sized to the rows replaces
        // it, and equal lengths are overwritten in place.
        if (testLevelHardnessSettings.Length != m_Values.LevelHardnessDataList.Length)
        {
            m_Values.LevelHardnessDataList = new LevelHardnessData[testLevelHardnessSettings.Length];
        }

        for (int i = 0; i < testLevelHardnessSettings.Length; i++)
        {
            m_Values.LevelHardnessDataList[i] = testLevelHardnessSettings[i].GetValues();
        }
    }

    public override void SetValues()
    {
        ShipScaleChangeAmount.text = m_Values.ShipScaleChangeAmount.ToString();
        ShipAttackAngleChangeAmount.text = m_Values.ShipAttackAngleChangeAmount.ToString();
        ShipAttackRangeChangeAmount.text = m_Values.ShipAttackRangeChangeAmount.ToString();
        ShipSpeedChangeAmount.text = m_Values.ShipSpeedChangeAmount.ToString();
        ShipHealthChangeAmount.text = m_Values.ShipHealthChangeAmount.ToString();
        CameraSizeChangeAmount.text = m_Values.CameraSizeChangeAmount.ToString();

        // Writes only the smaller count of rows and entries. With 10 rows and 7 entries, rows 7–9
        // are left untouched.
        if (testLevelHardnessSettings.Length > m_Values.LevelHardnessDataList.Length)
        {
            for (int i = 0; i < m_Values.LevelHardnessDataList.Length; i++)
            {
                testLevelHardnessSettings[i].SetValues(i, m_Values.LevelHardnessDataList[i]);
            }
        }
        else
        {
            for (int i = 0; i < testLevelHardnessSettings.Length; i++)
            {
                testLevelHardnessSettings[i].SetValues(i, m_Values.LevelHardnessDataList[i]);
            }
        }
    }
}
