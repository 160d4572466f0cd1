/*
 * Fades the panel in and out. The turnStep group is brought back with it when entering backwards
 * and faded out with it when leaving forwards.
 */
using DG.Tweening;
using UnityEngine;

public class Turn35 : TutorialStep {
	public CanvasGroup turnStep;

	protected override Tween DoShow(bool isForwards) {
		if (isForwards) {
			return canvasGroup.Show();
		}

		return DOTween.Sequence().Append(canvasGroup.Show())
		                 .Join(turnStep.Show());
	}

	protected override Tween DoHide(bool isForwards) {
		if (isForwards) {
			return DOTween.Sequence().Append(canvasGroup.Hide())
			                 .Join(turnStep.Hide());
		}

		return canvasGroup.Hide();
	}
}
