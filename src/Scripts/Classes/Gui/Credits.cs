/*
 * Credits screen that shows either the next or the back button, chosen by the static isOverlay
 * flag. It then reveals its panel and auto-scrolls the content to the bottom, and a press on the
 * scroll view stops that scroll. Back asks the settings to close the overlay, and next moves to
 * "PlayerSetup".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class Credits : MonoBehaviour
{
    public static bool isOverlay;

    public CanvasGroup canvasGroup;
    public ScrollRect scrollRect;
    public float scrollSpeed;
    public GameObject nextButton;
    public GameObject backButton;

    private IEnumerator Start()
    {
        nextButton.SetActive(!isOverlay);
        backButton.SetActive(isOverlay);

        // Yielding the Show tween makes the coroutine wait for it before the scroll starts.
        yield return canvasGroup.Show(true);

        // Duration is content height over scrollSpeed, so 2000 units at 100 per second scrolls for
        // 20 s. SetUpdate(true) makes the scroll ignore Time.timeScale.
        scrollRect.DOVerticalNormalizedPos(0f, scrollRect.content.rect.height / scrollSpeed)
            .SetEase(Ease.Linear)
            .SetUpdate(true);
    }

    public void OnScrollViewPointerDown()
    {
        scrollRect.DOKill();
    }
    
    public void OnBackClick()
    {
        Singleton<GameManager>.Instance.settings.HideCreditsOverlay(canvasGroup);
    }

    public void OnNextClick()
    {
        Singleton<GameManager>.Instance.SwitchActiveScene("PlayerSetup",
            canvasGroup.Hide(true).WaitForCompletion());
    }
}
