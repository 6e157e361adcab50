/*
 * Pools power fields and keeps them placed on the field. Initialize warms the pool to the
 * configured count and starts Distributer. After one second, Distributer places every queued field
 * at a random position, then places one more each second whenever one is queued. A returned field
 * is only moved away and requeued, and it reappears at a new spot within about a second. GetItem
 * creates fields lazily up to initialCount, then reuses queued ones, or returns null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerFieldPool : Pool<PowerField>
{
    private static PowerFieldPool instance;
    public static PowerFieldPool Instance { get { return instance; } }

    private PowerField temp;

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
        Warm(GameManager.Instance.Values.PowerFieldCount);
        // Warm must run first so that Distributer has fields to place.
        StartCoroutine(Distributer());
    }

    public void DistributeAll()
    {
        while (items.Count > 0)
        {
            var powerField = GetItem();
            powerField.Initialize(GameManager.Instance.GetRandomPosition(5));
        }
    }

    public void DistributeWithCount(int count)
    {
        // Larger requests fall back to placing every queued field.
        if (count <= items.Count)
        {
            for (int i = 0; i < count; i++)
            {
                var powerField = GetItem();
                powerField.Initialize(GameManager.Instance.GetRandomPosition(5));
            }
        }
        else
        {
            DistributeAll();
        }
    }

    public override void ReturnItem(PowerField item)
    {
        item.Rigidbody2D.position = initialPosition;
        items.Enqueue(item);
    }

    public override PowerField GetItem()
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

    private IEnumerator Distributer()
    {
        // Waits one second before the first placement.
        yield return new WaitForSeconds(1f);
        DistributeAll();
        while (true)
        {
            if (items.Count > 0)
            {
                // At most one field is placed per second; for example, three fields returned
                // together take about three seconds to reappear.
                DistributeWithCount(1);
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
