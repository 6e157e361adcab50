/*
 * Drives a pooled projectile that a Ship fires. Initialize picks targeted mode, which homes on the
 * target each physics step with a randomly chosen speed and turn rate, or aimless mode, which
 * flies straight along the owner's heading at a fixed speed. FixedUpdate moves the missile, times
 * it out, and arms it after MissileActivateTime; only an armed missile explodes on touching
 * another missile. Kill disarms the missile, detaches it from its owner and returns it to
 * MissilePool.
 */
using UnityEngine;
using DG.Tweening;

public class Missile : MonoBehaviour
{
	[System.Serializable]
	public enum MissileMode
	{
		Targeted,
		Aimless
	}

	[SerializeField]
	protected SpriteRenderer m_SpriteRenderer;
	[SerializeField]
	protected Rigidbody2D m_Rigidbody2D;
	[SerializeField]
	protected CircleCollider2D m_Collider2D;
	[SerializeField]
	protected TrailRenderer m_TailRenderer;

	protected Ship m_Owner;
	protected Ship m_Target;

	protected float m_Speed;
	protected Vector2 m_MoveDirection;
	protected float m_Damage;

	protected bool m_IsAlive;

	protected float m_DieTime;
	protected float m_LerpAmount;
	protected float m_ActivateTime;
	protected bool m_IsActivated;

	MissileMode m_MissileMode;

	bool m_HasOwner;

	public SpriteRenderer SpriteRenderer { get { return m_SpriteRenderer; } }
	public Rigidbody2D Rigidbody2D { get { return m_Rigidbody2D; } }
	public CircleCollider2D Collider2D { get { return m_Collider2D; } }

	public Ship Owner
	{
		get { return m_Owner; }
		private set 
		{
			m_Owner = value;
			// HasOwner is cached here so Move and Kill can test ownership; clearing the owner also
			// stops Kill from calling back into that ship.
			m_HasOwner = (m_Owner != null);
		}
	}

	public Ship Target { get { return m_Target; } }

	public Vector2 Position { get { return m_Rigidbody2D.position; } }

	public float Speed { get { return m_Speed; } }

	public Vector2 MoveDirection
	{
		get { return m_MoveDirection; }
		protected set
		{
			// Each assignment turns only part of the way, by m_LerpAmount, from the current
			// heading toward the new one. A value of 0 keeps the old heading, and 1 snaps to the
			// new one.
			m_MoveDirection = Vector3.Slerp(m_MoveDirection, value, m_LerpAmount);
		}
	}

	public float Damage { get { return m_Damage; } }

	public bool IsAlive { get { return m_IsAlive; } }

    public bool IsActivated { get { return m_IsActivated; } }

	public MissileMode Mode { get { return m_MissileMode; } }

	public bool HasOwner { get { return m_HasOwner; } }

    public virtual void Initialize(Ship owner, Ship target, Color color, float damage)
	{
		
		Owner = owner;
		m_Target = target;
		m_Damage = damage;
		m_IsAlive = true;
		m_ActivateTime = Time.time + GameManager.Instance.Values.MissileActivateTime;
		// With an activation time of zero or less, the missile is armed from the start; otherwise
		// FixedUpdate arms it later.
		m_IsActivated =  GameManager.Instance.Values.MissileActivateTime <= 0f;

		m_TailRenderer.enabled = true;
		m_Rigidbody2D.simulated = true;
        m_Collider2D.enabled = true;
        m_Rigidbody2D.position = owner.Position;

        

        if (Target != null)
		{		
			m_MissileMode = MissileMode.Targeted;

            if (GameManager.Instance.Values.MissileLReversedLaunchDirection)
            {
                // Angle gives the bearing from the owner to the target, so subtracting 180
                // launches the missile straight away from its target, and homing then turns it
                // back around. Rotation is the heading minus 90, so a heading of 90 gives rotation
                // 0.
                float deg = Utilities.Angle(owner.Position, Target.Position) - 180;
                Rigidbody2D.rotation = deg - 90f;
                m_MoveDirection = Utilities.DegtoVector2(deg);
            }
            else
            {
				Rigidbody2D.rotation = Utilities.DegFromVector2(Owner.MoveDirection) - 90f;
				m_MoveDirection = Owner.MoveDirection;
			}

			m_DieTime = Time.time + GameManager.Instance.Values.MissileLifeTime;

			// Random.Range with int arguments excludes its upper bound, so any entry of
			// MissileMovementDatas can be chosen, and speed and turn rate always come from the
			// same entry.
			int speedIndex = Random.Range(0, GameManager.Instance.Values.MissileMovementDatas.Length);
			m_Speed = GameManager.Instance.Values.MissileMovementDatas[speedIndex].speed;
			m_LerpAmount = GameManager.Instance.Values.MissileMovementDatas[speedIndex].lerp;

			//Set missile color according to target (if target is the player then missile is red, if not, color is yellow)
			if (Target.Index == GameManager.Instance.Player.Index)
				SetColor(Color.red);
			else
				SetColor(Color.yellow);
		}
		else
		{
			m_MissileMode = MissileMode.Aimless;
			Rigidbody2D.rotation = Utilities.DegFromVector2(Owner.MoveDirection) - 90f;
			m_MoveDirection = Owner.MoveDirection;
			
			m_DieTime = Time.time + GameManager.Instance.Values.AimlessMissileLifeTime;

			m_Speed = GameManager.Instance.Values.AimlessMissileSpeed;
			m_LerpAmount = 0;
		}

		//Set missile color according to owner (this setting overrides the previous setting)
		if (Owner.Index == GameManager.Instance.Player.Index)
			SetColor(Color.green);
		
	}

	void SetColor(Color color)
	{
		m_SpriteRenderer.color = color;
        color.a = 0;
        m_TailRenderer.startColor = m_TailRenderer.endColor = color;
    }

    protected virtual void FixedUpdate()
    {
        if (m_IsAlive)
		{
			Move();

			if (m_DieTime < Time.time)
				MissileTimeOut();

			if (!m_IsActivated && m_ActivateTime < Time.time)
				m_IsActivated = true;
		}
	}

	protected void Move()
	{
		if (m_MissileMode == MissileMode.Targeted) //This missile is targeted, or we are seeking a target
		{
			// A dead or stealthed target is dropped through RemoveTarget. The mode stays Targeted
			// with no target, so later steps no longer set the velocity, and the missile keeps the
			// velocity that RemoveTarget gave it.
			if (Target != null && m_Target.IsAlive && !m_Target.StealthAbility.InUse) //target exists, is alive and not in stealth
			{
				float deg = Utilities.Angle(Rigidbody2D.position, Target.Position);
				Rigidbody2D.rotation = deg - 90;
				MoveDirection = Utilities.DegtoVector2(deg);
				Rigidbody2D.velocity = MoveDirection * m_Speed;
			}
			else if (Target != null)
			{
				RemoveTarget();
			}
        }
		else if (m_MissileMode == MissileMode.Aimless) //This missile is aimless
		{

            // Aimless missiles have a lerp of 0, so this heading never changes after launch.
            Rigidbody2D.velocity = MoveDirection * m_Speed;

		}

		// When the owner dies, the missile loses its owner. A player-owned missile also loses its
		// green colour.
		if (HasOwner && !Owner.IsAlive)
        {
            if (Owner.Index == GameManager.Instance.Player.Index)
                SetColor(Color.yellow);
			Owner = null;
		}
	}

    void MissileTimeOut()
    {
        if (m_Target != null)
        {
            // A missile that times out while still chasing a target counts as dodged, so the
            // target gets PointByDodge. Only the player spawns a floating point label.
            m_Target.AddPoint(GameManager.Instance.Values.PointByDodge);
            if (m_Target.Index == GameManager.Instance.Player.Index)
                GameManager.Instance.Player.SpawnPoint(transform.localPosition, GameManager.Instance.Values.PointByDodge);

        }

        Kill(true);
    }

    public void Kill(bool timeout = false)
	{
		m_IsAlive = false;
		m_Target = null;

        m_TailRenderer.Clear();
		m_TailRenderer.enabled = false;
		m_Collider2D.enabled = false;
		m_IsActivated = false;
		if(HasOwner)
		{
            Owner.RemoveAttackMissile(this);
		}

        // A missile that times out while visible slows to half speed, grows to 1.5 times its size
        // and fades out over 0.4 seconds. Only after the fade is its scale reset and the missile
        // returned. Otherwise it stops and is returned at once.
        if (m_SpriteRenderer.isVisible && timeout)
        {
            m_Rigidbody2D.velocity = m_Rigidbody2D.velocity / 2;

            m_SpriteRenderer.DOFade(0f, 0.4f).OnComplete(()=>
            {
                transform.localScale = Utilities.v3_one;
                m_Rigidbody2D.velocity = Utilities.v2_zero;
                m_Rigidbody2D.simulated = false;
                MissilePool.Instance.ReturnItem(this);
            });
            transform.DOScale(Utilities.v3_one * 1.5f, 0.35f);
        }
        else
        {
            m_Rigidbody2D.velocity = Utilities.v2_zero;
            m_Rigidbody2D.simulated = false;
            MissilePool.Instance.ReturnItem(this);
        }
	}

	public void RemoveTarget()
	{
        m_Target = null;

        // The missile turns yellow unless the player owns it, in which case it stays green.
        if (Owner == null || (Owner != null && Owner.Index != GameManager.Instance.Player.Index))
        {
            SetColor(Color.yellow);
        }

        // The sprite is aligned with the current heading and given its velocity once here, because
        // targeted Move no longer sets the velocity after this point.
        Rigidbody2D.rotation = Utilities.DegFromVector2(MoveDirection) - 90f;
        Rigidbody2D.velocity = MoveDirection * m_Speed;
    }

    void OnTriggerEnter2D(Collider2D other)
	{
		if(IsAlive && IsActivated)
		{
			if(other.CompareTag(GameTags.MissileTag))
			{
				// The explosion pool can be empty and return null; the missile is killed either
				// way.
				MissileExplosion explosion = MissileExplosionPool.Instance.GetItem();
				if (explosion != null)
					explosion.Initialize(transform.localPosition);
				Kill();
			}
		}
	}
}
