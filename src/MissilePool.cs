/*
 * Pools missiles and keeps a list of the missiles currently handed out. That list lets
 * ResetMissileTargetWithId clear the target of every live missile aimed at a given ship. Missiles
 * are switched on and off through the component's enabled flag rather than by activating the
 * GameObject. GetItem adds each handed-out missile to the list, and ReturnItem removes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissilePool : Pool<Missile>
{
    private static MissilePool instance;
    public static MissilePool Instance { get { return instance; } }

    /// <summary>
    /// Missiles handed out by GetItem and not yet returned.
    /// </summary>
    private List<Missile> missilesOnField;
    private Missile temp;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        missilesOnField = new List<Missile>();
    }

    public void Initialize()
    {
        SetInitialPosition(Vector3.one * 1000);
        Warm(GameManager.Instance.Values.MissileCount);
    }

    public override void ReturnItem(Missile item)
    {
        item.enabled = false;
        item.transform.localPosition = initialPosition;
        // Removes by reference; a missile that is not in the list is still enqueued.
        missilesOnField.Remove(item);
        items.Enqueue(item);
    }

    public void ResetMissileTargetWithId(int targetId)
    {
        foreach (var missile in missilesOnField)
        {
            // Missiles with no target are skipped; only targets whose Index equals targetId are
            // cleared.
            if (missile.Target != null && missile.Target.Index == targetId)
            {
                missile.RemoveTarget();
            }
        }
    }

    public override Missile GetItem()
    {
        if (items.Count == 0 && createdItemCount < initialCount)
        {
            temp = CreateItem();
            temp.enabled = true;
            missilesOnField.Add(temp);
            return temp;
        }
        else if (items.Count > 0)
        {
            temp = items.Dequeue();
            temp.enabled = true;
            missilesOnField.Add(temp);
            return temp;
        }

        return null;
    }
}
