/*
 * Plain data for one participant: display name, score and chosen character.
 */
using UnityEngine;

public class Player
{
    public string name;
    public int score;
    public Character character;
}
