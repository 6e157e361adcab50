/*
 * Drives the player's ship from static input events, subscribed in OnEnable and removed in
 * OnDisable. The stick sets MoveDirection, and the button, on click or while held, calls Attack.
 * Overridden setters for score, health, missiles and kills call the base logic and then mirror the
 * new values to the game screen, the missile bar and the notification handler. Update advances the
 * survival timer, fills the ability, attack and reload bars, and points an arrow at the safe zone.
 * The first Die call that kills the ship finishes the game with its rank, level, score, kills and
 * survival time.
 */
using UnityEngine;
using TMPro;

public class PlayerShip : Ship
{
    private float m_ScreenRatio;

    public SpriteRenderer GlowRenderer;

    private PlayerShipDetector m_PlayerShipDetector;

    private float m_SurviveTime;

    [SerializeField]
    private MissileBarController m_MissileBarController;

    [SerializeField]
    private PlayerEventNotificationHandler m_NotificationHandler;

    [SerializeField]
    private DirectionArrow m_DirectionArrow;

    public override int KillCount
    {
        get
        {
            return m_KillCount;
        }
        set
        {
            m_KillCount = value;
            // Shown as "x" and the count, e.g. "x3".
            m_KillCountText.text = string.Format("x{0}", value);
            UIScreenController.Instance.GameScreen.SetKillCountText(value);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_ScreenRatio = (float)Screen.width / (float)Screen.height;

        // The as-cast gives null if the detector is not a PlayerShipDetector, and later calls
        // through m_PlayerShipDetector would then throw.
        m_PlayerShipDetector =  (ShipDetector as PlayerShipDetector);
    }

    private void OnEnable()
    {
        // The events are reached through their types, so the matching removals in OnDisable stop a
        // disabled ship from still taking input.
        AnalogController.OnAnalogstickValueChange += AnalogController_OnAnalogstickValueChange;
        MultifuctionalButton.OnButtonClick += MultifuctionalButton_OnButtonClick;
        MultifuctionalButton.OnButtonStatus += MultifuctionalButton_OnButtonStatus;
    }

    private void OnDisable()
    {
        AnalogController.OnAnalogstickValueChange -= AnalogController_OnAnalogstickValueChange;
        MultifuctionalButton.OnButtonClick -= MultifuctionalButton_OnButtonClick;
        MultifuctionalButton.OnButtonStatus -= MultifuctionalButton_OnButtonStatus;
    }

    void AnalogController_OnAnalogstickValueChange(AnalogType type, AnalogData data)
    {
        if(type == AnalogType.Movement)
        {
            // An inactive or centred stick leaves MoveDirection as it was, so the ship keeps its
            // last heading.
            if(data.isActive && data.axes != Utilities.v2_zero)
            {
                MoveDirection = data.axes.normalized;
            }
        }
    }

    void MultifuctionalButton_OnButtonClick()
    {
        // Both click and hold call Attack, so any limit on the firing rate has to come from Attack
        // itself.
        Attack();
    }

    void MultifuctionalButton_OnButtonStatus(ButtonStatus status)
    {
        if(status == ButtonStatus.Pressing)
        {
            Attack();
        }
    }

    public void Initialize(Vector2 position, string name, SkinData skin, int level, int score, int killCount, float surviveTime, bool isRevived = false)
    {
        base.Initialize(position, name, skin, level, score, killCount, isRevived);
        m_StealthAbility.Initialize(
            GameManager.Instance.Values.ShipStealthAbilityDuration,
            GameManager.Instance.Values.ShipStealthAbilityCoolDown,
            GameManager.Instance.Values.ShipStealthAlpha);
        m_PlayerShipDetector.SetColor(SkinData.ShipTailColor);
        m_SurviveTime = surviveTime;
        // Passes range in the ship's own scale; e.g. range 6 at scale 2 gives 3. AddLevel repeats
        // this because it changes both values.
        m_PlayerShipDetector.Calibrate(AttackRange / transform.localScale.x);
        m_NotificationHandler.Reset();

        GlowRenderer.sprite = SkinData.SkinGlowSprite;

        m_StealthAbility.Use();
    }

    protected override void SetMaxMissileCount(int value)
    {
        base.SetMaxMissileCount(value);
        // Every change of the maximum posts one missile notification, including the one made on
        // level up.
        m_NotificationHandler.AddNotification(PlayerEventNotificationHandler.NotificationType.Missile, 1);
        m_MissileBarController.SetMaxMissileCount(value);
    }

    protected override void SetMissileCount(int value)
    {
        base.SetMissileCount(value);

        // Zero disables the attack button and any positive count enables it; a negative value
        // leaves the button as it is.
        if(value == 0)
        {
            UIScreenController.Instance.GameScreen.AttackButton.Interactible = false;
        }
        else if(value > 0)
        {
            UIScreenController.Instance.GameScreen.AttackButton.Interactible = true;
        }

        m_MissileBarController.SetCurrMissileCount(value);
    }

    protected override void SetScore(int value)
    {
        base.SetScore(value);
        UIScreenController.Instance.GameScreen.SetScoreText(value);
    }

    public override void AddKill()
    {
        base.AddKill();
        m_NotificationHandler.AddNotification(PlayerEventNotificationHandler.NotificationType.Kill, 1);
        if(GameManager.Instance.Vibration)
        {
            Handheld.Vibrate();
        }
    }

    public override void AddLevel()
    {
        // At or above the cap the call does nothing, so the level and stats stop growing.
        if(Level < GameManager.Instance.Values.ShipLevelCap)
        {
            //ship values
            transform.localScale += Utilities.v3_one * GameManager.Instance.Values.ShipScaleChangeAmount;
            m_AttackAngle += GameManager.Instance.Values.ShipAttackAngleChangeAmount;
            m_AttackRange += GameManager.Instance.Values.ShipAttackRangeChangeAmount;
            m_Speed += GameManager.Instance.Values.ShipSpeedChangeAmount;
            m_MaxHealth += GameManager.Instance.Values.ShipHealthChangeAmount;
            // Current health rises by the same amount as the maximum; going through SetHealth
            // posts a health notification.
            SetHealth(Health + GameManager.Instance.Values.ShipHealthChangeAmount);

            m_PlayerShipDetector.Calibrate(AttackRange / transform.localScale.x);

            //screen values
            FollowingCamera.Instance.TargetSize += GameManager.Instance.Values.CameraSizeChangeAmount;
            Level++;

            //missile values
            SetMaxMissileCount(MaxMissileCount + GameManager.Instance.Values.ShipCollectMissileAmount);
        }
    }

    /// <summary>
    /// Compares Health before and after the base call. A rise posts Health and a drop posts Damage,
    /// both with the new value truncated rather than the change, e.g. 40 to 55 posts 55. No change
    /// posts FullHealth.
    /// </summary>
    protected override void SetHealth(float value)
    {
        float lastHealth = Health;
        base.SetHealth(value);

        if(Health > lastHealth)
        {
            m_NotificationHandler.AddNotification(PlayerEventNotificationHandler.NotificationType.Health, (int)value);
        }
        else if(Health < lastHealth)
        {
            m_NotificationHandler.AddNotification(PlayerEventNotificationHandler.NotificationType.Damage, (int)value);
        }
        else
        {
            m_NotificationHandler.AddNotification(PlayerEventNotificationHandler.NotificationType.FullHealth, 0);
        }
    }

    public override void UseStealthAbility()
    {
        // The notification shows only when stealth is available, and the button's unavailable
        // callback runs otherwise. base.UseStealthAbility runs in both cases.
        if(StealthAbility.IsAvailable)
        {
            m_NotificationHandler.AddNotification(PlayerEventNotificationHandler.NotificationType.Stealth, 0);        
        }
        else
        {
            if(UIScreenController.Instance.GameScreen.AbilityButton.OnUnavailable != null)
            {
                UIScreenController.Instance.GameScreen.AbilityButton.OnUnavailable();
            }
        }
        base.UseStealthAbility();
    }

    protected override void Update()
    {
        base.Update();
        if(IsAlive)
        {
            m_SurviveTime += Time.deltaTime;

            UIScreenController.Instance.GameScreen.SetCurrentSurviveTime(m_SurviveTime);
            UIScreenController.Instance.GameScreen.SetAbilityButtonValue(1 - StealthAbility.GetRemainingCoolDownNormalized());
            // The fill grows from 0 to 1 across the cooldown; e.g. cooldown 2 with the last attack
            // at t=10 gives 0.5 at t=11 and 1 from t=12 on.
            if(m_LastAttackTime + AttackCoolDown > Time.time)
            {
                UIScreenController.Instance.GameScreen.SetAttackButtonValue((Time.time - m_LastAttackTime) / AttackCoolDown);
            }
            else
            {
                UIScreenController.Instance.GameScreen.SetAttackButtonValue(1);
            }

            UIScreenController.Instance.GameScreen.SetDangerZoneStatus(!m_InsideofSafeZone);

            // The arrow appears only when the ship is outside the safe zone and inside the danger
            // zone. Outside the safe zone but not in the danger zone, the arrow is left as it was.
            if(!m_InsideofSafeZone)
            {
                if(GameManager.Instance.IsInsideOfDangerZone(Position))
                {
                    if(!m_DirectionArrow.Showing)
                    {
                        m_DirectionArrow.Show();
                    }

                    Vector3 closestPointToSafeZone = GameManager.Instance.GetClosestPointToDangerZone(Position);
                    m_DirectionArrow.SetValues(Vector3.Distance(transform.localPosition, closestPointToSafeZone), 
                        Utilities.Angle(transform.localPosition, closestPointToSafeZone));

                    Debug.DrawLine(transform.localPosition, closestPointToSafeZone);
                }
            }
            else if(m_DirectionArrow.Showing)
            {
                m_DirectionArrow.Hide();
            }

            // Reload fill is 1 minus the remaining share; e.g. a 4 s reload due at t=13 gives 0.75
            // at t=12. The value is not clamped before it is passed on.
            m_MissileBarController.SetCoolDownBarFillAmount(1 - (m_NextMissileReloadTime - Time.time) / m_MissileReloadCoolDown);
        }
    }

    public override void Die()
    {
        bool isAliveBeforeDeath = IsAlive;
        base.Die();
        // The camera size goes back to its base value on every call, even when the ship was
        // already dead.
        FollowingCamera.Instance.TargetSize = GameManager.Instance.Values.CameraSize;

        // Only the call that turns a living ship dead finishes the game, so repeat Die calls do
        // not report the result twice.
        if(isAliveBeforeDeath != IsAlive && !IsAlive)
        {
            m_PlayerShipDetector.Calibrate(0);
            GameManager.Instance.FinishGame(Rank, Level, Score, KillCount, (int)m_SurviveTime);
            if(m_DirectionArrow.Showing)
            {
                m_DirectionArrow.Hide();
            }
        }
    }

    protected override void OnMissileHit(Missile missile, Vector3 hitPoint)
    {
        bool isAliveBeforeHit = IsAlive;

        base.OnMissileHit(missile, hitPoint);

        // The killer's name shows only when this hit is the one that killed the player.
        if(isAliveBeforeHit != IsAlive && !IsAlive && missile.HasOwner)
        {
            UIScreenController.Instance.GameScreen.ShowKilledText(missile.Owner.Name);
        }
    }

    public void SpawnPoint(Vector3 position, int point)
    {
        PointTextPool.Instance.SpawnPoint(position, point);
    }
}
