/*
 * Base for tween effects: enabling the object calls showEffect, which subclasses override to start
 * a DOTween tween using the shared loop, duration and ease fields.
 */
using UnityEngine;
using DG.Tweening;

public class BaseEffect : MonoBehaviour
{
	[SerializeField]
	protected bool m_IsLoop;

	[SerializeField]
	protected LoopType m_LoopType;

	[SerializeField]
	protected float m_Duration = Config.EFFECT_DURATION;
	public float Duration
	{
		get
		{
			return m_Duration;
		}
	}

	[SerializeField]
	protected Ease m_EaseType = Ease.Linear;

	protected virtual void OnEnable ()
	{
		showEffect();
	}

	public virtual void showEffect()
	{
	}

	public virtual void hideEffect()
	{
	}
}
