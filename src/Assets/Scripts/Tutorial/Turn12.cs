/*
 * Builds a repeating loop that drops each marker 141 units, staggered 0.1 s after a 0.5 s pause,
 * and shows the flow indicator along with the panel. The board is shown only on forward entry and
 * hidden only on backward exit.
 */
using DG.Tweening;
using UnityEngine;

public class Turn12 : TutorialStep
{
    public RectTransform[] markers;

    public override void Init()
    {
        loop = DOTween.Sequence();
        float t = 0.5f;
        loop.AppendInterval(t);
        for (int i = 0; i < markers.Length; i++)
            loop.Insert(t + i * 0.1f, markers[i].DOAnchorPosY(-141f, 0.3f, false).SetRelative());
        InitLoop(4f);
    }

    protected override Tween DoShow(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Show(canvasGroup, false));
        tween.Join(Utility.Show(Singleton<Tutorial>.Instance.flowIndicator, false));
        if (isForwards)
            tween.Join(Utility.Show(Singleton<Tutorial>.Instance.board, false));
        return tween;
    }

    protected override Tween DoHide(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        tween.Join(Utility.Hide(Singleton<Tutorial>.Instance.flowIndicator, false));
        if (!isForwards)
            tween.Join(Utility.Hide(Singleton<Tutorial>.Instance.board, false));
        return tween;
    }
}
