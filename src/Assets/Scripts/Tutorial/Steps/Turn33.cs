/*
 * Fades the panel in, and also the board when moving forwards, then resets the markers and pops
 * each marker transform in from zero scale in turn. Going back, it fades out the panel and board
 * and then resets the markers with Init(false).
 */
using DG.Tweening;
using UnityEngine;

public class Turn33 : TutorialStep {
	public CanvasGroup markers;
	public Transform[] markerTransforms;

	protected override Tween DoShow(bool isForwards) {
		Sequence sequence = DOTween.Sequence().Append(canvasGroup.Show());
		if (isForwards) {
			sequence.Join(Tutorial.Instance.board.Show());
		}

		sequence.AppendCallback(() => markers.Init());

		// Measured after the Init callback so the pop-ins start only once the fades are done; each
		// marker starts 0.025 s after the previous, e.g. the fourth at duration + 0.075.
		float duration = sequence.Duration();
		for (int i = 0; i < markerTransforms.Length; i++) {
			sequence.Insert(duration + i * 0.025f,
				markerTransforms[i].DOScale(0, 0.25f).From());
		}

		return sequence;
	}

	protected override Tween DoHide(bool isForwards) {
		if (isForwards) {
			return canvasGroup.Hide();
		}

		return DOTween.Sequence().Join(canvasGroup.Hide())
		                 .Join(Tutorial.Instance.board.Hide())
		                 .AppendCallback(() => markers.Init(false));
	}
}
