/*
 * Shows an error text inside a canvas group and shakes it sideways. Init and DoReset set the
 * visibility directly, while Show and Hide go through Utility.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ErrorMessage : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Text text;

    private Tween punch;

    public void Init(bool isShown)
    {
        Utility.Init(canvasGroup, isShown);
    }

    public void Show(string errorMessage)
    {
        text.text = errorMessage;

        // A new shake starts only when none is running, so rapid repeated errors do not stack
        // offsets on the text.
        if (punch == null || !punch.IsActive())
        {
            punch = text.rectTransform.DOPunchAnchorPos(new Vector2(7.0f, 0.0f), 0.5f, 10, 1.0f);
        }

        Utility.Show(canvasGroup, false);
    }

    public void Hide()
    {
        Utility.Hide(canvasGroup, false);
    }

    public void DoReset()
    {
        Utility.Init(canvasGroup, false);
    }
}
