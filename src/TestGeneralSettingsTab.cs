/*
 * Settings tab that groups toggles for general options under the shared tab system.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestGeneralSettingsTab : TestSettingTab
{
	public  Toggle FriendlyFire,
		AutoShoot,
		PlayerTargetLine,
		AITargetLine,
		MissileInfo;

	public override void SetValues()
	{
	}

	public override void Save()
	{
	}
}
