/*
 * Step that shows its panel. Back returns to "BoardFillUp", and next hides the back button and
 * goes to "NextPlayer"; each waits for the panel's hide tween.
 */
using DG.Tweening;
using UnityEngine;

public class SharkMovement : Navigable
{
    public CanvasGroup canvasGroup;

    protected override void Start()
    {
        base.Start();

        canvasGroup.Show();
    }

    public override void OnBackClick()
    {
        base.OnBackClick();

        Singleton<GameManager>.Instance.SwitchActiveScene("BoardFillUp", canvasGroup.Hide().WaitForCompletion());
    }

    public override void OnNextClick()
    {
        base.OnNextClick();
        
        Singleton<GameManager>.Instance.backButton.Hide();

        Singleton<GameManager>.Instance.SwitchActiveScene("NextPlayer", canvasGroup.Hide().WaitForCompletion());
    }
}
