/*
 * Fades a sibling CanvasGroup's alpha with DOTween: showEffect tweens from the source alpha to the
 * destination, and hideEffect plays the same fade in reverse.
 */
using UnityEngine;
using DG.Tweening;

public class CanvasGroupFadeEffect : BaseEffect
{
	[SerializeField]
	[ReadOnly]
	private CanvasGroup m_CanvasGroup;

	[SerializeField]
	private float m_SourceAlpha = 1f;

	[SerializeField]
	private float m_DestAlpha = 1f;

	private void OnValidate ()
	{
		m_CanvasGroup = GetComponent<CanvasGroup> ();
		// The source alpha is overwritten from the group's alpha whenever the editor validates, so
		// a value typed into it does not stick.
		m_SourceAlpha = m_CanvasGroup.alpha;
	}

	public override void showEffect()
	{
		base.showEffect ();

		m_CanvasGroup.DOKill(false);
		m_CanvasGroup.alpha = m_SourceAlpha;
		// A loop count of -1 makes DOTween repeat forever; otherwise the fade plays once.
		m_CanvasGroup.DOFade(m_DestAlpha, m_Duration).SetLoops(m_IsLoop == true ? -1 : 1, m_LoopType).SetEase(m_EaseType);
	}

	public override void hideEffect()
	{
		base.hideEffect ();

		m_CanvasGroup.DOKill(false);
		m_CanvasGroup.alpha = m_DestAlpha;
		m_CanvasGroup.DOFade(m_SourceAlpha, m_Duration).SetLoops(m_IsLoop == true ? -1 : 1, m_LoopType).SetEase(m_EaseType);
	}
}
