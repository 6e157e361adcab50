/*
 * Runs one ship: it moves along a heading that turns smoothly, fires missiles taken from a pool,
 * reloads them on a timer and grows in size and stats with each level. Initialize must run before
 * the ship acts, because isAlive starts false; it resets every stat from
 * GameManager.Instance.Values, restarts the reload coroutine and the detector, and replays
 * level-ups. Update and FixedUpdate act only while the ship is alive. Every health change goes
 * through SetHealth, which calls Die at zero. OnMissileHit gives points to the missile's owner,
 * plus a kill and a level when the hit destroys this ship.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;

public class Ship : MonoBehaviour
{
    /// <summary>
    /// Set from the sibling index in Awake; it serves as this ship's identity when comparing
    /// missile owners and when clearing missile targets.
    /// </summary>
    protected int m_Index;
    [SerializeField]
    protected SpriteRenderer m_SpriteRenderer;
    [SerializeField]
    protected Rigidbody2D m_Rigidbody2D;
    [SerializeField]
    protected CircleCollider2D m_Collider2D;
    [SerializeField]
    protected TrailRenderer m_TailRenderer;
    [SerializeField]
    protected Animator m_Animator;
    [SerializeField]
    protected GameObject m_ExplosionParticle;
    [SerializeField]
    protected SpriteRenderer m_TargetSprite;
    [SerializeField]
    protected ShipDetector m_ShipDetector;
    [SerializeField]
    protected SpriteRenderer m_HealthBar;

    /// <summary>
    /// Stays false until Initialize runs; Update, FixedUpdate, Attack, Die and OnMissileHit all
    /// check it.
    /// </summary>
    private bool isAlive = false;
    protected float m_Speed;

    protected float m_Health;
    protected float m_MaxHealth;
    protected float m_CriticHealth;

    protected float m_AttackRange;
    protected float m_AttackAngle;
    protected float m_AttackSpeed;
    protected float m_AttackDamage;
    protected float m_AttackCoolDown;

    protected Vector2 m_MoveDirection;
    protected int m_ExtraMissileCount;
    protected int m_MaxMissileCount;
    protected int m_MissileCount;
    protected int m_Score;
    protected int m_Level;

    [SerializeField]
    protected TextMeshPro m_KillCountText;
    protected int m_KillCount;
    /// <summary>
    /// Together with AttackCoolDown, this decides when the next shot may fire; Initialize resets it
    /// to 0.
    /// </summary>
    protected float m_LastAttackTime;
    protected SkinData m_SkinData;

    [SerializeField]
    protected TextMesh m_NameText;

    protected string m_Name;

    [SerializeField]
    protected TextMeshPro m_RankText;

    protected bool m_InsideofSafeZone;

    /// <summary>
    /// -1 means no rank has been assigned yet, so the first rank of 0 counts as a change and shows
    /// the crown.
    /// </summary>
    protected int m_Rank = -1;

    public int Index => m_Index;
    public SpriteRenderer SpriteRenderer => m_SpriteRenderer;
    public Rigidbody2D Rigidbody2D => m_Rigidbody2D;
    public CircleCollider2D Collider2D => m_Collider2D;
    public TrailRenderer TailRenderer => m_TailRenderer;
    public SpriteRenderer TargetSprite => m_TargetSprite;
    public ShipDetector ShipDetector => m_ShipDetector;
    public Vector2 Position
    {
        get
        {
            return m_Rigidbody2D.position;
        }
        set
        {
            m_Rigidbody2D.position = value;
        }
    }
    public bool IsAlive => isAlive;
    /// <summary>
    /// The text shows value + 1, so rank 0 reads "1". The crown plays Show only on entering rank 0
    /// and Hide only on leaving it, so setting the same rank again does not restart either
    /// animation.
    /// </summary>
    public int Rank
    {
        get
        {
            return m_Rank;
        }
        set
        {
            if (m_Rank != value)
            {
                m_RankText.text = string.Format("{0}", value + 1);
            }

            if (value == 0 && m_Rank != 0)
            {
                m_CrownAnimator.Play("Show", -1, 0f);
            }
            else if (value != 0 && m_Rank == 0)
            {
                m_CrownAnimator.Play("Hide", -1, 0f);
            }

            m_Rank = value;
        }
    }

    public float Speed
    {
        get
        {
            return m_Speed;
        }
        set
        {
            m_Speed = value;
        }
    }
    public float Health => m_Health;
    public float MaxHealth => m_MaxHealth;
    public float CriticHealth
    {
        get
        {
            return m_CriticHealth;
        }
        protected set
        {
            m_CriticHealth = value;
        }
    }
    public float AttackRange => m_AttackRange;
    public float AttackAngle => m_AttackAngle;
    public float AttackSpeed => m_AttackSpeed;
    public float AttackDamage => m_AttackDamage;
    public float AttackCoolDown => m_AttackCoolDown;
    /// <summary>
    /// The setter does not assign directly: each set turns the current heading part of the way
    /// toward value by ShipTurnLerpAmount. For example, with 0.5, a heading of (1,0) set to (0,1)
    /// becomes about (0.71,0.71).
    /// </summary>
    public Vector2 MoveDirection
    {
        get
        {
            return m_MoveDirection;
        }
        protected set
        {
            m_MoveDirection = Vector3.Slerp(m_MoveDirection, value, GameManager.Instance.Values.ShipTurnLerpAmount);
        }
    }
    public virtual int ExtraMissileCount => m_ExtraMissileCount;
    public virtual int MaxMissileCount => m_MaxMissileCount;
    public virtual int MissileCount => m_MissileCount;
    public virtual int Score => m_Score;
    public virtual int Level
    {
        get
        {
            return m_Level;
        }
        protected set
        {
            m_Level = value;
        }
    }
    public virtual int KillCount
    {
        get
        {
            return m_KillCount;
        }
        set
        {
            m_KillCount = value;
            m_KillCountText.text = string.Format("x{0}", value);
        }
    }
    public SkinData SkinData => m_SkinData;
    public string Name
    {
        get
        {
            return m_Name;
        }
        protected set
        {
            m_Name = value;
            m_NameText.text = value;
        }
    }

    public StealthAbility StealthAbility => m_StealthAbility;

    /// <summary>
    /// Holds the ship targeting this one; Die clears that ship's detector target.
    /// </summary>
    [HideInInspector]
    public Ship TargetBy;

    public Transform Visuals;
    public Transform UIVisuals;

    /// <summary>
    /// Holds the missiles this ship has fired, added in Attack; Die kills each one still in the
    /// list.
    /// </summary>
    protected List<Missile> m_MissilesOnAttack;
    private Coroutine m_ReloaderRoutine;

    protected StealthAbility m_StealthAbility;

    protected bool m_IsComboActive;

    public ShipAlphaChanger ShipAlphaChanger;

    /// <summary>
    /// Reloader sets this to the time at which the pending reload finishes.
    /// </summary>
    protected float m_NextMissileReloadTime;
    protected float m_MissileReloadCoolDown;

    [SerializeField]
    private Animator m_CrownAnimator;

    /// <summary>
    /// Runs once per object, unlike Initialize, which may run again on reuse. The trail copies the
    /// sprite's sorting layer and order so that both draw at the same depth.
    /// </summary>
    protected virtual void Awake()
    {
        m_Index = transform.GetSiblingIndex();

        m_MissilesOnAttack = new List<Missile>();

        m_TailRenderer.sortingOrder = m_SpriteRenderer.sortingOrder;
        m_TailRenderer.sortingLayerID = m_SpriteRenderer.sortingLayerID;

        m_StealthAbility = new StealthAbility(this);

        m_NameText.GetComponent<Renderer>().sortingOrder = 6;
    }

    public virtual void Initialize(Vector2 position, string name, SkinData skin, int level, int score, int killCount, bool isRevived = false)
    {
        // Stops any earlier Reloader, so that a reused ship never runs two at once.
        StopAllCoroutines();

        isAlive = true;

        Name = name;
        m_SkinData = skin;
        UIVisuals.gameObject.SetActive(true);

        m_SpriteRenderer.sprite = m_SkinData.SkinSprite;

        transform.localScale = Utilities.v3_one * GameManager.Instance.Values.ShipScale;
        m_AttackAngle = GameManager.Instance.Values.ShipAttackAngle;
        m_AttackRange = GameManager.Instance.Values.ShipAttackRange;
        m_Speed = GameManager.Instance.Values.ShipSpeed;
        m_MaxHealth = GameManager.Instance.Values.ShipHealth;
        SetHealth(m_MaxHealth);
        // A revived ship keeps its extra missile count, and AddExtraMissile below adds it again.
        if (!isRevived)
        {
            m_ExtraMissileCount = 0;
        }

        var color = m_SkinData.ShipTailColor;
        color.a = 0;
        m_TailRenderer.endColor = m_TailRenderer.startColor = color;

        SetHealth(GameManager.Instance.Values.ShipHealth);
        SetScore(score);
        m_AttackDamage = GameManager.Instance.Values.ShipAttackDamage;
        m_AttackCoolDown = GameManager.Instance.Values.ShipAttackCoolDown;
        // A random unit vector gives a random starting heading.
        m_MoveDirection = Random.insideUnitCircle.normalized;
        m_CriticHealth = GameManager.Instance.Values.ShipAttackDamage;
        KillCount = killCount;

        m_LastAttackTime = 0;
        m_MissilesOnAttack.Clear();

        m_Animator.Play("Born", -1, 0.0f);
        m_ExplosionParticle.SetActive(false);
        m_TailRenderer.time = 0.2f;
        m_TailRenderer.enabled = true;
        m_TailRenderer.Clear();

        m_MissileReloadCoolDown = GameManager.Instance.Values.ShipReloadCoolDown;
        m_NextMissileReloadTime = 0;
        m_ReloaderRoutine = StartCoroutine(Reloader(m_MissileReloadCoolDown));
        ShipDetector.StartSeeking();

        m_InsideofSafeZone = true;

        m_Rank = -1;
        // Playing Hide at normalized time 1 jumps straight to its end, so the crown starts hidden
        // with no visible animation.
        m_CrownAnimator.Play("Hide", -1, 1.0f);

        // Order matters here: the base maximum is set first, then each replayed level adds
        // ShipCollectMissileAmount (capped by ShipMaxMissileCount), and the magazine is filled
        // only after that.
        SetMaxMissileCount(GameManager.Instance.Values.ShipInitialMissileCount);
        Level = 0;
        // A level of 3 calls AddLevel three times, stacking the scale and stat increments, but
        // only up to ShipLevelCap.
        for (int i = 0; i < level; i++)
        {
            AddLevel();
        }
        SetMissileCount(MaxMissileCount);
        AddExtraMissile();

        Rigidbody2D.simulated = true;
        // Pushes the transform changes above, such as the scale, into the physics scene before the
        // rigidbody position is written.
        Physics2D.SyncTransforms();

        Position = position;
    }

    protected virtual void Update()
    {
        if (isAlive)
        {
            StealthAbility.Update();
            m_InsideofSafeZone = GameManager.Instance.IsInsideOfSafeZone(Position);
            // A ship that is in neither the safe zone nor the danger zone dies at once.
            if (!m_InsideofSafeZone && !GameManager.Instance.IsInsideOfDangerZone(Position))
            {
                Die();
            }
        }
    }

    protected virtual void FixedUpdate()
    {
        if (isAlive)
        {
            Move();
        }
    }
    protected void Move()
    {
        m_Rigidbody2D.velocity = m_MoveDirection * m_Speed;
        // Turns the visuals to face the heading, with a 90-degree offset.
        Visuals.eulerAngles = new Vector3(0, 0, Utilities.DegFromVector2(MoveDirection) - 90);
    }

    /// <summary>
    /// Fires only when the ship is alive, has a missile and the cooldown has passed. If the pool
    /// returns null, no missile is used and the cooldown does not restart. Firing ends any active
    /// stealth.
    /// </summary>
    public virtual void Attack()
    {
        if (IsAlive
            && MissileCount > 0
            && m_LastAttackTime + AttackCoolDown <= Time.time)
        {
            var missile = MissilePool.Instance.GetItem();

            if (missile != null)
            {
                // take 1 missile from the count

                if (MissileCount - 1 >= 0)
                    SetMissileCount(MissileCount - 1);

                // remember the shoot time
                m_LastAttackTime = Time.time;

                missile.Initialize(this, ShipDetector.TargetShip, SkinData.ShipMissileColor, m_AttackDamage);
                AddAttackMissile(missile);

                if (StealthAbility.InUse)
                {
                    StealthAbility.Finish();
                }
            }
        }
    }

    /// <summary>
    /// Stealth also tells the pool to drop every missile target that matches this ship's Index.
    /// </summary>
    public virtual void UseStealthAbility()
    {
        if (StealthAbility.IsAvailable)
        {
            StealthAbility.Use();
            MissilePool.Instance.ResetMissileTargetWithId(Index);
        }
    }

    /// <summary>
    /// The isAlive guard makes repeat calls do nothing; this matters because SetHealth calls Die
    /// every time health is set to zero or below.
    /// </summary>
    public virtual void Die()
    {
        if (isAlive)
        {
            if (TargetBy != null)
            {
                TargetBy.ShipDetector.ResetShipTarget();
            }
            isAlive = false;
            m_Rigidbody2D.simulated = false;
            m_Rigidbody2D.velocity = Utilities.v2_zero;
            m_TailRenderer.Clear();
            m_TailRenderer.time = 0;
            for (int i = 0; i < m_MissilesOnAttack.Count; i++)
            {
                m_MissilesOnAttack[i].Kill(false);
            }
            if (m_ReloaderRoutine != null)
            {
                StopCoroutine(m_ReloaderRoutine);
                m_ReloaderRoutine = null;
            }
            ShipDetector.StopSeeking();
            StealthAbility.Reset();

            UIVisuals.gameObject.SetActive(false);
            m_Animator.Play("Die", -1, 0);
            m_ExplosionParticle.SetActive(true);

            m_InsideofSafeZone = false;
        }
    }

    public virtual void GetHit(float amount)
    {
        SetHealth(Health - amount);
    }

    /// <summary>
    /// Each kill also gives one level.
    /// </summary>
    public virtual void AddKill()
    {
        KillCount++;
        AddLevel();
    }
    /// <summary>
    /// Health grows by the same amount as the maximum, so the missing health stays the same: at
    /// 80/100 with a change of 20, the result is 100/120.
    /// </summary>
    public virtual void AddLevel()
    {
        if (Level < GameManager.Instance.Values.ShipLevelCap)
        {
            transform.localScale += Utilities.v3_one * GameManager.Instance.Values.ShipScaleChangeAmount;
            m_AttackAngle += GameManager.Instance.Values.ShipAttackAngleChangeAmount;
            m_AttackRange += GameManager.Instance.Values.ShipAttackRangeChangeAmount;
            m_Speed += GameManager.Instance.Values.ShipSpeedChangeAmount;
            m_MaxHealth += GameManager.Instance.Values.ShipHealthChangeAmount;
            SetHealth(Health + GameManager.Instance.Values.ShipHealthChangeAmount);
            Level++;
            SetMaxMissileCount(MaxMissileCount + GameManager.Instance.Values.ShipCollectMissileAmount);
        }
    }

    /// <summary>
    /// A nonzero count replaces the stored extra count. Each call then adds ExtraMissileCount to
    /// the current maximum (capped) and refills the magazine.
    /// </summary>
    public void AddExtraMissile(int count = 0)
    {
        if (count != 0)
        {
            m_ExtraMissileCount = count;
        }

        SetMaxMissileCount(MaxMissileCount + ExtraMissileCount);
        SetMissileCount(MaxMissileCount);
    }

    /// <summary>
    /// Values above MaxMissileCount are clamped to it; there is no lower bound here.
    /// </summary>
    protected virtual void SetMissileCount(int value)
    {
        if (value <= MaxMissileCount)
        {
            m_MissileCount = value;
        }
        else
        {
            m_MissileCount = MaxMissileCount;
        }
    }

    /// <summary>
    /// Clamps above the maximum, and at zero or below sets 0 and calls Die. The bar is 1.9 wide at
    /// full health. With a maximum of 100 and attack damage 25, health 60 is yellow, 30 is orange,
    /// and 20 is red because it is at or below one hit's damage. The bar keeps its current alpha.
    /// </summary>
    protected virtual void SetHealth(float value)
    {
        if (value > m_MaxHealth)
        {
            m_Health = m_MaxHealth;
        }
        else if (value <= 0)
        {
            // kill the ship
            m_Health = 0;
            Die();
        }
        else
        {
            m_Health = value;
        }

        m_HealthBar.transform.localScale = new Vector3(Mathf.Clamp(m_Health / m_MaxHealth * 1.9f, 0, 1.9f), 0.2f, 1);

        float p = m_Health / m_MaxHealth;
        var color = Color.white;
        if (m_Health <= GameManager.Instance.Values.ShipAttackDamage)
        {
            color = Color.red;
        }
        else if (p > 0.75f)
        {
            color = Color.green;
        }
        else if (p <= 0.75f && p > 0.5f)
        {
            color = Color.yellow;
        }
        else if (p <= 0.5f && p > 0.25f)
        {
            color = new Color(1.0f, 0.5f, 0.0f, 1.0f);
        }
        else if (p <= 0.25f && p >= 0)
        {
            color = Color.red;
        }

        color.a = m_HealthBar.color.a;

        m_HealthBar.color = color;
    }
    protected virtual void SetScore(int value)
    {
        m_Score = value;
    }
    public virtual void AddPoint(int value)
    {
        SetScore(Score + value);
    }

    /// <summary>
    /// While below the maximum, it waits coolDown seconds and then adds one missile; when full, it
    /// checks once per frame. The count is checked again after the wait because a pickup or a
    /// refill may have filled the magazine in the meantime.
    /// </summary>
    protected System.Collections.IEnumerator Reloader(float coolDown)
    {
        var wfs = new WaitForSeconds(coolDown);
        while (true)
        {
            if (MissileCount < MaxMissileCount)
            {
                // set the next reload time
                m_NextMissileReloadTime = Time.time + coolDown;
                yield return wfs;

                // reload 1 more missile
                if (MissileCount + 1 <= MaxMissileCount)
                {
                    SetMissileCount(MissileCount + 1);
                }
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Capped at ShipMaxMissileCount. The trail lasts 0.2 s plus 0.05 s per missile, so 4 missiles
    /// give 0.4 s.
    /// </summary>
    protected virtual void SetMaxMissileCount(int value)
    {
        if (value > GameManager.Instance.Values.ShipMaxMissileCount)
        {
            value = GameManager.Instance.Values.ShipMaxMissileCount;
        }
        m_MaxMissileCount = value;

        m_TailRenderer.time = 0.2f + value * 0.05f;
    }


    public void AddAttackMissile(Missile missile)
    {
        // The Contains check keeps each missile in the list only once.
        if (!m_MissilesOnAttack.Contains(missile))
            m_MissilesOnAttack.Add(missile);
    }
    public void RemoveAttackMissile(Missile missile)
    {
        m_MissilesOnAttack.Remove(missile);
    }

    /// <summary>
    /// A missile hit is ignored if the missile is not activated, if its owner has this ship's
    /// Index, or if stealth is in use. The hit point is the offset to the missile scaled by
    /// r/(r+R): with radii 1 and 0.5 and the missile at offset (3,0), it becomes (2,0).
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(GameTags.MissileTag))
        {
            var missile = other.GetComponent<Missile>();
            if (missile.IsActivated)
            {
                if (!missile.HasOwner || missile.Owner.Index != Index)
                {
                    if (!StealthAbility.InUse)
                    {
                        this.OnMissileHit(missile, (missile.Position - Position) * (Collider2D.radius / (Collider2D.radius + missile.Collider2D.radius)));
                    }
                }
            }
        }
        else if (other.CompareTag(GameTags.CollectibleMissilleTag))
        {
            // The pickup goes back to its pool even when the magazine is full and nothing is
            // added.
            if (MissileCount + 1 <= MaxMissileCount)
            {
                SetMissileCount(MissileCount + 1);
            }
            CollectibleMissilePool.Instance.ReturnItem(other.GetComponent<CollectibleMissile>());
        }
        else if (other.CompareTag(GameTags.HealthBoxTag))
        {
            // SetHealth clamps the healed amount to the maximum.
            SetHealth(Health + GameManager.Instance.Values.HealthBoxCollectAmount);
            HealthBoxPool.Instance.ReturnItem(other.GetComponent<HealthBox>());
        }
    }

    protected virtual void OnMissileHit(Missile missile, Vector3 hitPoint)
    {
        if (IsAlive)
        {
            // Damage is applied first, so IsAlive further down tells whether this hit killed the
            // ship.
            GetHit(missile.Damage);
            MissileExplosion explosion = MissileExplosionPool.Instance.GetItem();
            if (explosion != null)
                explosion.Initialize(this.transform, hitPoint);
            missile.Kill(false);

            if (missile.HasOwner)
            {
                if (missile.Mode == Missile.MissileMode.Targeted)
                {
                    missile.Owner.AddPoint(GameManager.Instance.Values.PointByTargetedHit);
                }
                else if (missile.Mode == Missile.MissileMode.Aimless)
                {
                    missile.Owner.AddPoint(GameManager.Instance.Values.PointByAimlessHit);
                }

                if (!IsAlive)
                {
                    // The kill reward uses the victim's score, truncated: a score of 200 with a
                    // ratio of 0.5 gives 100.
                    int receivingPoint = (int)(Score * GameManager.Instance.Values.PointByKillRatio);

                    missile.Owner.AddPoint(receivingPoint);
                    missile.Owner.AddKill();
                }
            }
        }
    }

    /// <summary>
    /// True only when the other position is within AttackRange and its bearing lies within
    /// AttackAngle of the heading. Both angles are truncated to whole degrees.
    /// </summary>
    public bool IsInAttackRange(Vector2 otherPosition)
    {
        float shipAngle = Utilities.DegFromVector2(MoveDirection);
        float distance = Vector2.Distance(otherPosition, Position);
        float angleBetweenShips = Utilities.Angle(Position, otherPosition);
        if (distance <= AttackRange && Utilities.IsInAngleRange((int)shipAngle, (int)angleBetweenShips, AttackAngle))
        {
            return true;
        }

        return false;
    }
}
