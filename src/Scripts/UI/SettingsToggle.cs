/*
 * Two-state switch view: the handle slides to x ±52, and the handle and background take the active
 * label's colour at full opacity. The active label is shown and the inactive one is hidden. Init
 * sets this instantly, while value changes animate it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingsToggle : MonoBehaviour
{
    public Toggle toggle;
    public Image background;
    public Image handle;
    public Text offLabel;
    public Text onLabel;
    
    public void Init(bool isOn)
    {
        // The visuals are set without animation before isOn is assigned. If the assignment
        // triggers OnValueChanged, the animated call targets the state already shown.
        SetIsOn(isOn, false);
        this.toggle.isOn = isOn;
    }

    public void OnValueChanged(bool isOn)
    {
        SetIsOn(isOn, true);
    }

    private void SetIsOn(bool isOn, bool isAnimated)
    {
        Text activeLabel;
        Text inactiveLabel;
        float handleX;
        Color toggleColor;

        if (isOn)
        {
            handleX = 52f;
            toggleColor = this.onLabel.color;
            activeLabel = this.onLabel;
            inactiveLabel = this.offLabel;
        }
        else
        {
            handleX = -52f;
            toggleColor = this.offLabel.color;
            activeLabel = this.offLabel;
            inactiveLabel = this.onLabel;
        }
        // Only the label's hue is used, and alpha is forced to 1 even if the label is currently
        // faded.
        toggleColor.a = 1f;
        
        if (isAnimated)
        {
            // SetUpdate(true) runs these tweens on unscaled time, so they still animate while the
            // settings overlay has set timeScale to 0.
            this.handle.rectTransform.DOAnchorPosX(handleX, 0.3f).SetUpdate(true);
            this.handle.DOColor(toggleColor, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
            this.background.DOColor(toggleColor, 0.3f).SetEase(Ease.Linear).SetUpdate(true);

            // Killing the label's previous fade stops an earlier fade-out from reaching its
            // OnComplete and deactivating a label that is now active.
            activeLabel.DOKill();
            activeLabel.DOFade(1f, 0.2f).SetEase(Ease.Linear).SetUpdate(true)
                .OnStart(() => activeLabel.gameObject.SetActive(true));
            inactiveLabel.DOKill();
            inactiveLabel.DOFade(0f, 0.2f).SetEase(Ease.Linear).SetUpdate(true)
                .OnComplete(() => inactiveLabel.gameObject.SetActive(false));
        }
        else
        {
            var anchoredPosition = this.handle.rectTransform.anchoredPosition;
            anchoredPosition.x = handleX;
            this.handle.rectTransform.anchoredPosition = anchoredPosition;
            this.handle.color = toggleColor;
            this.background.color = toggleColor;
            
            activeLabel.gameObject.SetActive(true);
            Utility.SetAlpha(activeLabel, 1f);
            inactiveLabel.gameObject.SetActive(false);
            Utility.SetAlpha(inactiveLabel, 0f);
        }
    }
}
