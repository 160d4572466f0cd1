/*
 * Fades this step's panel in and out. When the step is entered backwards, the shared board fades
 * in with it, and when it is left forwards, the board fades out with it.
 */
using DG.Tweening;

public class Turn31 : TutorialStep {
	protected override Tween DoShow(bool isForwards) {
		if (isForwards) {
			return canvasGroup.Show();
		}

		return DOTween.Sequence().Append(canvasGroup.Show())
		                 .Join(Tutorial.Instance.board.Show());
	}

	protected override Tween DoHide(bool isForwards) {
		if (isForwards) {
			return DOTween.Sequence().Append(canvasGroup.Hide())
			                 .Join(Tutorial.Instance.board.Hide());
		}

		return canvasGroup.Hide();
	}
}
