/*
 * Drives the confirm step for the bonus score, with the same structure as the earlier confirm step
 * but acting on the toggle at Turn27's index. Showing it wires the score confirm button to advance
 * the tutorial, and hiding it unwires the button. Entering backwards rebuilds the earlier state:
 * score character, selected button, full-size toggles and the bonus value at its target. Leaving
 * forwards clears it. Leaving backwards puts the toggle's text back from its ghost text and slides
 * the value home.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn28 : TutorialStep
{
    public DynamicMarker marker;

    protected override Tween DoShow(bool isForwards)
    {
        // Paired with the RemoveListener in DoHide.
        Singleton<Tutorial>.Instance.scoreConfirmButton.GetComponent<Button>().onClick.AddListener(Singleton<Tutorial>.Instance.OnNextClick);

        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Show(canvasGroup));
        sequence.Join(Utility.Show(Singleton<Tutorial>.Instance.scoreConfirmButton));

        if (!isForwards)
        {
            // characterButtons is indexed by character id, so the array must be in id order.
            CharacterButton selectedCharacterButton = Singleton<Tutorial>.Instance.characterButtons[marker.Character.id];
            // Runs at time 0, before the joined fade-in, so the restored state is in place when it
            // becomes visible.
            sequence.InsertCallback(0, () =>
            {
                Singleton<Tutorial>.Instance.ScoreCharacter = marker.Character;

                selectedCharacterButton.transform.localScale = Vector3.one;
                // Completing with callbacks jumps straight to the selected look.
                selectedCharacterButton.Select().Complete(true);
                selectedCharacterButton.gameObject.SetActive(true);

                foreach (ScoreToggle toggle in Singleton<Tutorial>.Instance.scoreToggles)
                {
                    toggle.transform.localScale = Vector3.one;
                }

                ScoreToggle scoreToggle = Singleton<Tutorial>.Instance.scoreToggles[Turn27.SCORE_TOGGLE_INDEX];

                // Same offset rule as Turn27's forwards hide, so this matches where that step left
                // the value.
                scoreToggle.scoreTransform.anchoredPosition = Game.SCORE_TOGGLE_TARGET_BONUS - scoreToggle.rectTransform.anchoredPosition;
            });

            // Fades the button in from alpha 0 to its current alpha over 0.25s.
            sequence.Join(selectedCharacterButton.canvasGroup.DOFade(0, 0.25f).From().SetEase(Ease.Linear));

            sequence.Join(Utility.Show(Singleton<Tutorial>.Instance.scoreInput));
        }

        return sequence;
    }

    protected override Tween DoHide(bool isForwards)
    {
        Singleton<Tutorial>.Instance.scoreConfirmButton.GetComponent<Button>().onClick.RemoveListener(Singleton<Tutorial>.Instance.OnNextClick);

        ScoreToggle scoreToggle = Singleton<Tutorial>.Instance.scoreToggles[Turn27.SCORE_TOGGLE_INDEX];

        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Hide(canvasGroup));
        sequence.Join(Utility.Hide(Singleton<Tutorial>.Instance.scoreConfirmButton));

        if (isForwards)
        {
            sequence.Join(Utility.Hide(Singleton<Tutorial>.Instance.scoreInput));

            sequence.Join(Singleton<Tutorial>.Instance.characterButtons[marker.Character.id].Deselect());

            sequence.AppendCallback(() =>
            {
                // Reset after the hides finish, so the jump back to zero is not seen.
                scoreToggle.scoreTransform.anchoredPosition = Vector2.zero;
            });
        }
        else
        {
            sequence.InsertCallback(0, () =>
            {
                // Restores the text that Turn27 replaced with the maximum score.
                scoreToggle.text.text = scoreToggle.ghostText.text;
            });
            sequence.Join(scoreToggle.scoreTransform.DOAnchorPos(Vector2.zero, 0.25f));
        }

        return sequence;
    }
}
