/*
 * Advances the tutorial when the score toggle at index 7 changes, adding the listener on show and
 * removing it on hide. Leaving forwards moves that toggle's score to the multiplier target, offset
 * by the toggle's own position. Leaving backwards returns the score of the index 1 toggle, which
 * Turn17 moved, to anchored position zero.
 */
using DG.Tweening;
using UnityEngine;

public class Turn18 : TutorialStep
{
    public const int SCORE_TOGGLE_INDEX = 7;

    protected override Tween DoShow(bool isForwards)
    {
        Singleton<Tutorial>.Instance.scoreToggles[SCORE_TOGGLE_INDEX].toggle.onValueChanged.AddListener(OnScoreToggleValueChanged);
        return Utility.Show(canvasGroup, false);
    }

    private void OnScoreToggleValueChanged(bool isOn)
    {
        Singleton<Tutorial>.Instance.OnNextClick();
    }

    protected override Tween DoHide(bool isForwards)
    {
        ScoreToggle[] scoreToggles = Singleton<Tutorial>.Instance.scoreToggles;
        ScoreToggle scoreToggle = scoreToggles[SCORE_TOGGLE_INDEX];
        scoreToggle.toggle.onValueChanged.RemoveListener(OnScoreToggleValueChanged);
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        if (isForwards)
            tween.Join(scoreToggle.scoreTransform.DOAnchorPos(Game.SCORE_TOGGLE_TARGET_MULTIPLIER - scoreToggle.rectTransform.anchoredPosition, 0.25f, false));
        else
            tween.Join(scoreToggles[Turn17.SCORE_TOGGLE_INDEX].scoreTransform.DOAnchorPos(Vector2.zero, 0.25f, false));
        return tween;
    }
}
