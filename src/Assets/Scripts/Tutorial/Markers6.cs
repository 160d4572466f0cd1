/*
 * Mirrors the visibility of the markers step group. Entering backwards shows it with the panel,
 * and leaving forwards hides it with the panel. In the other two cases only the panel is shown or
 * hidden.
 */
using DG.Tweening;
using UnityEngine;

public class Markers6 : TutorialStep
{
    public CanvasGroup markersStep;

    protected override Tween DoShow(bool isForwards)
    {
        if (isForwards)
            return Utility.Show(canvasGroup, false);
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Show(canvasGroup, false));
        tween.Join(Utility.Show(markersStep, false));
        return tween;
    }

    protected override Tween DoHide(bool isForwards)
    {
        if (isForwards)
        {
            Sequence tween = DOTween.Sequence();
            tween.Append(Utility.Hide(canvasGroup, false));
            tween.Join(Utility.Hide(markersStep, false));
            return tween;
        }
        return Utility.Hide(canvasGroup, false);
    }
}
