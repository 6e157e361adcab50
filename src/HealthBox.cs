/*
 * Places a health pickup. Start scales it by HealthBoxScale and then calls
 * Physics2D.SyncTransforms so the collider matches the new scale right away, and Initialize
 * positions it through its rigidbody.
 */
using UnityEngine;

public class HealthBox : MonoBehaviour
{
	[SerializeField]
	protected Rigidbody2D m_Rigidbody2D;

	public Rigidbody2D Rigidbody2D { get { return m_Rigidbody2D; } }
	
    void Start()
    {
		transform.localScale = Utilities.v3_one * GameManager.Instance.Values.HealthBoxScale;
		Physics2D.SyncTransforms();
    }

	public virtual void Initialize(Vector2 position)
	{
		m_Rigidbody2D.position = position;
	}
}
