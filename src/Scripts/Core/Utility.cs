/*
 * Shared UI extension helpers: fade-in, fade-out and instant set-up for CanvasGroups and Graphics,
 * plus RectTransform setters, list picking and an email check. Each fade first kills any tween on
 * the same target, so the latest Show or Hide replaces one still running. Show activates the
 * object before fading, Hide deactivates it only when the fade completes, and Init does both at
 * once without a tween.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Utility
{
    /// <summary>
    /// Each fade lasts this long at a linear ease, so a Hide followed by a Show in one sequence
    /// takes 0.5 s.
    /// </summary>
    private const float FADE_DURATION = 0.25f;
    private static readonly Regex emailAddressRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

    public static Tween Show(this CanvasGroup canvasGroup, bool isIndependentUpdate = true)
    {
        canvasGroup.DOKill();
        canvasGroup.gameObject.SetActive(true);
        canvasGroup.interactable = true;
        // Passing true makes the fade ignore Time.timeScale. The callers shown pass false.
        return canvasGroup.DOFade(1f, FADE_DURATION).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate);
    }

    public static Tween Hide(this CanvasGroup canvasGroup, bool isIndependentUpdate = true)
    {
        canvasGroup.DOKill();
        // Input is blocked at once, while the group is still visible during its fade-out.
        canvasGroup.interactable = false;
        return canvasGroup.DOFade(0f, FADE_DURATION).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate)
            .OnComplete(() => canvasGroup.gameObject.SetActive(false));
    }

    public static void Init(this CanvasGroup canvasGroup, bool isShown = true)
    {
        canvasGroup.DOKill();
        canvasGroup.gameObject.SetActive(isShown);
        canvasGroup.alpha = isShown ? 1f : 0f;
        canvasGroup.interactable = isShown;
    }

    public static Tween Show(this Graphic graphic, bool isIndependentUpdate = true)
    {
        graphic.DOKill();
        graphic.gameObject.SetActive(true);
        return graphic.DOFade(1f, FADE_DURATION).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate);
    }

    public static Tween Hide(this Graphic graphic, bool isIndependentUpdate = true)
    {
        graphic.DOKill();
        return graphic.DOFade(0f, FADE_DURATION).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate)
            .OnComplete(() => graphic.gameObject.SetActive(false));
    }

    public static void Init(this Graphic graphic, bool isShown = true)
    {
        graphic.DOKill();
        graphic.gameObject.SetActive(isShown);
        graphic.SetAlpha(isShown ? 1f : 0f);
    }

    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    public static void SetX(this RectTransform rectTransform, float x)
    {
        var anchoredPosition = rectTransform.anchoredPosition;
        anchoredPosition.x = x;
        rectTransform.anchoredPosition = anchoredPosition;
    }

    public static void SetY(this RectTransform rectTransform, float y)
    {
        var anchoredPosition = rectTransform.anchoredPosition;
        anchoredPosition.y = y;
        rectTransform.anchoredPosition = anchoredPosition;
    }

    public static void SetAnchor(this RectTransform rectTransform, Vector2 anchor)
    {
        rectTransform.anchorMin = anchor;
        rectTransform.anchorMax = anchor;
    }

    public static T RandomElement<T>(IList<T> list)
    {
        // The integer Random.Range excludes its upper bound, so every index from 0 to Count-1 can
        // come up. An empty list throws.
        return list[Random.Range(0, list.Count)];
    }

    public static T ElementAtWrapped<T>(IList<T> list, int index)
    {
        return list[WrapIndex(index, list.Count)];
    }

    public static int WrapIndex(int index, int count)
    {
        // The second modulo wraps negative values too: index -1 with count 5 gives 4, and index 7
        // gives 2. A count of 0 throws DivideByZeroException.
        return (index % count + count) % count;
    }

    public static bool IsValidEmailAddress(string emailAddress)
    {
        // Surrounding whitespace is ignored, and null is never valid.
        return emailAddress != null && emailAddressRegex.IsMatch(emailAddress.Trim());
    }
}
