/*
 * Controls an AI-driven ship that the AIPool spawns, steers and takes back. Initialize sets a
 * per-spawn avoidance force, sets up the stealth ability and starts in Classic mode. Each frame
 * while alive, Update picks Hunter or Classic from the ship's Index and blends the Perception
 * direction into MoveDirection before the base update runs. OnMissileHit applies damage and player
 * haptics, then credits the missile owner with hit points and, if the ship died, a kill reward.
 * Die starts a coroutine that returns the ship to the pool 1.5 seconds later.
 */
using System.Collections;
using UnityEngine;

public enum AIMode
{
    Classic,
    Hunter
}

public class AIShip : Ship
{
    public int IndexInField{get{return m_IndexInField;} set{m_IndexInField = value;}}
    public AIMode AIMode{get{return m_AIMode;}}
    public float AvoidCollisionForce { get { return m_AvoidCollisionForce; } }

    protected int m_IndexInField;

    /// <summary>
    /// Set to Classic by ResetAIMode at spawn, then set again every frame by Update while the ship
    /// is alive.
    /// </summary>
    private AIMode m_AIMode; 

    public Perception Perception;

    private float m_AvoidCollisionForce;

    /// <summary>
    /// Time of the last haptic in the current hit streak; 0 means no streak is running.
    /// </summary>
    private float vibrationTimer;
    /// <summary>
    /// Nonzero once the streak has had a second hit, which moves later hits from medium to heavy
    /// feedback.
    /// </summary>
    private float shortTimer;

    public override void Initialize(Vector2 position, string name, SkinData skin, int level, int score, int killCount, bool isRevived = false)
    {
        base.Initialize(position, name, skin, level, score, killCount);

        // Each spawn draws its own value from the configured pair; other code reads it through
        // AvoidCollisionForce.
        m_AvoidCollisionForce = Random.Range(GameManager.Instance.Values.MaxAIAvoidCollisionForce, GameManager.Instance.Values.MinAIAvoidCollisionForce);

        m_StealthAbility.Initialize(
            GameManager.Instance.Values.ShipStealthAbilityDuration,
            GameManager.Instance.Values.ShipStealthAbilityCoolDown,
            GameManager.Instance.Values.ShipStealthAIAlpha);
        // Unlike PlayerShip.Initialize, which only calls Use, the AI ship also calls Finish in the
        // same step, so it does not spawn with stealth running.
        m_StealthAbility.Use();
        m_StealthAbility.Finish();

        ResetAIMode();
    }

    protected override void Update()
    {
        if(IsAlive)
        {
            // Ships whose Index is no greater than the hunter count hunt and the rest stay
            // Classic; e.g. with a count of 3, Index 2 hunts and Index 5 does not.
            if(GameManager.Instance.GetHunterAICount() >= Index)
            {
                SetAIMode(AIMode.Hunter);
            }
            else
            {
                SetAIMode(AIMode.Classic);
            }

            // Adds the perception steer to the current heading and renormalizes to unit length;
            // Unity's normalized yields a zero vector if the sum is near zero.
            MoveDirection = (MoveDirection + Perception.GetDirection()).normalized;
        }

        base.Update();
    }

    public override void Attack()
    {
        // AI ships fire only when their detector holds a target.
        if(ShipDetector.TargetShip != null)
        {
            base.Attack();
        }
    }

    public void Kill()
    {
        Die();
    }

    public override void Die()
    {
        // IsAlive is read before base.Die, so only a call on a living ship queues the pool return,
        // and a repeat call does not queue a second one.
        if(IsAlive)
        {
            StartCoroutine(WaitAndReborn());
        }
        
        base.Die();
    }

    private IEnumerator WaitAndReborn()
    {
        yield return new WaitForSeconds(1.5f);
        AIPool.Instance.ReturnItem(this);
    }

    protected override void OnMissileHit(Missile missile, Vector3 hitPoint)
    {
        if(IsAlive)
        {
            // Haptics play only for hits from the player's own missiles, and only with vibration
            // enabled.
            if(missile.HasOwner && missile.Owner.Index == GameManager.Instance.Player.Index && GameManager.Instance.Vibration)
            {
                // A gap over 2 seconds ends the streak. Hits at t=10, 10.5 and 11 give light,
                // medium and heavy; a hit at 13.5 starts again with light.
                if (Time.time - vibrationTimer > 2f)
                {
                    vibrationTimer = 0;
                    shortTimer = 0;
                }
                
                if (vibrationTimer == 0)
                {
                    
                    MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.LightImpact);
                    vibrationTimer = Time.time;
                }
                else
                {
                    if (shortTimer == 0)
                    {
                        MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.MediumImpact);
                        

                    }
                    else
                    {
                        MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact);

                    }
                    shortTimer = Time.time;
                    vibrationTimer = Time.time;
                }
            }
            
            // Damage is applied before the reward checks below, so the later IsAlive test sees
            // whether this hit killed the ship.
            GetHit(missile.Damage);

            //spawn missile explosion particle
            MissileExplosion explosion = MissileExplosionPool.Instance.GetItem();
            // The pool may return null, in which case no explosion is shown.
            if(explosion != null)
                explosion.Initialize(transform, hitPoint);
            missile.Kill(false);

            //give a score to missile owner and check for kill and give reward
            if(missile.HasOwner)
            {
                bool missileOwnerIsPlayer = missile.Owner.Index == GameManager.Instance.Player.Index;

                if(missile.Mode == Missile.MissileMode.Targeted)
                {
                    missile.Owner.AddPoint(GameManager.Instance.Values.PointByTargetedHit);
                    if(missileOwnerIsPlayer)
                    {
                        //give player score if player is owner of missile
                        GameManager.Instance.Player.SpawnPoint(transform.localPosition + hitPoint, GameManager.Instance.Values.PointByTargetedHit);
                    }
                }
                else if(missile.Mode == Missile.MissileMode.Aimless)
                {
                    missile.Owner.AddPoint(GameManager.Instance.Values.PointByAimlessHit);
                    if(missileOwnerIsPlayer)
                    {
                        //give player score if player is owner of missile
                        GameManager.Instance.Player.SpawnPoint(transform.localPosition + hitPoint, GameManager.Instance.Values.PointByAimlessHit);
                    }
                }
                
                //missiles owner will also gain points if it kills the ship
                if(!IsAlive)
                {
                    // The reward is a share of the victim's score, truncated; e.g. Score 150 with
                    // ratio 0.3 gives 45.
                    int killReward = (int)(Score * GameManager.Instance.Values.PointByKillRatio);
                    missile.Owner.AddPoint(killReward);
                    if(missileOwnerIsPlayer)
                    {
                        // Moves the kill reward text below the hit text that was spawned at the
                        // same point.
                        hitPoint.y -= 1.15f;
                        GameManager.Instance.Player.SpawnPoint(transform.localPosition + hitPoint, killReward);
                        GameManager.Instance.SendKillMessage(Name, killReward);
                    }
                    missile.Owner.AddKill();
                }
            }
        }
    }

    public void SetAIMode(AIMode aiMode)
    {
        m_AIMode = aiMode;
    }

    public void ResetAIMode()
    {
        m_AIMode = AIMode.Classic;
    }

    void OnDrawGizmos()
    {
        // Editor-only aid: hunters get a yellow wire sphere with radius equal to their x scale.
        if(AIMode == AIMode.Hunter)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, transform.localScale.x);
        }
    }
}
