/*
 * Fills the step text with the tutorial player's name and sets the character variant to that
 * player's character at Start. The turn step group is shown only when entering forwards and hidden
 * only when leaving backwards, so moving forwards out of this step leaves it visible.
 */
using DG.Tweening;
using UnityEngine;

public class Turn1 : TutorialStep
{
    public LocalizedText text;
    public CharacterVariant character;
    public CanvasGroup turnStep;

    private void Start()
    {
        Player player = Singleton<Tutorial>.Instance.Player;
        text.Arguments = new object[] { player.name };
        character.Character = player.character;
    }

    protected override Tween DoShow(bool isForwards)
    {
        if (isForwards)
        {
            Sequence tween = DOTween.Sequence();
            tween.Append(Utility.Show(canvasGroup, false));
            tween.Join(Utility.Show(turnStep, false));
            return tween;
        }
        return Utility.Show(canvasGroup, false);
    }

    protected override Tween DoHide(bool isForwards)
    {
        if (isForwards)
            return Utility.Hide(canvasGroup, false);
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        tween.Join(Utility.Hide(turnStep, false));
        return tween;
    }
}
