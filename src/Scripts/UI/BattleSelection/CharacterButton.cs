/*
 * Animates a character button in and out by scale, and slides it up when it is selected. Init must
 * run first, so that Deselect can return the button to its layout position after fading it out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CharacterButton : MonoBehaviour
{
    public RectTransform rectTransform;
    public Button button;
    public CanvasGroup canvasGroup;
    public Character character;

    private Vector2 anchoredPosition;

    public void Init()
    {
        anchoredPosition = rectTransform.anchoredPosition;
    }

    public Tween Show()
    {
        // Killing running tweens first stops an unfinished Hide from deactivating the button after
        // it has reappeared.
        transform.DOKill();

        return transform.DOScale(1.0f, 0.4f).SetEase(Ease.OutBack).OnStart(() => { gameObject.SetActive(true); });
    }

    public Tween Hide()
    {
        transform.DOKill();

        return transform.DOScale(0.0f, 0.4f).SetEase(Ease.InBack).OnComplete(() => { gameObject.SetActive(false); });
    }

    public Tween Select()
    {
        // As the last sibling, the selected button is drawn above the others.
        transform.SetAsLastSibling();
        rectTransform.DOKill();

        return rectTransform.DOAnchorPos(new Vector2(0.0f, 56.0f), 0.25f);
    }

    public Tween Deselect()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(canvasGroup, false));

        sequence.OnComplete(() =>
        {
            // Scale goes back to zero, so the next Show grows the button from nothing.
            transform.localScale = Vector3.zero;
            rectTransform.anchoredPosition = anchoredPosition;
            canvasGroup.alpha = 1.0f;
            canvasGroup.interactable = true;
        });

        return sequence;
    }
}
