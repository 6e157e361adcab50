/*
 * Picks and holds the target for its Owner ship. While seeking, each frame scans the ship layer
 * inside Owner.AttackRange for the nearest living, non-stealthed ship other than the owner that
 * lies within Owner.AttackAngle of its heading. A candidate becomes the target only after it has
 * been the candidate for ShipStartTargetingTime in a row. A target that stops being the candidate
 * is dropped ShipKeepAsTargetTime after it was acquired, or at once if it dies or goes stealth.
 * Each switch or drop updates the target's TargetBy and, for the player's detector only, its
 * TargetSprite.
 */
using UnityEngine;

public class ShipDetector : MonoBehaviour
{
    public Ship TargetShip{get{return m_TargetShip;}}

    /// <summary>
    /// The fixed buffer holds 10 hits, so ships past the tenth overlap in a crowded area are not
    /// considered.
    /// </summary>
    protected Collider2D[] colliders = new Collider2D[10];

    protected Ship m_PossibleTarget;
    protected Ship m_TargetShip;
    public Ship Owner;

    private float m_ShipDetectTime;
    private float m_PossibleTargetDetectTime;

    protected bool m_SeekStatus;

    protected virtual void Update()
    {
        // Targeting only updates between StartSeeking and StopSeeking; StopSeeking also clears
        // every field through ResetShipTarget.
        if(m_SeekStatus)
        {
            SetTarget();
        }
    }

    public void StartSeeking()
    {
        m_SeekStatus = true;
    }

    public void StopSeeking()
    {
        m_SeekStatus = false;
        ResetShipTarget();
    }

    protected void SetTarget()
    {
        //determine available targets
        Ship possibleTarget = null;

        // Every collider found on the ship layer must carry a Ship component, because GetComponent
        // below is used without a null check.
        int targetCount = Physics2D.OverlapCircleNonAlloc(transform.position, Owner.AttackRange, colliders, 1 << GameLayers.Ship.Value);
        // A count of 1 is just the owner, so there is no candidate and its state is cleared below.
        if(targetCount > 1)
        {
            // Starting at the full range means only ships strictly closer than AttackRange can be
            // chosen, and each later pick must be closer than the last.
            float targetDistance = Owner.AttackRange;
            float distance = 0;
            float thisDegAngle = Utilities.DegFromVector2(Owner.MoveDirection);
            float targetDegAngle = 0;
            int foundIndex = -1;
            for(int i = 0; i < targetCount; i++)
            {
                Ship target = colliders[i].GetComponent<Ship>();
                if( target.Index != Owner.Index &&        //is not owner
                    target.IsAlive &&                     //is alive
                    !target.StealthAbility.InUse)         //is not in stealth modes
                {
                    distance = Vector3.Distance(colliders[i].transform.position, Owner.transform.position); //calculate targets distance from owner ship
                    targetDegAngle = Utilities.Angle(Owner.transform.position, colliders[i].transform.position); //calculate its world vector 2 degrees

                    // Both angles are truncated to whole degrees before the cone test.
                    if( Utilities.IsInAngleRange((int)thisDegAngle, (int)targetDegAngle, Owner.AttackAngle)  //in angle range
                        && distance < targetDistance) //in target range
                    {
                        targetDistance = distance;
                        foundIndex = i;
                    }
                }
            }
            //decide actual target of enemy
            if(foundIndex != -1)
            {
                possibleTarget = colliders[foundIndex].GetComponent<Ship>();
                // The same candidate as last frame adds this frame's time, and a new one restarts
                // at 0; e.g. with a 0.5 s start time at 60 fps, a ship must stay the candidate for
                // about 30 frames.
                if(possibleTarget.Equals(m_PossibleTarget))
                {
                    m_PossibleTargetDetectTime += Time.deltaTime;
                }
                else
                {
                    m_PossibleTarget = possibleTarget;
                    m_PossibleTargetDetectTime = 0;
                }
            }
            else
            {
                m_PossibleTarget = null;
                m_PossibleTargetDetectTime = 0;
            }
        }
        else
        {
            m_PossibleTarget = null;
            m_PossibleTargetDetectTime = 0;
        }

        //switch current target if possible target is valid and has been detected long enough
        if(m_PossibleTarget != null && m_PossibleTarget.IsAlive && m_PossibleTargetDetectTime >= GameManager.Instance.Values.ShipStartTargetingTime)
        {
            // Re-finding the current target leaves m_ShipDetectTime alone, so the keep timer
            // always counts from the moment of acquisition.
            if(!m_PossibleTarget.Equals(m_TargetShip))
            {
                // Only the player's detector shows or hides target sprites, while TargetBy is kept
                // for every owner.
                if(m_TargetShip != null && Owner.Index == GameManager.Instance.Player.Index)
                {
                    m_TargetShip.TargetSprite.enabled = false;
                }

                if(m_TargetShip != null)
                {
                    m_TargetShip.TargetBy = null;
                }

                m_TargetShip = m_PossibleTarget;
                m_TargetShip.TargetBy = Owner;
                m_ShipDetectTime = Time.time;

                if(Owner.Index == GameManager.Instance.Player.Index)
                {
                    m_TargetShip.TargetSprite.enabled = true;
                }
            }
        }
        //we have nothing to target
        else
        {
            //we have a target already
            if(m_TargetShip != null)
            {
                //if target still valid, check expire date
                if(m_TargetShip.IsAlive && !m_TargetShip.StealthAbility.InUse)
                {
                    // e.g. acquired at t=5 with a keep time of 3: after it stops being the
                    // candidate, it is dropped on the first frame past t=8.
                    if(Time.time - m_ShipDetectTime > GameManager.Instance.Values.ShipKeepAsTargetTime)
                    {
                        if(Owner.Index == GameManager.Instance.Player.Index)
                        {
                            m_TargetShip.TargetSprite.enabled = false;
                        }

                        if(m_TargetShip != null)
                        {
                            m_TargetShip.TargetBy = null;
                        }

                        m_TargetShip = null;
                    }
                }
                //if target not valid anymore, reset it
                else
                {
                    // A dead or stealthed target is dropped at once, without waiting for the keep
                    // time.
                    if(Owner.Index == GameManager.Instance.Player.Index)
                    {
                        m_TargetShip.TargetSprite.enabled = false;
                    }

                    if(m_TargetShip != null)
                    {
                        m_TargetShip.TargetBy = null;
                    }

                    m_TargetShip = null;
                }
            }
        }
    }

    public virtual void ResetShipTarget()
    {
        // Clears the player's marker, releases TargetBy and zeroes both timers, so seeking starts
        // fresh on the next StartSeeking.
        if(Owner.Index == GameManager.Instance.Player.Index && m_TargetShip != null)
        {
            m_TargetShip.TargetSprite.enabled = false;
        }

        if(m_TargetShip != null)
        {
            m_TargetShip.TargetBy = null;
        }

        m_TargetShip = null;
        m_PossibleTarget = null;
        m_ShipDetectTime = 0;
        m_PossibleTargetDetectTime = 0;
    }
}
