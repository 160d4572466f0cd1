/*
 * Asks the player to confirm the score, with the confirm button wired to OnNextClick while the
 * step is shown. Entering backwards first rebuilds the state that Turn8 leaves when moving
 * forwards: selected character, full-size toggles and the chosen toggle's score moved. Leaving
 * forwards clears that state; leaving backwards only slides the score back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn9 : TutorialStep {
	public DynamicMarker marker;

	protected override Tween DoShow(bool isForwards) {
		Tutorial.Instance.scoreConfirmButton.GetComponent<Button>().onClick.AddListener(Tutorial.Instance.OnNextClick);

		Sequence sequence = DOTween.Sequence().Append(canvasGroup.Show())
		                              .Join(Tutorial.Instance.scoreConfirmButton.Show());
		if (!isForwards) {
			CharacterButton selectedCharacterButton = Tutorial.Instance.characterButtons[marker.Character.id];
			// Runs at time 0 so the restored state is in place before anything becomes visible.
			sequence.InsertCallback(0, () => {
				                        Tutorial.Instance.ScoreCharacter = marker.Character;

				                        selectedCharacterButton.transform.localScale = Vector3.one;
				                        selectedCharacterButton.Select()
				                                               .Complete();
				                        selectedCharacterButton.gameObject.SetActive(true);

				                        ScoreToggle[] scoreToggles = Tutorial.Instance.scoreToggles;
				                        foreach (ScoreToggle scoreToggle in scoreToggles) {
					                        scoreToggle.transform.localScale = Vector3.one;
				                        }

				                        ScoreToggle exceptionToggle = scoreToggles[Turn8.SCORE_TOGGLE_INDEX];
				                        // Same offset formula Turn8 animates toward, applied
				                        // instantly here.
				                        exceptionToggle.scoreTransform.anchoredPosition = Game.SCORE_TOGGLE_TARGET_DEFAULT - exceptionToggle.rectTransform.anchoredPosition;
			                        })
			        .Join(selectedCharacterButton.canvasGroup.DOFade(0, 0.25f)
			                                     .From()
			                                     .SetEase(Ease.Linear))
			        .Join(Tutorial.Instance.scoreInput.Show());
		}

		return sequence;
	}

	protected override Tween DoHide(bool isForwards) {
		Tutorial.Instance.scoreConfirmButton.GetComponent<Button>().onClick.RemoveListener(Tutorial.Instance.OnNextClick);

		ScoreToggle scoreToggle = Tutorial.Instance.scoreToggles[Turn8.SCORE_TOGGLE_INDEX];

		Sequence sequence = DOTween.Sequence().Append(canvasGroup.Hide())
		                              .Join(Tutorial.Instance.scoreConfirmButton.Hide());
		if (isForwards) {
			sequence.Join(Tutorial.Instance.scoreInput.Hide())
			        .Join(Tutorial.Instance.characterButtons[marker.Character.id].Deselect())
			        .AppendCallback(() => scoreToggle.scoreTransform.anchoredPosition = Vector2.zero);
		} else {
			// Going back to Turn8, the score slides home visibly.
			sequence.Join(scoreToggle.scoreTransform.DOAnchorPos(Vector2.zero, 0.25f));
		}

		return sequence;
	}
}
