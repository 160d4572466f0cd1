/*
 * Endless, wrapping scroll picker that recycles a few Text items instead of creating one per
 * label. The ScrollRect moves without limits. Each position change relabels and moves the recycled
 * items, so the labels repeat in a cycle, and selection and scroll targets are computed modulo the
 * item count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollPickerUnrestricted : ScrollPicker
{
    private string[] itemLabels;
    private Text[] visibleItems;
    private float itemHeight;

    public override void Init(string[] itemLabels)
    {
        base.Init(itemLabels);
        
        this.itemLabels = itemLabels;
        this.itemHeight = itemPrefab.rectTransform.rect.height;
        this.scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        
        var content = this.scrollRect.content;
        var size = content.sizeDelta;
        // The content is exactly one cycle of labels tall, for example 10 items of 40 units give
        // 400.
        size.y = this.itemHeight * this.itemCount;
        content.sizeDelta = size;
        
        // One more item than fits in the viewport covers the partly visible rows at both edges. A
        // 150-unit viewport with 40-unit items needs ceil(3.75) + 1 = 5.
        var totalVisibleItems = Mathf.CeilToInt(this.scrollRect.viewport.rect.height / this.itemHeight) + 1;
        this.visibleItems = new Text[totalVisibleItems];
        for (var i = 0; i < totalVisibleItems; i++)
            this.visibleItems[i] = Instantiate(itemPrefab, content, false);
        
        UpdateVisibleItems();
    }

    public void OnValueChanged(Vector2 value)
    {
        UpdateVisibleItems();
    }

    private void UpdateVisibleItems()
    {
        // Because movement is unrestricted, the normalized position can go outside 0 to 1. The
        // index therefore keeps growing or shrinking, and ElementAtWrapped maps it back onto the
        // labels.
        var baseIndex = Mathf.CeilToInt(this.scrollRect.verticalNormalizedPosition / this.normalizedInterval);
        foreach (var item in this.visibleItems)
        {
            item.text = Utility.ElementAtWrapped(this.itemLabels, baseIndex);
            // Each successive item is one row lower and shows the previous index. The y position
            // is measured from the content anchor, shifted by one cycle minus one row.
            item.rectTransform.anchoredPosition = new Vector2(0, (baseIndex - this.itemCount + 1) * this.itemHeight);
            baseIndex--;
        }
    }

    protected override int ConstrainItemIndex(int itemIndex, ScrollMode scrollMode)
    {
        // A wrapped index above the maximum is not selectable. Up always wraps on to 0. Nearest
        // chooses 0 only when the distance forward to the wrap point is no larger than the
        // distance back to the maximum. With 10 items and a maximum of 5, index 8 gives 2 ≤ 3, so
        // 0, while index 7 gives 3 > 2, so 5.
        itemIndex = Utility.WrapIndex(itemIndex, this.itemCount);
        if (itemIndex > this.maxSelectedItemIndex)
        {
            if (scrollMode == ScrollMode.Up ||
                (scrollMode == ScrollMode.Nearest &&
                 this.itemCount - itemIndex <= itemIndex - this.maxSelectedItemIndex))
                itemIndex = 0;
            else
                itemIndex = this.maxSelectedItemIndex;
        }
        return itemIndex;
    }

    protected override float GetScrollPosition(int itemIndex, ScrollMode scrollMode)
    {
        // The offset window sets which way the scroll may travel: Up only to higher scroll
        // indices, Down only to lower ones, Nearest within half a cycle either way.
        int minOffset, maxOffset;
        switch (scrollMode)
        {
            case ScrollMode.Up:
                minOffset = 0;
                maxOffset = this.itemCount - 1;
                break;
            case ScrollMode.Down:
                minOffset = 1 - this.itemCount;
                maxOffset = 0;
                break;
            default:
                var centerOffset = this.itemCount / 2;
                minOffset = -centerOffset;
                maxOffset = centerOffset;
                break;
        }

        var baseScrollIndex = Mathf.RoundToInt(this.scrollRect.verticalNormalizedPosition / this.normalizedInterval);
        var baseItemIndex = Utility.WrapIndex(baseScrollIndex, this.itemCount);
        var offset = itemIndex - baseItemIndex;
        // Example with 10 items: the current scroll index is 12, so the base item is 2, and the
        // target is 9. The raw offset is 7. Nearest folds it to -3 and returns 9 × interval, while
        // Up keeps 7 and returns 19 × interval.
        if (offset < minOffset)
            offset += this.itemCount;
        else if (offset > maxOffset)
            offset -= this.itemCount;
        
        return (baseScrollIndex + offset) * this.normalizedInterval;
    }
}
