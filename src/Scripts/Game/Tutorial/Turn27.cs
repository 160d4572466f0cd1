/*
 * Shows a step that advances when the toggle at index 6 changes value, by listening while shown
 * and unlisening on hide. Leaving forwards sets that toggle's text to the maximum score and slides
 * its score value to the bonus target. The index is public so the following step can reach the
 * same toggle.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn27 : TutorialStep
{
    public const int SCORE_TOGGLE_INDEX = 6;

    public LocalizedText text;
    public DynamicMarker marker;

    protected override Tween DoShow(bool isForwards)
    {
        ScoreToggle[] toggles = Singleton<Tutorial>.Instance.scoreToggles;
        // Removed again in DoHide, so the listener is attached only while this step is shown.
        toggles[SCORE_TOGGLE_INDEX].toggle.onValueChanged.AddListener(OnScoreToggleValueChanged);

        return Utility.Show(canvasGroup);
    }

    private void OnScoreToggleValueChanged(bool isOn)
    {
        // Advances on any change, whether the toggle turns on or off.
        Singleton<Tutorial>.Instance.OnNextClick();
    }

    protected override Tween DoHide(bool isForwards)
    {
        ScoreToggle scoreToggle = Singleton<Tutorial>.Instance.scoreToggles[SCORE_TOGGLE_INDEX];
        scoreToggle.toggle.onValueChanged.RemoveListener(OnScoreToggleValueChanged);

        if (isForwards)
        {
            Sequence seq = DOTween.Sequence();

            // On an empty sequence the callback sits at time 0, and the joins below also start at
            // 0, so the text changes as the slide begins.
            seq.AppendCallback(() =>
            {
                scoreToggle.text.text = ScoreToggle.MAX_SCORE.ToString();
            });
            seq.Join(Utility.Hide(canvasGroup));
            // The offset is the bonus target minus the toggle's own position, the same rule the
            // next step uses to rebuild this state.
            seq.Join(scoreToggle.scoreTransform.DOAnchorPos(Game.SCORE_TOGGLE_TARGET_BONUS - scoreToggle.rectTransform.anchoredPosition, 0.25f));

            return seq;
        }

        return Utility.Hide(canvasGroup);
    }
}
