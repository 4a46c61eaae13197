using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the scene and GameResult's static arrays, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // runs the commands as typed into example/ and returns what it printed
    private static string Play(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
            {
                Game.Command(command);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    private static GameObject FigureAt(int x, int y)
    {
        return GameObject.FindGameObjectsWithTag("Figure").FirstOrDefault(f => Game.Cell(f).SequenceEqual(new[] { x, y }));
    }

    [Fact]
    public void PlacesTheThreeFiguresByTileClicks()
    {
        Game.Begin(1, 1);
        string output = Play("click 1 2", "click 0 0", "click 0 0", "click 4 1", "click 7 7");
        Assert.Contains("action: Cannot place a figure on water, rocks or main house", output);
        Assert.Contains("action: Cannot place player on a figure, place", output);
        string[] names = { "Ritter", "Magierin", "Jäger" };
        int[][] cells = { new[] { 0, 0 }, new[] { 4, 1 }, new[] { 7, 7 } };
        for (int i = 0; i < 3; i++)
        {
            FigureAttributeScript props = FigureAt(cells[i][0], cells[i][1]).GetComponent<FigureAttributeScript>();
            Assert.Equal(names[i], props.name);
            Assert.Equal(i, props.index);
            Assert.Equal(Game.Find<LevelProperties>().playerabs[i, 1], props.abilities[1]);
        }
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Figure").Length);
        Assert.Null(FigureAt(1, 2));
    }
}
