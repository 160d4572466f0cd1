/*
 * Plays a bag-filling animation: each marker in turn fades in and drops from 200 units above its
 * resting place, and each landing is followed by a small punch of the bag's scale. Fill builds the
 * whole sequence and returns it.
 */
using DG.Tweening;
using UnityEngine;

public class Bag : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Transform bag;
    public RectTransform[] markers;
    
    public Tween Fill()
    {
        const float delay = 0.15f;
        const float punchScale = 0.02f;
        const float punchDuration = delay;
        var punchVector = new Vector3(punchScale, punchScale, punchScale);
        var punchVibration = 1;
        var punchElasticity = 0f;

        var sequence = DOTween.Sequence();
        for (var index = 0; index < this.markers.Length; index++)
        {
            var marker = this.markers[index];
            var markerCanvasGroup = marker.GetComponent<CanvasGroup>();
            // Markers start 0.15 s apart, so marker i begins at i × 0.15 s.
            var timeOffset = index * delay;
            sequence.Insert(timeOffset, Utility.Show(markerCanvasGroup, false));
            sequence.Insert
                (
                    timeOffset,
                    marker.DOAnchorPosY(marker.anchoredPosition.y + 200f, 0.5f).From().SetEase(Ease.InQuad)
                );
            // Append places the callback and the punch after everything added so far. If the show
            // tween is no longer than the 0.5 s drop, marker 0 lands at 0.5 s and punches until
            // 0.65 s, which is exactly when marker 1 (0.15 + 0.5) lands, so the punches follow one
            // after another.
            sequence.AppendCallback(() => Utility.Init(markerCanvasGroup, false));
            sequence.Append
            (
                this.bag.DOPunchScale(punchVector, punchDuration, punchVibration, punchElasticity)
            );
        }
        return sequence;
    }
}
