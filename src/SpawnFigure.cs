using UnityEngine;

/// <summary>
/// Creates figures from its template as its own children: figure1 for the players, the enemy
/// prefab for the enemies.
/// </summary>
public class SpawnFigure : MonoBehaviour
{
    [SerializeField]
    private GameObject figure; // template to copy

    public GameObject instantiatefigure()
    {
        return Instantiate(figure, this.transform);
    }
}
