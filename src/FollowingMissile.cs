/*
 * Acts as a marker whose real colour is stored but shown only on demand. Initialize stores the
 * colour, then Hide turns the sprite white, and Show brings the stored colour back. MovePosition
 * steps toward a point by at most moveAmount.
 */
using UnityEngine;

public class FollowingMissile : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;

    Color m_Color;

    public void Initialize(Vector3 position, Color color)
    {
		SetColor(color);
		SetPosition(position);
		Hide();
	}

	public void SetPosition(Vector3 position)
	{
		transform.localPosition = position;
	}

	public void MovePosition(Vector3 position, float moveAmount)
	{
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, position, moveAmount); ;
	}

	public void SetColor(Color color)
	{
		m_Color = color;
        SpriteRenderer.color = color;
    }

	public void Show()
    {
        SpriteRenderer.color = m_Color;
    }

	public void Hide()
	{
		SpriteRenderer.color = Color.white;
	}
}
