/*
 * Shared pool of floating point texts, warmed to a tenth of the missile count.
 */
using UnityEngine;

public class PointTextPool : Pool<CollectedPointText>
{
    private static PointTextPool instance;
    public static PointTextPool Instance { get { return instance; } }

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
        SetInitialPosition(Vector3.one * 1000);
        // Integer division, so a missile count below 10 warms zero texts.
        Warm(GameManager.Instance.Values.MissileCount / 10);
    }

    public void SpawnPoint(Vector3 position, int point)
    {
        // When GetItem returns null, no text is shown and nothing else happens.
        var pointText = GetItem();
        if (pointText != null)
        {
            pointText.Show(position, point);
        }
    }
}
