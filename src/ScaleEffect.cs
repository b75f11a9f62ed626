/*
 * Each showEffect, including the one on enable, resets the transform to a uniform start scale and
 * DOTween-scales it toward the destination, looping when set.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleEffect : BaseEffect
{
	[SerializeField]
	private float m_StartScale = 1f;

	[SerializeField]
	private float m_DestinationScale = 1.5f;

	public override void showEffect()
	{
		base.showEffect ();

		transform.DOKill(false);
		transform.localScale = new Vector3(m_StartScale, m_StartScale, m_StartScale);
		transform.DOScale(m_DestinationScale, m_Duration).SetLoops(m_IsLoop == true ? -1 : 1, m_LoopType).SetEase(m_EaseType);
	}
}
