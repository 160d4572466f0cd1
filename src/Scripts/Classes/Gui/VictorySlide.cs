/*
 * One slide of the victory slide show. Init stores the player and rank and applies the player's
 * character to the slide's character view, and both values are then exposed read-only.
 */
using UnityEngine;

public class VictorySlide : MonoBehaviour
{
    public CharacterVariant character;
    
    private Player player;
    private int rank;
    
    public void Init(Player player, int rank)
    {
        this.player = player;
        this.rank = rank;
        character.Character = player.character;
    }

    public Player Player
    {
        get
        {
            return player;
        }
    }

    public int Rank
    {
        get
        {
            return rank;
        }
    }
}
