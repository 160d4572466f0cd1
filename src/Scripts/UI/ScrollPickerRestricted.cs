/*
 * Scroll picker whose selection is clamped between 0 and a maximum index, with no wrapping. Up and
 * down buttons fade in or out whenever the selection or the maximum changes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollPickerRestricted : ScrollPicker
{
    public CanvasGroup upButton;
    public CanvasGroup downButton;

    public override void Init(string[] itemLabels)
    {
        base.Init(itemLabels);

        // Labels are instantiated last to first, so label 0 becomes the last child.
        // GetScrollPosition maps index 0 to normalized position 0, which is the bottom of a
        // ScrollRect.
        var itemIndex = itemLabels.Length - 1;
        while (itemIndex >= 0)
        {
            var item = Instantiate(itemPrefab, scrollRect.content, false);
            item.text = itemLabels[itemIndex];
            itemIndex--;
        }
    }

    public override void Reset(int selectedItemIndex, int maxSelectedItemIndex)
    {
        base.Reset(selectedItemIndex, maxSelectedItemIndex);
        
        // A time scale of 0 gives the fades zero duration, so after a reset the buttons jump
        // straight to their state.
        UpdateScrollButtons(0f);
    }

    public override int SelectedItemIndex
    {
        protected set
        {
            base.SelectedItemIndex = value;
            
            UpdateScrollButtons();
        }
    }

    public override int MaxSelectedItemIndex
    {
        set
        {
            base.MaxSelectedItemIndex = value;
            
            UpdateScrollButtons();
        }
    }

    protected override int ConstrainItemIndex(int itemIndex, ScrollMode scrollMode)
    {
        // Example: with a maximum of 3, a request for 5 gives 3 and a request for -1 gives 0.
        return Mathf.Clamp(itemIndex, 0, maxSelectedItemIndex);
    }

    protected override float GetScrollPosition(int itemIndex, ScrollMode scrollMode)
    {
        return itemIndex * normalizedInterval;
    }

    /// <summary>
    /// Up is usable only below the maximum, and down only above 0. DOKill stops any running fade
    /// first so two fades never fight. With selection 3 and maximum 3, up fades out and down fades
    /// in.
    /// </summary>
    private void UpdateScrollButtons(float timeScale = 1f)
    {
        upButton.interactable = selectedItemIndex < maxSelectedItemIndex;
        upButton.DOKill();
        upButton.DOFade(upButton.interactable ? 1f : 0f, 0.2f * timeScale).SetEase(Ease.Linear);
        downButton.interactable = selectedItemIndex > 0;
        downButton.DOKill();
        downButton.DOFade(downButton.interactable ? 1f : 0f, 0.2f * timeScale).SetEase(Ease.Linear);
    }
}
