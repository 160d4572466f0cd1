/*
 * Shows a step that opens the scoring panel for the marker's character. Entering forwards sets the
 * tutorial's score character, resets the score input and pops in the score toggles and score
 * bonus. Leaving backwards hides the input, deselects the character's button and deactivates the
 * bonus. Both directions show and hide the next button.
 */
using DG.Tweening;
using UnityEngine;

public class Turn26 : TutorialStep
{
    public LocalizedText text;
    public DynamicMarker marker;

    private void Start()
    {
        // Uses the character's localized string under key "Text3" as the text's argument.
        text.Arguments = new object[] { marker.Character.GetLocalizedString("Text3") };
    }

    protected override Tween DoShow(bool isForwards)
    {
        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Show(canvasGroup));
        sequence.Join(Utility.Show(Singleton<Tutorial>.Instance.nextButton));

        if (isForwards)
        {
            // Set as soon as DoShow runs, not when the sequence plays.
            Singleton<Tutorial>.Instance.ScoreCharacter = marker.Character;

            sequence.InsertCallback(0, () =>
            {
                // Inserted at time 0 so the input is reset before any toggle grows.
                Utility.Init(Singleton<Tutorial>.Instance.scoreInput, true);
            });

            ScoreToggle[] toggles = Singleton<Tutorial>.Instance.scoreToggles;
            for (int i = 0; i < toggles.Length; i++)
            {
                ScoreToggle scoreToggle = toggles[i];

                // From() grows each toggle from scale 0 to its current scale with an overshoot.
                // Starts are 0.1s apart, and each toggle is activated only when its own tween
                // starts.
                sequence.Insert(i * 0.1f, scoreToggle.transform.DOScale(0, 0.4f).From().OnStart(() =>
                {
                    scoreToggle.gameObject.SetActive(true);
                }).SetEase(Ease.OutBack));
            }

            Transform scoreBonus = Singleton<Tutorial>.Instance.scoreBonus;
            // Starts at 0.35s, so it overlaps the toggle pops rather than waiting for them.
            sequence.Insert(0.35f, scoreBonus.DOScale(0, 0.4f).From().OnStart(() =>
            {
                scoreBonus.gameObject.SetActive(true);
            }).SetEase(Ease.OutBack));
        }

        return sequence;
    }

    protected override Tween DoHide(bool isForwards)
    {
        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Hide(canvasGroup));
        sequence.Join(Utility.Hide(Singleton<Tutorial>.Instance.nextButton));

        if (!isForwards)
        {
            sequence.Join(Utility.Hide(Singleton<Tutorial>.Instance.scoreInput));

            sequence.Join(Singleton<Tutorial>.Instance.characterButtons[marker.Character.id].Deselect());

            sequence.AppendCallback(() =>
            {
                Singleton<Tutorial>.Instance.scoreBonus.gameObject.SetActive(false);
            });
        }

        return sequence;
    }
}
