using TMPro;
using UnityEngine;

/// <summary>
/// Health and grid cell of a single house.
/// </summary>
public class HouseAttributeScript : MonoBehaviour
{
    public int health; // hp of the house
    public int gridx; // gridposition of the house
    public int gridy; // gridposition of the house

    public HouseAttributeScript(int h, int x, int y)
    {
        health = h;
        gridx = x;
        gridy = y;
    }
}
