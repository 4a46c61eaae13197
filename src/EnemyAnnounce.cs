/*
 * Places one new announcement marker on a random border tile that has no marker and is not
 * mountain, water, house or main house; EnemyBehaviour later turns each marker into a new enemy or
 * a hit on the figure standing there.
 */
using UnityEngine;

public class EnemyAnnounce : MonoBehaviour
{
    [SerializeField]
    private GameObject exclam;
    [SerializeField]
    private GameObject figaction;
    [SerializeField]
    private GameObject gmanager;

    private FigureActions figureactions;
    private MyGridManager gridmanager;

    void Awake()
    {
        figureactions = figaction.GetComponent<FigureActions>();
        gridmanager = gmanager.GetComponent<MyGridManager>();
    }

    public void newannounce(){
        GameObject[] exclamations = GameObject.FindGameObjectsWithTag("Exclamation");
        int x = 0;
        int y = 0;
        while(true){
            // x is 0 to 8 and y picks a side 0 to 3: side 0 is row y=0 and side 1 is row y=8, both
            // with x along them; sides 2 and 3 reuse x as y along column 0 or column 8. For
            // example, x=5 and y=2 give tile (0,5).
            x = Random.Range(0,9);
            y = Random.Range(0,4);
            if(y==1){
                y = 8;
            }else if(y==2){
                y = x;
                x = 0;
            }else if(y==3){
                y = x;
                x = 8;
            }
            // A tile that already holds a marker is redrawn, and the loop ends only when a free,
            // spawnable tile is drawn.
            for(int i=0;i<exclamations.Length;i++){
                if(figureactions.gridvalue(exclamations[i].transform.position)[0]==x){
                    if(y==figureactions.gridvalue(exclamations[i].transform.position)[1]){
                        goto nexttile;
                    }
                }
            }
            // Mountains, water, houses and the main house are excluded from spawning.
            if(figureactions.levelprops.map[x,y]!=(int)MyMap.gridty.mountain && figureactions.levelprops.map[x,y]!=(int)MyMap.gridty.water && figureactions.levelprops.map[x,y]!=(int)MyMap.gridty.house && figureactions.levelprops.map[x,y]!=(int)MyMap.gridty.mainhouse){
                break;
            }
            nexttile:;
        }
        // The marker is parented to this object and then placed by grid coordinates.
        GameObject newex = Instantiate(exclam,this.transform);
        figureactions.setposition(newex,x,y);
    }
}
