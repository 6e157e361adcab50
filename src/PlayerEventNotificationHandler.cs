/*
 * Queues player event notifications and shows them one at a time, at least 0.2 s apart, cycling
 * through the child TextMeshPro labels. Each message fades out and drifts upward over m_Duration
 * while a glow sprite flashes the same color and fades. NotificationType values index
 * m_NotificationColors and m_NotificationTexts, so all three must keep the same order. OnDisable
 * kills tweens, hides labels, empties the queue and clears the glow.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PlayerEventNotificationHandler : MonoBehaviour
{
    public enum NotificationType
    {
        Kill,
        Damage,
        Health,
        FullHealth,
        Missile,
        Point,
        Stealth
    }

    /// <summary>
    /// One queued message: its format string, the number inserted into it, its color and its
    /// alignment.
    /// </summary>
    private struct MessageInfo
    {
        public int count;
        public string message;
        public Color color;
        public TextAlignmentOptions textAlignment;

        public MessageInfo(int count, string message, Color color, TextAlignmentOptions textAlignment)
        {
            this.count = count;
            this.message = message;
            this.color = color;
            this.textAlignment = textAlignment;
        }
    }

    public SpriteRenderer GlowRenderer;
    /// <summary>
    /// Index of the next label to use; Update wraps it to the label count.
    /// </summary>
    private int m_Count;
    private Color m_ColorWithoutAlpha;
    /// <summary>
    /// Indexed by NotificationType; for example, Damage (1) shows red and Stealth (6) shows
    /// magenta.
    /// </summary>
    private Color[] m_NotificationColors = new Color[]
    {
        Color.white,
        Color.red,
        Color.green,
        Color.green,
        Color.cyan,
        Color.yellow,
        Color.magenta
    };

    /// <summary>
    /// {0} is filled with the amount; for example, Missile with amount 3 reads "3 Missile".
    /// FullHealth and Stealth ignore the amount.
    /// </summary>
    private string[] m_NotificationTexts = new string[]
    {
        "{0} Kill",
        "{0} Damage",
        "{0} Health",
        "Full Health",
        "{0} Missile",
        "{0} Point",
        "Stealth Mode"
    };

    private List<TextMeshPro> m_MessageTexts = new List<TextMeshPro>();
    private Queue<MessageInfo> m_MessageQueue = new Queue<MessageInfo>();
    /// <summary>
    /// Seconds each message takes to fade and rise, and the glow's fade time.
    /// </summary>
    private float m_Duration = 0.75f;
    /// <summary>
    /// Time of the last message shown; Update uses it to space messages at least 0.2 s apart.
    /// </summary>
    private float m_LastShowTime;

    private void OnDisable()
    {
        foreach (var messageText in m_MessageTexts)
        {
            messageText.DOKill();
            messageText.transform.DOKill();
            messageText.renderer.enabled = false;
        }

        m_MessageQueue.Clear();
        m_Count = 0;
        GlowRenderer.DOKill();
        GlowRenderer.color = m_ColorWithoutAlpha;
    }

    /// <summary>
    /// Unlike OnDisable, this only drops queued messages and restarts the label cycle; running
    /// tweens keep playing.
    /// </summary>
    public void Reset()
    {
        m_MessageQueue.Clear();
        m_Count = 0;
    }

    private void Awake()
    {
        m_ColorWithoutAlpha = Color.white;
        m_ColorWithoutAlpha.a = 0;

        // Passing true also collects inactive child labels.
        foreach (var t in GetComponentsInChildren<TextMeshPro>(true))
        {
            m_MessageTexts.Add(t);
        }
    }

    public void AddNotification(NotificationType notificationType, int amount = 0)
    {
        // Kill messages are right-aligned and every other type is left-aligned.
        var alignment = notificationType == NotificationType.Kill ? TextAlignmentOptions.BottomRight : TextAlignmentOptions.BottomLeft;
        m_MessageQueue.Enqueue(new MessageInfo(amount, m_NotificationTexts[(int)notificationType], m_NotificationColors[(int)notificationType], alignment));
    }

    private void Update()
    {
        // With no labels found, messages stay queued and nothing is shown.
        if (m_MessageQueue.Count > 0 && m_MessageTexts.Count > 0)
        {
            if (Time.time - m_LastShowTime > 0.2f)
            {
                // Wraps the label index, so with 3 labels the fourth message reuses label 0 even
                // if it is still fading; that fade is killed first.
                m_Count %= m_MessageTexts.Count;
                var messageText = m_MessageTexts[m_Count];
                var messageInfo = m_MessageQueue.Dequeue();

                // Stops the label's earlier fade and move without running their completion
                // callback, so the old fade cannot hide the new text.
                messageText.DOKill();
                messageText.transform.DOKill();
                messageText.renderer.enabled = true;
                messageText.text = string.Format(messageInfo.message, messageInfo.count);
                messageText.alignment = messageInfo.textAlignment;
                messageText.color = messageInfo.color;
                messageText.transform.localPosition = Vector3.zero;
                // Hides the renderer once the fade reaches zero alpha.
                messageText.DOFade(0, m_Duration).OnComplete(() => messageText.renderer.enabled = false);
                messageText.transform.DOLocalMoveY(2, m_Duration);

                GlowRenderer.DOKill();
                GlowRenderer.color = messageInfo.color;
                // The glow restarts at full message color and fades over the same duration.
                GlowRenderer.DOFade(0, m_Duration);

                m_LastShowTime = Time.time;
                ++m_Count;
            }
        }
    }
}
