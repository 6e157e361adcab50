/*
 * Plays a pooled explosion effect. Either Initialize overload places the effect and activates it,
 * one under a parent in local space and the other in world space. When its particle system stops,
 * Unity calls OnParticleSystemStopped, which returns the effect to MissileExplosionPool.
 */
using UnityEngine;

public class MissileExplosion : MonoBehaviour
{
    float time;

	public void Initialize(Transform parent, Vector3 localPosition)
	{
		transform.parent = parent;
		transform.localPosition = localPosition;
		gameObject.SetActive(true);
	}

    public void Initialize(Vector3 position)
    {
        transform.position = position;
        gameObject.SetActive(true);
    }

    void OnParticleSystemStopped()
	{
		MissileExplosionPool.Instance.ReturnItem(this);
	}
}
