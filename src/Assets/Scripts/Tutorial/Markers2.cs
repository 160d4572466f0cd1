/*
 * Raises each regular marker to y = 32 while the matching multiplier marker grows in, staggered
 * 0.1 s apart after the panel appears. Hiding fades the panel and markers group, then snaps every
 * position and scale back, so the next show replays from the start.
 */
using DG.Tweening;
using UnityEngine;

public class Markers2 : TutorialStep
{
    public CanvasGroup markers;
    public RectTransform[] regularTransforms;
    public Transform[] multiplierTransforms;

    protected override Tween DoShow(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Show(canvasGroup, false));
        // Only backwards entry shows the markers group here.
        if (!isForwards)
            tween.Join(Utility.Show(markers, false));
        float startTime = tween.Duration(true);
        // multiplierTransforms is read with the same index, so it needs at least as many entries
        // as regularTransforms.
        for (int i = 0; i < regularTransforms.Length; i++)
        {
            float time = startTime + i * 0.1f;
            tween.Insert(time, regularTransforms[i].DOAnchorPosY(32f, 0.25f, false));
            tween.Insert(time, multiplierTransforms[i].DOScale(1f, 0.4f).SetEase(Ease.OutBack));
        }
        return tween;
    }

    protected override Tween DoHide(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        tween.Join(Utility.Hide(markers, false));
        tween.AppendCallback(() => {
            for (int i = 0; i < regularTransforms.Length; i++)
            {
                Utility.SetY(regularTransforms[i], 0f);
                multiplierTransforms[i].localScale = Vector3.zero;
            }
        });
        return tween;
    }
}
