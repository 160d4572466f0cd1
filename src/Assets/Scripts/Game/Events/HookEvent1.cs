/*
 * First hook step. It drops the hook to y -610 with an overshoot over half a second, and only then
 * fades in the step's panel.
 */
using DG.Tweening;
using UnityEngine;

public class HookEvent1 : Step
{
	public RectTransform hook;

	public override Tween Show(bool isForwards)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Join(hook.DOAnchorPosY(-610f, 0.5f).SetEase(Ease.OutBack));
		sequence.Append(canvasGroup.Show(false));
		return sequence;
	}
}
