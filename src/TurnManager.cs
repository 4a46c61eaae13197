using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Rounds and turns. Round 0 is the placement: steps 1 to 3 place the three figures, then the
/// player ends the turn. From round 1 on the player's turn runs in the Move and UseAbility steps.
/// </summary>
public class TurnManager : MonoBehaviour
{
    public int round; // 0 while placing the figures
    public bool turn; // true on the player's turn
    public int step; // placement number in round 0, else Steps
    public int energy; // energy left in the player's turn
    public int maxenergy = 10; // energy of every player's turn

    public TMP_Text actiondisplay; // hint display

    public LevelProperties level;

    public EnemyAnnounce enemyannounce;

    [SerializeField]
    private GameObject figaction; // gameobject which consists figureaction script

    [SerializeField]
    private GameObject enemyobjects; // gameobject which consists enemy script

    private FigureActions figureactions;

    private EnemyBehaviour enemybehaviour;

    private void Awake()
    {
        figureactions = figaction.GetComponent<FigureActions>();
        enemybehaviour = enemyobjects.GetComponent<EnemyBehaviour>();
    }

    private void Start()
    {
        round = 0;
        turn = true;
        step = 1; // place the first figure
        GameResult.won[LevelNumber.levelnumber - 1] = false;
        // player 1 goes on figure1, as createfigure does for player 2 and 3
        FigureAttributeScript fig1props = figureactions.figure1.GetComponent<FigureAttributeScript>();
        fig1props.index = 0;
        fig1props.name = level.playernames[0];
        fig1props.abilities = new List<int>() { level.playerabs[0, 0], level.playerabs[0, 1] };
        fig1props.abilityname[0] = figureactions.getabilityname(fig1props.abilities[0]);
        fig1props.abilityname[1] = figureactions.getabilityname(fig1props.abilities[1]);
        for (int i = 0; i < level.announcespr[0]; i++) // markers of the first enemy turn
        {
            enemyannounce.newannounce();
        }
    }

    public void placefigures() // a figure is placed, go to the next one
    {
        step++;
    }

    public void endturn() // end turn button: the enemies act
    {
        if (turn && (round > 0 || step > 3)) // on the player's turn, once all figures are placed
        {
            turn = false;
            enemybehaviour.StartCoroutine(enemybehaviour.waitedsummonannounces());
        }
    }

    public void EndOpponentTurn() // the enemies are done: next round, or the level is won
    {
        if (round >= level.rounds) // the level's last round is over
        {
            GameResult.won[LevelNumber.levelnumber - 1] = true;
            GameResult.wonstatus[LevelNumber.levelnumber - 1] = level.houses.Count; // houses left
            GameResult.LoadGameEnd();
            return;
        }
        round++;
        turn = true;
        step = (int)Steps.Move;
        energy = maxenergy;
        GameObject[] figures = GameObject.FindGameObjectsWithTag("Figure");
        for (int i = 0; i < figures.Length; i++) // refresh every player figure
        {
            FigureAttributeScript props = figures[i].GetComponent<FigureAttributeScript>();
            if (props.player)
            {
                props.movesleft = props.moverange;
                props.actionsdone[0] = false;
                props.actionsdone[1] = false;
            }
        }
    }
}
