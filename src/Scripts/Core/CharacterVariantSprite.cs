/*
 * Shows the sprite for the assigned character, using its id directly as the index into variants.
 * The array therefore needs one entry per id, in id order.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharacterVariantSprite : MonoBehaviour
{
    [Serializable]
    public class Variant
    {
        public Sprite sprite;
        public bool isFlipped;
    }

    public Image image;
    public Variant[] variants;

    private Character character;

    public Character Character
    {
        get { return character; }
        set
        {
            character = value;
            image.sprite = variants[character.id].sprite;
        }
    }
}
