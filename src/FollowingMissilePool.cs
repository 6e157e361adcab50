/*
 * Shared pool of following missiles, parked at (2000, 2000, 0) and warmed to twice the configured
 * missile count, with item handling left to the base pool.
 */
using UnityEngine;

public class FollowingMissilePool : Pool<FollowingMissile>
{
    private static FollowingMissilePool instance;
    public static FollowingMissilePool Instance { get { return instance; } }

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
        SetInitialPosition(new Vector3(2000, 2000, 0));
        Warm(GameManager.Instance.Values.MissileCount * 2);
    }
}
