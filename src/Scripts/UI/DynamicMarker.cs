/*
 * At Start, picks a character from the GameManager's character list and hands it to exactly one of
 * two variant views.
 */
using UnityEngine;

public class DynamicMarker : MonoBehaviour
{
    public RectTransform rectTransform;
    public int characterOffset;
    public bool isMultiplier;
    public CharacterVariant regularVariant;
    public CharacterVariant multiplierVariant;

    private Character character;

    private void Start()
    {
        // The index is the tutorial player's character id plus characterOffset. It is resolved
        // through Utility.ElementAtWrapped, so other markers can show neighbouring characters.
        character = Utility.ElementAtWrapped(Singleton<GameManager>.Instance.characters, Singleton<Tutorial>.Instance.Player.character.id + characterOffset);
        if (isMultiplier)
            this.multiplierVariant.Character = character;
        else
            this.regularVariant.Character = character;
    }

    /// <summary>
    /// Null until Start has run.
    /// </summary>
    public Character Character
    {
        get { return character; }
    }
}
