/*
 * Horizontal pager. Init lays the content's children side by side as equal slides. Dragging moves
 * the content under the pointer, and releasing snaps to a slide. The prev and next groups fade
 * with the position, and SlideChanged reports each real index change.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class SlideShow : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void SlideShowEvent(int lastSlideIndex, int currentSlideIndex);

    public RectTransform rectTransform;
    public RectTransform content;
    public CanvasGroup[] prevGroups;
    public CanvasGroup[] nextGroups;

    private int currentSlideIndex;
    private float startPointerX;
    private float startContentX;
    private bool isNextSwipe;
    private Tween contentTween;
    
    public event SlideShowEvent SlideChanged;
    
    public void Init()
    {
        // Each child gets a 1/childCount slice of the content's anchors. With 4 slides, slide 2
        // spans 0.5 to 0.75.
        this.content.anchorMax = new Vector2(this.content.childCount, 1f);
        var scale = 1f / this.content.childCount;
        var i = 0;
        foreach (RectTransform item in content)
        {
            item.anchorMin = new Vector2(scale * i, 0f);
            item.anchorMax = new Vector2(scale * (i + 1), 1f);
            i++;
        }

        // Prev groups show only after the first slide, and next groups only before the last.
        var toShow = currentSlideIndex > 0;
        foreach (var group in prevGroups)
            Utility.Init(group, toShow);

        toShow = currentSlideIndex < this.content.childCount - 1;
        foreach (var group in nextGroups)
            Utility.Init(group, toShow);
    }

    public int CurrentSlideIndex
    {
        get { return currentSlideIndex; }
        set
        {
            var lastIndex = this.content.childCount - 1;
            var slideIndex = Mathf.Clamp(value, 0, lastIndex);
            // The content is tweened even when the index does not change, so a drag that ends on
            // the same slide snaps back. With a content width of 3000 and 3 slides, index 2
            // targets x = -2000.
            contentTween = content.DOAnchorPosX(-slideIndex * content.rect.width / content.childCount, 0.5f);
            // The groups and the event only react to a real change. Clamping means stepping past
            // either end does nothing beyond the snap.
            if (slideIndex != currentSlideIndex)
            {
                var oldValue = currentSlideIndex;
                currentSlideIndex = slideIndex;

                var toShow = currentSlideIndex > 0;
                foreach (var group in prevGroups)
                {
                    if (toShow)
                        Utility.Show(group, false);
                    else
                        Utility.Hide(group, false);
                }

                toShow = currentSlideIndex < lastIndex;
                foreach (var group in nextGroups)
                {
                    if (toShow)
                        Utility.Show(group, false);
                    else
                        Utility.Hide(group, false);
                }
                
                if (SlideChanged != null)
                    SlideChanged(oldValue, currentSlideIndex);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A running snap tween is killed so the drag starts from where the content is right now.
        if (contentTween != null)
            contentTween.Kill();        
        Vector2 point;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out point);
        startPointerX = point.x;
        startContentX = content.anchoredPosition.x;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 point;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out point);
        // The content follows the pointer's movement, clamped between 0 (first slide) and viewport
        // width minus content width (last slide). The last non-zero horizontal delta sets the
        // direction, and moving left means next.
        Utility.SetX(content, Mathf.Clamp(startContentX + point.x - startPointerX, rectTransform.rect.width - content.rect.width, 0f));
        if (eventData.delta.x < 0)
            isNextSwipe = true;
        else if (eventData.delta.x > 0)
            isNextSwipe = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Rounds to the nearest slide. With width 3000 and 3 slides, x = -800 gives round(0.8) =
        // 1.
        var slideIndex = Mathf.RoundToInt(-content.anchoredPosition.x * content.childCount / content.rect.width);
        // A short swipe that would land back on the same slide still pages once in the swipe's
        // direction. For example, x = -400 from slide 0 rounds to 0, so it becomes 1.
        if (slideIndex == currentSlideIndex)
        {
            if (isNextSwipe)
                slideIndex++;
            else
                slideIndex--;
        }
        
        CurrentSlideIndex = slideIndex;
    }

    public void OnPrevClick()
    {
        CurrentSlideIndex--;
    }

    public void OnNextClick()
    {
        CurrentSlideIndex++;
    }
}
