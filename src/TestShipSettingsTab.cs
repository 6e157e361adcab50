/*
 * Moves fourteen ship tuning numbers between the shared m_Values object and the tab's input
 * fields: SetValues writes each value into its field as text, and Save parses each field back into
 * the member of the same name. Both go through the fields in the same order and use the current
 * culture on both sides, so 0.5 shows as "0,5" under a comma-decimal culture and still parses back
 * to 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ship tab: the ship values no other tab edits, written back in the order they are shown.
/// </summary>
public class TestShipSettingsTab : TestSettingTab
{
    /// <summary>
    /// Each field is paired with the m_Values member of the same name; both SetValues and Save read
    /// .text on every one of them, so each must be assigned.
    /// </summary>
    public InputField ShipScale,
        ShipSpeed,
        ShipHealth,
        ShipInitialMissileCount,
        ShipExtraMissileCount,
        ShipReloadCoolDown,
        ShipAttackDamage,
        ShipAttackRange,
        ShipAttackAngle,
        ShipAttackCoolDown,
        ShipTurnLerpAmount,
        ShipCollectMissileAmount,
        ShipStartTargetingTime,
        ShipKeepAsTargetTime;

    public override void SetValues()
    {
        ShipScale.text = m_Values.ShipScale.ToString();
        ShipSpeed.text = m_Values.ShipSpeed.ToString();
        ShipHealth.text = m_Values.ShipHealth.ToString();
        ShipInitialMissileCount.text = m_Values.ShipInitialMissileCount.ToString();
        ShipExtraMissileCount.text = m_Values.ShipExtraMissileCount.ToString();
        ShipReloadCoolDown.text = m_Values.ShipReloadCoolDown.ToString();
        ShipAttackDamage.text = m_Values.ShipAttackDamage.ToString();
        ShipAttackRange.text = m_Values.ShipAttackRange.ToString();
        ShipAttackAngle.text = m_Values.ShipAttackAngle.ToString();
        ShipAttackCoolDown.text = m_Values.ShipAttackCoolDown.ToString();
        ShipTurnLerpAmount.text = m_Values.ShipTurnLerpAmount.ToString();
        ShipCollectMissileAmount.text = m_Values.ShipCollectMissileAmount.ToString();
        ShipStartTargetingTime.text = m_Values.ShipStartTargetingTime.ToString();
        ShipKeepAsTargetTime.text = m_Values.ShipKeepAsTargetTime.ToString();
    }

    /// <summary>
    /// Each parse writes its member at once, so a field that fails to parse throws with the members
    /// above it already updated and those below it unchanged.
    /// </summary>
    public override void Save()
    {
        // Missile counts are whole numbers, so int.Parse throws on "2.5" like the other tabs' counts.
        m_Values.ShipScale = float.Parse(ShipScale.text);
        m_Values.ShipSpeed = float.Parse(ShipSpeed.text);
        m_Values.ShipHealth = float.Parse(ShipHealth.text);
        m_Values.ShipInitialMissileCount = int.Parse(ShipInitialMissileCount.text);
        m_Values.ShipExtraMissileCount = int.Parse(ShipExtraMissileCount.text);
        m_Values.ShipReloadCoolDown = float.Parse(ShipReloadCoolDown.text);
        m_Values.ShipAttackDamage = float.Parse(ShipAttackDamage.text);
        m_Values.ShipAttackRange = float.Parse(ShipAttackRange.text);
        m_Values.ShipAttackAngle = float.Parse(ShipAttackAngle.text);
        m_Values.ShipAttackCoolDown = float.Parse(ShipAttackCoolDown.text);
        m_Values.ShipTurnLerpAmount = float.Parse(ShipTurnLerpAmount.text);
        // Parsed as a whole number like the two missile counts, so a decimal here is rejected as
        // well.
        m_Values.ShipCollectMissileAmount = int.Parse(ShipCollectMissileAmount.text);
        m_Values.ShipStartTargetingTime = float.Parse(ShipStartTargetingTime.text);
        m_Values.ShipKeepAsTargetTime = float.Parse(ShipKeepAsTargetTime.text);
    }
}
