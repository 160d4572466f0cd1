/*
 * First treasure step. It pops the chest up to full scale with an overshoot over 0.4 s, and only
 * then fades in the step's panel.
 */
using DG.Tweening;
using UnityEngine;

public class TreasureEvent1 : Step
{
	public RectTransform treasureChest;

	public override Tween Show(bool isForwards)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Join(treasureChest.DOScale(1, 0.4f).SetEase(Ease.OutBack));
		sequence.Append(canvasGroup.Show(false));
		return sequence;
	}
}
