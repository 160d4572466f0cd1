/*
 * Tutorial step that brings the tutorial's previous button and board in and out together with its
 * own panel, but only at one edge. Entering forwards fades all three in, and leaving backwards
 * fades all three out. In the other directions only the step's own canvas group changes.
 */
using DG.Tweening;

public class GameSetup2 : TutorialStep
{
    protected override Tween DoShow(bool isForwards)
    {
        if (isForwards)
        {
            // Join makes the panel and board fades run at the same time as the button fade
            // appended first, not after it.
            var sequence = DOTween.Sequence();
            sequence.Append(Utility.Show(Singleton<Tutorial>.Instance.prevButton, false));
            sequence.Join(Utility.Show(canvasGroup, false));
            sequence.Join(Utility.Show(Singleton<Tutorial>.Instance.board, false));
            return sequence;
        }
        else
        {
            return Utility.Show(canvasGroup, false);
        }
    }

    protected override Tween DoHide(bool isForwards)
    {
        if (isForwards)
        {
            return Utility.Hide(canvasGroup, false);
        }
        else
        {
            var sequence = DOTween.Sequence();
            sequence.Append(Utility.Hide(Singleton<Tutorial>.Instance.prevButton, false));
            sequence.Join(Utility.Hide(canvasGroup, false));
            sequence.Join(Utility.Hide(Singleton<Tutorial>.Instance.board, false));
            return sequence;
        }
    }
}
