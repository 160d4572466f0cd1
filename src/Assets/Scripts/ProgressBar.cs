/*
 * A bar that drains across the web request timeout and fades out when stopped.
 */
using DG.Tweening;
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public RectTransform rectTransform;
    public CanvasGroup canvasGroup;

    public void StartProgress()
    {
        // The right anchor is reset to full width first, so each start drains from 1 to 0 over
        // webRequestTimeout seconds.
        var anchorMax = rectTransform.anchorMax;
        anchorMax.x = 1f;
        rectTransform.anchorMax = anchorMax;
        rectTransform.DOAnchorMax(new Vector2(0f, anchorMax.y), GameManager.Instance.webRequestTimeout).SetEase(Ease.Linear);
        Utility.Show(canvasGroup, isIndependentUpdate: false);
    }

    public void StopProgress()
    {
        rectTransform.DOKill();
        Utility.Hide(canvasGroup, isIndependentUpdate: false);
    }
}
