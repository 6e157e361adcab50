/*
 * Binds missile timing, launch direction and aimless missile values to input fields and a toggle,
 * plus a set of movement rows found under a container. Initialize gathers the rows once. SetValues
 * fills the fields and the rows, giving each row its index. Save parses the fields back and
 * rebuilds MissileMovementDatas from the rows.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TestMissileSettingsTab : TestSettingTab
{
    public InputField MissileCount,
        MissileLifeTime,
        MissileActivateTime;

    public Toggle MissileCollision,
        MissileLReversedLaunchDirection;

    public InputField CollectibleMissileScale,
        AimlessMissileLifeTime,
        AimlessMissileSpeed;

    public Transform MissileMovementDataItemContainer;
    private TestMissileMovementSettingItem[] missileMovementSettings;

    public TestShipSettingsTab TestShipSettingsTab;
    public TestAISettingsTab TestAISettingsTab;

    public override void Initialize(int tabIndex, Values values)
    {
        base.Initialize(tabIndex, values);

        // Row order is hierarchy order, so the first child row maps to movement data index 0.
        missileMovementSettings = MissileMovementDataItemContainer.GetComponentsInChildren<TestMissileMovementSettingItem>();
    }

    public override void SetValues()
    {
        MissileCount.text = m_Values.MissileCount.ToString();
        MissileLifeTime.text = m_Values.MissileLifeTime.ToString();
        MissileActivateTime.text = m_Values.MissileActivateTime.ToString();
        MissileLReversedLaunchDirection.isOn = m_Values.MissileLReversedLaunchDirection;

        AimlessMissileLifeTime.text = m_Values.AimlessMissileLifeTime.ToString();
        AimlessMissileSpeed.text = m_Values.AimlessMissileSpeed.ToString();

        // Fills only the smaller count of rows and entries. With 3 rows and 5 entries, entries 3
        // and 4 get no row and are not shown.
        if (missileMovementSettings.Length > m_Values.MissileMovementDatas.Length)
        {
            for (int i = 0; i < m_Values.MissileMovementDatas.Length; i++)
            {
                missileMovementSettings[i].SetValues(i, m_Values.MissileMovementDatas[i]);
            }
        }
        else
        {
            for (int i = 0; i < missileMovementSettings.Length; i++)
            {
                missileMovementSettings[i].SetValues(i, m_Values.MissileMovementDatas[i]);
            }
        }
    }

    public override void Save()
    {
        // A float.Parse failure throws and ends Save, so the fields above it stay stored and the
        // list is not rebuilt.
        m_Values.MissileLifeTime = float.Parse(MissileLifeTime.text);
        m_Values.MissileActivateTime = float.Parse(MissileActivateTime.text);
        m_Values.MissileLReversedLaunchDirection = MissileLReversedLaunchDirection.isOn;

        m_Values.AimlessMissileLifeTime = float.Parse(AimlessMissileLifeTime.text);
        m_Values.AimlessMissileSpeed = float.Parse(AimlessMissileSpeed.text);

        // The rows fix the saved length. With 3 rows and 5 entries, a new 3-slot array replaces
        // the old one and entries 3 and 4 are dropped.
        if (missileMovementSettings.Length != m_Values.MissileMovementDatas.Length)
        {
            m_Values.MissileMovementDatas = new MissileMovementData[missileMovementSettings.Length];
        }

        for (int i = 0; i < missileMovementSettings.Length; i++)
        {
            m_Values.MissileMovementDatas[i] = missileMovementSettings[i].GetValues();
        }
    }
}
