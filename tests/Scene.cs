using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the scene and GameResult's static arrays, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays through the scene that example/ builds, as a player types into it.
public static class Scene
{
    public static FigureActions actions => Game.Find<FigureActions>();
    public static TurnManager turns => Game.Find<TurnManager>();
    public static LevelProperties level => Game.Find<LevelProperties>();

    // returns what the action printed
    private static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    // runs the commands and returns what example/ printed
    public static string Play(params string[] commands)
    {
        return Capture(() => Array.ForEach(commands, Game.Command));
    }

    // starts the level and places the three figures on the cells given as "x y"
    public static void Start(int levelnumber, int seed, params string[] cells)
    {
        Capture(() => Game.Begin(levelnumber, seed));
        Play(cells.Select(c => "click " + c).ToArray());
    }

    // as Start, then the turn manager starts round 1 without an enemy turn
    public static void Ready(int levelnumber, params string[] cells)
    {
        Start(levelnumber, 1, cells);
        turns.EndOpponentTurn();
    }

    public static GameObject FigureAt(int x, int y)
    {
        return GameObject.FindGameObjectsWithTag("Figure").FirstOrDefault(f => Game.Cell(f).SequenceEqual(new[] { x, y }));
    }

    public static FigureAttributeScript Props(GameObject figure)
    {
        return figure.GetComponent<FigureAttributeScript>();
    }

    public static GameObject Player(int n)
    {
        return GameObject.FindGameObjectsWithTag("Figure").First(f => Props(f).player && Props(f).index == n - 1);
    }

    public static GameObject[] Enemies()
    {
        return GameObject.FindGameObjectsWithTag("Figure").Where(f => !Props(f).player).ToArray();
    }

    public static GameObject[] Markers()
    {
        return GameObject.FindGameObjectsWithTag("Exclamation").Where(m => m.name != "exclam").ToArray();
    }

    public static void AssertAt(GameObject g, int x, int y)
    {
        Assert.Equal(new[] { x, y }, Game.Cell(g));
    }
}
