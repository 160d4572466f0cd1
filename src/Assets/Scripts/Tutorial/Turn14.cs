/*
 * Moves the highlight from the last graphic to the current one when entering forwards, and moves
 * it back when leaving backwards. The text is filled at Start from the marker's character.
 * Entering backwards or leaving forwards only shows or hides the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn14 : TutorialStep
{
    public LocalizedText text;
    public Graphic lastHighlight;
    public Graphic currentHighlight;
    public DynamicMarker marker;

    private void Start()
    {
        // The first argument is the character's localized string under the key Text1; the second
        // is its accusative plural adjective.
        text.Arguments = new object[] { marker.Character.GetLocalizedString("Text1"), marker.Character.AdjectiveAccusativePlural };
    }

    protected override Tween DoShow(bool isForwards)
    {
        if (isForwards)
        {
            Sequence tween = DOTween.Sequence();
            tween.Append(Utility.Show(canvasGroup, false));
            tween.Join(Utility.Hide(lastHighlight));
            tween.Join(Utility.Show(currentHighlight));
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
        tween.Join(Utility.Hide(currentHighlight));
        tween.Join(Utility.Show(lastHighlight));
        return tween;
    }
}
