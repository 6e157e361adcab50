/*
 * Settings tab for stealth ability values. SetValues shows them as text and Save parses them back
 * as floats. Validate checks the typed cooldown against the typed duration, and the manager's save
 * button needs it to pass before the save popup opens.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TestPowerUpSettingsTab : TestSettingTab
{
    [Header("Power Field")] public InputField ShipPowerFieldAbilityCoolDown,
        ShipPowerFieldGrowTime,
        ShipPowerFieldDuration,
        ShipPowerFieldMaxScale;

    [Header("Stealth")] public InputField ShipStealthAbilityCoolDown,
        ShipStealthAbilityDuration,
        ShipStealthSpeed,
        ShipStealthAlpha,
        ShipStealthAIAlpha;

    public Toggle ShipStealthGetHit;

    public override void SetValues()
    {
        ShipStealthAbilityCoolDown.text = m_Values.ShipStealthAbilityCoolDown.ToString();
        ShipStealthAbilityDuration.text = m_Values.ShipStealthAbilityDuration.ToString();
        ShipStealthSpeed.text = m_Values.ShipStealthSpeed.ToString();
        ShipStealthAlpha.text = m_Values.ShipStealthAlpha.ToString();
        ShipStealthAIAlpha.text = m_Values.ShipStealthAIAlpha.ToString();
    }

    public override void Save()
    {
        m_Values.ShipStealthAbilityCoolDown = float.Parse(ShipStealthAbilityCoolDown.text);
        m_Values.ShipStealthAbilityDuration = float.Parse(ShipStealthAbilityDuration.text);
        m_Values.ShipStealthSpeed = float.Parse(ShipStealthSpeed.text);
        m_Values.ShipStealthAlpha = float.Parse(ShipStealthAlpha.text);
        m_Values.ShipStealthAIAlpha = float.Parse(ShipStealthAIAlpha.text);
    }

    public override bool Validate(out string error)
    {
        // Reads the raw field text, not the stored values, so unsaved edits are checked. Cooldown
        // 10 with duration 5 passes, and cooldown 3 with duration 5 fails. Non-numeric text throws
        // instead of returning false.
        if (float.Parse(ShipStealthAbilityCoolDown.text) >= float.Parse(ShipStealthAbilityDuration.text))
        {
            error = null;
            return true;
        }

        error = "Stealth ability duration must be equal or shorter than cool down";
        return false;
    }
}
