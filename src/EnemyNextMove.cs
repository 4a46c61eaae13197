/*
 * Holds one enemy's queued attack: whether it fires, where it aimed from, and its target tile.
 */
using UnityEngine;

public class EnemyNextMove : MonoBehaviour
{
    public bool nextactive;
    public int initialx;
    public int initialy;
    public int targetgridx;
    public int targetgridy;
    public int attacktype;
}
