/*
 * Animates one step of the anchor event. Showing drops the anchor into place and only then fades
 * in the step's content. A forward hide shrinks and lifts the anchor instead of using the default
 * hide.
 */
using DG.Tweening;
using UnityEngine;

public class AnchorEvent1 : Step
{
    public RectTransform anchor;

    public override Tween Show(bool isForwards)
    {
        var sequence = DOTween.Sequence();
        sequence.Join(anchor.DOAnchorPosY(-630f, 0.5f).SetEase(Ease.OutBack));
        if (!isForwards)
        {
            // Coming back into this step restores the next button, which this step's forward hide
            // fades out.
            sequence.Join(Utility.Show(GameManager.Instance.nextButton, isIndependentUpdate: false));
        }
        sequence.Append(Utility.Show(canvasGroup, isIndependentUpdate: false));
        return sequence;
    }

    public override Tween Hide(bool isForwards)
    {
        if (isForwards)
        {
            var sequence = DOTween.Sequence();
            sequence.Join(Utility.Hide(canvasGroup, isIndependentUpdate: false));
            sequence.Join(anchor.DOAnchorPosY(-458f, 0.25f));
            sequence.Join(anchor.DOScale(0.6f, 0.25f));
            sequence.Join(Utility.Hide(GameManager.Instance.nextButton, isIndependentUpdate: false));
            return sequence;
        }
        return base.Hide(isForwards);
    }
}
