/*
 * Shows the step panel together with the bag's canvas group, then runs the bag's fill tween after
 * both finish. Hiding forwards removes only the panel; hiding backwards also hides the markers
 * group and the bag.
 */
using DG.Tweening;
using UnityEngine;

public class GameSetup4 : TutorialStep
{
    public CanvasGroup markers;
    public Bag bag;

    protected override Tween DoShow(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Show(canvasGroup, false));
        tween.Join(Utility.Show(bag.canvasGroup, false));
        tween.Append(bag.Fill());
        return tween;
    }

    protected override Tween DoHide(bool isForwards)
    {
        if (isForwards)
            return Utility.Hide(canvasGroup, false);
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        tween.Join(Utility.Hide(markers, false));
        tween.Join(Utility.Hide(bag.canvasGroup, false));
        return tween;
    }
}
