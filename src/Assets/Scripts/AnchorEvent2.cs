/*
 * Handles the step where the anchor sits over a column. The step content and the column fade in
 * and out together, and the back button and anchor graphic are toggled depending on direction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnchorEvent2 : Step
{
    public Graphic anchor;
    public CanvasGroup column;

    public override Tween Show(bool isForwards)
    {
        var sequence = DOTween.Sequence();
        sequence.Append(Utility.Show(canvasGroup, isIndependentUpdate: false));
        sequence.Join(Utility.Show(column, isIndependentUpdate: false));
        if (isForwards)
        {
            sequence.Join(Utility.Show(GameManager.Instance.backButton, isIndependentUpdate: false));
        }
        else
        {
            // Coming back into this step re-shows the anchor, which this step's backward hide
            // fades out.
            sequence.Join(Utility.Show(anchor));
        }
        return sequence;
    }

    public override Tween Hide(bool isForwards)
    {
        var sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(canvasGroup, isIndependentUpdate: false));
        sequence.Join(Utility.Hide(column, isIndependentUpdate: false));
        sequence.Join(Utility.Hide(anchor));
        if (!isForwards)
        {
            sequence.Join(Utility.Hide(GameManager.Instance.backButton, isIndependentUpdate: false));
            // Runs only after all joined fades finish, so the anchor is reset while invisible.
            // Both anchors go to top centre, with zero offset and unit scale, and it is then
            // marked shown again without a fade.
            sequence.AppendCallback(() =>
            {
                var rectTransform = anchor.rectTransform;
                var anchorAndPivot = new Vector2(0.5f, 1f);
                rectTransform.anchorMin = anchorAndPivot;
                rectTransform.anchorMax = anchorAndPivot;
                rectTransform.anchoredPosition = Vector2.zero;
                rectTransform.localScale = Vector3.one;
                Utility.Init(anchor, isShown: true);
            });
        }
        return sequence;
    }
}
