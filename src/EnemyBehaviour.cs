/*
 * Runs the opponent's turn as a chain of coroutines. waitedsummonannounces turns announcement
 * markers into enemies or hits, waitedexecuteactions fires the attacks queued last turn, and
 * waitedenemiesinteract moves enemies toward the main house, queues their next attacks, places new
 * markers and hands back through TurnManager.EndOpponentTurn. Each stage starts the next, so the
 * public waitedsummonannounces is the entry point. Queued attacks live in each enemy's
 * EnemyNextMove, written by attackpossibletarget and read one turn later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject figaction;
    [SerializeField]
    private GameObject enemyobjects;
    [SerializeField]
    private GameObject tman;
    [SerializeField]
    private GameObject gmanager;
    [SerializeField]
    private Sprite bogi;
    [SerializeField]
    private Sprite reiter;
    [SerializeField]
    private Sprite speerkaempfer;
    [SerializeField]
    private Sprite katapult;

    private FigureActions figureactions;
    private SpawnFigure spawnenemy;
    private TurnManager turnmanager;
    private MyGridManager gridmanager;

    void Awake()
    {
        figureactions = figaction.GetComponent<FigureActions>();
        spawnenemy = enemyobjects.GetComponent<SpawnFigure>();
        turnmanager = tman.GetComponent<TurnManager>();
        gridmanager = gmanager.GetComponent<MyGridManager>();
    }

    /// <summary>
    /// Waits one second, then takes the marker and figure lists once before handling the markers.
    /// </summary>
    public IEnumerator waitedsummonannounces(){
        yield return new WaitForSeconds(1f);
        GameObject[] allannounces = GameObject.FindGameObjectsWithTag("Exclamation");
        GameObject[] allfigs = GameObject.FindGameObjectsWithTag("Figure");
        for(int i=0;i<allannounces.Length;i++){
            // Markers named exactly "exclam" are left alone, and every other marker is consumed in
            // this pass.
            if(allannounces[i].name != "exclam"){
                for(int j=0;j<allfigs.Length;j++){
                    // A figure of either side standing on the marker's tile takes 25 damage
                    // instead of a spawn; the marker is destroyed and the goto skips both the
                    // spawn and its one-second pause.
                    if(figureactions.gridvalue(allfigs[j].transform.position)[0]==figureactions.gridvalue(allannounces[i].transform.position)[0] && figureactions.gridvalue(allfigs[j].transform.position)[1]==figureactions.gridvalue(allannounces[i].transform.position)[1]){
                        figureactions.damagefigure(figureactions.gridvalue(allfigs[j].transform.position)[0],figureactions.gridvalue(allfigs[j].transform.position)[1],25,true);
                        Destroy(allannounces[i]);
                        goto getout;
                    }
                }
                GameObject newfig = spawnenemy.instantiatefigure();
                newfig.name = "Enemy";
                FigureAttributeScript props = newfig.GetComponent<FigureAttributeScript>();
                props.tilemoves = new List<int>{(int)MyMap.gridty.mountain,(int)MyMap.gridty.water,(int)MyMap.gridty.mainhouse};
                // Integer Random.Range excludes its upper bound, so type is 1 or 2. Type 1 gets
                // the speerkaempfer sprite, ability 1 in both slots and 6 moves; type 2 gets the
                // bogi sprite, ability 8 and 5 moves.
                int type = Random.Range(1,3);
                if(type==1){
                    props.figuresprite.GetComponent<SpriteRenderer>().sprite = speerkaempfer;
                    props.abilities = new List<int>{1,1};
                    props.moverange = 6;
                    props.movesleft = 6;
                }else if(type==2){
                    props.figuresprite.GetComponent<SpriteRenderer>().sprite = bogi;
                    props.abilities = new List<int>{8,8};
                    props.moverange = 5;
                    props.movesleft = 5;
                }else if(type==3){
                    props.figuresprite.GetComponent<SpriteRenderer>().sprite = reiter;
                    props.abilities = new List<int>{1,1};
                    props.moverange = 8;
                    props.movesleft = 8;
                }else{
                    props.figuresprite.GetComponent<SpriteRenderer>().sprite = katapult;
                    props.abilities = new List<int>{1,1};
                    props.moverange = 8;
                    props.movesleft = 8;
                }
                // figuretype selects which ability waitedexecuteactions fires, so it has to match
                // the abilities set above.
                props.figuretype = type;
                props.abilityname[0] = figureactions.getabilityname(props.abilities[0]);
                props.abilityname[1] = figureactions.getabilityname(props.abilities[1]);
                // Both later stages call GetComponent<EnemyNextMove>() on every non-player figure
                // and use the result directly, so each enemy needs this component.
                newfig.AddComponent<EnemyNextMove>();
                figureactions.setposition(newfig,figureactions.gridvalue(allannounces[i].transform.position)[0],figureactions.gridvalue(allannounces[i].transform.position)[1]);
                Destroy(allannounces[i]);
                yield return new WaitForSeconds(1f);
            }
            getout:;
        }
        StartCoroutine(waitedexecuteactions());
    }

    /// <summary>
    /// Fires the attacks queued by attackpossibletarget at the end of the previous enemy turn.
    /// </summary>
    private IEnumerator waitedexecuteactions(){
        yield return new WaitForSeconds(1f);
        List<GameObject> order = new List<GameObject>();
        GameObject[] all = GameObject.FindGameObjectsWithTag("Figure");
        // Builds the order by insertion sort on ascending index, where an equal index goes before
        // the existing entry. For example, indices 3, 1, 2 give the order 1, 2, 3.
        for(int i=0;i<all.Length;i++){
            if(!all[i].GetComponent<FigureAttributeScript>().player){
                int j = 0;
                for(j=0;j<order.Count;j++){
                    if(all[i].GetComponent<FigureAttributeScript>().index <= order[j].GetComponent<FigureAttributeScript>().index){
                        break;
                    }
                }
                order.Insert(j,all[i]);
            }
        }
        for(int i=0;i<order.Count;i++){
                EnemyNextMove nextmove = order[i].GetComponent<EnemyNextMove>();
                FigureAttributeScript props = order[i].GetComponent<FigureAttributeScript>();
                if(nextmove.nextactive){
                    // The target is shifted by how far the figure has moved since aiming. A figure
                    // that aimed from (2,3) at (4,3) and now stands at (3,3) hits (5,3), which
                    // keeps the same offset. Type 1 fires ability 1 and type 2 fires ability 8,
                    // matching the abilities set at spawn.
                    if(props.figuretype==1){
                        figureactions.useability(order[i],1,(figureactions.gridvalue(order[i].transform.position)[0])-nextmove.initialx+nextmove.targetgridx,(figureactions.gridvalue(order[i].transform.position)[1])-nextmove.initialy+nextmove.targetgridy);
                    }else if(props.figuretype==2){
                        figureactions.useability(order[i],8,(figureactions.gridvalue(order[i].transform.position)[0])-nextmove.initialx+nextmove.targetgridx,(figureactions.gridvalue(order[i].transform.position)[1])-nextmove.initialy+nextmove.targetgridy);
                    }
                    yield return new WaitForSeconds(1f);
                }
        }
        StartCoroutine(waitedenemiesinteract());
    }

    /// <summary>
    /// Moves each enemy one tile at a time until it has a target in reach, runs out of moves or is
    /// blocked, then places the next round's markers and ends the turn.
    /// </summary>
    private IEnumerator waitedenemiesinteract(){
        //go through all figures
        GameObject[] allfigs = GameObject.FindGameObjectsWithTag("Figure");
        for(int i=0;i<allfigs.Length;i++){
            if(!allfigs[i].GetComponent<FigureAttributeScript>().player){
                EnemyNextMove nextmove = allfigs[i].GetComponent<EnemyNextMove>();
                FigureAttributeScript props = allfigs[i].GetComponent<FigureAttributeScript>();
                // Clears last turn's queued attack and refills moves, so an enemy that finds no
                // target this turn fires nothing next turn.
                nextmove.nextactive = false;
                props.movesleft = props.moverange;
                while(props.movesleft>0){
                    // A target in reach stops movement at once, because attackpossibletarget has
                    // already stored the aim.
                    if(attackpossibletarget(allfigs[i])){
                        break;
                    }else if(figureactions.istileavailable(allfigs[i],new int[]{figureactions.gridvalue(allfigs[i].transform.position)[0]+System.Math.Sign(turnmanager.level.mainhouseinfo[0]-figureactions.gridvalue(allfigs[i].transform.position)[0]),figureactions.gridvalue(allfigs[i].transform.position)[1]})){
                        moveenemy(allfigs[i],System.Math.Sign(turnmanager.level.mainhouseinfo[0]-figureactions.gridvalue(allfigs[i].transform.position)[0]),0);
                    }else if(figureactions.istileavailable(allfigs[i],new int[]{figureactions.gridvalue(allfigs[i].transform.position)[0],figureactions.gridvalue(allfigs[i].transform.position)[1]+System.Math.Sign(turnmanager.level.mainhouseinfo[1]-figureactions.gridvalue(allfigs[i].transform.position)[1])})){
                        moveenemy(allfigs[i],0,System.Math.Sign(turnmanager.level.mainhouseinfo[1]-figureactions.gridvalue(allfigs[i].transform.position)[1]));
                    }else if(figureactions.istileavailable(allfigs[i],new int[]{figureactions.gridvalue(allfigs[i].transform.position)[0]-System.Math.Sign(turnmanager.level.mainhouseinfo[0]-figureactions.gridvalue(allfigs[i].transform.position)[0]),figureactions.gridvalue(allfigs[i].transform.position)[1]})){
                        moveenemy(allfigs[i],-System.Math.Sign(turnmanager.level.mainhouseinfo[0]-figureactions.gridvalue(allfigs[i].transform.position)[0]),0);
                    }else if(figureactions.istileavailable(allfigs[i],new int[]{figureactions.gridvalue(allfigs[i].transform.position)[0],figureactions.gridvalue(allfigs[i].transform.position)[1]-System.Math.Sign(turnmanager.level.mainhouseinfo[1]-figureactions.gridvalue(allfigs[i].transform.position)[1])})){
                        moveenemy(allfigs[i],0,-System.Math.Sign(turnmanager.level.mainhouseinfo[1]-figureactions.gridvalue(allfigs[i].transform.position)[1]));
                    }else{
                        break;
                    }
                    yield return new WaitForSeconds(1f);
                }
                // the last step may bring a target in reach
                if(props.movesleft==0){
                    // The return value is not needed here, because the call itself records the aim
                    // in EnemyNextMove or clears nextactive.
                    attackpossibletarget(allfigs[i]);
                }
            }
        }
        // The count is for the next round, read from announcespr at round+1 and clamped to the
        // last entry. With three entries and round 5, index 2 is used. Each new marker is followed
        // by a two-second pause.
        for(int i=0;i<turnmanager.level.announcespr[System.Math.Min(turnmanager.level.announcespr.Length-1,turnmanager.round+1)];i++){
            turnmanager.enemyannounce.newannounce();
            yield return new WaitForSeconds(2f);
        }
        turnmanager.EndOpponentTurn();
    }

    /// <summary>
    /// Aims the enemy's first ability and returns whether any target is valid. The priority is the
    /// main house, then houses in list order, then player figures in tag-search order, and the
    /// first valid one wins. The current tile is stored as initialx/initialy so that
    /// waitedexecuteactions can shift the aim if the enemy moves before firing.
    /// </summary>
    public bool attackpossibletarget(GameObject enemy){
        EnemyNextMove nextmove = enemy.GetComponent<EnemyNextMove>();
        FigureAttributeScript props = enemy.GetComponent<FigureAttributeScript>();
        nextmove.nextactive = true;
        nextmove.initialx = figureactions.gridvalue(enemy.transform.position)[0];
        nextmove.initialy = figureactions.gridvalue(enemy.transform.position)[1];
        GameObject[] allfigs = GameObject.FindGameObjectsWithTag("Figure");
        List<int[]> allhouses = figureactions.levelprops.houses;
        if(figureactions.tilevalidforability(enemy,props.abilities[0],figureactions.levelprops.mainhouseinfo[0],figureactions.levelprops.mainhouseinfo[1])){
            nextmove.targetgridx = figureactions.levelprops.mainhouseinfo[0];
            nextmove.targetgridy = figureactions.levelprops.mainhouseinfo[1];
            return true;
        }
        for(int i=0;i<allhouses.Count;i++){
            if(figureactions.tilevalidforability(enemy,props.abilities[0],allhouses[i][0],allhouses[i][1])){
                nextmove.targetgridx = allhouses[i][0];
                nextmove.targetgridy = allhouses[i][1];
                return true;
            }
        }
        for(int i=0;i<allfigs.Length;i++){
            if(allfigs[i].GetComponent<FigureAttributeScript>().player){
                if(figureactions.tilevalidforability(enemy,props.abilities[0],figureactions.gridvalue(allfigs[i].transform.position)[0],figureactions.gridvalue(allfigs[i].transform.position)[1])){
                    nextmove.targetgridx = figureactions.gridvalue(allfigs[i].transform.position)[0];
                    nextmove.targetgridy = figureactions.gridvalue(allfigs[i].transform.position)[1];
                    return true;
                }
            }
        }
        // With no target, nextactive is cleared so nothing fires next turn, while
        // initialx/initialy still hold the current tile.
        nextmove.nextactive = false;
        return false;
    }

    /// <summary>
    /// Moves by the offset (i, j) and spends one move only if the destination is available;
    /// otherwise nothing changes.
    /// </summary>
    public void moveenemy(GameObject f, int i, int j){
        int[] coords = figureactions.gridvalue(f.transform.position);
        coords[0] += i;
        coords[1] += j;
        FigureAttributeScript props = f.GetComponent<FigureAttributeScript>();
        if(figureactions.istileavailable(f,coords)){
            figureactions.setposition(f,coords[0],coords[1]);
            props.movesleft -= 1;
        }
    }
}
