/*
 * Listens to the slide show from Start and fades the next button in only on the last slide. It
 * only reacts to changes, so the first slide's state is not set here.
 */
using UnityEngine;

public class SlideShowNextButton : MonoBehaviour
{
    public SlideShow slideShow;
    public CanvasGroup nextButton;

    private void Start()
    {
        slideShow.SlideChanged += OnSlideChanged;
    }

    private void OnSlideChanged(int lastSlideIndex, int currentSlideIndex)
    {
        if (currentSlideIndex < slideShow.content.childCount - 1)
            Utility.Hide(nextButton, false);
        else
            Utility.Show(nextButton, false);
    }
}
