/*
 * Shows whether a character is picked. Turning it on snaps the player name and tick visible at
 * once. Turning it off fades the name and shrinks the tick before deactivating it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CharacterToggle : MonoBehaviour
{
    public Button button;
    public Character character;
    public Text playerName;
    public Transform tick;
    public CharacterVariant fill;
    bool isOn;

    void Start()
    {
        fill.Character = character;
    }

    public bool IsOn
    {
        get
        {
            return isOn;
        }
        set
        {
            isOn = value;
            // Killing running tweens first stops a pending turn-off from fading the name or
            // deactivating the tick after a later turn-on.
            playerName.DOKill();
            tick.DOKill();
            if (value)
            {
                Utility.SetAlpha(playerName, 1f);
                tick.localScale = Vector3.one;
                tick.gameObject.SetActive(true); // needed even for positive values due to init from current player list
            }
            else
            {
                playerName.DOFade(0f, 0.4f).SetEase(Ease.Linear);
                tick.DOScale(0f, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    tick.gameObject.SetActive(false);
                });
            }
        }
    }
}
