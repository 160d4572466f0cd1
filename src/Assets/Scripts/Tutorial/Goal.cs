/*
 * Shows and hides the step panel together with the tutorial's next button, and fills its localized
 * texts with the game's round count.
 */
using DG.Tweening;
using UnityEngine;

public class Goal : TutorialStep
{
    public LocalizedText[] texts;

    private void Start()
    {
        // One shared argument array goes to every text, so all of them format with the same round
        // count, read once at Start.
        object[] args = { Singleton<GameManager>.Instance.RoundCount };
        foreach (LocalizedText text in texts)
            text.Arguments = args;
    }

    protected override Tween DoShow(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Show(canvasGroup, false));
        tween.Join(Utility.Show(Singleton<Tutorial>.Instance.nextButton, false));
        return tween;
    }

    protected override Tween DoHide(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        tween.Join(Utility.Hide(Singleton<Tutorial>.Instance.nextButton, false));
        return tween;
    }
}
