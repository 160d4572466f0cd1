/*
 * Sets the step text from two forms of the marker's character at Start. On forward entry the
 * highlight appears after the panel. Leaving forwards keeps the highlight; leaving backwards hides
 * it together with the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn13 : TutorialStep
{
    public LocalizedText text;
    public Graphic highlight;
    public DynamicMarker marker;

    private void Start()
    {
        text.Arguments = new object[] { marker.Character.NominativeSingular2, marker.Character.AdjectiveNominativePlural };
    }

    protected override Tween DoShow(bool isForwards)
    {
        if (isForwards)
        {
            Sequence tween = DOTween.Sequence();
            tween.Append(Utility.Show(canvasGroup, false));
            // Append rather than Join, so the highlight starts only once the panel tween has
            // ended.
            tween.Append(Utility.Show(highlight));
            return tween;
        }
        return Utility.Show(canvasGroup, false);
    }

    protected override Tween DoHide(bool isForwards)
    {
        if (isForwards)
            return Utility.Hide(canvasGroup, false);
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        tween.Join(Utility.Hide(highlight));
        return tween;
    }
}
