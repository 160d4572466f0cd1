/*
 * Coroutine wait that ends when the scaled-time delay passes or the given button is clicked,
 * whichever comes first. The click listener is added on creation and removed once the wait ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitForSecondsSkippable : CustomYieldInstruction
{
    private float endTime;
    private Button button;
    private bool isSkipped;

    public WaitForSecondsSkippable(float seconds, Button button)
    {
        endTime = Time.time + seconds;
        this.button = button;
        button.onClick.AddListener(OnClick);
    }

    public override bool keepWaiting
    {
        get
        {
            // Whichever condition ends the wait, the listener is removed before returning false.
            if (isSkipped || Time.time >= endTime)
            {
                button.onClick.RemoveListener(OnClick);
                return false;
            }
            return true;
        }
    }

    private void OnClick()
    {
        isSkipped = true;
    }
}
