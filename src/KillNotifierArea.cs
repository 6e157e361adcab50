/*
 * Queues kill messages and plays them one at a time through a "Show" animation. AddMessage puts
 * the destroyed name in red and enqueues it with its points. Update dequeues the next entry only
 * after the previous animation's length has passed. Start measures that length once, and enabling
 * the object drops any pending messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KillNotifierArea : MonoBehaviour
{
	private struct NotificationData
	{
		public string message;
		public int point;

		public NotificationData(string message, int point)
		{
			this.message = message;
			this.point = point;
		}
	}

	public KillNotifierMessage MessageText;
	public Animator Animator;

	private float m_AnimationFinishTime;
	private float m_AnimationDuration;

	private Queue<NotificationData> m_NotifierMessages = new Queue<NotificationData>();

	private IEnumerator Start()
	{
		// Starting at normalized time 1 parks the clip at its end, and the state info is read a
		// frame later, once the animator is in the state.
		Animator.Play("Show", -1, 1f);
		yield return new WaitForEndOfFrame();

		// A zero-speed state gives a duration of 0, so Update then shows a queued message every
		// frame.
		if (Animator.GetCurrentAnimatorStateInfo(0).speed != 0)
			m_AnimationDuration = Animator.GetCurrentAnimatorStateInfo(0).length;
		else
			m_AnimationDuration = 0;
	}

	private void OnEnable()
	{
		m_NotifierMessages.Clear();
		m_AnimationFinishTime = 0f;
		Animator.Play("Show", -1, 1f);
	}

	private void Update()
	{
		if (m_NotifierMessages.Count > 0 && Time.time > m_AnimationFinishTime)
		{
			var data = m_NotifierMessages.Dequeue();
			MessageText.SetData(data.message, data.point);
			Animator.Play("Show", -1, 0);
			m_AnimationFinishTime = Time.time + m_AnimationDuration;
		}
	}

	public void AddMessage(string name, int point)
	{
		m_NotifierMessages.Enqueue(new NotificationData(string.Format("You destroyed <color=red>\"{0}\"</color>", name), point));
	}
}
