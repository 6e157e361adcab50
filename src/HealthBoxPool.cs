/*
 * Pools health boxes that are placed at random positions on the field. Initialize warms the pool
 * to the configured count. The distribute methods take boxes out and place them. A box that is
 * returned is requeued and one box is placed again right away, so collected boxes keep reappearing
 * elsewhere. GetItem creates boxes lazily up to initialCount and then reuses queued ones, or
 * returns null.
 */
using UnityEngine;

public class HealthBoxPool : Pool<HealthBox>
{
    private static HealthBoxPool instance;
    public static HealthBoxPool Instance { get { return instance; } }

    private HealthBox temp;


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
        Warm(GameManager.Instance.Values.HealthBoxCount);
    }

    public void DistributeAll()
    {
        while (items.Count > 0)
        {
            var healthBox = GetItem();
            healthBox.Initialize(GameManager.Instance.GetRandomPosition(5));
        }
    }

    public void DistributeWithCount(int count)
    {
        // If the request is larger than the queue, every queued box is placed instead.
        if (count <= items.Count)
        {
            for (int i = 0; i < count; i++)
            {
                var healthBox = GetItem();
                healthBox.Initialize(GameManager.Instance.GetRandomPosition(5));
            }
        }
        else
        {
            DistributeAll();
        }
    }

    public override void ReturnItem(HealthBox item)
    {
        item.Rigidbody2D.position = initialPosition;
        items.Enqueue(item);
        // The box is enqueued first, so at least one is queued. This places the oldest queued box,
        // which may be a different one from the box just returned.
        DistributeWithCount(1);
    }

    public override HealthBox GetItem()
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
