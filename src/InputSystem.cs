using UnityEngine;
using UnityEngine.UI;

public class InputSystem : MonoBehaviour
{

    [SerializeField]
    private GameObject figaction; // gameobject which includes figureaction script

    [SerializeField]
    private GameObject tman; // gameobject which consists turnmanager script


    public static GameObject clickedObject; // the gameObject which is currently clicked

    public GameObject selectionfield; // gameObject to display selection

    public GameObject showenaction; // gameobject which consists a script to show the enemy action
    
    public int clickedgridx; // clicked gridposition x
    public int clickedgridy; // clicked gridposition y

    // text_fields buttons for player
    public Image player1button;
    public Image player2button;
    public Image player3button;

    public int clickedtype; // type of gameObject -> Field by default
    public int functiontocallback; // callback function to call after the next click

    // managers & scripts
    private FigureActions figureactions;

    private TurnManager turnmanager;

    private ShowEnemyAction showenemyaction;

    private void Awake()
    {
        figureactions = figaction.GetComponent<FigureActions>();
        turnmanager = tman.GetComponent<TurnManager>();
        showenemyaction = showenaction.GetComponent<ShowEnemyAction>();
    }

    public void callbackfunction() // callback function -> use only for ability used
    {
        switch (functiontocallback)
        {
            case (int)Callback.Ability: // ability
                figureactions.useability(
                    figureactions.selectedObject,
                    clickedgridx,
                    clickedgridy
                ); // use ability with given position
                break;
            default:
                break;
        }
        // Cleared after every dispatch, so a later click cannot fire the same ability again until
        // startability arms it anew.
        functiontocallback = (int)Callback.Nothing; // reset callback
    }

    public void fieldclickdetected(GameObject f, int x, int y) // called when he player clicks on a tilefield
    {
        figureactions.setposition(selectionfield, x, y); // set selection symbol
        // Placement phase: round 0 on the player's turn.
        if (turnmanager.round == 0 && turnmanager.turn && turnmanager.step > -1) // game is not running, but trying to place figures
        {
            if (turnmanager.step <= 3) // select a tile to place a figure
            {
                if (
                    f.GetComponent<FieldAttributes>().name != "Gebirge"
                    && f.GetComponent<FieldAttributes>().name != "Wasser"
                    && f.GetComponent<FieldAttributes>().name != "Haupthaus"
                ) // only place figure on normal fields
                {
                    // Step n highlights button n + 1.
                    setplayerselectioncolor(turnmanager.step+1); // set selection color
                    figureactions.createfigure(turnmanager.step, x, y); 
                }
                else
                {
                    turnmanager.actiondisplay.text = "Cannot place a figure on water, rocks or main house";
                }
            }
            else // place players
            {
                // Past step 3, clicks only record the cell and select it.
                clickedgridx = x;
                clickedgridy = y;
                figureactions.focusg(f, (int)Clicktypes.Field);
            }
        }
        else if (turnmanager.step == (int)Steps.Move) // step is move -> clicking selects tile as figure
        {
            // In the Move step a plain tile becomes the selection, and type 0 clears all button
            // highlights.
            figureactions.selectedObject = f; // set f as selected object
            setplayerselectioncolor(0); // set selection color to nothing
            showenemyaction.dontshowaction(); // disable the attacking field symbol
        }
        else if (turnmanager.step == (int)Steps.UseAbility) // step is attack -> clicking selects tile
        {
            // The clicked cell becomes the target; useability checks range and cost itself.
            clickedgridx = x; // set position of ability to use
            clickedgridy = y;
            callbackfunction(); // callback to use selectedability on the gridposition
        }
    }

    public void figureclickdetected(GameObject f, int x, int y) // called when he player clicks on a tilefield with a figure
    {
        figureactions.setposition(selectionfield, x, y); // set selection symbol
        if (turnmanager.round == 0 && turnmanager.turn) // game is not running, but trying to place figures
        {
            if (turnmanager.step <= 3) // select a tile do not allow to place a figure
            {
                turnmanager.actiondisplay.text = "Cannot place player on a figure, place";
            }
            else // place players
            {
                clickedgridx = x;
                clickedgridy = y;
                figureactions.focusg(f, (int)Clicktypes.Figure);
            }
        }
        else if (turnmanager.step == (int)Steps.Move) // step is move -> clicking selects tile as figure
        {
            showenemyaction.dontshowaction(); // deny the attack symbol display
            figureactions.focusg(f, (int)Clicktypes.Figure);
            // Enemy figures also show their planned action.
            if (!f.GetComponent<FigureAttributeScript>().player) // show symbol if figure is a enemy figure
            {
                showenemyaction.showaction(f);
            }
        }
        else if (turnmanager.step == (int)Steps.UseAbility) // step is attack -> clicking selects tile
        {
            clickedgridx = x; // set possible position
            clickedgridy = y;
            callbackfunction(); // callback to use selectedability on the gridposition
        }
    }

    public void buttonclickdetected(GameObject button, int xdirection, int ydirection) // a direction button is clicked
    {
        // Direction buttons work only once round is above 0 on the player's turn, and they need a
        // selected figure.
        if (turnmanager.turn && turnmanager.round > 0) // button only allow in running game
        {
            if (turnmanager.step == (int)Steps.Move) // if move is the current step -> the first click is the direction
            {
                figureactions.move(xdirection, ydirection);
                // Puts the marker on the figure's resulting cell, whether or not it moved, so the
                // buttons keep steering the same figure.
                figureactions.setposition(
                    selectionfield,
                    figureactions.gridvalue(
                        figureactions.selectedObject.transform.position
                    )[0],
                    figureactions.gridvalue(
                        figureactions.selectedObject.transform.position
                    )[1]
                );
                // for mouse support addition -> only while move -> someone clicks a button, the selection will be the figure
                // it is possible to use mouse and select with buttons without to select figure manually
            }
            else // in each other step -> the button is the direction where the selected field is (own position for attack ability)
            {
                // Outside the Move step, the offset is added to the selected figure's cell, so an
                // adjacent-tile ability can be aimed with one press.
                clickedgridx =
                    figureactions.gridvalue(
                        figureactions.selectedObject.transform.position
                    )[0] + xdirection;
                clickedgridy =
                    figureactions.gridvalue(
                        figureactions.selectedObject.transform.position
                    )[1] + ydirection;
                callbackfunction(); // callback to use selectedability on the gridposition)
            }
        }
    }

    /// <summary>
    /// Values 1 to 3 highlight one button. Any other value, such as 0 or -1, leaves all three in
    /// the reset colour.
    /// </summary>
    public void setplayerselectioncolor(int type) // set the color of the selected player button
    {
        player1button.GetComponent<Image>().color = new Color(97f / 255f, 109f / 255f, 147f / 255f); // reset all buttons
        player2button.GetComponent<Image>().color = new Color(97f / 255f, 109f / 255f, 147f / 255f);
        player3button.GetComponent<Image>().color = new Color(97f / 255f, 109f / 255f, 147f / 255f);
        if (type == 1) // set the right color of the selected button
        {
            player1button.GetComponent<Image>().color = new Color(32f / 255f, 38f / 255f, 48f / 255f);
        }
        else if (type == 2)
        {
            player2button.GetComponent<Image>().color = new Color(32f / 255f, 38f / 255f, 48f / 255f);
        }
        else if (type == 3)
        {
            player3button.GetComponent<Image>().color = new Color(32f / 255f, 38f / 255f, 48f / 255f);
        }
    }
}
