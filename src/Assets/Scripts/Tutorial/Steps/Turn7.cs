/*
 * Asks the player to click the marker's character button. Showing wires that button to OnNextClick
 * and pops in every character button, and hiding unwires it. Leaving forwards keeps the chosen
 * button selected and hides the rest; leaving backwards hides all of them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn7 : TutorialStep {
	public LocalizedText text;
	public DynamicMarker marker;
	public Image pointer;

	void Start() {
		text.Arguments = new object[] { marker.Character.AccusativeSingular };
		// Character buttons are indexed by character id; the pointer is lined up horizontally with
		// the matching button.
		pointer.rectTransform.SetX(Tutorial.Instance.characterButtons[marker.Character.id].rectTransform.anchoredPosition.x);
	}

	protected override Tween DoShow(bool isForwards) {
		// Paired with the RemoveListener in DoHide, so repeated visits don't stack listeners.
		Tutorial.Instance.characterButtons[marker.Character.id].button.onClick.AddListener(Tutorial.Instance.OnNextClick);

		Sequence sequence = DOTween.Sequence().Append(canvasGroup.Show());
		CharacterButton[] characterButtons = Tutorial.Instance.characterButtons;
		for (int i = 0; i < characterButtons.Length; i++) {
			CharacterButton characterButton = characterButtons[i];
			// Buttons appear 0.1 s apart, and the pointer appears together with the button it
			// points at.
			float delay = i * 0.1f;
			sequence.Insert(delay, characterButton.Show());
			if (characterButton.character == marker.Character) {
				sequence.Insert(delay, pointer.Show());
			}
		}

		return sequence;
	}

	protected override Tween DoHide(bool isForwards) {
		Tutorial.Instance.characterButtons[marker.Character.id].button.onClick.RemoveListener(Tutorial.Instance.OnNextClick);

		Sequence sequence = DOTween.Sequence().Append(canvasGroup.Hide());
		if (isForwards) {
			foreach (CharacterButton characterButton in Tutorial.Instance.characterButtons) {
				if (characterButton.character == marker.Character) {
					sequence.Join(characterButton.Select());
				} else {
					sequence.Join(characterButton.Hide());
				}
			}
		} else {
			foreach (CharacterButton characterButton in Tutorial.Instance.characterButtons) {
				sequence.Join(characterButton.Hide());
			}
		}

		// The pointer is reset only after every fade has finished.
		return sequence.AppendCallback(() => pointer.Init(false));
	}
}
