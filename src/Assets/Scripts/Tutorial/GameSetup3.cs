/*
 * Builds the show and hide tweens for a tutorial step that pops its marker transforms into view
 * after the step panel appears. Hiding forwards removes only the panel and leaves the markers
 * group alone; hiding backwards hides the markers too.
 */
using DG.Tweening;
using UnityEngine;

public class GameSetup3 : TutorialStep
{
    public CanvasGroup markers;
    public Transform[] markerTransforms;

    protected override Tween DoShow(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Show(canvasGroup, false));
        tween.AppendCallback(() => { Utility.Init(markers, true); });
        // Duration(true) is the length of everything appended so far, so the markers start only
        // after the panel tween and the init callback.
        float duration = tween.Duration(true);
        for (int i = 0; i < markerTransforms.Length; i++)
        {
            Transform markerTransform = markerTransforms[i];
            // From() grows each marker from 0 to its current scale, staggered 0.025 s apart, so
            // the third starts at duration + 0.05. OnStart activates each marker only when its own
            // tween begins.
            tween.Insert(duration + i * 0.025f, markerTransform.DOScale(0f, 0.25f).From().OnStart(() => { markerTransform.gameObject.SetActive(true); }));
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
        return tween;
    }
}
