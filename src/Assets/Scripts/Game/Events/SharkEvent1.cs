/*
 * First shark step. It moves the shark's anchors to the centre of its parent over half a second,
 * and only after that fades in the step's panel.
 */
using DG.Tweening;
using UnityEngine;

public class SharkEvent1 : Step
{
	public RectTransform shark;

	public override Tween Show(bool isForwards)
	{
		Vector2 anchor = new Vector2(.5f, .5f);

		Sequence sequence = DOTween.Sequence();
		sequence.Join(shark.DOAnchorMin(anchor, 0.5f));
		sequence.Join(shark.DOAnchorMax(anchor, 0.5f));
		sequence.Append(canvasGroup.Show(false));
		return sequence;
	}
}
