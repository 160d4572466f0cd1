/*
 * Floats a "+gain" label up while the panel appears, then shows the player display and counts its
 * score from scoreFrom up to scoreTo. The next button is shown only when entering forwards and
 * hidden only when leaving backwards.
 */
using DG.Tweening;
using UnityEngine.UI;

public class TurnScore : TutorialStep {
	public int scoreFrom;
	public int scoreTo;

	protected override Tween DoShow(bool isForwards) {
		Text scoreText = Tutorial.Instance.scoreText;
		// The label is the difference, e.g. scoreFrom 3 and scoreTo 8 give "+" followed by the
		// localized 5.
		scoreText.text = "+" + LocalizationManager.Instance.GetLocalizedScoreString(scoreTo - scoreFrom);
		scoreText.SetAlpha(0);
		scoreText.rectTransform.anchoredPosition = new UnityEngine.Vector2(0, -90);
		scoreText.gameObject.SetActive(true);

		PlayerDisplay playerDisplay = Tutorial.Instance.playerDisplay;
		// Reset on every entry, so the count replays from scoreFrom in either direction.
		playerDisplay.Score = scoreFrom;

		Sequence sequence = DOTween.Sequence().Append(canvasGroup.Show());
		if (isForwards) {
			sequence.Join(Tutorial.Instance.nextButton.Show());
		}

		// The label rises from y -90 to 10 over 1 s and fades in over the first 0.25 s. It fades
		// out from 0.75 s so it is gone at 1 s, and is then deactivated.
		sequence.Join(scoreText.rectTransform.DOAnchorPosY(10, 1)
		                       .SetEase(Ease.Linear))
		        .Join(scoreText.DOFade(1, 0.25f)
		                       .SetEase(Ease.Linear))
		        .Insert(0.75f, scoreText.DOFade(0, 0.25f)
		                                .SetEase(Ease.Linear)
		                                .OnComplete(() => scoreText.gameObject.SetActive(false)))
		        .Append(playerDisplay.canvasGroup.Show())
		        .Append(playerDisplay.TweenScore(scoreTo));
		return sequence;
	}

	protected override Tween DoHide(bool isForwards) {
		Sequence sequence = DOTween.Sequence().Append(canvasGroup.Hide())
		                              .Join(Tutorial.Instance.playerDisplay.canvasGroup.Hide());
		if (!isForwards) {
			sequence.Join(Tutorial.Instance.nextButton.Hide());
		}

		return sequence;
	}
}
