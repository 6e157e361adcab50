/*
 * Binds AI tuning values in the shared Values object to input fields, and to a set of level rows
 * found under a container. Initialize collects the rows once and must run first. SetValues copies
 * values into the fields and rows. Save parses the fields back and rebuilds the level array from
 * the rows.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TestAISettingsTab : TestSettingTab
{
    public InputField AICount,
        MaxCollisionAvoidanceForce,
        MinCollisionAvoidanceForce,
        AiStartStrongerChance;

    public Transform AiLevelSettingsItemContainer;
    private TestAiLevelSettingItem[] _aiDataSettings;

    public override void Initialize(int tabIndex, Values values)
    {
        base.Initialize(tabIndex, values);

        // Rows come back in hierarchy order, and that order maps each row to an AiLevelDatas
        // index.
        _aiDataSettings = AiLevelSettingsItemContainer.GetComponentsInChildren<TestAiLevelSettingItem>();
    }

    public override void SetValues()
    {
        AICount.text = m_Values.AICount.ToString();
        MaxCollisionAvoidanceForce.text = m_Values.MaxAIAvoidCollisionForce.ToString();
        MinCollisionAvoidanceForce.text = m_Values.MinAIAvoidCollisionForce.ToString();
        AiStartStrongerChance.text = m_Values.AiStartStrongerChance.ToString();

        // Fills only as many rows as both arrays have. With 5 rows and 3 levels, rows 0–2 are
        // filled and rows 3–4 keep their old text.
        if (_aiDataSettings.Length > m_Values.AiLevelDatas.Length)
        {
            for (int i = 0; i < m_Values.AiLevelDatas.Length; i++)
            {
                _aiDataSettings[i].SetValues(m_Values.AiLevelDatas[i]);
            }
        }
        else
        {
            for (int i = 0; i < _aiDataSettings.Length; i++)
            {
                _aiDataSettings[i].SetValues(m_Values.AiLevelDatas[i]);
            }
        }
    }

    public override void Save()
    {
        m_Values.AICount = int.Parse(AICount.text);
        m_Values.MaxAIAvoidCollisionForce = float.Parse(MaxCollisionAvoidanceForce.text);
        m_Values.MinAIAvoidCollisionForce = float.Parse(MinCollisionAvoidanceForce.text);
        m_Values.AiStartStrongerChance = float.Parse(AiStartStrongerChance.text);

        // The row count decides the saved length. With 4 rows and 6 stored levels, a new 4-slot
        // array replaces the old one and the last two levels are dropped.
        if (_aiDataSettings.Length != m_Values.AiLevelDatas.Length)
        {
            m_Values.AiLevelDatas = new AiLevelData[_aiDataSettings.Length];
        }

        for (int i = 0; i < _aiDataSettings.Length; i++)
        {
            m_Values.AiLevelDatas[i] = _aiDataSettings[i].GetValues();
        }
    }
}
