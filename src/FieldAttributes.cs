/*
 * Stores a field tile's grid coordinates, which ClickDetector passes along when the tile is
 * clicked.
 */
using UnityEngine;

public class FieldAttributes : MonoBehaviour
{
    public string name;
    public int gridx;
    public int gridy;
}
