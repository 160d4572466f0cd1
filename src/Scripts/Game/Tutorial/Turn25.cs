/*
 * Shows a step that asks the player to pick the marker's character from a row of character
 * buttons. A pointer is lined up above that character's button, and clicking that button advances
 * the tutorial while the step is shown. Leaving forwards keeps the chosen button as selected and
 * hides the rest. Leaving backwards hides every button. Either way the pointer is reset at the
 * end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn25 : TutorialStep
{
    public LocalizedText text;
    public DynamicMarker marker;
    public Image pointer;

    private void Start()
    {
        text.Arguments = new object[] { marker.Character.AccusativeSingular };

        // Copies only the button's X, so the pointer keeps its own vertical position.
        Utility.SetX(pointer.rectTransform, Singleton<Tutorial>.Instance.characterButtons[marker.Character.id].rectTransform.anchoredPosition.x);
    }

    protected override Tween DoShow(bool isForwards)
    {
        // Only the matching character's button advances the tutorial. DoHide removes this listener
        // so it does not fire in later steps.
        Singleton<Tutorial>.Instance.characterButtons[marker.Character.id].button.onClick.AddListener(Singleton<Tutorial>.Instance.OnNextClick);

        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Show(canvasGroup));

        CharacterButton[] buttons = Singleton<Tutorial>.Instance.characterButtons;

        for (int i = 0; i < buttons.Length; i++)
        {
            CharacterButton button = buttons[i];

            // Buttons pop in 0.1s apart in array order.
            float delay = i * 0.1f;

            sequence.Insert(delay, button.Show());

            if (button.character == marker.Character)
            {
                // Shown at the same delay as the matching button, so the pointer appears with it.
                sequence.Insert(delay, Utility.Show(pointer));
            }
        }

        return sequence;
    }

    protected override Tween DoHide(bool isForwards)
    {
        Singleton<Tutorial>.Instance.characterButtons[marker.Character.id].button.onClick.RemoveListener(Singleton<Tutorial>.Instance.OnNextClick);

        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Hide(canvasGroup));

        if (isForwards)
        {
            foreach (CharacterButton button in Singleton<Tutorial>.Instance.characterButtons)
            {
                if (button.character == marker.Character)
                {
                    // The chosen button stays on screen in its selected state for the scoring
                    // steps.
                    sequence.Join(button.Select());
                }
                else
                {
                    sequence.Join(button.Hide());
                }
            }
        }
        else
        {
            foreach (CharacterButton button in Singleton<Tutorial>.Instance.characterButtons)
            {
                sequence.Join(button.Hide());
            }
        }

        sequence.AppendCallback(() =>
        {
            // Appended after the hides, so the pointer is reset only once it is no longer visible.
            Utility.Init(pointer);
        });

        return sequence;
    }
}
