/*
 * Shows a floating "+N" score label taken from PointTextPool. Show places the label and starts a
 * DOTween sequence that, over 1.25 seconds, fades it out, grows its font from 15 to 22 and raises
 * it 2 units. When the sequence completes, Reset restores an opaque green colour and returns the
 * label to the pool.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

[RequireComponent(typeof(TextMeshPro))]
public class CollectedPointText : MonoBehaviour
{
	[SerializeField]
	TextMeshPro m_Text;

	Tween m_FontSizeTween;

	const float ANIM_LENGTH = 1.25f;

	Sequence m_AnimSequence;

	public void Show(Vector3 position, int point)
	{
		m_Text.fontSize = 15f;

		transform.localPosition = position;
		m_Text.text = string.Format("+{0}", point);

		m_AnimSequence = DOTween.Sequence();
		
		m_AnimSequence.Join(m_Text.DOFade(0f, ANIM_LENGTH))
					.Join(DOTween.To(()=> m_Text.fontSize, x => m_Text.fontSize = x, 22f, ANIM_LENGTH))
					.Join(transform.DOLocalMoveY(position.y + 2f, ANIM_LENGTH))
					.OnComplete(Reset)
					.SetAutoKill(true);
	}

	public void Reset()
	{
		m_AnimSequence = null;

		m_Text.color = Color.green;
		m_Text.text = string.Empty;

		PointTextPool.Instance.ReturnItem(this);
	}

}
