/*
 * Pops its object in with a DOTween scale tween on every enable, from zero to the scale captured
 * in the editor, and raises AnimationDone when that tween finishes. On disable it restores that
 * scale and starts a tween back to zero at twice the duration.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
public class ZoomInAction : MonoBehaviour
{
    [SerializeField] UnityEvent m_AnimateDone;

    [SerializeField] float m_Duration = 0.25f;
    [SerializeField] Ease m_EaseType = Ease.OutBack;

    [SerializeField] Vector3 m_OrgScale;

    public UnityEvent AnimationDone
    {
        get { return m_AnimateDone; }
    }

    void OnValidate()
    {
        // The target scale is taken from the transform whenever inspector values change.
        m_OrgScale = transform.localScale;
    }

    void OnEnable()
    {
        transform.localScale = Vector2.zero;
        // Any running tween on this transform is killed first, so the two animations never
        // overlap.
        transform.DOKill();
        transform.DOScale(m_OrgScale, m_Duration).SetEase(m_EaseType).OnComplete(onScaleComplete);
    }

    void OnDisable()
    {
        transform.localScale = m_OrgScale;
        transform.DOKill();
        transform.DOScale(Vector3.zero, m_Duration * 2).SetEase(m_EaseType);
    }

    void onScaleComplete()
    {
        if (m_AnimateDone != null)
            m_AnimateDone.Invoke();
    }
}
