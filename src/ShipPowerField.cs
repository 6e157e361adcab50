/*
 * A power field that starts already active at scale zero, so it spins and plays the grow, hold and
 * shrink sequence at once. It destroys missiles through the base trigger handler and finally
 * returns itself to ShipPowerFieldPool. Unlike the pickup field, it does not touch the sprite or
 * the activated icon.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class ShipPowerField : PowerField
{
    public override void Initialize(Vector2 position)
    {
        StartCoroutine(InitializeRoutine(position));
    }

    protected override void SetAnimation()
    {
        m_AnimSequence = DOTween.Sequence();
        m_AnimSequence.Append(transform.DOScale(GameManager.Instance.Values.PowerFieldMaxScale, GameManager.Instance.Values.PowerFieldGrowTime).SetEase(Ease.InQuart));
        m_AnimSequence.Append(transform.DOScale(0, GameManager.Instance.Values.PowerFieldGrowTime).SetDelay(GameManager.Instance.Values.PowerFieldDuration).SetEase(Ease.OutQuart));
        m_AnimSequence.AppendCallback(OnAnimationEnd);
    }

    /// <summary>
    /// Completes the endless spin tween so it stops before reuse, as the base field does.
    /// </summary>
    public override void OnAnimationEnd()
    {
        m_Visual.DOKill(true);
        ShipPowerFieldPool.Instance.ReturnItem(this);
    }

    IEnumerator InitializeRoutine(Vector2 position)
    {
        // Being active from the start means the base trigger handler destroys missiles, and a ship
        // touching it does not restart the sequence.
        m_Trigerred = true;
        m_Rigidbody2D.position = position;
        yield return new WaitForFixedUpdate();
        // Starting from zero scale lets the sequence grow the field out of nothing.
        transform.localScale = Utilities.v3_zero;
        m_Visual.DOLocalRotate(new Vector3(0, 0, 360), 10, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
        SetAnimation();
    }
}
