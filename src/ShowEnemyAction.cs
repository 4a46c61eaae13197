using UnityEngine;

/// <summary>
/// Marks the tile that an enemy's planned attack will hit.
/// </summary>
public class ShowEnemyAction : MonoBehaviour
{
    [SerializeField]
    private GameObject figaction; // gameobject which consists figureaction script

    [SerializeField]
    private GameObject symbol; // symbol on the attacked tile

    private FigureActions figureactions;

    private void Awake()
    {
        figureactions = figaction.GetComponent<FigureActions>();
    }

    public void showaction(GameObject enemy) // show the symbol if the enemy plans an attack
    {
        EnemyNextMove nextmove = enemy.GetComponent<EnemyNextMove>();
        if (nextmove.nextactive)
        {
            // the plan is carried out from the enemy's tile, as in EnemyBehaviour.waitedexecuteactions
            int[] pos = figureactions.gridvalue(enemy.transform.position);
            figureactions.setposition(symbol, pos[0] - nextmove.initialx + nextmove.targetgridx, pos[1] - nextmove.initialy + nextmove.targetgridy);
            symbol.SetActive(true);
        }
    }

    public void dontshowaction() // hide the symbol
    {
        symbol.SetActive(false);
    }
}
