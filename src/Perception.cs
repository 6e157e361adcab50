/*
 * Computes a steering direction for an AI ship from what it senses around it. On alternating
 * frames, chosen by the parity of the owner's field index, a circle overlap refills lists of enemy
 * ships, foreign missiles, obstacles and health boxes. GetDirection sums weighted steering terms
 * from these lists: a seek toward a health box when health is low, target choice by comparing
 * estimated kill times, evasion of ships and missiles, obstacle and border avoidance, and a wander
 * when there is no target. The chosen target and a slowly drifting random aim offset persist
 * between calls, and the sum is normalized and halved.
 */
using System.Collections.Generic;
using UnityEngine;

public class Perception : MonoBehaviour
{
    /// <summary>
    /// The buffer has room for 20 hits, so colliders in range beyond 20 are not seen.
    /// </summary>
    private Collider2D[] colliders = new Collider2D[20];

    public AIShip owner;

    List<Collider2D> collectibleMissiles;
    List<Vector3> healthBoxPositions;
    List<Missile> missiles;
    List<Ship> ships;
    Vector2[] shipPositions;
    List<Collider2D> obstacles;

    private float perceptionRange;
    private Vector2 displacement;

    Ship targetShip;
    private float startTimeofFollowingEnemy;

    /// <summary>
    /// This offset is added to the target's position when seeking. It drifts toward missRangeEnd by
    /// 0.1 per GetDirection call.
    /// </summary>
    private Vector2 missRange;
    private Vector2 missRangeEnd;
    /// <summary>
    /// Drawn once in Awake as Random.Range(2, 4). It sets how far behind the owner the retreat
    /// point lies when the owner is close to its target.
    /// </summary>
    private float missMultiplier;
    private float missRangeRadius = 2;
    /// <summary>
    /// An enemy ship closer than this many units is handled by the close-range branch of targeting.
    /// </summary>
    private float criticDist = 5;

    /// <summary>
    /// The stored border push keeps being added until Time.time passes this value.
    /// </summary>
    private float runAwayFromBorderTill;
    private Vector2 runAwayFromBorder;
    private Vector2 runPos;
    private float runFromCharacterTill;

    void Awake()
    {
        collectibleMissiles = new List<Collider2D>();
        missiles = new List<Missile>();
        ships = new List<Ship>();
        obstacles = new List<Collider2D>();
        healthBoxPositions = new List<Vector3>();
        missMultiplier = Random.Range(missRangeRadius, missRangeRadius + 2);
        // The perception radius equals the camera size from game values and is read once.
        perceptionRange = GameManager.Instance.Values.CameraSize;
    }

    public void ResetPerception()
    {
        targetShip = null;
    }

    void DetectAllObjectsAround()
    {
        missiles.Clear();
        ships.Clear();
        obstacles.Clear();
        healthBoxPositions.Clear();

        // The mask includes more layers than the loop sorts; colliders whose tag is not one of the
        // four checked below are skipped.
        int colliderCount = Physics2D.OverlapCircleNonAlloc(transform.position, perceptionRange, colliders,
                (1 << GameLayers.Ship.Value | 1 << GameLayers.Obstacle.Value | 1 << GameLayers.Missile.Value |
                1 << GameLayers.CollectibleMissile.Value | 1 << GameLayers.PowerField.Value | 1 << GameLayers.HealthBox.Value));
        Ship ship;
        Missile missile;
        for (int i = 0; i < colliderCount; i++)
        {
            if (colliders[i].CompareTag(GameTags.ShipTag))
            {
                ship = colliders[i].GetComponent<Ship>();
                // Ships sharing the owner's Index are left out, so the owner never perceives
                // itself.
                if (ship.Index != owner.Index)
                    ships.Add(ship);
            }
            else if (colliders[i].CompareTag(GameTags.MissileTag))
            {
                missile = colliders[i].GetComponent<Missile>();
                // A missile without an owner always counts as a threat; an owned missile counts
                // only when another ship owns it.
                if (!missile.HasOwner || missile.Owner.Index != owner.Index)
                    missiles.Add(missile);
            }
            else if (colliders[i].CompareTag(GameTags.ObstacleTag))
            {
                obstacles.Add(colliders[i]);
            }
            else if (colliders[i].CompareTag(GameTags.HealthBoxTag))
            {
                healthBoxPositions.Add(colliders[i].transform.position);
            }
        }

        shipPositions = new Vector2[ships.Count];
        for (int i = 0; i < shipPositions.Length; i++)
        {
            shipPositions[i] = ships[i].Position;
        }
    }

    public Vector2 GetDirection()
    {
        Vector2 ownerPosition = owner.Position;
        Vector2 direction = Utilities.v2_zero;

        bool missile_avoided = false;
        bool isTargetAcquiredThisFrame = false;
        bool healthboxTaken = false;

        //Update perception for every two frame
        if (owner.IndexInField % 2 == Time.frameCount % 2)
        {
            // The lists persist between passes, so on skipped frames decisions use the previous
            // detection.
            DetectAllObjectsAround();
        }

        //seek to healthbox if health is low
        if (owner.Health < owner.CriticHealth && healthBoxPositions.Count > 0)
        {
            // This seek is weighted times two, and healthboxTaken makes the target switching below
            // stricter.
            direction += Steering.Seek(owner.MoveDirection, GetClosestPositionInList(healthBoxPositions), ownerPosition, owner.Speed) * 2;
            healthboxTaken = true;
        }

        if (owner.AIMode == AIMode.Hunter && GameManager.Instance.Player.IsAlive)
        {
            // In Hunter mode the ship loop is skipped entirely, so no ship is evaded or compared
            // while the player lives.
            targetShip = GameManager.Instance.Player;
            isTargetAcquiredThisFrame = true;
        }
        else
        {
            //invalidate target if not in perception
            if (targetShip != null && !IsEnemyInPerception(targetShip))
            {
                targetShip = null;
            }

            for (int i = 0; i < ships.Count; i++)
            {
                float distanceToEnemy = Vector2.Distance(ships[i].Position, ownerPosition);
                // The owner engages when it is healthy, or when it would kill faster than it would
                // be killed at this distance; otherwise it evades. When both ships are out of each
                // other's range, both times are 100, the comparison is false, and a low-health
                // owner evades.
                if (owner.Health > owner.CriticHealth || GetTimeForKill(owner, ships[i], distanceToEnemy) < GetTimeForKill(ships[i], owner, distanceToEnemy))
                {

                    if (distanceToEnemy < criticDist)
                    {
                        bool avoid = false;
                        if (!healthboxTaken)
                        {
                            // Without a health-box seek, every qualifying close ship calls
                            // SetTargetEnemy, so the last one in the list becomes the target.
                            SetTargetEnemy(ships[i]);
                            isTargetAcquiredThisFrame = true;
                            avoid = true;
                        }
                        else
                        {
                            // While seeking a health box, a close ship only becomes the target if
                            // it can be killed in half the current target's time.
                            if (CanEnemyBeNextTarget(targetShip, ships[i]))
                            {
                                SetTargetEnemy(ships[i]);
                                isTargetAcquiredThisFrame = true;
                                avoid = true;
                            }
                        }
                        //Avoid ackward chase with ships coming towards each other
                        if (!avoid && !missile_avoided && !isTargetAcquiredThisFrame && ships[i].IsInAttackRange(ownerPosition))
                        {
                            direction += Steering.Evade(owner.MoveDirection, ownerPosition, owner.Speed, ships[i].Position, ships[i].MoveDirection, ships[i].Speed);
                            missile_avoided = true;
                        }
                    }
                    else
                    {
                        if (!healthboxTaken)
                        {
                            // If the current target takes 3 s to kill, a newcomer must take at
                            // most 1.5 s; with no current target, any ship is accepted.
                            if (CanEnemyBeNextTarget(targetShip, ships[i]))
                            {
                                SetTargetEnemy(ships[i]);
                                isTargetAcquiredThisFrame = true;
                            }
                        }
                        else
                        {
                            // While seeking a health box, a far ship is only evaded if the owner
                            // sits in its attack range and nothing else was evaded or targeted.
                            if (!missile_avoided && !isTargetAcquiredThisFrame && ships[i].IsInAttackRange(ownerPosition))
                            {
                                direction += Steering.Evade(owner.MoveDirection, ownerPosition, owner.Speed, ships[i].Position, ships[i].MoveDirection, ships[i].Speed);
                                missile_avoided = true;
                            }
                        }
                    }
                }
                else
                {
                    direction += Steering.Evade(owner.MoveDirection, ownerPosition, owner.Speed,
                                                ships[i].Position, ships[i].MoveDirection, ships[i].Speed);
                    missile_avoided = true;
                }
            }
        }

        if (runAwayFromBorderTill < Time.time)
        {
            // A border check runs only after the previous push expires. A nonzero push is stored
            // and held for 0.25 to 0.5 s, and it is added near the end of this method.
            if ((runAwayFromBorder = Steering.RunAwayFromBorder(owner.MoveDirection, ownerPosition, owner.Speed, owner.AvoidCollisionForce)) != Utilities.v2_zero)
                runAwayFromBorderTill = Time.time + Random.Range(0.25f, 0.5f);
        }

        //avoid missiles
        if (missiles.Count > 0)
        {
            // Stealth takes priority: when it is available it is used, and missiles are not evaded
            // on that call.
            if (owner.StealthAbility.IsAvailable)
            {
                owner.UseStealthAbility();
            }
            else
            {
                for (int i = 0, len = missiles.Count; i < len; i++)
                {
                    direction += Steering.Evade(owner.MoveDirection, ownerPosition, owner.Speed,
                        missiles[i].Position, missiles[i].MoveDirection, missiles[i].Speed);
                    missile_avoided = true;
                }
            }
        }

        //avoid obstacles
        for (int i = 0, len = obstacles.Count; i < len; i++)
        {
            // Only obstacles within 4 units add avoidance, even though detection reaches further.
            if (Vector2.Distance(obstacles[i].transform.position, ownerPosition) < 4.0f)
            {
                direction += Steering.AvoidCollision(obstacles[i], owner.MoveDirection, ownerPosition, owner.Speed, owner.AvoidCollisionForce);
            }
        }

        if (targetShip == null)
        {
            if (!missile_avoided && runAwayFromBorderTill < Time.time)
            {
                // The wander term is used only when nothing was evaded and no border push is
                // active. displacement persists across calls through ref.
                direction += Steering.Wander(owner.MoveDirection, 1.0f, 1, 40, ref displacement);
            }
        }
        else
        {
            Vector3 pos;
            float distanceToTarget = Vector2.Distance(targetShip.Position, ownerPosition);

            missRange = Vector2.MoveTowards(missRange, missRangeEnd, 0.1f);

            if (missRange.Equals(missRangeEnd))
            {
                // A new end is drawn with a radius capped by the current distance, so the offset
                // never exceeds min(distance, 2).
                SetRandomMissRange(Vector2.Distance(targetShip.Position, ownerPosition));
            }

            // Beyond 3 units the ship seeks the target plus the offset. Closer than that it seeks
            // a point behind itself, for example 3 units back along a move direction of (1,0) with
            // a multiplier of 3, so it pulls away.
            if (distanceToTarget > 3)
            {
                pos = targetShip.Position + missRange;
                direction += Steering.Seek(owner.MoveDirection, pos, ownerPosition, owner.Speed) * 2;
            }
            else
            {
                runPos = ownerPosition - (owner.MoveDirection * missMultiplier) + missRange;
                direction += Steering.Seek(owner.MoveDirection, runPos, ownerPosition, owner.Speed) * 2;
            }

            // Attack is called on every call while a target is held, whatever the distance.
            owner.Attack();
        }

        if (runAwayFromBorderTill > Time.time)
        {
            direction += runAwayFromBorder;
        }

        // Normalizing a zero vector leaves it zero, so the result has length 0.5 or 0.
        direction.Normalize();
        direction *= 0.5f;
        return direction;
    }

    private void SetTargetEnemy(Ship enemy)
    {
        // Only a different ship, matched by Index, resets the follow time and draws a new offset;
        // retargeting the same ship keeps both.
        if (targetShip == null || enemy.Index != targetShip.Index)
        {
            targetShip = enemy;
            startTimeofFollowingEnemy = Time.time;
            SetRandomMissRange(Vector2.Distance(owner.Position, targetShip.Position));
        }
    }

    private void SetRandomMissRange(float radius)
    {
        // The old end becomes the new start. If the new end falls in the same quadrant, one random
        // axis is flipped so the aim swings across the target.
        missRange = missRangeEnd;
        missRangeEnd = Random.insideUnitCircle * Mathf.Min(radius, missRangeRadius);
        if (Mathf.Sign(missRangeEnd.x) == Mathf.Sign(missRange.x) && Mathf.Sign(missRangeEnd.y) == Mathf.Sign(missRange.y))
        {
            if (Random.Range(0, 2) > 0)
            {
                missRangeEnd.x *= -1;
            }
            else
            {
                missRangeEnd.y *= -1;
            }
        }
    }

    private bool CanEnemyBeNextTarget(Ship lastCharacter, Ship newCharacter)
    {
        if (lastCharacter == null)
            return true;

        if (GetTimeForKill(owner, newCharacter) <= GetTimeForKill(owner, lastCharacter) / 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A wider wander (angle 90) plus the border push, scaled by 0.14 and not normalized, so its
    /// length varies.
    /// </summary>
    public Vector2 Steer()
    {
        Vector2 direction = Vector2.zero;

        direction += Steering.Wander(owner.MoveDirection, 1.0f, 1, 90, ref displacement);
        direction += Steering.RunAwayFromBorder(owner.MoveDirection, owner.Position, owner.Speed, owner.AvoidCollisionForce);

        direction *= 0.14f;
        return direction;
    }

    private Vector3 GetClosestPositionInList(List<Vector3> list)
    {
        Vector3 nearestHealthBoxPos = owner.transform.localPosition; //assign owner's position , so if not found , nearest will be owner's own position
        float leastDistance = float.MaxValue;
        float currentDistance;
        for (int i = 0; i < list.Count; i++)
        {
            currentDistance = Vector3.Distance(owner.Position, list[i]);
            // The comparison is strict, so on equal distances the earlier entry wins.
            if (currentDistance < leastDistance)
            {
                nearestHealthBoxPos = list[i];
                leastDistance = currentDistance;
            }
        }

        return nearestHealthBoxPos;
    }

    private Collider2D GetClosestCollectibleMissile()
    {
        // Returns null when the list is empty.
        Collider2D nearestMissile = null;
        float leastDistance = float.MaxValue;
        float currentDistance;
        for (int i = 0; i < collectibleMissiles.Count; i++)
        {
            currentDistance = Vector3.Distance(owner.Position, collectibleMissiles[i].transform.position);
            if (currentDistance < leastDistance)
            {
                nearestMissile = collectibleMissiles[i];
                leastDistance = currentDistance;
            }
        }

        return nearestMissile;
    }

    private int GetMinimumHitCountForKill(Ship attacker, Ship target)
    {
        // Out of range the result is 100; in range it is health over damage, rounded up.
        float time = 100;
        float distanceToTarget = Vector2.Distance(attacker.Position, target.Position);

        if (distanceToTarget < attacker.AttackRange)
        {
            time = target.Health / attacker.AttackDamage;
        }

        return Mathf.CeilToInt(time);
    }

    /// <summary>
    /// Out of range returns 100 as a large stand in time. Example: health 30, damage 10, 2
    /// missiles, cooldown 0.5, reload 2 gives 2·0.5+(3−2)·2 = 3 s. Hits are whole, and with no more
    /// hits than missiles only the cooldowns count.
    /// </summary>
    private float GetTimeForKill(Ship attacker, Ship target, float distance)
    {
        float time = 100;

        if (distance < attacker.AttackRange)
        {
            float hitcount = Mathf.CeilToInt(target.Health / attacker.AttackDamage);
            time = Mathf.Min(hitcount, attacker.MissileCount) * attacker.AttackCoolDown + Mathf.Max(hitcount - attacker.MissileCount, 0) * GameManager.Instance.Values.ShipReloadCoolDown;
        }

        return time;
    }

    /// <summary>
    /// Measures the distance from attacker to target and defers to the three-argument overload.
    /// </summary>
    private float GetTimeForKill(Ship attacker, Ship target)
    {
        return GetTimeForKill(attacker, target, Vector2.Distance(attacker.Position, target.Position));
    }

    private bool IsEnemyInPerception(Ship ship)
    {
        // The match is by Index against the latest detection, so a target detected on the previous
        // pass still counts on a skipped frame.
        for (int i = 0; i < ships.Count; i++)
        {
            if (ships[i].Index == ship.Index)
            {
                return true;
            }
        }
        return false;
    }
}
