/*
 * Abstract vertical picker over a ScrollRect that snaps to evenly spaced items and raises
 * ItemSelected when a selection is set. Subclasses map a requested index to an allowed one and
 * give the scroll position for an index. Init must run before Reset or any scrolling, because it
 * sets the item count and spacing. Releasing the pointer switches to Decelerating. Update then
 * snaps once the velocity falls below 50 and stays in Snapping until the tween ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class ScrollPicker : MonoBehaviour
{
    public enum ScrollMode
    {
        Up,
        Down,
        Nearest
    }

    public delegate void ScrollPickerEvent();

    public Text itemPrefab;
    public ScrollRect scrollRect;

    protected int itemCount;
    protected float normalizedInterval;
    protected int selectedItemIndex;
    protected int maxSelectedItemIndex;
    protected ScrollState scrollState;

    public event ScrollPickerEvent ItemSelected;

    protected enum ScrollState
    {
        Default,
        Decelerating,
        Snapping
    }

    public virtual void Init(string[] itemLabels)
    {
        itemCount = itemLabels.Length;
        // Items sit evenly on the 0 to 1 range, so 5 items give an interval of 0.25. With one item
        // or none, the interval is 1, which avoids dividing by zero.
        normalizedInterval = itemCount > 1 ? 1f / (itemCount - 1) : 1f;
        maxSelectedItemIndex = itemCount - 1;
    }

    public void Reset(int selectedItemIndex)
    {
        Reset(selectedItemIndex, itemCount - 1);
    }

    /// <summary>
    /// Jumps straight to the index with no animation. It stops any running tween and clamps the
    /// maximum to the last item, and it does not raise ItemSelected.
    /// </summary>
    public virtual void Reset(int selectedItemIndex, int maxSelectedItemIndex)
    {
        this.selectedItemIndex = ConstrainItemIndex(selectedItemIndex, ScrollMode.Nearest);
        this.maxSelectedItemIndex = Mathf.Min(maxSelectedItemIndex, itemCount - 1);
        scrollState = ScrollState.Default;
        scrollRect.DOKill();
        scrollRect.verticalNormalizedPosition = this.selectedItemIndex * normalizedInterval;
    }

    private void Update()
    {
        if(scrollState == ScrollState.Decelerating)
        {
            float velocity = scrollRect.velocity.y;
            // Snapping is set right away so the snap tween starts only once, not again on every
            // frame.
            if (Mathf.Abs(velocity) < 50f)
            {
                SnapScrollPosition(velocity);
                scrollState = ScrollState.Snapping;
            }
        }
    }

    public void OnPointerDown()
    {
        scrollState = ScrollState.Default;
        scrollRect.DOKill();
    }

    public void OnPointerUp()
    {
        scrollState = ScrollState.Decelerating;
    }

    public void ScrollUp()
    {
        // While decelerating or snapping, CurrentItemIndex reads the live scroll position, so a
        // button press mid-scroll steps from where the view is.
        ScrollTo(CurrentItemIndex + 1, ScrollMode.Up);
    }

    public void ScrollDown()
    {
        ScrollTo(CurrentItemIndex - 1, ScrollMode.Down);
    }

    public void ScrollTo(int itemIndex, ScrollMode scrollMode = ScrollMode.Nearest)
    {
        itemIndex = ConstrainItemIndex(itemIndex, scrollMode);
        scrollState = ScrollState.Default;
        scrollRect.DOKill();
        scrollRect.DOVerticalNormalizedPos(GetScrollPosition(itemIndex, scrollMode), 0.3f);
        // ItemSelected fires at once, before the 0.3 s tween reaches the target.
        SelectedItemIndex = itemIndex;
    }

    protected int CurrentItemIndex
    {
        get
        {
            return (scrollState == ScrollState.Default) ? selectedItemIndex : Mathf.RoundToInt(scrollRect.verticalNormalizedPosition / normalizedInterval);
        }
    }

    public virtual int SelectedItemIndex
    {
        get { return selectedItemIndex; }
        protected set
        {
            selectedItemIndex = value;
            if(ItemSelected != null) ItemSelected();
        }
    }

    public virtual int MaxSelectedItemIndex
    {
        set
        {
            maxSelectedItemIndex = value;
            // Lowering the maximum below the current selection scrolls back to the new highest
            // allowed item.
            if(selectedItemIndex > maxSelectedItemIndex)
            {
                ScrollTo(maxSelectedItemIndex);
            }
        }
    }

    protected abstract int ConstrainItemIndex(int itemIndex, ScrollMode scrollMode);

    protected abstract float GetScrollPosition(int itemIndex, ScrollMode scrollMode);

    private void SnapScrollPosition(float velocity)
    {
        float normalizedPosition = scrollRect.verticalNormalizedPosition;
        float floatScrollIndex = normalizedPosition / normalizedInterval;

        ScrollMode scrollMode;
        // With position 0.6 and interval 0.25, the float index is 2.4. A velocity above 20 floors
        // it to 2 (Down), below -20 ceils it to 3 (Up), and anything in between rounds it to 2
        // (Nearest).
        if(velocity > 20f)
        {
            floatScrollIndex = Mathf.Floor(floatScrollIndex);
            scrollMode = ScrollMode.Down;
        }
        else if(velocity < -20f)
        {
            floatScrollIndex = Mathf.Ceil(floatScrollIndex);
            scrollMode = ScrollMode.Up;
        }
        else
        {
            floatScrollIndex = Mathf.Round(floatScrollIndex);
            scrollMode = ScrollMode.Nearest;
        }
        int scrollIndex = ConstrainItemIndex((int) floatScrollIndex, scrollMode);
        float newNormalizedPosition = GetScrollPosition(scrollIndex, scrollMode);
        // Duration grows with distance: moving 0.1 with 5 items takes 0.1 × 5 × 1.6 = 0.8 s. The
        // Default state and the selection are set only when the tween completes.
        scrollRect.DOVerticalNormalizedPos(newNormalizedPosition, Mathf.Abs(newNormalizedPosition - normalizedPosition) * itemCount * 1.6f)
                  .OnComplete(() => {
                      scrollState = ScrollState.Default;
                      SelectedItemIndex = scrollIndex;
                  });
    }
}
