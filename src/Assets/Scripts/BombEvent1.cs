/*
 * Animates the bomb's step. Showing slides the bomb's anchors to the centre of its parent before
 * fading in the content. A forward hide fades the content while the bomb shifts down and shrinks.
 */
using DG.Tweening;
using UnityEngine;

public class BombEvent1 : Step
{
    public RectTransform bomb;

    public override Tween Show(bool isForwards)
    {
        var sequence = DOTween.Sequence();
        var anchor = new Vector2(0.5f, 0.5f);
        // Both anchor tweens share duration and ease, so min and max reach the centre together.
        sequence.Join(bomb.DOAnchorMin(anchor, 0.5f).SetEase(Ease.OutBack));
        sequence.Join(bomb.DOAnchorMax(anchor, 0.5f).SetEase(Ease.OutBack));
        sequence.Append(Utility.Show(canvasGroup, isIndependentUpdate: false));
        return sequence;
    }

    public override Tween Hide(bool isForwards)
    {
        if (isForwards)
        {
            var sequence = DOTween.Sequence();
            sequence.Join(Utility.Hide(canvasGroup, isIndependentUpdate: false));
            sequence.Join(bomb.DOAnchorPosY(-168f, 0.25f));
            sequence.Join(bomb.DOScale(0.6315789f, 0.25f));
            return sequence;
        }
        return base.Hide(isForwards);
    }
}
