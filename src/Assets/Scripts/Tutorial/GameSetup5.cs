/*
 * Slides the shark group in after the step panel appears; entering backwards also shows the game
 * setup group and the tutorial board. Hiding forwards hides setup and board, then resets the shark
 * with Utility.Init(false) once those tweens end. Hiding backwards hides the bag and the shark
 * instead.
 */
using DG.Tweening;
using UnityEngine;

public class GameSetup5 : TutorialStep
{
    public CanvasGroup bag;
    public CanvasGroup shark;
    public RectTransform sharkTransform;
    public CanvasGroup gameSetup;

    protected override Tween DoShow(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Show(canvasGroup, false));
        if (!isForwards)
        {
            tween.Join(Utility.Show(gameSetup, false));
            tween.Join(Utility.Show(Singleton<Tutorial>.Instance.board, false));
        }
        tween.Append(Utility.Show(shark, false));
        // From() starts the slide at x + 100 and ends at the current anchored x, so x = 20 moves
        // from 120 back to 20 over 0.25 s.
        tween.Join(sharkTransform.DOAnchorPosX(sharkTransform.anchoredPosition.x + 100f, 0.25f, false).From());
        return tween;
    }

    protected override Tween DoHide(bool isForwards)
    {
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        if (isForwards)
        {
            tween.Join(Utility.Hide(gameSetup, false));
            tween.Join(Utility.Hide(Singleton<Tutorial>.Instance.board, false));
            tween.AppendCallback(() => { Utility.Init(shark, false); });
        }
        else
        {
            tween.Join(Utility.Hide(bag, false));
            tween.Join(Utility.Hide(shark, false));
        }
        return tween;
    }
}
