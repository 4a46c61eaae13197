// The host's part, which Unity plays in the real game: it builds the scenes in code, runs the
// engine loop and turns typed commands into the clicks and button presses of a player. It holds
// no game rule; every effect comes from the scripts in src/.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Start position of the figures, the exclamation template and the selection marker until game
    /// code moves them. Print and Where only show objects whose cell BoardCell accepts.
    /// </summary>
    private static readonly Vector3 offboard = new Vector3(-100, -100, 0);

    /// <summary>
    /// Becomes true once the result scene is loaded. Program's read loop stops on it, and Print
    /// switches to printing the result.
    /// </summary>
    public static bool ended => Engine.loadedscene == (int)Scenes.GameResult;

    /// <summary>Loads the level; Awake and Start run, then the board is printed.</summary>
    public static void Begin(int level, int? seed)
    {
        // The builders must be registered before Load, because Engine.Load calls scenes[index]
        // directly. The result builder is needed later, when game code loads that scene.
        Engine.scenes[(int)Scenes.Level] = BuildLevel;
        Engine.scenes[(int)Scenes.GameResult] = BuildResult;
        // Set before the load, because LevelProperties.Awake reads it to choose the map, the
        // players and the rounds.
        LevelNumber.levelnumber = level;
        if (seed.HasValue)
        {
            // Seeded before the load, so every random draw of the scene, from its Awake and Start
            // on, repeats for the same seed. Without a seed the draws are not reproducible.
            UnityEngine.Random.InitState(seed.Value);
        }
        Engine.Load((int)Scenes.Level);
        Print();
    }

    /// <summary>
    /// Runs one command, then frames until no coroutine waits (the time the player watches), and
    /// prints the board or the result.
    /// </summary>
    public static void Command(string line)
    {
        // Empty entries are dropped, so "click  3 4" with two spaces still parses. A blank line
        // returns with no frame and no print.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        switch (w[0])
        {
            case "click":
                // Each command body runs inside Engine.Call. A missing argument or a bad number
                // (IndexOutOfRangeException or FormatException) is then logged, and the frames and
                // the print below still follow.
                Engine.Call(() => Click(int.Parse(w[1]), int.Parse(w[2])));
                break;
            case "dir":
                // "dir DX DY" becomes a direction button press with no sender object.
                Engine.Call(() => Find<InputSystem>().buttonclickdetected(null, int.Parse(w[1]), int.Parse(w[2])));
                break;
            case "ability":
                // The number picks the button named AbilityButton1 or AbilityButton2 built in
                // BuildLevel. Any other number makes First throw, and Call logs it.
                Engine.Call(() => Object.FindObjectsOfType<ActionButtonScript>().First(b => b.name == "AbilityButton" + w[1]).exeability());
                break;
            case "player":
                // Players are numbered from 1 on the command line, while focus takes an index from
                // 0: "player 1" calls focus(0).
                Engine.Call(() => Find<FigureActions>().focus(int.Parse(w[1]) - 1));
                break;
            case "end":
                Engine.Call(() => Find<TurnManager>().endturn());
                break;
            default:
                // An unknown word prints the help and returns before any frame runs, so the board
                // is not printed again.
                Console.WriteLine("commands: click X Y, dir DX DY, ability N, player N, end");
                return;
        }
        bool waiting;
        // At least one frame always runs, so Start of newly made behaviours and one Update follow
        // every command. For example, a coroutine left with two more yields takes three frames:
        // two while Busy is still true, then one more after it is removed.
        do
        {
            waiting = Engine.Busy; // one more frame after the last coroutine, so Update shows its end
            Engine.Frame();
        }
        while (waiting);
        Print();
    }

    public static T Find<T>() where T : Component
    {
        // Gives the first match, or null when none exists. Unity's FindObjectsOfType skips
        // inactive objects.
        return Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    public static int[] Cell(GameObject g)
    {
        // Gives [x, y] from the object's world position. It needs a FigureActions in the scene, so
        // it only works in the level scene.
        return Find<FigureActions>().gridvalue(g.transform.position);
    }

    // a mouse click on the figure standing on the cell, else on the tile
    private static void Click(int x, int y)
    {
        ClickDetector[] detectors = Object.FindObjectsOfType<ClickDetector>();
        // Figures are tried first, so a click on an occupied cell reaches the figure rather than
        // its tile. With no figure and no tile at x, y, First throws, and Call logs it.
        ClickDetector target =
            detectors.FirstOrDefault(c => !c.isfield && Cell(c.gameObject).SequenceEqual(new[] { x, y }))
            ?? detectors.First(c => c.isfield && c.GetComponent<FieldAttributes>().gridx == x && c.GetComponent<FieldAttributes>().gridy == y);
        target.OnMouseDown();
    }

    public static void Print()
    {
        if (ended)
        {
            // In the result scene the only text is ResultText from BuildResult, so the first
            // TMP_Text found is it.
            TMP_Text result = Find<TMP_Text>();
            Console.WriteLine("result: " + result.text + " " + result.color);
            return;
        }
        LevelProperties level = Find<LevelProperties>();
        char[,] board = new char[9, 9];
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                board[x, y] = ".^~%hH"[level.map[x, y]];
            }
        }
        // Exclamations are put first, so a figure standing on an announced cell overwrites the
        // '!'.
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Exclamation"))
        {
            Put(board, g, '!');
        }
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Figure"))
        {
            FigureAttributeScript props = g.GetComponent<FigureAttributeScript>();
            // A player figure shows as index + 1 (index 0 gives '1'). An enemy shows as 's' when
            // figuretype is 1 and as 'b' for any other type.
            Put(board, g, props.player ? (char)('1' + props.index) : props.figuretype == 1 ? 's' : 'b');
        }
        Console.WriteLine("  0 1 2 3 4 5 6 7 8");
        // Rows go from y = 8 down to 0, so row 0 is printed at the bottom, as the map counts y
        // from the bottom.
        for (int y = 8; y >= 0; y--)
        {
            Console.WriteLine(y + " " + string.Join(" ", Enumerable.Range(0, 9).Select(x => board[x, y])));
        }
        Console.WriteLine("legend: . grass  ^ mountain  ~ water  % rock  h house  H main house  1-3 players  s spearman  b archer  ! announced enemy");
        Console.WriteLine("round: " + Find<TurnManager>().round + " of " + level.rounds
            + "  main house: " + level.mainhouseinfo[2]
            + "  houses: " + string.Join(", ", level.houses.Select(h => "(" + h[0] + "," + h[1] + ") " + h[2])));
        Console.WriteLine("selected: " + Where(Find<InputSystem>().selectionfield));
        // A hidden symbol is inactive and not found, so Where gets null and prints "-".
        Console.WriteLine("target: " + Where(Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "EnemyActionSymbol")?.gameObject));
        Console.WriteLine("action: " + Text("ActionText"));
        Console.WriteLine("energy: " + Text("EnergyText"));
        Console.WriteLine("info: " + Text("InfoText"));
    }

    // the object's cell, or null off the board
    private static int[] BoardCell(GameObject g)
    {
        int[] cell = Cell(g);
        // The bounds check keeps parked objects, and any cell outside 0..8, from indexing past the
        // 9 x 9 board.
        return cell[0] >= 0 && cell[0] < 9 && cell[1] >= 0 && cell[1] < 9 ? cell : null;
    }

    // the cell of a shown symbol, else "-"
    private static string Where(GameObject g)
    {
        // A missing object gives "-" without calling Cell.
        int[] cell = g == null ? null : BoardCell(g);
        return cell != null ? string.Join(" ", cell) : "-";
    }

    private static void Put(char[,] board, GameObject g, char c)
    {
        int[] cell = BoardCell(g);
        if (cell != null)
        {
            board[cell[0], cell[1]] = c;
        }
    }

    private static string Text(string name)
    {
        // Throws when no text has that name. The names are set in BuildLevel.
        return Object.FindObjectsOfType<TMP_Text>().First(t => t.name == name).text;
    }

    // sets the fields as Unity's inspector does, private ones too
    private static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        // Fields alternate name and value: Add<X>(g, "isfield", true) sets isfield to true. A
        // misspelled name makes GetField return null, and SetValue then throws.
        T component = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    // blank placeholder art
    private static Sprite Blank(string name)
    {
        // Placeholder sprite that carries only a name.
        return new Sprite { name = name };
    }

    private static void BuildResult()
    {
        TMP_Text text = Add<TMP_Text>(new GameObject("ResultText"));
        Add<GameResult>(new GameObject("GameResult"), "resultdisplay", text);
    }

    private static void BuildLevel()
    {
        // The MainCamera tag lets Camera.main find this camera; MyGridManager.Awake reads its
        // pixel size.
        Add<Camera>(new GameObject("Main Camera") { tag = "MainCamera" });
        GameObject level = new GameObject("Level");
        GameObject tman = new GameObject("TurnManager");
        GameObject figaction = new GameObject("FigureActions");
        GameObject input = new GameObject("InputSystem");
        GameObject grid = new GameObject("GridManager");
        GameObject info = new GameObject("PlayerInfo");
        GameObject players = new GameObject("Players");
        GameObject enemies = new GameObject("Enemies");
        GameObject announce = new GameObject("EnemyAnnounce");
        GameObject showaction = new GameObject("ShowEnemyAction");
        TMP_Text actiontext = Add<TMP_Text>(new GameObject("ActionText"));
        TMP_Text energytext = Add<TMP_Text>(new GameObject("EnergyText"));
        TMP_Text infotext = Add<TMP_Text>(new GameObject("InfoText"));

        // The sprite child is stored as figuresprite. Players get index 0, enemies -1, and
        // movesleft starts at moverange.
        GameObject Figure(string name, bool player, int health, int moverange)
        {
            GameObject f = new GameObject(name) { tag = "Figure" };
            f.transform.position = offboard;
            GameObject sprite = new GameObject("Sprite");
            sprite.transform.SetParent(f.transform);
            Add<SpriteRenderer>(sprite);
            Add<ClickDetector>(f, "isfield", false, "inputmanager", input, "figaction", figaction);
            Add<FigureAttributeScript>(f, "player", player, "index", player ? 0 : -1, "health", health, "moverange", moverange, "movesleft", moverange, "figuresprite", sprite);
            return f;
        }
        // figure1 stays in the scene as player 1. TurnManager.Start fills in its name and
        // abilities, and the SpawnFigure on Players copies it for more players.
        GameObject figure1 = Figure("figure1", true, 100, 8);
        GameObject enemy = Figure("Enemy", false, 40, 0);
        // Removed from the scene, so the enemy and the tile below are only templates: they get no
        // Awake, are not printed or clicked, and only their clones appear.
        Engine.Prefab(enemy);
        GameObject exclam = new GameObject("exclam") { tag = "Exclamation" };
        exclam.transform.position = offboard;
        GameObject tile = new GameObject("Tile");
        Add<SpriteRenderer>(tile);
        Add<FieldAttributes>(tile);
        Add<ClickDetector>(tile, "isfield", true, "inputmanager", input, "figaction", figaction);
        Engine.Prefab(tile);
        GameObject selection = new GameObject("Selection");
        selection.transform.position = offboard;
        GameObject symbol = new GameObject("EnemyActionSymbol");
        symbol.transform.SetParent(showaction.transform);
        // Starts hidden; ShowEnemyAction.showaction activates it when an enemy plans an attack.
        symbol.SetActive(false);

        // The order of the Add calls below does not matter for Awake, since Engine.Load sends
        // Awake only after this builder has returned.
        Add<LevelProperties>(level);
        Add<MyGridManager>(grid, "tile", tile, "figaction", figaction, "level", level,
            "sprites", new[] { Blank("grass"), Blank("mountain"), Blank("water"), Blank("rock"), Blank("house"), Blank("mainhouse") });
        EnemyAnnounce enemyannounce = Add<EnemyAnnounce>(announce, "exclam", exclam, "figaction", figaction, "gmanager", grid);
        // TurnManager takes the LevelProperties component itself, not the Level object.
        Add<TurnManager>(tman, "actiondisplay", actiontext, "level", level.GetComponent<LevelProperties>(), "enemyannounce", enemyannounce,
            "figaction", figaction, "enemyobjects", enemies);
        Add<FigureActions>(figaction, "tman", tman, "figure1", figure1, "level", level, "playerinfodisplay", info,
            "playerobjects", players, "enemyobjects", enemies, "inputmanager", input, "gmanager", grid,
            "figure1sprite", Blank("figure1"), "figure2sprite", Blank("figure2"), "figure3sprite", Blank("figure3"),
            "player2", Add<TMP_Text>(new GameObject("Player2Text")), "player3", Add<TMP_Text>(new GameObject("Player3Text")));
        Add<InputSystem>(input, "figaction", figaction, "tman", tman, "selectionfield", selection, "showenaction", showaction,
            "player1button", Add<Image>(new GameObject("Player1Button")),
            "player2button", Add<Image>(new GameObject("Player2Button")),
            "player3button", Add<Image>(new GameObject("Player3Button")));
        Add<ShowEnemyAction>(showaction, "figaction", figaction, "symbol", symbol);
        Add<PlayerInfo>(info, "figaction", figaction, "display", infotext);
        Add<SpawnFigure>(players, "figure", figure1);
        Add<SpawnFigure>(enemies, "figure", enemy);
        Add<EnemyBehaviour>(enemies, "figaction", figaction, "enemyobjects", enemies, "tman", tman, "gmanager", grid,
            "bogi", Blank("bogi"), "reiter", Blank("reiter"), "speerkaempfer", Blank("speerkaempfer"), "katapult", Blank("katapult"));
        Add<EnergyDisplayScript>(energytext.gameObject, "tman", tman, "display", energytext);
        // Makes the two ability buttons, AbilityButton1 and AbilityButton2, that the ability
        // command looks up by name.
        for (int n = 1; n <= 2; n++)
        {
            Add<ActionButtonScript>(new GameObject("AbilityButton" + n), "abilitytype", n, "figaction", figaction, "tman", tman, "inputmanager", input);
        }
    }
}
