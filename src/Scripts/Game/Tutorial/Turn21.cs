/*
 * Shows a step that plays a repeating loop, started with InitLoop(4), in which two groups of
 * markers slide down. Show and hide also toggle the flow indicator. The board is shown only when
 * the step is entered forwards and hidden only when it is left backwards, so it stays visible
 * across the neighbouring steps.
 */
using DG.Tweening;
using UnityEngine;

public class Turn21 : TutorialStep
{
    public RectTransform[] markers1;
    public RectTransform[] markers2;

    public override void Init()
    {
        loop = DOTween.Sequence();

        float delay = 0.5f;
        loop.AppendInterval(delay);

        // A single index runs across both arrays, so markers2 starts after markers1. With two
        // markers in markers1 and one in markers2, the starts are at 0.5s, 0.6s and 0.7s.
        int index = 0;
        foreach (RectTransform marker in markers1)
        {
            // SetRelative makes -47 an offset from each marker's current Y, not an absolute
            // position.
            loop.Insert(delay + index * 0.1f, marker.DOAnchorPosY(-47, 0.3f).SetRelative());
            index++;
        }

        foreach (RectTransform marker in markers2)
        {
            // Markers in the second group move twice as far, 94 units down.
            loop.Insert(delay + index * 0.1f, marker.DOAnchorPosY(-94, 0.3f).SetRelative());
            index++;
        }

        InitLoop(4);
    }

    protected override Tween DoShow(bool isForwards)
    {
        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Show(canvasGroup));
        sequence.Join(Utility.Show(Singleton<Tutorial>.Instance.flowIndicator));

        if (isForwards)
        {
            sequence.Join(Utility.Show(Singleton<Tutorial>.Instance.board));
        }

        return sequence;
    }

    protected override Tween DoHide(bool isForwards)
    {
        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Hide(canvasGroup));
        sequence.Join(Utility.Hide(Singleton<Tutorial>.Instance.flowIndicator));

        if (!isForwards)
        {
            sequence.Join(Utility.Hide(Singleton<Tutorial>.Instance.board));
        }

        return sequence;
    }
}
