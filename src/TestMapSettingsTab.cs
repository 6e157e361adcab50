/*
 * Settings tab that copies map, power field and health box values from the shared Values object
 * into input fields, and parses them back on Save. Each field maps one to one to a value, with no
 * list handling.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TestMapSettingsTab : TestSettingTab
{
    public InputField MapSize,
        PowerFieldCount,
        PowerFieldGrowTime,
        PowerFieldDuration,
        PowerFieldInitialScale,
        PowerFieldMaxScale,
        HealthBoxCount,
        HealthBoxScale,
        HealthBoxCollectAmount;

    public override void SetValues()
    {
        MapSize.text = m_Values.MapSize.ToString();
        PowerFieldCount.text = m_Values.PowerFieldCount.ToString();
        PowerFieldGrowTime.text = m_Values.PowerFieldGrowTime.ToString();
        PowerFieldDuration.text = m_Values.PowerFieldDuration.ToString();
        PowerFieldInitialScale.text = m_Values.PowerFieldInitialScale.ToString();
        PowerFieldMaxScale.text = m_Values.PowerFieldMaxScale.ToString();
        HealthBoxCount.text = m_Values.HealthBoxCount.ToString();
        HealthBoxScale.text = m_Values.HealthBoxScale.ToString();
        HealthBoxCollectAmount.text = m_Values.HealthBoxCollectAmount.ToString();
    }

    public override void Save()
    {
        // Parsing stops at the first bad field with an exception, and the fields above it stay
        // stored.
        m_Values.MapSize = float.Parse(MapSize.text);
        // The two counts parse as int, so text like "4.0" throws FormatException here, while the
        // other fields accept decimals.
        m_Values.PowerFieldCount = int.Parse(PowerFieldCount.text);
        m_Values.PowerFieldGrowTime = float.Parse(PowerFieldGrowTime.text);
        m_Values.PowerFieldDuration = float.Parse(PowerFieldDuration.text);
        m_Values.PowerFieldInitialScale = float.Parse(PowerFieldInitialScale.text);
        m_Values.PowerFieldMaxScale = float.Parse(PowerFieldMaxScale.text);
        m_Values.HealthBoxCount = int.Parse(HealthBoxCount.text);
        m_Values.HealthBoxScale = float.Parse(HealthBoxScale.text);
        m_Values.HealthBoxCollectAmount = float.Parse(HealthBoxCollectAmount.text);
    }
}
