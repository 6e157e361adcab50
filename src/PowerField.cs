/*
 * A pickup field that sits idle at a position until a ship touches it. It then spins, grows,
 * holds, shrinks and returns itself to PowerFieldPool. While active, it destroys missiles that
 * enter it and spawns an explosion at the contact point. m_Trigerred marks which of the two states
 * the field is in. Initialize resets the sprite, icon, scale and rotation each time the field is
 * reused.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class PowerField : MonoBehaviour
{
    [SerializeField]
    protected CircleCollider2D m_Collider2D;
    [SerializeField]
    protected Rigidbody2D m_Rigidbody2D;
    [SerializeField]
    protected Transform m_Visual;

    /// <summary>
    /// False while the field waits for a ship; true once it is active and destroys missiles.
    /// </summary>
    protected bool m_Trigerred;
    protected Sequence m_AnimSequence;
    public Rigidbody2D Rigidbody2D
    {
        get
        {
            return m_Rigidbody2D;
        }
    }

    public SpriteRenderer SpriteRenderer;
    public Sprite IdleSprite;
    public Sprite ActivatedSprite;
    public GameObject ActivatedIcon;

    public virtual void Initialize(Vector2 position)
    {
        // The position is set at once; scale and rotation are set only after the next physics
        // step.
        StartCoroutine(InitializeRoutine(position));
    }

    protected virtual void SetAnimation()
    {
        m_AnimSequence = DOTween.Sequence();
        // Grows to the maximum scale, waits PowerFieldDuration, then shrinks to zero over the same
        // grow time. For example, a grow time of 0.5 with a duration of 3 runs about 4 s before
        // OnAnimationEnd.
        m_AnimSequence.Append(transform.DOScale(GameManager.Instance.Values.PowerFieldMaxScale, GameManager.Instance.Values.PowerFieldGrowTime).SetEase(Ease.InQuart));
        m_AnimSequence.Append(transform.DOScale(0, GameManager.Instance.Values.PowerFieldGrowTime).SetDelay(GameManager.Instance.Values.PowerFieldDuration).SetEase(Ease.OutQuart));
        m_AnimSequence.AppendCallback(OnAnimationEnd);
        m_AnimSequence.SetAutoKill();
    }

    public virtual void OnAnimationEnd()
    {
        // Completes and removes the endless spin tween on the visual before the field goes back to
        // the pool.
        m_Visual.DOKill(true);
        PowerFieldPool.Instance.ReturnItem(this);
    }

    IEnumerator InitializeRoutine(Vector2 position)
    {
        m_Trigerred = false;
        m_Rigidbody2D.position = position;
        SpriteRenderer.sprite = IdleSprite;
        ActivatedIcon.SetActive(false);
        yield return new WaitForFixedUpdate();
        transform.localScale = Utilities.v3_one * GameManager.Instance.Values.PowerFieldInitialScale;
        m_Visual.eulerAngles = Utilities.v3_zero;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Missiles count only once the field is active; ship contact counts only while it is idle,
        // so the animation starts only once.
        if (m_Trigerred && other.CompareTag(GameTags.MissileTag))
        {
            var missile = other.GetComponent<Missile>();
            MissileExplosion explosion = MissileExplosionPool.Instance.GetItem();
            if (explosion != null)
                explosion.Initialize(Rigidbody2D.position + (missile.Position - Rigidbody2D.position) * (m_Collider2D.radius / (m_Collider2D.radius + missile.Collider2D.radius)));
            missile.Kill(false);
        }
        else if (!m_Trigerred && other.CompareTag(GameTags.ShipTag))
        {
            SetAnimation();
            // Turns the visual one full circle every 10 s with no end; OnAnimationEnd stops it.
            m_Visual.DOLocalRotate(new Vector3(0, 0, 360), 10, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
            m_Trigerred = true;
            SpriteRenderer.sprite = ActivatedSprite;
            ActivatedIcon.SetActive(true);
        }
    }
}
