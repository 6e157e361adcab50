/*
 * Keeps a trail of pooled FollowingMissile objects behind the Owner ship. FixedUpdate records a
 * point half a heading behind the ship each time the ship has moved at least m_MinDistance from
 * the last recorded point, and puts it at the front of a bounded list. Update moves each follower
 * toward the point at its own index by the distance the ship moved that frame. Owner must be set
 * and Initialize called before any points are recorded, because Initialize fills the list with the
 * ship position and reads the skin color.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShipMissileTail : MonoBehaviour
{
    public Ship Owner;

    bool m_Initialized = false;

    /// <summary>
    /// Newest point first; the list holds at most m_MaxTailCount points.
    /// </summary>
    List<Vector3> m_FormerPositions = new List<Vector3>();
    List<FollowingMissile> m_FollowingMissiles = new List<FollowingMissile>();

    int m_MaxTailCount = 5;
    int m_CurrentCount = 5;

    float m_Length = 3.0f;
    float m_MinDistance = 0.6f;

    Vector3 m_formerPosition = Vector3.zero;

    Color m_Color;

    public void Initialize(int maxTailCount, float minDistance)
    {
        m_MaxTailCount = maxTailCount;
        m_MinDistance = minDistance;

        m_FormerPositions.Clear();
        var pos = Owner.Position;

        m_Color = Owner.SkinData.ShipMissileColor;

        // Every starting point is the ship position, so the followers start stacked on the ship.
        for (int i = 0; i < m_MaxTailCount; i++)
        {
            AddTailPoint(pos);
        }

        m_Initialized = true;
    }

    private void FixedUpdate()
    {
        if (m_Initialized)
        {
            var pos = Owner.Position - Owner.MoveDirection / 2;
            if (m_formerPosition != (Vector3)pos && Vector3.Distance(pos, m_formerPosition) >= m_MinDistance)
            {
                m_formerPosition = pos;
                AddTailPoint(m_formerPosition);
            }
        }
    }
    /// <summary>
    /// Starts at zero, so the first frame's moveAmount is the ship's distance from the origin.
    /// </summary>
    Vector3 prevPos;
    private void Update()
    {
        var newPos = Owner.Position;
        var moveAmount = Vector3.Distance(prevPos, newPos);
        for (int i = 0; i < m_FollowingMissiles.Count; i++)
        {
            MoveFollower(i, moveAmount);
        }
        prevPos = newPos;
    }

    private void MoveFollower(int index, float moveAmount)
    {
        if (m_FormerPositions.Count > index)
        {
            m_FollowingMissiles[index].MovePosition(m_FormerPositions[index], moveAmount);
        }
    }

    /// <summary>
    /// Once the list is full, the oldest point is dropped. While it is still filling, the follower
    /// pool is resized and the follower at the new last slot is placed at that point with the
    /// current color.
    /// </summary>
    public void AddTailPoint(Vector3 position)
    {
        m_FormerPositions.Insert(0, position);

        // if count is higher than needs
        if (m_FormerPositions.Count > m_MaxTailCount)
        {
            // remove last one
            m_FormerPositions.RemoveAt(m_FormerPositions.Count - 1);
        }
        else
        {
            AdjustFollowingObjectsCount();

            // update latest following object
            m_FollowingMissiles[m_FormerPositions.Count - 1].Initialize(m_FormerPositions[m_FormerPositions.Count - 1], m_Color);
        }
    }

    public void SetMaxCount(int count)
    {
        m_MaxTailCount = count;
        AdjustFollowingObjectsCount();
    }

    /// <summary>
    /// Shows the first count followers and hides the rest; a count of 3 with 5 followers hides the
    /// last 2.
    /// </summary>
    public void SetCurrentCount(int count)
    {
        for (int i = 0; i < m_FollowingMissiles.Count; i++)
        {
            if (i < count)
            {
                m_FollowingMissiles[i].Show();
            }
            else
            {
                m_FollowingMissiles[i].Hide();
            }
        }
    }

    /// <summary>
    /// Takes followers from the pool, or returns them from the end of the list, until their number
    /// equals m_MaxTailCount.
    /// </summary>
    public void AdjustFollowingObjectsCount()
    {
        // adjust the collection
        if (m_FollowingMissiles.Count < m_MaxTailCount)
        {
            for (int i = 0, maxToBeAdded = m_MaxTailCount - m_FollowingMissiles.Count; i < maxToBeAdded; i++)
            {
                m_FollowingMissiles.Add(FollowingMissilePool.Instance.GetItem());
            }
        }
        else
        {
            for (int i = 0, maxToBeRemoved = m_FollowingMissiles.Count - m_MaxTailCount; i < maxToBeRemoved; i++)
            {
                FollowingMissilePool.Instance.ReturnItem(m_FollowingMissiles[m_FollowingMissiles.Count - 1]);
                m_FollowingMissiles.RemoveAt(m_FollowingMissiles.Count - 1);
            }
        }
    }


    public void SetColor(Color color)
    {
        m_Color = color;
        foreach (var missile in m_FollowingMissiles)
        {
            missile.SetColor(m_Color);
        }
    }
}
