/*
 * Shows a step whose loop shrinks a row of markers while a highlight fades out. The highlight's
 * GameObject is switched on when the step is entered backwards and off once it is left forwards.
 * The board and next button are shown only on backwards entry and hidden only on forwards exit, so
 * forwards entry relies on them already being visible.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn24 : TutorialStep
{
    public LocalizedText text;
    public Graphic highlight;
    public DynamicMarker[] markers;

    public override void Init()
    {
        loop = DOTween.Sequence();

        float delay = 0.5f;

        for (int i = 0; i < markers.Length; i++)
        {
            // Each marker shrinks to zero over 0.25s, with starts staggered by 0.1s from 0.5s.
            loop.Insert(delay + i * 0.1f, markers[i].transform.DOScale(0, 0.25f));
        }

        // The fade lasts from 0.5s to the end of the last shrink. With three markers, the last
        // shrink ends at 0.7 + 0.25 = 0.95s, so the fade runs 0.45s.
        loop.Insert(delay, highlight.DOFade(0, loop.Duration() - delay).SetEase(Ease.Linear));

        InitLoop(4);
    }

    private void Start()
    {
        // Reads markers[0], so the array needs at least one element.
        text.Arguments = new object[] { markers[0].Character.AccusativePlural };
    }

    protected override Tween DoShow(bool isForwards)
    {
        if (isForwards)
        {
            return Utility.Show(canvasGroup);
        }

        Sequence sequence = DOTween.Sequence();

        sequence.AppendCallback(() =>
        {
            // Runs first so the highlight is active before the canvas appears.
            highlight.gameObject.SetActive(true);
        });

        sequence.Append(Utility.Show(canvasGroup));

        sequence.Join(Utility.Show(Singleton<Tutorial>.Instance.board));
        sequence.Join(Utility.Show(Singleton<Tutorial>.Instance.nextButton));

        return sequence;
    }

    protected override Tween DoHide(bool isForwards)
    {
        if (isForwards)
        {
            Sequence sequence = DOTween.Sequence();

            sequence.Append(Utility.Hide(canvasGroup));

            sequence.Join(Utility.Hide(Singleton<Tutorial>.Instance.board));
            sequence.Join(Utility.Hide(Singleton<Tutorial>.Instance.nextButton));

            sequence.AppendCallback(() =>
            {
                // Deactivated only after the hide animations end.
                highlight.gameObject.SetActive(false);
            });

            return sequence;
        }

        return Utility.Hide(canvasGroup);
    }
}
