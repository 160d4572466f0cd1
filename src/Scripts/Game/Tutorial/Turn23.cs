/*
 * Shows a step that moves the emphasis from one highlight to another. Entering forwards hides
 * lastHighlight and shows currentHighlight together with the canvas. Leaving backwards undoes
 * this. Leaving forwards keeps currentHighlight visible for the steps after it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn23 : TutorialStep
{
    public LocalizedText text;
    public Graphic lastHighlight;
    public Graphic currentHighlight;
    public DynamicMarker marker;

    private void Start()
    {
        // Fills the text's placeholder with the character's nominative plural.
        text.Arguments = new object[] { marker.Character.NominativePlural };
    }

    protected override Tween DoShow(bool isForwards)
    {
        if (isForwards)
        {
            Sequence sequence = DOTween.Sequence();

            sequence.Append(Utility.Show(canvasGroup));
            // Joined with the canvas fade, so the old highlight goes out while the new one comes
            // in.
            sequence.Join(Utility.Hide(lastHighlight));
            sequence.Join(Utility.Show(currentHighlight));

            return sequence;
        }

        return Utility.Show(canvasGroup);
    }

    protected override Tween DoHide(bool isForwards)
    {
        if (isForwards)
        {
            return Utility.Hide(canvasGroup);
        }

        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Hide(canvasGroup));
        sequence.Join(Utility.Hide(currentHighlight));
        // Restores the earlier highlight so the previous step finds it as it left it.
        sequence.Join(Utility.Show(lastHighlight));

        return sequence;
    }
}
