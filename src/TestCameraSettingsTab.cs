/*
 * Settings tab that shows the camera size and maximum camera size from the shared values as text,
 * and on Save parses both fields back as floats.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TestCameraSettingsTab : TestSettingTab
{
	public InputField CameraSize,
		MaxCameraSize,
		MissileFollowEdgeDistance,
		PlayerHitShake,
		PlayerDieShake,
		AIHitShake,
		AIDieShake;

	public override void SetValues()
	{
		CameraSize.text = m_Values.CameraSize.ToString();
		MaxCameraSize.text = m_Values.MaxCameraSize.ToString();
	}

	public override void Save()
	{
		m_Values.CameraSize = float.Parse(CameraSize.text);
		m_Values.MaxCameraSize = float.Parse(MaxCameraSize.text);
	}
}
