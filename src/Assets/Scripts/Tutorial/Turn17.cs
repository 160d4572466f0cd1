/*
 * Lets the player advance by changing the score toggle at index 1: a value change calls the
 * tutorial's OnNextClick, with the listener added on show and removed on hide. Forward entry sets
 * the tutorial's score character, initializes the score input, pops in the toggles 0.1 s apart and
 * shows the pointer. Leaving forwards moves that toggle's score to the default target; leaving
 * backwards hides the score input and deselects the character's button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn17 : TutorialStep
{
    public const int SCORE_TOGGLE_INDEX = 1;
    public LocalizedText text;
    public DynamicMarker marker;
    public Image pointer;

    private void Start()
    {
        text.Arguments = new object[] { marker.Character.GetLocalizedString("Text2") };
    }

    protected override Tween DoShow(bool isForwards)
    {
        ScoreToggle[] scoreToggles = Singleton<Tutorial>.Instance.scoreToggles;
        scoreToggles[SCORE_TOGGLE_INDEX].toggle.onValueChanged.AddListener(OnScoreToggleValueChanged);
        if (isForwards)
        {
            Singleton<Tutorial>.Instance.ScoreCharacter = marker.Character;
            Sequence tween = DOTween.Sequence();
            tween.AppendCallback(() => { Utility.Init(Singleton<Tutorial>.Instance.scoreInput, true); });
            tween.Append(Utility.Show(canvasGroup, false));
            for (int i = 0; i < scoreToggles.Length; i++)
            {
                ScoreToggle scoreToggle = scoreToggles[i];
                // Each toggle scales up from 0 with an overshoot and is activated only when its
                // own tween starts, so the fifth appears at 0.4 s.
                tween.Insert(i * 0.1f, scoreToggle.transform.DOScale(0f, 0.4f).From().SetEase(Ease.OutBack).OnStart(() => { scoreToggle.gameObject.SetActive(true); }));
            }
            tween.Insert(0.1f, Utility.Show(pointer));
            return tween;
        }
        // Entering backwards sets the pointer with Utility.Init(true) immediately instead of
        // animating it.
        Utility.Init(pointer, true);
        return Utility.Show(canvasGroup, false);
    }

    private void OnScoreToggleValueChanged(bool isOn)
    {
        Singleton<Tutorial>.Instance.OnNextClick();
    }

    protected override Tween DoHide(bool isForwards)
    {
        ScoreToggle scoreToggle = Singleton<Tutorial>.Instance.scoreToggles[SCORE_TOGGLE_INDEX];
        scoreToggle.toggle.onValueChanged.RemoveListener(OnScoreToggleValueChanged);
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        // The target is the default position minus the toggle's anchored position. A default of
        // (300, 0) with the toggle at (100, 0) gives (200, 0).
        if (isForwards)
            tween.Join(scoreToggle.scoreTransform.DOAnchorPos(Game.SCORE_TOGGLE_TARGET_DEFAULT - scoreToggle.rectTransform.anchoredPosition, 0.25f, false));
        else
        {
            tween.Join(Utility.Hide(Singleton<Tutorial>.Instance.scoreInput, false));
            tween.Join(Singleton<Tutorial>.Instance.characterButtons[marker.Character.id].Deselect());
        }
        tween.AppendCallback(() => { Utility.Init(pointer, false); });
        return tween;
    }
}
