/*
 * Loops a shrink of every marker to zero scale, staggered 0.1 s from 0.5 s, while the highlight
 * fades linearly over the same span. The text uses the first marker's character, so markers needs
 * at least one entry. Backward entry reactivates the highlight and shows the board and next
 * button; forward exit hides them and then deactivates the highlight.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn15 : TutorialStep
{
    public LocalizedText text;
    public Graphic highlight;
    public DynamicMarker[] markers;

    public override void Init()
    {
        loop = DOTween.Sequence();
        float t = 0.5f;
        for (int i = 0; i < markers.Length; i++)
            loop.Insert(t + i * 0.1f, markers[i].transform.DOScale(0f, 0.25f));
        // The fade runs from 0.5 s until the last shrink ends. With three markers the sequence
        // lasts 0.5 + 0.2 + 0.25 = 0.95 s, so the fade takes 0.45 s.
        loop.Insert(t, highlight.DOFade(0f, loop.Duration(true) - t).SetEase(Ease.Linear));
        InitLoop(4f);
    }

    private void Start()
    {
        text.Arguments = new object[] { markers[0].Character.AdjectiveAccusativePlural };
    }

    protected override Tween DoShow(bool isForwards)
    {
        if (isForwards)
            return Utility.Show(canvasGroup, false);
        Sequence tween = DOTween.Sequence();
        tween.AppendCallback(() => { highlight.gameObject.SetActive(true); });
        tween.Append(Utility.Show(canvasGroup, false));
        tween.Join(Utility.Show(Singleton<Tutorial>.Instance.board, false));
        tween.Join(Utility.Show(Singleton<Tutorial>.Instance.nextButton, false));
        return tween;
    }

    protected override Tween DoHide(bool isForwards)
    {
        if (isForwards)
        {
            Sequence tween = DOTween.Sequence();
            tween.Append(Utility.Hide(canvasGroup, false));
            tween.Join(Utility.Hide(Singleton<Tutorial>.Instance.board, false));
            tween.Join(Utility.Hide(Singleton<Tutorial>.Instance.nextButton, false));
            tween.AppendCallback(() => { highlight.gameObject.SetActive(false); });
            return tween;
        }
        return Utility.Hide(canvasGroup, false);
    }
}
