/*
 * Shows a step that plays a repeating loop in which a row of markers slides down 94 units, each
 * 0.1s after the previous one from 0.5s. The flow indicator is shown and hidden with the step. The
 * board is shown only on forwards entry and hidden only on backwards exit, so it remains visible
 * into later steps.
 */
using DG.Tweening;
using UnityEngine;

public class Turn30 : TutorialStep
{
    public RectTransform[] markers;

    public override void Init()
    {
        loop = DOTween.Sequence();

        float delay = 0.5f;
        loop.AppendInterval(delay);

        for (int i = 0; i < markers.Length; i++)
        {
            // SetRelative makes the move an offset from the marker's current Y. With three
            // markers, the moves start at 0.5s, 0.6s and 0.7s.
            loop.Insert(delay + i * 0.1f, markers[i].DOAnchorPosY(-94, 0.3f).SetRelative());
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
