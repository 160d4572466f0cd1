/*
 * Pops each marker in with an overshoot after the step panel appears, adding the markers step
 * group only when entering forwards. Hiding forwards removes only the panel; hiding backwards also
 * hides the markers and markers step groups.
 */
using DG.Tweening;
using UnityEngine;

public class Markers1 : TutorialStep
{
    public CanvasGroup markers;
    public RectTransform[] markerTransforms;
    public CanvasGroup markersStep;

    protected override Tween DoShow(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Show(canvasGroup, false));
        if (isForwards)
            tween.Join(Utility.Show(markersStep, false));
        tween.AppendCallback(() => { Utility.Init(markers, true); });
        float startTime = tween.Duration(true);
        for (int i = 0; i < markerTransforms.Length; i++)
        {
            RectTransform markerTransform = markerTransforms[i];
            // These callbacks at time 0 zero each marker's scale before anything plays, so a
            // marker stays invisible until its own grow. The loop-local copy binds each lambda to
            // its own marker.
            tween.InsertCallback(0f, () => { markerTransform.localScale = Vector3.zero; });
            // Marker i starts at startTime + 0.1·i and grows to 1 over 0.4 s, so the fourth starts
            // at startTime + 0.3.
            tween.Insert(startTime + i * 0.1f, markerTransforms[i].DOScale(1f, 0.4f).SetEase(Ease.OutBack));
        }
        return tween;
    }

    protected override Tween DoHide(bool isForwards)
    {
        if (isForwards)
            return Utility.Hide(canvasGroup, false);
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        tween.Join(Utility.Hide(markers, false));
        tween.Join(Utility.Hide(markersStep, false));
        return tween;
    }
}
