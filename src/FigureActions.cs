using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Drives placement, movement and abilities for all figures. A figure's grid cell is never stored:
/// every lookup converts its transform back with gridvalue, so setposition and gridvalue must stay
/// inverse to each other.
/// </summary>
public class FigureActions : MonoBehaviour
{
    // Gameobjects
    [SerializeField]
    public GameObject tman; // gameobject which consists turnmanager script

    [SerializeField]
    public GameObject figure1; // gameobject which consists figureattributes

    [SerializeField]
    public GameObject level; // gameobject which consists levelpropertys

    [SerializeField]
    public GameObject playerinfodisplay; // gameobject which consists playerinfo script

    [SerializeField]
    public GameObject playerobjects; // gameobject which consists spawnfigure for player

    [SerializeField]
    public GameObject enemyobjects; // gameobject which consists enemy script

    [SerializeField]
    public GameObject inputmanager; // gameobject which consists inputsystem script

    [SerializeField]
    public GameObject selectedObject; // gamobject of currently selected figure

    [SerializeField]
    public GameObject gmanager;

    // store sprites for figures
    [SerializeField]
    private Sprite figure1sprite;

    [SerializeField]
    private Sprite figure2sprite;

    [SerializeField]
    private Sprite figure3sprite;

    // displayer from players
    [SerializeField]
    private TMP_Text player2;

    [SerializeField]
    private TMP_Text player3;

    // managers
    private MyGridManager gridmanager; // gridmanager

    private PlayerInfo playerinfo; // playerinfo manager

    private SpawnFigure spawnplayer; // spawn player manager

    private SpawnFigure spawnenemy; // spawn enemys manager

    // sripts from gameojbects
    private FigureAttributeScript fig1props; // figure1's properties (saved in display scene)

    public TurnManager turnmanager; // turnmanager script

    public LevelProperties levelprops; // levelproperties script

    public InputSystem inputsystem; // inputsystem script

    public int selectedability;
    public int playersleft = 3;

    private void Awake()
    {
        fig1props = figure1.GetComponent<FigureAttributeScript>(); // figure1's properties
        turnmanager = tman.GetComponent<TurnManager>(); // turnmanager script
        levelprops = level.GetComponent<LevelProperties>(); // levelproperties script
        playerinfo = playerinfodisplay.GetComponent<PlayerInfo>(); // playerinfo script
        spawnplayer = playerobjects.GetComponent<SpawnFigure>(); // spawn figures for player script
        spawnenemy = enemyobjects.GetComponent<SpawnFigure>(); // spawn enemy script
        inputsystem = inputmanager.GetComponent<InputSystem>(); // inputsystem script
        gridmanager = gmanager.GetComponent<MyGridManager>(); // gridmanager
        selectedObject = null; // no selected object
    }

    public string getabilityname(int a)
    {
        string[] abilitynames = {
            "--",
            "Clubbing",
            "Lightning",
            "Strike",
            "Explosion",
            "Javelin throw",
            "Sense",
            "Tethering",
            "Bow shot",
            "Wind gust"
        };
        // Id 0 shows "--", and ids outside 0..9 show "?" instead of throwing.
        if (a < 0 || a >= abilitynames.Length)
        {
            return "?";
        }
        return abilitynames[a];
    }

    /// <summary>
    /// i is the placement number, 1 to 3. Mountains, water and the main house reject the tile
    /// without advancing placement.
    /// </summary>
    public void createfigure(int i, int x, int y)
    {
        // checks the position of the figure
        if (
            levelprops.map[x, y] == (int)MyMap.gridty.mountain
            || levelprops.map[x, y] == (int)MyMap.gridty.water
            || levelprops.map[x, y] == (int)MyMap.gridty.mainhouse
        ) // rock, water or main house
        {
            turnmanager.actiondisplay.text = "Select valid field: ";
            return;
        }
        GameObject newfigure = spawnplayer.instantiatefigure(); // create a new figure
        FigureAttributeScript fprops = newfigure.GetComponent<FigureAttributeScript>();
        setposition(newfigure, x, y); // set figure to selected field
        selectedObject = figure1; // select figure1, which takes the next figure's data below
        // istileavailable refuses every map value listed here for this figure.
        fprops.tilemoves = new List<int>() { (int)MyMap.gridty.mountain, (int)MyMap.gridty.water, (int)MyMap.gridty.mainhouse }; // set the tiles where the figure cannot move
        if (i == 1) // player 1
        {
            fprops.figuresprite.GetComponent<SpriteRenderer>().sprite = figure1sprite; // get the sprite of the first figure
            newfigure.name = levelprops.playernames[0]; // name
            fig1props.index = 1; // index
            fig1props.name = levelprops.playernames[1]; // playername from levelprop
            fig1props.moverange = 10;
            fig1props.movesleft = 10;
            fig1props.abilities = new List<int>()
            {
                levelprops.playerabs[1, 0],
                levelprops.playerabs[1, 1],
            }; // play 2 gets abilities from levelproperties
            fig1props.abilityname[0] = getabilityname(fig1props.abilities[0]); // get name of ability
            fig1props.abilityname[1] = getabilityname(fig1props.abilities[1]);
            player2.text = levelprops.playernames[1] + "\n2"; // display figure info
        }
        else if (i == 2) // player 2
        {
            fprops.figuresprite.GetComponent<SpriteRenderer>().sprite = figure2sprite; // get the sprite of the second figure
            newfigure.name = levelprops.playernames[1]; // name
            fig1props.index = 2; // index
            fig1props.name = levelprops.playernames[2]; // playername from levelprop
            fig1props.moverange = 6;
            fig1props.movesleft = 6;
            fig1props.abilities = new List<int>()
            {
                levelprops.playerabs[2, 0],
                levelprops.playerabs[2, 1],
            }; // play 3 gets abilities from levelproperties
            fig1props.abilityname[0] = getabilityname(fig1props.abilities[0]); // get name of ability
            fig1props.abilityname[1] = getabilityname(fig1props.abilities[1]);
            player3.text = levelprops.playernames[2] + "\n3"; // display figure info
        }
        else if (i == 3) // player 3
        {
            fprops.figuresprite.GetComponent<SpriteRenderer>().sprite = figure3sprite; // get the sprite of the third figure
            newfigure.name = levelprops.playernames[2]; // name
            fig1props.index = -1; // index

            focusg(newfigure, (int)Clicktypes.Figure);
            // Untagging removes figure1 from every later FindGameObjectsWithTag("Figure") search.
            figure1.tag = "Untagged"; // create a normal figure
        }
        // Advances placement in TurnManager; a rejected tile returns before this.
        turnmanager.placefigures(); // next step to place last figure
    }

    public void setposition(GameObject g, int i, int j) // set the figure to a specified position
    {
        // ScreenToWorldPoint reads z as distance from the camera, so 100 sets the depth of placed
        // objects. Column gridwidth / 2 sits at the horizontal screen centre, and ws and hs scale
        // grid pixels to the actual screen.
        g.transform.position = Camera
            .main.ScreenToWorldPoint(
                new Vector3(
                    (
                        (Camera.main.pixelWidth / 2f)
                        + (gridmanager.distance * (i - (gridmanager.gridwidth / 2)))
                    )
                        * gridmanager.ws,
                    (
                        gridmanager.bottomoffset
                        + gridmanager.distance / 2
                        + gridmanager.distance * j
                    )
                        * gridmanager.hs,
                    100
                )
            ); // position figure (with screen to worldpoint)
    }

    public void move(int i, int j) // move the selected figure
    {
        move(selectedObject, i, j);
    }

    public void move(GameObject f, int i, int j) // move a figure to a new position
    {
        if (f.tag != "Figure")
            // only move figures
            return;
        // i and j are a direction offset; for example, (1,0) moves one column right.
        int[] pos = gridvalue(f.transform.position); // position of figure
        pos[0] += i; // set new position
        pos[1] += j;
        FigureAttributeScript fprops = f.GetComponent<FigureAttributeScript>();
        // actionsdone[1] is set once an ability is used, so a figure cannot move after attacking.
        // Each one-tile step costs one shared energy and one of the figure's moves.
        if (
            !fprops.actionsdone[1] // if action not done
            && fprops.player // and it is a players figure
            && turnmanager.energy > 0 // and the energy is bigger than 0
            && fprops.movesleft > 0 // and there is move range left
            && istileavailable(f, pos) // and the field is allowed to move
        )
        {
            setposition(f, pos[0], pos[1]); // set the new position
            turnmanager.energy--; // reduce energy
            fprops.movesleft--; // reduce movesleft
            // actionsdone[0] only records that movement is used up. Moving itself is gated by
            // movesleft, not by this flag.
            if (fprops.movesleft == 0) // if all moves are done
            {
                fprops.actionsdone[0] = true; // action done for move
            }
        }
    }

    public bool istileavailable(GameObject figure, int[] gridcoor)
    {
        GameObject[] figures = GameObject.FindGameObjectsWithTag("Figure"); // get all figures
        FigureAttributeScript figprops = figure.GetComponent<FigureAttributeScript>();
        // Bounds here are fixed at 0..8 on both axes, independent of gridwidth and gridheight.
        if (gridcoor[0] > 8 || gridcoor[0] < 0 || gridcoor[1] > 8 || gridcoor[1] < 0) // if the selected field is outside the grid
        {
            return false; // the tile is not availbale to move
        }
        // tilemoves holds the map values this figure may not enter.
        for (int i = 0; i < figprops.tilemoves.Count; i++) // iterate through list of tiles the figure cannot move to
        {
            if (levelprops.map[gridcoor[0], gridcoor[1]] == figprops.tilemoves[i]) // field is not allowed to move
            {
                return false; // the tile is not availbale to move
            }
        }
        // Any figure on the tile blocks it, whichever side it belongs to.
        for (int i = 0; i < figures.Length; i++) // iterate through all figures
        {
            if (
                gridcoor[0] == gridvalue(figures[i].transform.position)[0]
                && gridcoor[1] == gridvalue(figures[i].transform.position)[1]
            ) // there is a figure on this tile
            {
                return false; // no free tile to move
            }
        }
        return true; // return free tile
    }

    public int[] gridvalue(Vector3 pos) // get the position of a figure to a certain grid position (scale the position to a useful value)
    {
        int[] gridvalue = new int[2];
        Vector2 pixel = Camera.main.WorldToScreenPoint(pos);
        // Must stay the inverse of setposition's x formula, because collision checks, targeting
        // and hits all compare the integers produced here.
        gridvalue[0] = ((int)(
                (pixel.x / gridmanager.ws - Camera.main.pixelWidth / 2f) / gridmanager.distance
                - 100)) + 104;
        // setposition puts a figure about half a tile above its row's lower edge, so this gives
        // roughly j + 0.5 before the cast, and truncation lands on row j. Example: row 3 yields
        // about 3.5, which casts to 3.
        gridvalue[1] = (int)(pixel.y / (gridmanager.distance * gridmanager.hs) - gridmanager.bottomoffset / gridmanager.distance); // calculate values for positions
        return gridvalue;
    }

    /// <summary>
    /// Selects the figure whose index equals i. If none matches, the selection is unchanged, but
    /// the info panel is still refreshed.
    /// </summary>
    public void focus(int i) // focus figure
    {
        GameObject[] figures = GameObject.FindGameObjectsWithTag("Figure"); // get all figures
        for (int j = 0; j < figures.Length; j++) // iterate through figures
        {
            if (figures[j].GetComponent<FigureAttributeScript>().index == i) // get figure with the searched index
            {
                selectedObject = figures[j]; // get the selected object
                setposition(
                    inputsystem.selectionfield,
                    gridvalue(selectedObject.transform.position)[0],
                    gridvalue(selectedObject.transform.position)[1]
                ); // set selectionfield
                // Buttons are numbered from 1, so index + 1 picks the button. Index -1 gives 0,
                // which leaves every button reset.
                inputsystem.setplayerselectioncolor(
                    selectedObject.GetComponent<FigureAttributeScript>().index + 1
                ); // set the button for the right player index
                break;
            }
        }
        playerinfo.showinfo(); // show info for the selected figure (playerinfo script)
    }

    public void focusg(GameObject g, int type) // focus a selected gameObject g
    {
        selectedObject = g;
        // Only a figure click recolours the player buttons, and only for player figures.
        if (type == (int)Clicktypes.Figure && selectedObject.GetComponent<FigureAttributeScript>().player) // also set selectionfield for a clicked player figure
        {
            inputsystem.setplayerselectioncolor(
                selectedObject.GetComponent<FigureAttributeScript>().index + 1
            ); // set the button for the right player index
        }
    }

    public void damagefigure(GameObject t, int damage, bool direct) // damage the house or a figure (specified by gamobject)
    {
        // Works on the figure's tile, so a house or main house on that tile is damaged too, as is
        // every figure standing there.
        damagefigure(gridvalue(t.transform.position)[0], gridvalue(t.transform.position)[1], damage, direct);
    }

    public void damagefigure(int x, int y, int damage, bool direct) // damage the house or a figure by specified position and damage
    {
        // Explosion and pushback pass neighbouring cells that may lie off the grid; those are
        // dropped here.
        if (x < 0 || x >= gridmanager.gridwidth || y < 0 || y >= gridmanager.gridheight)
        {
            return; // outside the grid
        }
        // reduce life of figure / house a damage
        if (levelprops.map[x, y] == (int)MyMap.gridty.mainhouse)
        {
            // mainhouseinfo[2] is the main house's health. At zero or below, the result scene
            // loads.
            levelprops.mainhouseinfo[2] -= damage;
            if (levelprops.mainhouseinfo[2] <= 0)
            {
                GameResult.LoadGameEnd();
            }
        }
        else if (levelprops.map[x, y] == (int)MyMap.gridty.house)
        {
            for (int i = 0; i < levelprops.houses.Count; i++)
            {
                // find the house
                if (levelprops.houses[i][0] == x && levelprops.houses[i][1] == y)
                {
                    levelprops.houses[i][2] -= damage;
                    if (levelprops.houses[i][2] <= 0) // less than 0, house is destroyed
                    {
                        // repaint the tile grid to fill the tile with the grass sprite
                        levelprops.map[levelprops.houses[i][0], levelprops.houses[i][1]] = (int)MyMap.gridty.grass;
                        // The map cell is set to grass first, so the repaint draws the destroyed
                        // house as grass.
                        gridmanager.repaintgrid(); // repaint with gridmanager script

                        // remove from houselist
                        levelprops.houses.RemoveAt(i);
                    }
                }
            }
        }
        GameObject[] figures = GameObject.FindGameObjectsWithTag("Figure"); // get all figures
        for (int i = 0; i < figures.Length; i++)
        {
            if (
                gridvalue(figures[i].transform.position)[0] == x
                && gridvalue(figures[i].transform.position)[1] == y
            ) // find figure with used tile position
            {
                // Indirect hits on a rock tile deal half damage with integer division, so 5
                // becomes 2. Direct hits always deal full damage.
                if (!direct && levelprops.map[x, y] == (int)MyMap.gridty.rock) // hit rock, indirect hit -> half the damage
                {
                    figures[i].GetComponent<FigureAttributeScript>().health -= damage / 2;
                }
                else
                {
                    figures[i].GetComponent<FigureAttributeScript>().health -= damage; // reduce hp
                }
                isdead(figures[i]); // check is figure is dead
            }
        }
    }

    /// <summary>
    /// Pushes the figure on (x, y) one tile away from (fromx, fromy). Math.Sign limits the step to
    /// one tile per axis, so a diagonal source pushes diagonally. A blocked push deals damage
    /// instead, and a push into water on the grid destroys the figure.
    /// </summary>
    public void pushbackfigure(int x, int y, int fromx, int fromy, int damage) // push figure back 
    {
        GameObject[] figures = GameObject.FindGameObjectsWithTag("Figure");
        for (int i = 0; i < figures.Length; i++)
        {
            if (
                gridvalue(figures[i].transform.position)[0] == x
                && gridvalue(figures[i].transform.position)[1] == y
            ) // find figure with used tile position
            {
                if (
                    istileavailable(
                        figures[i],
                        new int[]
                        {
                            x + System.Math.Sign(x - fromx),
                            y + System.Math.Sign(y - fromy),
                        }
                    )
                )
                // if tile if free push back
                {
                    setposition(
                        figures[i],
                        x + System.Math.Sign(x - fromx),
                        y + System.Math.Sign(y - fromy)
                    );
                }
                else if ( //figure is hit to watre
                    (
                        (x + System.Math.Sign(x - fromx) >= 0
                        && x + System.Math.Sign(x - fromx) < gridmanager.gridwidth)
                        && (y + System.Math.Sign(y - fromy) >= 0
                        && y + System.Math.Sign(y - fromy) < gridmanager.gridheight)
                    )
                    && levelprops.map[
                        x + System.Math.Sign(x - fromx),
                        y + System.Math.Sign(y - fromy)
                    ] == (int)MyMap.gridty.water
                ) // kill if the hit figure to water
                {
                    // Reached only when the push tile is water on the grid. Player figures list
                    // water in tilemoves, so istileavailable rejects it and the water test happens
                    // here.
                    figures[i].GetComponent<FigureAttributeScript>().health = 0;
                    isdead(figures[i]);
                }
                else // otherwise the figure gets the given damage directly
                {
                    // Covers the grid edge, a forbidden tile or another figure. The push damage is
                    // dealt as a direct hit, so it is never halved.
                    damagefigure(figures[i], damage, true);
                }
            }
        }
    }

    public void isdead(GameObject figure) // check if the specified figure is dead
    {
        if (figure.GetComponent<FigureAttributeScript>().health <= 0)
        {
            // Cleared so later clicks and buttons do not act on a destroyed figure.
            if (figure == selectedObject) // if the selected figure is attacked
            {
                selectedObject = null; // no figure is selected
            }
            if (figure.GetComponent<FigureAttributeScript>().player) // if the figure is a player
            {
                // Only figures with the player flag count toward playersleft. When it drops below
                // 1, the result scene loads.
                playersleft--; // count down the remianing players
            }
            if (playersleft < 1)
            {
                GameResult.LoadGameEnd(); // load the game result scene
            }
            // Destroy takes effect at the end of the frame, so figure arrays already fetched in
            // the same action still hold this object.
            Destroy(figure); // remove gameobject from scene
            return;
        }
    }

    public void startability(GameObject f, int a)
    {
        FigureAttributeScript fprops = f.GetComponent<FigureAttributeScript>();
        if (!fprops.actionsdone[1]) // if action not done
        {
            // a is the slot number 1 or 2, mapped to list index 0 or 1. selectedability is kept so
            // the click callback can call the three-argument useability with it.
            selectedability = fprops.abilities[a - 1]; // play ability with index 0 or 1 (the first or second ability)
            // Lightning hits every enemy and Wind gust works from the caster's own tile, so
            // neither waits for a target. Every other ability arms the callback and the UseAbility
            // step, then fires on the next field, figure or direction click.
            switch (selectedability)
            {
                case (int)Ability.Lightning:
                    useability(f, selectedability, 0, 0); // no callback for ability -> use ability
                    break;
                case (int)Ability.Wind:
                    useability(
                        f,
                        selectedability,
                        gridvalue(f.transform.position)[0],
                        gridvalue(f.transform.position)[1]
                    ); // no callback for ability -> use ability (use own position)
                    break;
                default:
                    inputsystem.functiontocallback = (int)Callback.Ability; // ability needs callback
                    turnmanager.step = (int)Steps.UseAbility;
                    break;
            }
        }
    }

    public bool tilevalidforability(GameObject f, int a, int x, int y) // check if ability is available on a certain field
    {
        if (x < 0 || x >= gridmanager.gridwidth || y < 0 || y >= gridmanager.gridheight)
        {
            return false; // outside the grid
        }
        // Indexed by ability id, so it needs one entry per name in getabilityname, and ids of 10
        // or more throw. Range types: 0 is any tile, 1 is an orthogonal neighbour, 2 is the same
        // row or column including the own tile, 3 is Manhattan distance up to 2. For type 3 from
        // (2,2), (3,3) passes and (4,3) does not.
        int[] checkArray = { 0, 1, 0, 1, 2, 0, 1, 0, 3, 0 };
        // Only type 3 reads range; type 1 tests distance 1 directly.
        int range = 0;
        int type = checkArray[a];
        if (type == 1)
        {
            range = 1;
        }
        if (type == 3)
        {
            range = 2;
        }
        switch (type) // a special case for every ability
        {
            case 0:
                return true;
            case 1:
                if (
                    Mathf.Abs(gridvalue(f.transform.position)[0] - x)
                        + Mathf.Abs(gridvalue(f.transform.position)[1] - y)
                    == 1
                )
                {
                    return true;
                }
                break;
            case 2:
                if (
                    gridvalue(f.transform.position)[0] - x == 0
                    || gridvalue(f.transform.position)[1] - y == 0
                )
                {
                    return true;
                }
                break;
            case 3:
                if (
                    Mathf.Abs(gridvalue(f.transform.position)[0] - x)
                        + Mathf.Abs(gridvalue(f.transform.position)[1] - y)
                    <= range
                )
                {
                    return true;
                }
                break;
        }
        return false; // not valid
    }

    public void useability(GameObject f, int x, int y)
    {
        useability(f, selectedability, x, y);
    }

    public void useability(GameObject f, int a, int x, int y)
    {
        FigureAttributeScript fprops = f.GetComponent<FigureAttributeScript>(); // properties of aattacking figure
        // The required energy is 2 when a is in the figure's first ability slot and 5 otherwise.
        // Non-player figures skip this check. The amount deducted per ability comes from
        // AbilityEnergy for the first slot and AbilityEnergyList for the second.
        if (turnmanager.energy < (fprops.abilities[0] == a ? 2 : 5) && fprops.player) // if there is not enough energy, the ability costs 2 or 5 energy units (for certain abilities)
        {
            turnmanager.actiondisplay.text =
                "Not enough energy (costs: "
                + (fprops.abilities[0] == a ? 2 : 5).ToString()
                + ")"; // hint display
        }
        else
        {
            GameObject[] figures = GameObject.FindGameObjectsWithTag("Figure"); // get all figures
            int counter = 0; // counter for certain abilities
            if (!tilevalidforability(f, a, x, y)) // other tile is valid
            {
                turnmanager.actiondisplay.text = "Selected field not valid"; // hint display
            }
            else
            {
                // special case for all abilities
                switch (a)
                {
                    case (int)Ability.Clubbing: // clubbing
                        // Damage comes first, then the push away from the attacker. The
                        // half-strength push damage applies only when the push is blocked.
                        damagefigure(x, y, (int)AbilityStrength.Clubbing, false);
                        pushbackfigure(
                            x,
                            y,
                            gridvalue(f.transform.position)[0],
                            gridvalue(f.transform.position)[1],
                            (int)AbilityStrength.Clubbing / 2
                        );
                        // player uses energy
                        if (fprops.player)
                            turnmanager.energy -=
                                fprops.abilities[0] == a
                                    ? (int)AbilityEnergy.Clubbing
                                    : (int)AbilityEnergyList.CLubbing;
                        break;
                    case (int)Ability.Lightning: // lightning
                        // Hits every non-player figure on the board and ignores the x and y passed
                        // in.
                        foreach (GameObject fig in figures)
                        {
                            if (!fig.GetComponent<FigureAttributeScript>().player) // damage all enemys
                            {
                                damagefigure(
                                    fig,
                                    (int)AbilityStrength.Lightning,
                                    true
                                );
                            }
                        }
                        if (fprops.player)
                            turnmanager.energy -=
                                fprops.abilities[0] == a
                                    ? (int)AbilityEnergy.Lightning
                                    : (int)AbilityEnergyList.Lightning;
                        break;
                    case (int)Ability.Strike: // strike
                        damagefigure(x, y, (int)AbilityStrength.Strike, false);
                        if (fprops.player) // player uses energy
                            turnmanager.energy -=
                                fprops.abilities[0] == a
                                    ? (int)AbilityEnergy.Strike
                                    : (int)AbilityEnergyList.Strike;
                        break;
                    case (int)Ability.Explosion: // explosion
                        // The centre tile takes no damage. Each of the four neighbours is damaged
                        // and then pushed one tile away from the centre. Damage comes first so it
                        // lands before the figure moves.
                        damagefigure(x - 1, y, (int)AbilityStrength.Explosion, false);
                        pushbackfigure(
                            x - 1,
                            y,
                            x,
                            y,
                            (int)AbilityStrength.Explosion / 2
                        );
                        damagefigure(x + 1, y, (int)AbilityStrength.Explosion, false);
                        pushbackfigure(
                            x + 1,
                            y,
                            x,
                            y,
                            (int)AbilityStrength.Explosion / 2
                        );
                        damagefigure(x, y - 1, (int)AbilityStrength.Explosion, false);
                        pushbackfigure(
                            x,
                            y - 1,
                            x,
                            y,
                            (int)AbilityStrength.Explosion / 2
                        );
                        damagefigure(x, y + 1, (int)AbilityStrength.Explosion, false);
                        pushbackfigure(
                            x,
                            y + 1,
                            x,
                            y,
                            (int)AbilityStrength.Explosion / 2
                        );
                        if (fprops.player) // player uses energy
                            turnmanager.energy -=
                                fprops.abilities[0] == a
                                    ? (int)AbilityEnergy.Explosion
                                    : (int)AbilityEnergyList.Explosion;
                        break;
                    case (int)Ability.Spear: // javelin
                        // Each axis steps by the sign of the offset to the target, so a diagonal
                        // target sends the javelin diagonally.
                        int movex = System.Math.Sign(
                            x - gridvalue(f.transform.position)[0] // get direction
                        );
                        int movey = System.Math.Sign(y - gridvalue(f.transform.position)[1]);
                        int offsetx = gridvalue(f.transform.position)[0]; // offset to get the position of the attacking figure
                        int offsety = gridvalue(f.transform.position)[1];
                        // Damage grows by one per tile travelled: a figure on the third tile takes
                        // 3 × (Spear / 2).
                        int dmg = 0; // count current damage
                        bool hitfigure = false; // stop after the first hit figure
                        while (!hitfigure)
                        {
                            dmg++; // increase damage per iteration
                            offsetx += movex; // move position in checking direction
                            offsety += movey;
                            if (
                                !(
                                    (offsetx < gridmanager.gridwidth
                                    && offsetx >= 0)
                                    && (offsety < gridmanager.gridheight
                                    && offsety >= 0)
                                )
                            ) // position not on grid -> stop
                            {
                                break;
                            }
                            // Only mountains and the main house stop the javelin; every other tile
                            // lets it pass.
                            if (
                                levelprops.map[offsetx, offsety] == (int)MyMap.gridty.mountain
                                || levelprops.map[offsetx, offsety] == (int)MyMap.gridty.mainhouse
                            ) // position is a mountain or house -> stop
                            {
                                break;
                            }

                            for (int i = 0; i < figures.Length; i++) // iterate through all figures
                            {
                                // check position
                                if (
                                    offsetx
                                        == gridvalue(figures[i].transform.position)[0]
                                    && offsety
                                        == gridvalue(figures[i].transform.position)[1]
                                )
                                {
                                    // increasing damage for farther positions and pushback the figure
                                    damagefigure(figures[i], dmg * ((int)AbilityStrength.Spear / 2), false);
                                    // The source is the tile before the hit, so the figure is
                                    // pushed one further tile along the throw.
                                    pushbackfigure(
                                        offsetx,
                                        offsety,
                                        offsetx - movex,
                                        offsety - movey,
                                        (int)AbilityStrength.Spear/2
                                    );
                                    hitfigure = true; // stop the outer loop too
                                    break;
                                }
                            }
                        }
                        if (fprops.player) // player uses energy
                            turnmanager.energy -=
                                fprops.abilities[0] == a
                                    ? (int)AbilityEnergy.Spear
                                    : (int)AbilityEnergyList.Spear;
                        break;
                    case (int)Ability.Sense: // sense figure
                        // This is the offset from the target back to the attacker. When the target
                        // is an orthogonal neighbour, one of the two is zero, so swapping them
                        // gives the two tiles beside the target across the line of attack.
                        // Example: attacker (3,3) and target (4,3) give -1 and 0, so the checked
                        // tiles are (4,3), (4,2) and (4,4).
                        int xdistance = gridvalue(f.transform.position)[0] - x; // get direction
                        int ydistance = gridvalue(f.transform.position)[1] - y;
                        counter = 0;
                        List<GameObject> markedFigures = new List<GameObject>(); // make a list with every figure around
                        for (int i = 0; i < figures.Length; i++)
                        {
                            if (!figures[i].GetComponent<FigureAttributeScript>().player) // only for enemy figures
                            {
                                // mark positions left and right to the selected field
                                if (
                                    (
                                        x == gridvalue(figures[i].transform.position)[0]
                                        && y
                                            == gridvalue(figures[i].transform.position)[1]
                                    )
                                    || (
                                        x + ydistance
                                            == gridvalue(figures[i].transform.position)[0]
                                        && y + xdistance
                                            == gridvalue(figures[i].transform.position)[1]
                                    )
                                    || (
                                        x - ydistance
                                            == gridvalue(figures[i].transform.position)[0]
                                        && y - xdistance
                                            == gridvalue(figures[i].transform.position)[1]
                                    )
                                )
                                {
                                    counter++; // count marked figures
                                    markedFigures.Add(figures[i]); // add figures to list
                                }
                            }
                        }
                        // Every marked figure takes the same damage, base plus bonus times the
                        // count. With three marked, each takes Sense + 3 × SenseBonus.
                        for (int i = 0; i < markedFigures.Count; i++) // iterate through the list of enemies
                        {
                            // apply damage, formula: base + bonus per marked enemy
                            damagefigure(
                                markedFigures[i],
                                (int)AbilityStrength.Sense + (int)AbilityStrength.SenseBonus * counter,
                                false
                            );
                        }
                        if (fprops.player) // player uses energy
                            turnmanager.energy -=
                                fprops.abilities[0] == a
                                    ? (int)AbilityEnergy.Sense
                                    : (int)AbilityEnergyList.Sense;
                        break;
                    case (int)Ability.Net: // tether figure
                        for (int i = 0; i < figures.Length; i++) // look for marked figure
                        {
                            if (
                                gridvalue(figures[i].transform.position)[0] == x
                                && gridvalue(figures[i].transform.position)[1] == y
                            ) // if figure is found
                            {
                                // Every figure on the target tile must carry EnemyNextMove.
                                // Clearing nextactive makes that figure skip its next move.
                                figures[i]
                                    .GetComponent<EnemyNextMove>()
                                    .nextactive = false; // set the movestatus to false, figure has to skip his move
                            }
                        }
                        if (fprops.player) // player uses energy
                            turnmanager.energy -=
                                fprops.abilities[0] == a
                                    ? (int)AbilityEnergy.Net
                                    : (int)AbilityEnergyList.Net;
                        break;
                    case (int)Ability.Bow: // pfeil und bogen
                        damagefigure(x, y, (int)AbilityStrength.Bow, false);
                        if (fprops.player)
                            turnmanager.energy -=
                                fprops.abilities[0] == a
                                    ? (int)AbilityEnergy.Bow
                                    : (int)AbilityEnergyList.Bow;
                        break;
                    case (int)Ability.Wind: // wind gust

                        // Each of the four scans starts beside (x, y); startability passes the
                        // caster's own tile, so the caster is never carried. The first figure met
                        // is carried to each further tile until the grid edge, a mountain or the
                        // main house, then damaged. Figures further along that line are not picked up.
                        GameObject preFigure = null; // store the first figure in a row
                        for (int i = x + 1; i < gridmanager.gridwidth; i++) // start form attacked figure and go right
                        {
                            if (levelprops.map[i, y] == (int)MyMap.gridty.mountain || levelprops.map[i, y] == (int)MyMap.gridty.mainhouse)
                            {
                                if (preFigure != null) // if the position is a rock or house, the figure gets damage
                                {
                                    damagefigure(preFigure, (int)AbilityStrength.Wind, false);
                                    preFigure = null; // damaged once, not again after the loop
                                }
                                break;
                            }
                            if (preFigure != null)
                            {
                                setposition(preFigure, i, y);
                            }
                            for (int j = 0; j < figures.Length; j++)
                            {
                                if (
                                    i == gridvalue(figures[j].transform.position)[0]
                                    && y == gridvalue(figures[j].transform.position)[1]
                                    && (preFigure == null)
                                )
                                {
                                    preFigure = figures[j]; // set the preFigure to the first figure in row
                                }
                            }
                        }
                        if (preFigure != null) // if the preFigure is in the final position, apply damage
                        {
                            damagefigure(preFigure, (int)AbilityStrength.Wind, false);
                        }

                        // Cleared so the next direction starts without a carried figure.
                        preFigure = null;
                        for (int i = x - 1; i >= 0; i--) // do the same for left direction
                        {
                            if (levelprops.map[i, y] == (int)MyMap.gridty.mountain || levelprops.map[i, y] == (int)MyMap.gridty.mainhouse)
                            {
                                if (preFigure != null)
                                {
                                    damagefigure(preFigure, (int)AbilityStrength.Wind, false);
                                    preFigure = null;
                                }
                                break;
                            }
                            if (preFigure != null)
                            {
                                setposition(preFigure, i, y);
                            }
                            for (int j = 0; j < figures.Length; j++)
                            {
                                if (
                                    i == gridvalue(figures[j].transform.position)[0]
                                    && y == gridvalue(figures[j].transform.position)[1]
                                    && (preFigure == null)
                                )
                                {
                                    preFigure = figures[j];
                                }
                            }
                        }
                        if (preFigure != null)
                        {
                            damagefigure(preFigure, (int)AbilityStrength.Wind, false);
                        }

                        preFigure = null;
                        for (int i = y + 1; i < gridmanager.gridheight; i++) // do the same for up direction
                        {
                            if (levelprops.map[x, i] == (int)MyMap.gridty.mountain || levelprops.map[x, i] == (int)MyMap.gridty.mainhouse)
                            {
                                if (preFigure != null)
                                {
                                    damagefigure(preFigure, (int)AbilityStrength.Wind, false);
                                    preFigure = null;
                                    Debug.Log("Schaden oben1");
                                }
                                break;
                            }
                            if (preFigure != null)
                            {
                                setposition(preFigure, x, i);
                            }
                            for (int j = 0; j < figures.Length; j++)
                            {
                                if (
                                    x == gridvalue(figures[j].transform.position)[0]
                                    && i == gridvalue(figures[j].transform.position)[1]
                                    && (preFigure == null)
                                )
                                {
                                    preFigure = figures[j];
                                }
                            }
                        }
                        if (preFigure != null)
                        {
                            damagefigure(preFigure, (int)AbilityStrength.Wind, false);
                        }
                        preFigure = null;

                        for (int i = y - 1; i >= 0; i--) // do the same for down direction
                        {
                            if (levelprops.map[x, i] == (int)MyMap.gridty.mountain || levelprops.map[x, i] == (int)MyMap.gridty.mainhouse)
                            {
                                if (preFigure != null)
                                {
                                    damagefigure(preFigure, (int)AbilityStrength.Wind, false);
                                    preFigure = null;
                                }
                                break;
                            }
                            if (preFigure != null)
                            {
                                setposition(preFigure, x, i);
                            }
                            for (int j = 0; j < figures.Length; j++)
                            {
                                if (
                                    x == gridvalue(figures[j].transform.position)[0]
                                    && i == gridvalue(figures[j].transform.position)[1]
                                    && (preFigure == null)
                                )
                                {
                                    preFigure = figures[j];
                                }
                            }
                        }
                        if (preFigure != null)
                        {
                            damagefigure(preFigure, (int)AbilityStrength.Wind, false);
                        }
                        if (fprops.player) // player uses energy
                            turnmanager.energy -=
                                fprops.abilities[0] == a
                                    ? (int)AbilityEnergy.Wind
                                    : (int)AbilityEnergyList.Wind;
                        break;
                    default:
                        break;
                }
                // if the ability is used, player attacked
                fprops.actionsdone[0] = true;
                // Once [1] is set, move and startability both refuse this figure for the rest of
                // the turn.
                fprops.actionsdone[1] = true;
                if (turnmanager.turn) // the ability was used, so the hint above is not left
                    turnmanager.actiondisplay.text = "Stop all enemies"; // reset hint display
            }
        }
        // Runs after every attempt, including the not-enough-energy and invalid-tile paths. On the
        // player's turn the step therefore always falls back to Move, and a new target needs a new
        // startability.
        if (turnmanager.turn) // finish the step, only for players
        {
            turnmanager.step = (int)Steps.Move; // rest step
        }
    }
}
