using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Properties of one figure, player or enemy. Its grid cell is not stored here: it comes from the
/// transform through FigureActions.gridvalue.
/// </summary>
public class FigureAttributeScript : MonoBehaviour
{
    public bool player; // true for the player's figures, false for enemies
    public int index; // player number from 0, the player buttons are index + 1
    public int health;
    public int moverange; // moves per turn
    public int movesleft; // moves left in this turn
    public int figuretype; // enemy type, chooses the ability the enemy fires
    public List<int> abilities = new List<int>(); // ability ids of the two slots
    public string[] abilityname = new string[2]; // display names of the two abilities
    public List<int> tilemoves = new List<int>(); // map values the figure may not enter
    public bool[] actionsdone = new bool[2]; // [0] moves used up, [1] ability used this turn
    public GameObject figuresprite; // child object which holds the SpriteRenderer
}
