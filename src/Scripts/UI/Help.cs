/*
 * Opens the help overlay and freezes scaled game time by setting timeScale to 0. Continuing
 * restores the time scale to 1 and then hides the overlay.
 */
using UnityEngine;

public class Help : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    public void OnHelpClick()
    {
        Utility.Show(canvasGroup);
        Time.timeScale = 0f;
    }
    
    public void OnContinueClick()
    {
        Time.timeScale = 1f;
        Utility.Hide(canvasGroup);
    }
}
