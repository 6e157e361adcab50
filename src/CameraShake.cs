using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes this transform around Target's position on the x and y axes. Z is always set to -10.
/// </summary>
public class CameraShake : MonoBehaviour
{
	private static CameraShake _instance;


	/// <summary>
	/// Holds the last instance that woke; there is no duplicate check.
	/// </summary>
	public static CameraShake Instance { get { return _instance; } }
    [HideInInspector]
	public bool isShaking;
	public Transform Target;

    private float shake = 0.1f;
    private float shakeAmount = 0.15f;
    private float decreaseFactor = 1.0f;

    void Awake()
    {
        _instance = this;
 
    }

    /// <summary>
    /// Amounts of zero or below are ignored. A call during a shake takes over its coroutine, so one
    /// coroutine at a time runs the shake timer.
    /// </summary>
    public void Shake(float amount)
    {

        if (amount > 0)
        {
            shakeAmount = amount;
            StopAllCoroutines();
            StartCoroutine(Shake());
        }
    }

    public IEnumerator Shake()
    {
        isShaking = true;
        yield return new WaitUntil(() =>

        {
            if (shake > 0)
            {
                Vector3 v = Random.insideUnitSphere * shakeAmount;
                transform.localPosition = new Vector3(Target.position.x + v.x, Target.position.y + v.y, -10);
                shake -= Time.deltaTime * decreaseFactor;
                return false;
            }
            else
            {
                isShaking = false;
                // The timer is reset here, at the end of a shake, so the next shake starts with a
                // full second.
                shake = 1.0f;
                return true;
            }
        });


    }
}
