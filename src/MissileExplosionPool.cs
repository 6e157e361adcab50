/*
 * Pools missile explosion effects. Initialize warms the pool to the missile count. On return, an
 * explosion is moved back under the pool container, parked and deactivated before it is requeued.
 * GetItem creates explosions lazily up to initialCount, then reuses queued ones, or returns null.
 */
using UnityEngine;

public class MissileExplosionPool : Pool<MissileExplosion>
{
    private static MissileExplosionPool instance;
    public static MissileExplosionPool Instance { get { return instance; } }

    private MissileExplosion temp;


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
    }

    public void Initialize()
    {
        SetInitialPosition(Vector3.one * 2000);
        Warm(GameManager.Instance.Values.MissileCount);
    }

    public override void ReturnItem(MissileExplosion item)
    {
        // Reparenting first makes the local position set below relative to the pool's container.
        item.transform.parent = itemContainer;
        item.transform.localPosition = initialPosition;
        // Unlike several other pools here, returned explosions are deactivated, and GetItem
        // activates them again.
        item.gameObject.SetActive(false);
        items.Enqueue(item);
    }

    public override MissileExplosion GetItem()
    {
        if (items.Count == 0 && createdItemCount < initialCount)
        {
            temp = CreateItem();
            temp.gameObject.SetActive(true);
            return temp;
        }
        else if (items.Count > 0)
        {
            temp = items.Dequeue();
            temp.gameObject.SetActive(true);
            return temp;
        }

        return null;
    }
}
