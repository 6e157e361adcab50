/*
 * Pools the collectible missiles scattered on the field. Initialize warms the pool to the
 * configured missile count, and the distribute methods take items and drop them at random
 * positions, tinted white. GetItem creates items lazily until createdItemCount reaches
 * initialCount, then only reuses queued ones, and returns null when neither is possible.
 */
using UnityEngine;

public class CollectibleMissilePool : Pool<CollectibleMissile>
{
    private static CollectibleMissilePool instance;
    public static CollectibleMissilePool Instance { get { return instance; } }

    private CollectibleMissile temp;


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

    public void DistributeAll()
    {
        // Loops on the queue alone, so items not yet created are not placed here.
        while (items.Count > 0)
        {
            var missile = GetItem();
            missile.Initialize(GameManager.Instance.GetRandomPosition(5), Color.white);
        }
    }

    public void DistributeWithCount(int count)
    {
        // If fewer items are queued than requested, it places every queued item instead; for
        // example, a count of 5 with 3 queued places 3.
        if (count <= items.Count)
        {
            for (int i = 0; i < count; i++)
            {
                var missile = GetItem();
                missile.Initialize(GameManager.Instance.GetRandomPosition(5), Color.white);
            }
        }
        else
        {
            DistributeAll();
        }
    }

    /// <summary>
    /// Only moves the body back to the parking position and requeues it; the GameObject stays
    /// active.
    /// </summary>
    public override void ReturnItem(CollectibleMissile item)
    {
        item.Rigidbody2D.position = initialPosition;
        items.Enqueue(item);
    }

    public override CollectibleMissile GetItem()
    {
        // Lazy creation is used only while the queue is empty and the created total is below
        // initialCount.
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
