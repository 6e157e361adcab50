/*
 * Runs a timed ability that is active for a duration and then blocks reuse until a cool-down of
 * equal or greater length has passed, both measured from the last Use against Time.time. Update
 * must be called regularly to clear the cool-down and end the active phase, and each event fires
 * only when its flag actually changes. StealthAbility slows its owner ship and sets its alpha
 * while active, and restores both when the ability finishes.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Ability
{
	//EVENTS:
	public Action<bool> OnAbilityStatusChanged;
	public Action<bool> OnCoolDownStatusChanged;

	protected float m_CoolDownDuration;
	protected bool m_CoolDown;

	protected float m_Duration;
	protected bool m_InUse;

	protected float m_UseTime;

	public bool IsAvailable { get { return !m_CoolDown; } }
	public bool InUse { get { return m_InUse; } }

	public virtual void Initialize(float duration, float coolDown)
	{
		if (duration <= coolDown)
		{
			m_CoolDownDuration = coolDown;
			m_Duration = duration;
			// Backdating the last use by a full cool-down makes both windows already expired at
			// time 0. With cool-down 5 and duration 3, Update sees -5 + 5 <= 0 and -5 + 3 <= 0, so
			// the ability starts available and idle.
			m_UseTime = -coolDown;
		}
		else
			throw new Exception("Ability duration must be equal or shorter than cool down");
	}

	public void Update()
	{
		// The two windows are checked separately because the cool-down can outlast the duration.
		// If used at 10 with duration 3 and cool-down 5, the ability finishes at 13 but becomes
		// available again only at 15.
		if (m_UseTime + m_CoolDownDuration <= UnityEngine.Time.time)
		{
			if (m_CoolDown)
				SetCoolDownStatus(false);
		}
		if (m_UseTime + m_Duration <= UnityEngine.Time.time)
		{
			if (m_InUse)
				Finish();
		}
	}

	void SetCoolDownStatus(bool status)
	{
		if (m_CoolDown != status)
		{
			m_CoolDown = status;
			if(OnCoolDownStatusChanged != null)
				OnCoolDownStatusChanged(status);
		}
	}

	protected void SetAbilityStatus(bool status)
	{
		if (m_InUse != status)
		{
			m_InUse = status;
			if(OnAbilityStatusChanged != null)
				OnAbilityStatusChanged(status);
		}
	}

	public virtual void Use()
	{
		m_UseTime = UnityEngine.Time.time;

		SetAbilityStatus(true);
		SetCoolDownStatus(true);
	}

	public virtual void Finish()
	{
		SetAbilityStatus(false);
	}

	public virtual void Reset()
	{
		Finish();
		// Finish runs first so subclasses can undo their effect; the use time is then backdated as
		// in Initialize, which makes the ability available at once.
		m_UseTime = -m_CoolDownDuration;
		SetCoolDownStatus(false);
	}

	public float GetRemainingAbilityTime()
	{
		float remaining = m_UseTime + m_Duration - UnityEngine.Time.time;
		return remaining > 0 ? remaining : 0f;
	}

	public float GetRemainingAbilityNormalized()
	{
		if (m_Duration != 0f)
			return GetRemainingAbilityTime() / m_Duration;
		return 0f;
	}

	public float GetRemainingCoolDownTime()
	{
		float remaining = m_UseTime + m_CoolDownDuration - UnityEngine.Time.time;
		return remaining > 0 ? remaining : 0f;
	}

	public float GetRemainingCoolDownNormalized()
	{
		if (m_CoolDownDuration != 0f)
			return GetRemainingCoolDownTime()/m_CoolDownDuration;
		return 0f;
	}
}

[System.Serializable]
public class StealthAbility : Ability
{
	Ship m_Owner;
	float m_SpeedBeforeAbility;
	float m_Alpha;
	float m_StealthCoolDown;
	float m_Count = 0f;

	public StealthAbility(Ship owner)
	{
		m_Owner = owner;
	}

	public void Initialize(float duration, float coolDown, float alpha)
	{
		base.Initialize(duration, duration);
		m_StealthCoolDown = coolDown;
		m_Alpha = alpha;
		m_Count = 0f;
	}

	public override void Use()
	{
		// The first use runs with a cool-down equal to the duration. When the second use begins,
		// m_Count is 1, so the stealth cool-down is switched in; base.Initialize throws if that
		// cool-down is shorter than the duration.
		if (m_Count == 1f)
		{
			base.Initialize(m_Duration, m_StealthCoolDown);
		}

		base.Use();

		// The current speed is saved before BecomeStealth overwrites it, so FinishStealth can
		// restore it.
		m_SpeedBeforeAbility = m_Owner.Speed;

		BecomeStealth();

		m_Count++;
	}

	public override void Finish()
	{
		base.Finish();

		FinishStealth();
	}

	void BecomeStealth()
	{
		m_Owner.Speed = GameManager.Instance.Values.ShipStealthSpeed;
		Color color = m_Owner.SkinData.ShipMissileColor;
		color.a = m_Alpha;
		m_Owner.ShipAlphaChanger.SetAlpha(m_Alpha); 
	}

	void FinishStealth()
	{
		m_Owner.Speed = m_SpeedBeforeAbility;
		Color color = m_Owner.SkinData.ShipMissileColor;
		color.a = 1f;
		m_Owner.ShipAlphaChanger.SetAlpha(1f);
	}

	public override void Reset()
	{
		base.Reset();

		m_Count = 0f;
	}
}
