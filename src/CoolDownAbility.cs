/*
 * Acts as a standalone cool-down timer: Use stamps Time.time, and the ability counts as available
 * once the remaining time, clamped at zero, reaches zero. Because m_UseTime starts at 0, the
 * ability stays unavailable until the game clock passes the cool-down.
 */
using UnityEngine;

public class CoolDownAbility
{
	float m_CoolDownDuration;
	float m_UseTime;

	public bool IsAvailable { get { return GetRemaining() == 0; } }

	public CoolDownAbility(float coolDown)
	{
		m_CoolDownDuration = coolDown;
		m_UseTime = 0;
	}

	public void Use()
	{
		m_UseTime = Time.time;
	}

	public float GetRemaining()
	{
		float remaining = m_UseTime + m_CoolDownDuration - Time.time;
		return remaining > 0 ? remaining : 0f;
	}

	public float GetRemainingNormalized()
	{
		if (m_CoolDownDuration != 0f)
			return GetRemaining() / m_CoolDownDuration;
		return 0;
	}
}
