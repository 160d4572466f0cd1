/*
 * While this step shows, the character button matching the marker's character acts as the next
 * control: its click calls the tutorial's OnNextClick. All character buttons appear 0.1 s apart,
 * with the pointer placed over the matching one. Leaving forwards selects that button and hides
 * the rest; leaving backwards hides them all.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn16 : TutorialStep
{
    public LocalizedText text;
    public DynamicMarker marker;
    public Image pointer;

    private void Start()
    {
        text.Arguments = new object[] { marker.Character.AccusativeSingular };
        // Aligns the pointer's x with the matching button. The marker character's id is used as
        // the index into characterButtons.
        Utility.SetX(pointer.rectTransform, Singleton<Tutorial>.Instance.characterButtons[marker.Character.id].rectTransform.anchoredPosition.x);
    }

    protected override Tween DoShow(bool isForwards)
    {
        // The listener is added on every show and removed on every hide, so exactly one stays
        // attached only while DoShow and DoHide alternate.
        Singleton<Tutorial>.Instance.characterButtons[marker.Character.id].button.onClick.AddListener(Singleton<Tutorial>.Instance.OnNextClick);
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Show(canvasGroup, false));
        CharacterButton[] characterButtons = Singleton<Tutorial>.Instance.characterButtons;
        for (int i = 0; i < characterButtons.Length; i++)
        {
            CharacterButton characterButton = characterButtons[i];
            float t = i * 0.1f;
            tween.Insert(t, characterButton.Show());
            // The pointer starts together with its button, so the third button and the pointer
            // both start at 0.2 s.
            if (characterButton.character == marker.Character)
                tween.Insert(t, Utility.Show(pointer));
        }
        return tween;
    }

    protected override Tween DoHide(bool isForwards)
    {
        Singleton<Tutorial>.Instance.characterButtons[marker.Character.id].button.onClick.RemoveListener(Singleton<Tutorial>.Instance.OnNextClick);
        Sequence tween = DOTween.Sequence();
        tween.Append(Utility.Hide(canvasGroup, false));
        if (isForwards)
        {
            foreach (CharacterButton characterButton in Singleton<Tutorial>.Instance.characterButtons)
            {
                if (characterButton.character == marker.Character)
                    tween.Join(characterButton.Select());
                else
                    tween.Join(characterButton.Hide());
            }
        }
        else
        {
            foreach (CharacterButton characterButton in Singleton<Tutorial>.Instance.characterButtons)
                tween.Join(characterButton.Hide());
        }
        // Resets the pointer with Utility.Init(false) only after the panel and button tweens have
        // run.
        tween.AppendCallback(() => { Utility.Init(pointer, false); });
        return tween;
    }
}
