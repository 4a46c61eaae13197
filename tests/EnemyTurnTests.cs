/*
 * Checks the enemy side of play: markers, enemy turns, enemy plans and the end of the level. Each
 * test starts a level through Scene with a level number, a seed and the three figure cells. It
 * then ends turns or calls FigureActions, EnemyBehaviour and EnemyAnnounce directly, and asserts
 * on figures, markers, houses, turn counters and printed lines. Where the enemy type could differ,
 * the expected values branch on figuretype, so the assertions hold for either type.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

// The enemies' turn, the rounds and the end of the game.
public class EnemyTurnTests
{
    [Fact]
    public void EndingTheTurnRunsTheEnemyTurnInFull()
    {
        Start(1, 1, "0 8", "8 0", "6 8");
        GameObject[] markers = Markers();
        // announcespr[0] is the number of markers at the start, and announcespr[1] the number
        // announced after the first enemy turn.
        Assert.Equal(level.announcespr[0], markers.Length);
        int[] covered = Game.Cell(markers[0]);
        // Player 1 stands on the first marker's cell, and ending the turn drops it from 100 to 75
        // health while still producing exactly one enemy.
        actions.setposition(Player(1), covered[0], covered[1]);
        Play("end");
        Assert.Equal(75, Props(Player(1)).health);
        FigureAttributeScript enemy = Props(Assert.Single(Enemies()));
        // The sprite name, ability pair and move range must all match the same enemy type.
        Assert.Equal(enemy.figuretype == 1 ? "speerkaempfer" : "bogi", enemy.figuresprite.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(enemy.figuretype == 1 ? new[] { 1, 1 } : new[] { 8, 8 }, enemy.abilities);
        Assert.Equal(enemy.figuretype == 1 ? 6 : 5, enemy.moverange);
        Assert.NotNull(enemy.GetComponent<EnemyNextMove>());
        Assert.All(markers, m => Assert.True(m.destroyed));
        Assert.Equal(level.announcespr[1], Markers().Length);
        // After the enemy turn, play is back in round 1 at the Move step with the full 10 energy.
        Assert.Equal((1, true, (int)Steps.Move, 10), (turns.round, turns.turn, turns.step, turns.energy));

        // Spending energy and Player 2's action before the next end checks the reset: round 2,
        // energy back to 10, moves back to moverange and both action flags cleared.
        Play("player 2", "dir -1 0", "ability 1", "end");
        Assert.Equal(2, turns.round);
        Assert.Equal(10, turns.energy);
        Assert.Equal(Props(Player(2)).moverange, Props(Player(2)).movesleft);
        Assert.Equal(new[] { false, false }, Props(Player(2)).actionsdone);
    }

    [Fact]
    public void ClickingAnEnemyShowsWhereItsPlanHitsAndTetheringDropsThePlan()
    {
        Start(2, 3, "4 5", "3 6", "4 4");
        Play("end");
        Assert.Contains("target: 5 4", Play("click 5 3"));
        Assert.Contains("target: -", Play("click 0 0"));
        // On level 2, Player 2's second ability costs 5 of the 10 energy and switches the clicked
        // enemy's plan off, so its target disappears.
        Play("player 2", "ability 2", "click 5 3");
        Assert.False(FigureAt(5, 3).GetComponent<EnemyNextMove>().nextactive);
        Assert.Equal(5, turns.energy);
        Assert.Contains("target: -", Play("click 5 3"));
    }

    [Fact]
    public void GettingThroughTheRoundsWinsAndTheEnemiesCanWinToo()
    {
        Start(1, 1, "0 8", "8 0", "0 0");
        // Five turn ends with no player action reach the end of level 1 here. The result line
        // names the houses still standing and prints the colour through Color.ToString.
        string output = Play("end", "end", "end", "end", "end");
        Assert.EndsWith("result: Du hast gewonnen\nmit 2 übrigen Häusern RGBA(0.000, 0.000, 1.000, 1.000)\n", output);
        Start(2, 2, "0 8", "8 0", "0 0");
        output = Play("end", "end", "end", "end", "end", "end");
        Assert.EndsWith("result: Du hast verloren RGBA(1.000, 0.000, 0.000, 1.000)\n", output);
    }

    [Fact]
    public void LosingTheMainHouseOrTheLastFigureEndsTheLevelAtOnce()
    {
        Start(1, 1, "0 8", "8 0", "6 8");
        // 150 damage on cell 4 4, where the main house stands, loses the level. The result appears
        // on the next command, here a plain click.
        actions.damagefigure(4, 4, 150, true);
        Assert.Contains("result: Du hast verloren", Play("click 0 0"));

        Start(1, 1, "0 8", "8 0", "6 8");
        // Players 1 and 2 lose all of their 100 health, and Player 3 keeps 25. Standing on the
        // marker's cell, Player 3 then loses that 25 as in the first test.
        actions.damagefigure(0, 8, 100, true);
        actions.damagefigure(8, 0, 100, true);
        actions.damagefigure(6, 8, 75, true);
        int[] marker = Game.Cell(Markers()[0]);
        actions.setposition(Player(3), marker[0], marker[1]);
        turns.round = level.rounds; // the rest of this enemy turn would win the level
        Assert.EndsWith("result: Du hast verloren RGBA(1.000, 0.000, 0.000, 1.000)\n", Play("end"));
        // Losing the last figure outweighs reaching the round limit, so GameResult.won[0] stays
        // false.
        Assert.False(GameResult.won[0]);
    }

    [Fact]
    public void AnEnemyPlansTheMainHouseFirstThenAHouseThenAFigure()
    {
        Start(1, 1, "0 8", "8 0", "0 0");
        Play("end");
        GameObject enemy = Enemies()[0];
        EnemyNextMove plan = enemy.GetComponent<EnemyNextMove>();
        actions.setposition(Player(1), 0, 3);
        // Each row puts the enemy beside one target kind. At 3 4 it is beside the main house on 4
        // 4. At 1 3 it is beside both the house on 2 3 and Player 1 on 0 3, and the house must
        // win. At 1 0 it is beside Player 3 on 0 0.
        foreach ((int x, int y, int tx, int ty) in new[] { (3, 4, 4, 4), (1, 3, 2, 3), (1, 0, 0, 0) })
        {
            actions.setposition(enemy, x, y);
            Assert.True(Game.Find<EnemyBehaviour>().attackpossibletarget(enemy));
            Assert.Equal((x, y, tx, ty), (plan.initialx, plan.initialy, plan.targetgridx, plan.targetgridy));
        }
        // From the corner 8 8 nothing is in reach, so no plan is made and nextactive ends false.
        actions.setposition(enemy, 8, 8);
        Assert.False(Game.Find<EnemyBehaviour>().attackpossibletarget(enemy));
        Assert.False(plan.nextactive);
    }

    [Fact]
    public void EnemiesWalkTowardsTheMainHouseAndCarryOutTheirPlanNextTurn()
    {
        Start(1, 1, "8 8", "7 8", "6 8");
        actions.setposition(Markers()[0], 0, 4);
        actions.setposition(Markers()[1], 8, 0);
        Play("end");
        // The enemy from the marker on 0 4 is the only one still at x 2 or less after its walk.
        GameObject enemy = Enemies().First(e => Game.Cell(e)[0] <= 2);
        int type = Props(enemy).figuretype;
        AssertAt(enemy, type == 1 ? 2 : 1, 4); // a house comes in reach on the way
        EnemyNextMove plan = enemy.GetComponent<EnemyNextMove>();
        Assert.Equal((true, 2, 3), (plan.nextactive, plan.targetgridx, plan.targetgridy));
        Play("end");
        // The planned attack lands on the following turn. The house on 2 3 ends at 30 or 35 health
        // depending on the attacker's type.
        Assert.Equal(type == 1 ? 30 : 35, level.houses.First(h => h[0] == 2 && h[1] == 3)[2]);
    }

    [Fact]
    public void MarkersAreAnnouncedOnFreeEdgeTilesOnly()
    {
        Start(1, 1);
        for (int i = 0; i < 20; i++)
        {
            Game.Find<EnemyAnnounce>().newannounce();
        }
        int[][] cells = Markers().Select(Game.Cell).ToArray();
        // Start leaves two markers and twenty more follow, so 22 distinct cells (x*9+y numbers
        // each cell of the 9 by 9 grid once) prove that no two markers share a tile.
        Assert.Equal(22, cells.Select(c => c[0] * 9 + c[1]).Distinct().Count());
        Assert.All(cells, c => Assert.True(c[0] == 0 || c[0] == 8 || c[1] == 0 || c[1] == 8));
        // Map values 0 and 3 are the tiles named Wiese and Fels in the name table of
        // PlayerTurnTests.
        Assert.All(cells, c => Assert.Contains(level.map[c[0], c[1]], new[] { 0, 3 }));
    }
}
