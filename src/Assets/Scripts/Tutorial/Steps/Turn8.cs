/*
 * Asks the player to pick the score toggle at SCORE_TOGGLE_INDEX; any change to it advances the
 * tutorial. Entering forwards sets the scoring character, resets the score input and pops the
 * toggles in. Leaving forwards slides the chosen toggle's score toward a target point. Leaving
 * backwards hides the input and deselects the character.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn8 : TutorialStep {
	/// <summary>
	/// Also read by Turn9 to find the same toggle.
	/// </summary>
	public const int SCORE_TOGGLE_INDEX = 2;
	public LocalizedText text;
	public DynamicMarker marker;
	public Image pointer;

	void Start() {
		// The text's argument is the character's "Text2" localized string.
		text.Arguments = new object[] { marker.Character.GetLocalizedString("Text2") };
	}

	protected override Tween DoShow(bool isForwards) {
		ScoreToggle[] scoreToggles = Tutorial.Instance.scoreToggles;
		// Removed again in DoHide, so each visit adds exactly one listener.
		scoreToggles[SCORE_TOGGLE_INDEX].toggle.onValueChanged.AddListener(OnScoreToggleValueChanged);

		if (isForwards) {
			Tutorial.Instance.ScoreCharacter = marker.Character;

			Sequence sequence = DOTween.Sequence().AppendCallback(() => Tutorial.Instance.scoreInput.Init())
			                              .Append(canvasGroup.Show());
			for (int i = 0; i < scoreToggles.Length; i++) {
				ScoreToggle scoreToggle = scoreToggles[i];
				// Toggles grow from zero with an overshoot ease, 0.1 s apart, and each is
				// activated only when its own tween starts.
				sequence.Insert(i * 0.1f, scoreToggle.transform.DOScale(0, 0.4f)
				                                           .From()
				                                           .SetEase(Ease.OutBack)
				                                           .OnStart(() => scoreToggle.gameObject.SetActive(true)));
			}

			return sequence.Insert(0.2f, pointer.Show());
		}

		// Coming back skips the pop-in, so the pointer is restored directly.
		pointer.Init(true);
		return canvasGroup.Show();
	}

	void OnScoreToggleValueChanged(bool isOn) {
		// isOn is ignored, so switching the toggle on or off both advance the tutorial.
		Tutorial.Instance.OnNextClick();
	}

	protected override Tween DoHide(bool isForwards) {
		ScoreToggle scoreToggle = Tutorial.Instance.scoreToggles[SCORE_TOGGLE_INDEX];
		scoreToggle.toggle.onValueChanged.RemoveListener(OnScoreToggleValueChanged);

		Sequence sequence = DOTween.Sequence().Append(canvasGroup.Hide());
		if (isForwards) {
			// The offset is the target minus the toggle's own position, e.g. a target of (0,200)
			// and a toggle at (120,50) give (-120,150).
			sequence.Join(scoreToggle.scoreTransform.DOAnchorPos(Game.SCORE_TOGGLE_TARGET_DEFAULT - scoreToggle.rectTransform.anchoredPosition, 0.25f));
		} else {
			sequence.Join(Tutorial.Instance.scoreInput.Hide())
			        .Join(Tutorial.Instance.characterButtons[marker.Character.id].Deselect());
		}

		return sequence.AppendCallback(() => pointer.Init(false));
	}
}
