/*
 * Builds a shark animation in Init and hands it to InitLoop. Showing and hiding fade the panel and
 * shark together. The board and next button are shown only when coming back and hidden only when
 * leaving forwards; leaving backwards hides the markers instead.
 */
using DG.Tweening;
using UnityEngine;

public class Turn34 : TutorialStep {
	public CanvasGroup shark;
	public RectTransform sharkTransform;
	public CanvasGroup markers;

	public override void Init() {
		// Rest height read once, so both snap callbacks return the shark to it rather than to
		// wherever a tween stopped.
		float sharkY = sharkTransform.anchoredPosition.y;

		// One pass lasts 4 s: rise 47 units in 0.25 s, hold 1 s, snap back, wait 0.5 s, dip 47
		// units, hold 1 s, snap back.
		loop = DOTween.Sequence().Append(sharkTransform.DOAnchorPosY(sharkY + 47, 0.25f))
		                 .AppendInterval(1)
		                 .AppendCallback(() => sharkTransform.SetY(sharkY))
		                 .AppendInterval(0.5f)
		                 .Append(sharkTransform.DOAnchorPosY(sharkY - 47, 0.25f))
		                 .AppendInterval(1)
		                 .AppendCallback(() => sharkTransform.SetY(sharkY));
		InitLoop(0.5f);
	}

	protected override Tween DoShow(bool isForwards) {
		Sequence sequence = DOTween.Sequence().Append(canvasGroup.Show())
		                              .Join(shark.Show());
		if (!isForwards) {
			sequence.Join(Tutorial.Instance.board.Show())
			        .Join(Tutorial.Instance.nextButton.Show());
		}

		return sequence;
	}

	protected override Tween DoHide(bool isForwards) {
		Sequence sequence = DOTween.Sequence().Append(canvasGroup.Hide())
		                              .Join(shark.Hide());
		if (isForwards) {
			sequence.Join(Tutorial.Instance.board.Hide())
			        .Join(Tutorial.Instance.nextButton.Hide());
		} else {
			sequence.Join(markers.Hide());
		}

		return sequence;
	}
}
