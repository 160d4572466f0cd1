/*
 * Tints a UI graphic with the palette colour at colorIndex of the assigned character, keeping the
 * graphic's current alpha so that an ongoing fade level is preserved.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterVariant : MonoBehaviour
{
    public Graphic graphic;
    public int colorIndex;

    private Character character;

    public Character Character
    {
        get { return character; }
        set
        {
            character = value;
            var color = character.colors[colorIndex];
            color.a = graphic.color.a;
            graphic.color = color;
        }
    }
}
