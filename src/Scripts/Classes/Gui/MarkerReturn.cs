/*
 * Step that shows its panel with the back button, then plays the bag fill after them. Back hides
 * the back button and returns to "ScoreCorrection". Next goes to "BoardFillUp" in the tutorial;
 * otherwise it hides both shared buttons and jumps to "SharkMovement". Each exit waits on the
 * panel's hide tween.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MarkerReturn : Navigable
{
    public CanvasGroup canvasGroup;
    public Bag bag;

    protected override void Start()
    {
        base.Start();

        var sequence = DOTween.Sequence();

        sequence.Append(canvasGroup.Show());
        sequence.Join(Singleton<GameManager>.Instance.backButton.Show());
        // Append, unlike Join, starts the bag fill only after the panel and button tweens end.
        sequence.Append(bag.Fill());
    }

    public override void OnBackClick()
    {
        base.OnBackClick();

        Singleton<GameManager>.Instance.backButton.Hide();

        Singleton<GameManager>.Instance.SwitchActiveScene("ScoreCorrection", canvasGroup.Hide().WaitForCompletion());
    }

    public override void OnNextClick()
    {
        base.OnNextClick();

        String sceneName;

        if (Singleton<GameManager>.Instance.IsTutorialEnabled)
        {
            sceneName = "BoardFillUp";
        }

        else
        {
            Singleton<GameManager>.Instance.backButton.Hide();
            Singleton<GameManager>.Instance.nextButton.Hide();

            sceneName = "SharkMovement";
        }

        Singleton<GameManager>.Instance.SwitchActiveScene(sceneName, canvasGroup.Hide().WaitForCompletion());
    }
}
