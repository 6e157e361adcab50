/*
 * Shared pool of ship power fields, warmed to one more than the AI count. Returned fields are
 * parked and deactivated. GetItem activates a field it creates lazily up to initialCount, or a
 * reused queued one, and returns null when none is available.
 */
using UnityEngine;

public class ShipPowerFieldPool : Pool<ShipPowerField>
{
    private static ShipPowerFieldPool instance;
    public static ShipPowerFieldPool Instance { get { return instance; } }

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
        Warm(GameManager.Instance.Values.AICount + 1);
    }

    public override void ReturnItem(ShipPowerField item)
    {
        item.Rigidbody2D.position = initialPosition;
        item.gameObject.SetActive(false);
        items.Enqueue(item);
    }

    public override ShipPowerField GetItem()
    {
        // A local is used here, unlike the shared temp field in the sibling pools.
        ShipPowerField powerField = null;
        if (items.Count == 0 && createdItemCount < initialCount)
        {
            powerField = CreateItem();
            powerField.gameObject.SetActive(true);
            return powerField;
        }
        else if (items.Count > 0)
        {
            powerField = items.Dequeue();
            powerField.gameObject.SetActive(true);
            return powerField;
        }

        return null;
    }
}
