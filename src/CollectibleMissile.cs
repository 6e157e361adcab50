/*
 * Serves as a pickup body whose sprite, rigidbody and collider are assigned in the inspector.
 * Initialize tints it and places it through the rigidbody, and Start resets its scale to one.
 */
using UnityEngine;

public class CollectibleMissile : MonoBehaviour
{
	[SerializeField]
	protected SpriteRenderer m_SpriteRenderer;
	[SerializeField]
	protected Rigidbody2D m_Rigidbody2D;
	[SerializeField]
	protected CircleCollider2D m_Collider2D;

	public SpriteRenderer SpriteRenderer { get { return m_SpriteRenderer; } }
	public Rigidbody2D Rigidbody2D { get { return m_Rigidbody2D; } }
	public CircleCollider2D Collider2D { get { return m_Collider2D; } }

    void Start()
    {
		transform.localScale = Utilities.v3_one;
    }

    public virtual void Initialize(Vector2 position, Color color)
	{
		m_SpriteRenderer.color = color;
		m_Rigidbody2D.position = position;
	}
}
