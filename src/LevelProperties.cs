using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data of the level chosen by LevelNumber.levelnumber: the map, the houses, the players and how
/// many enemies are announced each round.
/// </summary>
public class LevelProperties : MonoBehaviour
{
    public int[,] map = new int[9, 9]; // map[x, y]: x the column, y the row from the bottom (MyMap.gridty)
    public List<int[]> houses = new List<int[]>(); // x, y, health of every house
    public int[] mainhouseinfo; // x, y, health of the main house
    public string[] playernames; // names of player 1 to 3
    public int[,] playerabs; // ability ids, [player, slot]
    public int[] announcespr; // markers announced per round, the last entry holds for later rounds
    public int rounds; // rounds to get through to win the level

    private void Awake()
    {
        string[] rows; // top row first, one digit per column
        int househealth;
        int mainhousehealth;
        if (LevelNumber.levelnumber == 1)
        {
            rows = new string[]
            {
                "000100000",
                "000100200",
                "030000200",
                "030400000",
                "000050400",
                "004000030",
                "022001030",
                "000001000",
                "000000000",
            };
            househealth = 50;
            mainhousehealth = 150;
            playernames = new string[] { "Ritter", "Magierin", "Jäger" };
            playerabs = new int[,] { { 1, 3 }, { 2, 9 }, { 8, 5 } };
            announcespr = new int[] { 2, 2, 2, 3 };
            rounds = 4;
        }
        else
        {
            rows = new string[]
            {
                "000000000",
                "011000330",
                "000040000",
                "000000040",
                "002205000",
                "002000100",
                "040000100",
                "000033000",
                "000000000",
            };
            househealth = 40;
            mainhousehealth = 150;
            playernames = new string[] { "Hauptmann", "Druidin", "Schütze" };
            playerabs = new int[,] { { 1, 4 }, { 6, 7 }, { 5, 8 } };
            announcespr = new int[] { 2, 3, 3, 4 };
            rounds = 5;
        }
        for (int r = 0; r < 9; r++)
        {
            for (int x = 0; x < 9; x++)
            {
                int y = 8 - r;
                map[x, y] = rows[r][x] - '0';
                if (map[x, y] == (int)MyMap.gridty.house)
                {
                    houses.Add(new int[] { x, y, househealth });
                }
                else if (map[x, y] == (int)MyMap.gridty.mainhouse)
                {
                    mainhouseinfo = new int[] { x, y, mainhousehealth };
                }
            }
        }
    }
}
