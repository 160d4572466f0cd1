/*
 * Fades the panel and the bag in together, then plays the bag's fill tween once both are visible.
 * Hiding fades both out in either direction.
 */
using DG.Tweening;
using UnityEngine;

public class Turn32 : TutorialStep {
	public Bag bag;

	protected override Tween DoShow(bool isForwards) {
		return DOTween.Sequence().Append(canvasGroup.Show())
		                 .Join(bag.canvasGroup.Show())
						 .Append(bag.Fill());
	}

	protected override Tween DoHide(bool isForwards) {
		return DOTween.Sequence().Append(canvasGroup.Hide())
		                 .Join(bag.canvasGroup.Hide());
	}
}
