/*
 * Picks one of a fixed list of integers by position. Value is values[index].
 */
using UnityEngine;

public class CustomSlider : MonoBehaviour
{
    public int[] values;
    public int index;

    public int Value
    {
        get { return values[index]; }
    }
}
