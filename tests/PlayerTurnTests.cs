/*
 * Checks the player side of play: placing the three figures by clicks, the tile grid, selecting,
 * moving and each ability's damage, push and energy cost. Most tests call Ready, which places the
 * figures and starts round 1 with no enemy turn. They then send commands through Play and read
 * positions with AssertAt, health with Props and energy with turns. Player n is the nth figure
 * placed. Abilities differ by level, which is why some tests start level 2.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

// Placing the figures, and the player's turn: select, move, use abilities.
public class PlayerTurnTests
{
    [Fact]
    public void PlacesTheThreeFiguresByTileClicks()
    {
        Start(1, 1);
        // The click on water at 1 2 and the repeated click on 0 0, where Ritter already stands,
        // are refused. Only 0 0, 4 1 and 7 7 place figures, in the order Ritter, Magierin, Jäger.
        string output = Play("click 1 2", "click 0 0", "click 0 0", "click 4 1", "click 7 7");
        Assert.Contains("action: Cannot place a figure on water, rocks or main house", output);
        Assert.Contains("action: Cannot place player on a figure, place", output);
        string[] names = { "Ritter", "Magierin", "Jäger" };
        string[] cells = { "0 0", "4 1", "7 7" };
        for (int i = 0; i < 3; i++)
        {
            GameObject figure = Player(i + 1);
            Assert.Equal(cells[i], string.Join(" ", Game.Cell(figure)));
            Assert.Equal(names[i], figure.name);
            // Each figure's two abilities come from row i of the level's playerabs table.
            // abilityname must list the names FigureActions gives those numbers.
            Assert.Equal(new[] { level.playerabs[i, 0], level.playerabs[i, 1] }, Props(figure).abilities);
            Assert.Equal(Props(figure).abilities.Select(a => actions.getabilityname(a)), Props(figure).abilityname);
        }
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Figure").Length);
    }

    [Fact]
    public void EveryTileLiesOnItsCellAndIsNamedAfterItsMapValue()
    {
        // Each name's index is the map value it stands for, from 0 for grass to 5 for the main
        // house.
        string[] names = { "Wiese", "Gebirge", "Wasser", "Fels", "Haus", "Haupthaus" };
        int[][] maps = new int[2][];
        for (int n = 1; n <= 2; n++)
        {
            Start(n, 1);
            // Filtering on isfield leaves only the tiles; 81 means one tile per cell of the 9 by 9
            // grid.
            ClickDetector[] tiles = Object.FindObjectsOfType<ClickDetector>().Where(c => c.isfield).ToArray();
            Assert.Equal(81, tiles.Length);
            foreach (ClickDetector tile in tiles)
            {
                FieldAttributes field = tile.GetComponent<FieldAttributes>();
                AssertAt(tile.gameObject, field.gridx, field.gridy);
                Assert.Equal(names[level.map[field.gridx, field.gridy]], field.name);
            }
            // Both maps must use all six tile kinds and differ from each other.
            maps[n - 1] = level.map.Cast<int>().ToArray();
            Assert.Equal(6, maps[n - 1].Distinct().Count());
        }
        Assert.NotEqual(maps[0], maps[1]);
    }

    private static void AssertButtons(int lit)
    {
        for (int n = 1; n <= 3; n++)
        {
            Color color = Object.FindObjectsOfType<Image>().First(i => i.name == "Player" + n + "Button").color;
            // The lit button gets the darker colour and every other button the lighter one, so
            // AssertButtons(0) expects all three unlit.
            Assert.Equal(n == lit ? new Color(32f / 255f, 38f / 255f, 48f / 255f) : new Color(97f / 255f, 109f / 255f, 147f / 255f), color);
        }
    }

    [Fact]
    public void SelectingAFigureHighlightsItsButtonAndShowsItsInfo()
    {
        Ready(1, "0 0", "1 0", "2 0");
        string output = Play("click 1 0");
        Assert.Same(Player(2), actions.selectedObject);
        AssertButtons(2);
        Assert.Contains("info: Magierin  Health: 100  Moves left: 10  Abilities: Lightning, Wind gust", output);
        Play("player 3");
        Assert.Same(Player(3), actions.selectedObject);
        AssertButtons(3);
        // Clicking a plain tile selects the tile itself, turns every button off and leaves the
        // info line empty.
        output = Play("click 5 5");
        Assert.Equal("Wiese", actions.selectedObject.GetComponent<FieldAttributes>().name);
        AssertButtons(0);
        Assert.Contains("info: \n", output);
    }

    [Fact]
    public void MovingCostsOneEnergyAndOneMoveATile()
    {
        Ready(1, "0 0", "8 8", "8 7");
        // Two steps from 0 0 to 1 1 cost 2 of the 10 energy and 2 moves, so Ritter starts the turn
        // with 8 moves.
        string output = Play("player 1", "dir 1 0", "dir 0 1");
        AssertAt(Player(1), 1, 1);
        Assert.Equal(8, turns.energy);
        Assert.Equal(6, Props(Player(1)).movesleft);
        Assert.Contains("energy: Energy left: 8", output);
    }

    [Fact]
    public void AFigureStaysAtObstaclesAndWithoutMovesEnergyOrAfterItsAbility()
    {
        Ready(1, "0 2", "0 3", "8 0");
        // From 0 2, east is water on 1 2, west is past the edge and north is Player 2 on 0 3. None
        // of the three steps moves the figure or costs energy.
        Play("player 1", "dir 1 0", "dir -1 0", "dir 0 1"); // water, the edge, a figure
        AssertAt(Player(1), 0, 2);
        Assert.Equal(10, turns.energy);
        // Only the first six of the seven steps go through, so the Jäger ends on 8 0 with 4
        // energy, and its move range is 6.
        Play("player 3", "dir -1 0", "dir 1 0", "dir -1 0", "dir 1 0", "dir -1 0", "dir 1 0", "dir -1 0"); // six moves
        AssertAt(Player(3), 8, 0);
        Assert.Equal(4, turns.energy);
        Play("player 2", "ability 1", "dir 0 1"); // Lightning, then no move
        AssertAt(Player(2), 0, 3);
        Assert.Equal(2, turns.energy);
        // Two steps north cost the last 2 energy, and the third step is refused at 0 energy even
        // though Ritter still has moves.
        Play("player 1", "dir 0 -1", "dir 0 -1", "dir 1 0"); // the energy runs out
        AssertAt(Player(1), 0, 0);
        Assert.Equal(0, turns.energy);
    }

    [Fact]
    public void ClubbingDamagesThenPushesAwayIntoWaterOrAgainstABlock()
    {
        Ready(1, "0 0", "1 0", "8 8");
        // Clubbing from 0 0 takes 20 health from Player 2 on 1 0 and pushes it one tile further
        // from the attacker, to 2 0, for 2 energy.
        Play("player 1", "ability 1", "click 1 0");
        AssertAt(Player(2), 2, 0);
        Assert.Equal(80, Props(Player(2)).health);
        Assert.Equal(8, turns.energy);

        Ready(1, "4 2", "3 2", "8 8"); // water behind
        // Pushed from 3 2 onto the water at 2 2, Player 2 is removed, leaving two figures and two
        // players.
        Play("player 1", "ability 1", "click 3 2");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Figure").Length);
        Assert.Equal(2, actions.playersleft);

        Ready(1, "5 8", "4 8", "8 0"); // a mountain behind
        Play("player 1", "ability 1", "click 4 8");
        // Against a mountain the figure stays on 4 8 and loses 30 instead of 20.
        AssertAt(Player(2), 4, 8);
        Assert.Equal(70, Props(Player(2)).health);
    }

    [Fact]
    public void StrikeAndBowShotAreHalvedOnRockAndPayTheirSlotsEnergy()
    {
        Ready(1, "0 5", "1 5", "1 7");
        // Player 2 stands on rock at 1 5, so Strike takes 15 and the Bow shot 7. Across these
        // tests an ability in slot 1 costs 2 energy and one in slot 2 costs 5, whichever figure
        // uses it.
        Play("player 1", "ability 2", "click 1 5");
        Assert.Equal(85, Props(Player(2)).health);
        Assert.Equal(5, turns.energy);
        Play("player 3", "ability 1", "click 1 5"); // two tiles away
        Assert.Equal(78, Props(Player(2)).health);
        Assert.Equal(3, turns.energy);
    }

    [Fact]
    public void ExplosionDamagesAndPushesTheFourNeighbours()
    {
        Ready(2, "0 0", "3 0", "2 1");
        // Explosion on 2 0 hits its neighbours: Player 2 on 3 0 is pushed to 4 0 and Player 3 on 2
        // 1 to 2 2, each losing 20. Ritter on 0 0 is not a neighbour and keeps 100.
        Play("player 1", "ability 2", "click 2 0");
        AssertAt(Player(2), 4, 0);
        AssertAt(Player(3), 2, 2);
        Assert.Equal(80, Props(Player(2)).health);
        Assert.Equal(80, Props(Player(3)).health);
        Assert.Equal(100, Props(Player(1)).health);
        Assert.Equal(5, turns.energy);
    }

    [Fact]
    public void JavelinThrowHitsTheFirstFigureOnTheLineHarderWithDistance()
    {
        Ready(1, "3 0", "6 0", "0 0");
        // Thrown from 0 0 toward 8 0, the javelin stops at Ritter on 3 0, three tiles away. Ritter
        // takes 15 damage and is pushed to 4 0, and Player 2 on 6 0 behind it is untouched.
        Play("player 3", "ability 2", "click 8 0");
        Assert.Equal(85, Props(Player(1)).health);
        AssertAt(Player(1), 4, 0);
        Assert.Equal(100, Props(Player(2)).health);
        Assert.Equal(5, turns.energy);
    }

    [Fact]
    public void SenseHitsTheEnemiesOnTheTargetAndBesideItMoreForEachEnemy()
    {
        Start(2, 3, "4 5", "3 6", "0 0");
        Play("end");
        GameObject[] enemies = Enemies();
        actions.setposition(Player(2), 3, 3);
        actions.setposition(Player(1), 4, 4);
        actions.setposition(enemies[0], 4, 3);
        actions.setposition(enemies[1], 4, 2);
        // Sense from 3 3 on the enemy at 4 3 also hits the enemy on 4 2 beside the target. Player
        // 1 on 4 4 is beside it too but keeps 100 health.
        Play("player 2", "ability 1", "click 4 3");
        Assert.All(enemies, e => Assert.Equal(20, Props(e).health));
        Assert.Equal(100, Props(Player(1)).health);
        Assert.Equal(8, turns.energy);
    }

    [Fact]
    public void WindGustCarriesTheFirstFigureEachWayToTheEdgeOrAnObstacleThenDamagesIt()
    {
        Ready(1, "2 0", "0 0", "0 3");
        // Wind gust needs no target click. From 0 0 it carries Ritter on 2 0 east to the edge at 8
        // 0 and the Jäger on 0 3 north to 0 8, with 15 damage each.
        Play("player 2", "ability 2");
        AssertAt(Player(1), 8, 0);
        AssertAt(Player(3), 0, 8);
        Assert.Equal(85, Props(Player(1)).health);
        Assert.Equal(85, Props(Player(3)).health);
        Assert.Equal(100, Props(Player(2)).health);
        Assert.Equal(5, turns.energy);

        Ready(1, "1 4", "0 4", "8 8"); // the main house stops it
        Play("player 2", "ability 2");
        // Ritter on 1 4 stops at 3 4, the last free tile before the main house on 4 4.
        AssertAt(Player(1), 3, 4);
        Assert.Equal(85, Props(Player(1)).health);
    }

    [Fact]
    public void LightningHitsEveryEnemyAndAFigureAtZeroIsRemoved()
    {
        Start(1, 1, "0 8", "8 0", "0 0");
        Play("end");
        GameObject[] enemies = Enemies();
        // Lightning needs no target and hits every enemy but no player figure, leaving each enemy
        // at 30.
        Play("player 2", "ability 1");
        Assert.All(enemies, e => Assert.Equal(30, Props(e).health));
        Assert.Equal(100, Props(Player(1)).health);
        // The chosen enemy is not on rock, so Ritter's Strike is not halved, and Ritter is moved
        // to a free tile beside it.
        int[] cell = Game.Cell(enemies.First(e => level.map[Game.Cell(e)[0], Game.Cell(e)[1]] != 3));
        int[] next = new[] { -1, 1 }.SelectMany(d => new[] { new[] { cell[0] + d, cell[1] }, new[] { cell[0], cell[1] + d } })
            .First(c => actions.istileavailable(Player(1), c));
        actions.setposition(Player(1), next[0], next[1]);
        Play("player 1", "ability 2", "click " + cell[0] + " " + cell[1]);
        // The Strike brings the enemy to zero, so no figure is found on its cell and the enemy
        // count drops by one.
        Assert.Null(FigureAt(cell[0], cell[1]));
        Assert.Equal(enemies.Length - 1, Enemies().Length);
    }

    [Fact]
    public void DamageOnAHouseLowersItsHealthAndADestroyedHouseTurnsToGrass()
    {
        Ready(1, "4 5", "0 0", "8 8");
        Play("player 1", "ability 2", "click 3 5");
        Assert.Equal(20, level.houses.First(h => h[0] == 3 && h[1] == 5)[2]);
        // EndOpponentTurn starts a fresh player turn with no enemy turn, as Ready does, so Ritter
        // can act again.
        turns.EndOpponentTurn();
        Play("player 1", "ability 2", "click 3 5");
        Assert.DoesNotContain(level.houses, h => h[0] == 3 && h[1] == 5);
        // Once destroyed, the house leaves level.houses, its map cell becomes grass and its tile
        // is renamed Wiese.
        Assert.Equal((int)MyMap.gridty.grass, level.map[3, 5]);
        Assert.Equal("Wiese", Object.FindObjectsOfType<FieldAttributes>().First(f => f.gridx == 3 && f.gridy == 5).name);
        turns.EndOpponentTurn();
        Play("player 1", "ability 1", "click 4 4");
        // Clubbing the main house on 4 4 from 4 5 lowers its health, mainhouseinfo[2], to 130.
        Assert.Equal(130, level.mainhouseinfo[2]);
    }

    [Fact]
    public void MistakesAreAnswered()
    {
        Ready(1, "0 0", "1 0", "8 8");
        // With a tile selected, asking for an ability only prints a hint. Clubbing an empty tile
        // is refused and costs no energy.
        Assert.Contains("Select Player to use ability", Play("click 4 0", "ability 1"));
        Assert.Contains("action: Selected field not valid", Play("player 1", "ability 1", "click 5 5"));
        Assert.Equal(10, turns.energy);
        turns.energy = 4;
        // With energy set to 4, the Strike costing 5 is refused before any damage.
        Assert.Contains("action: Not enough energy (costs: 5)", Play("ability 2", "click 1 0"));
        Assert.Equal(100, Props(Player(2)).health);
    }

    [Fact]
    public void PressingTheAbilityButtonAgainCancelsTheTarget()
    {
        Ready(1, "0 0", "1 0", "2 0");
        // The Jäger's Bow shot at 2 1 uses up its action for this turn, which the last check
        // relies on.
        Play("player 3", "ability 1", "click 2 1");
        // Pressing Clubbing a second time cancels it, so the click on Player 2 does nothing.
        Play("player 1", "ability 1", "ability 1", "click 1 0");
        Assert.Equal(100, Props(Player(2)).health);
        Play("player 3", "ability 1", "click 1 0"); // the Jäger has acted: no cancelled Clubbing
        Assert.Equal(100, Props(Player(2)).health);
    }
}
