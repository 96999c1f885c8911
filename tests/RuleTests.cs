/*
 * Checks the rules that single components keep. It covers the colours of the moving border, what
 * happens when balls meet, the counts in DataRecord and when a level ends, how InitializeBoard
 * places special balls, and how time is added. It also covers the rules for skill stock, store
 * prices and unlocks. Each test calls the component's members straight from Play's accessors, with
 * tiny hand-built level tables or seeded PlayerPrefs, and reads the resulting fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rules that rounds, balls, the store and the menu rest on.</summary>
public class RuleTests
{
    [Fact]
    public void Edge_GivesEachSidesColourAndFollowsTheMovingBorder()
    {
        Play.Round();
        Edge edge = Play.Edge;
        Engine.Run(0.1f);
        // At the origin, the four borders are red at the top, green at the right, blue at the
        // bottom and yellow at the left.
        Assert.Equal(Scenes.Red, edge.GetEdgeColor(new Vector2(0, 0), Vector2.up));
        Assert.Equal(Scenes.Green, edge.GetEdgeColor(new Vector2(0, 0), Vector2.right));
        Assert.Equal(Scenes.Blue, edge.GetEdgeColor(new Vector2(0, 0), Vector2.down));
        Assert.Equal(Scenes.Yellow, edge.GetEdgeColor(new Vector2(0, 0), Vector2.left));
        edge.edgeMoveSpeed = 1;
        Engine.Run(0.5f);
        // With speed set to 1, after half a second the colour segments along the top have moved:
        // yellow lies at x = -20 and red at x = 20.
        Assert.Equal(Scenes.Yellow, edge.GetEdgeColor(new Vector2(-20, 0), Vector2.up));
        Assert.Equal(Scenes.Red, edge.GetEdgeColor(new Vector2(20, 0), Vector2.up));
        Assert.Equal(Scenes.Red, edge.GetEdgeColor(new Vector2(0, 30), Vector2.right));
        Play.Scene.pause = true;
        Engine.Run(0.5f);
        // While paused, the border stops moving, so the same point still reads yellow.
        Assert.Equal(Scenes.Yellow, edge.GetEdgeColor(new Vector2(-20, 0), Vector2.up));
    }

    [Fact]
    public void Collisions_OtherColourGoesWrongPlainBombOfAnyColourIsTakenCoinOnTheWayPays()
    {
        var host = Play.Round(prefs: ("Coin", 0));
        Play.Replace<BlockInfo>(host, 2, Play.Board.Blocks[1]);
        Play.Replace<BlockInfo>(host, 5, Play.Board.Blocks[0]);
        float clock = Play.Scene.currentTime;
        host.Execute("swipe 5 up");
        Assert.Equal(7, host.balls.Count);
        Assert.Equal(0, Play.Record.destroy);
        // Ball 5 meets ball 2 of another colour, so both go as wrong. Nothing counts in destroy,
        // and the clock loses more than a second.
        Assert.True(Play.Scene.currentTime < clock - 1);
        // Left column, top to bottom: balls 1, 3 and 5 of the seven left.
        Play.Replace<BoomBlockInfo>(host, 1, Play.Board.boomBlock);
        Play.Replace<CoinBlockInfo>(host, 3, Play.Board.coinBalls[0]);
        Play.Replace<BlockInfo>(host, 5, Play.Board.Blocks[0]);
        host.Execute("swipe 5 up");
        // Ball 5 goes up through the coin at 3 and the bomb at 1 to the red border. The coin pays
        // one, and all three count in destroy and in the combo.
        Assert.Equal(1, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(0, Play.Record.boomBalls);
        Assert.Equal(3, Play.Record.destroy);
        Assert.Equal(3, Play.Scene.highestCombo);
    }

    [Fact]
    public void DataRecord_CountsBallsAndTheLevelEndsOnlyWhenNoNormalBallIsLeft()
    {
        var host = Play.Round(LevelType.Strategy);
        // Every cell of the 6 x 6 first board is either a plain ball or an arrow.
        Assert.Equal(36, Play.Record.normalBalls + Play.Record.arrowBalls);
        Assert.Equal(Play.Record.normalBalls, Play.Record.normalBallsList.Count);
        Play.Scene.GoNextLevel();
        Play.Ready(host);
        Assert.Equal(2, Play.Record.blackholeList.Count);
        Assert.Equal(new[] { 0, 1 }, Play.Record.blackholeList.Select(b => b.GetComponent<BlackholeInfo>().index).OrderBy(i => i));
        Assert.Equal(1, Play.Record.freezeBalls);
        // Every plain and coin ball but one is destroyed, which leaves one normal ball. The level
        // stays the same.
        foreach (BlockInfo b in host.balls.Where(b => b.GetType() == typeof(BlockInfo) || b is CoinBlockInfo).Skip(1)) b.DestroyBlock();
        Engine.Frame();
        Assert.Equal(1, Play.Record.normalBalls);
        Assert.Equal(2, Play.Board.level - 1);
        host.balls.First(b => b != null && (b.GetType() == typeof(BlockInfo) || b is CoinBlockInfo)).DestroyBlock();
        Engine.Frame();
        // When the last normal ball goes, the special balls are cleared too and the next board is
        // built.
        Assert.Equal(0, Play.Record.freezeBalls + Play.Record.arrowBalls + Play.Record.blankBalls + Play.Record.blackholeList.Count);
        Play.Ready(host);
        Assert.Equal(3, Play.Board.level - 1);
    }

    [Fact]
    public void InitializeBoard_SpecialsTakeDistinctCellsAndLevelsPastTheTableReuseItsLast()
    {
        // Opening Logo first lets the level table be replaced before the Level scene reads it.
        var host = Play.Open("Logo", prefs: new[] { ("FirstEnterGame", 1), ("BlankTutorial", 1), ("FreezeTutorial", 1) });
        Play.Data.levelArcadeList = new System.Collections.Generic.List<Level> {
            new Level { time = 30, col = 3, row = 3, freezeNum = 4, blankNum = 5 } };
        SceneManager.LoadScene("Level");
        Play.Ready(host);
        Assert.Equal(4, host.balls.Count(b => b is FreezeBlockInfo));
        Assert.Equal(5, host.balls.Count(b => b is BlankBlockInfo));
        // Four freeze balls and five blank balls fill all nine cells, each at its own position.
        Assert.Equal(9, host.balls.Select(b => (Vector2)b.transform.position).Distinct().Count());
        Play.Scene.GoNextLevel();
        Play.Ready(host);
        // Level 2 lies past the one-entry table, so its last entry is used again.
        Assert.Equal(4, host.balls.Count(b => b is FreezeBlockInfo));
    }

    [Fact]
    public void Time_AddsOnlyInArcadeBelowFullAndSkillClampsToFull()
    {
        Play.Round(LevelType.Time);
        float clock = Play.Scene.currentTime;
        Play.Scene.AddCurrentTime(5);
        // In Time mode, AddCurrentTime leaves the clock unchanged.
        Assert.Equal(clock, Play.Scene.currentTime);
        Play.Round();
        Engine.Run(1);
        Play.Scene.AddCurrentTime(5);
        // From a full 30 the clock falls to about 29, then adding 5 gives about 34.
        Assert.InRange(Play.Scene.currentTime, 33.5f, 34.1f);
        Play.Scene.AddCurrentTime(5);
        // At 34 the clock is above full, so a second add does nothing.
        Assert.InRange(Play.Scene.currentTime, 33.5f, 34.1f);
        Play.Scene.AddTime();
        // The AddTime skill brings a clock above full back down to exactly 30.
        Assert.Equal(30, Play.Scene.currentTime);
    }

    [Fact]
    public void Skills_RoundUseIsCappedStepOnceNegativeStockReset()
    {
        Play.Round(LevelType.Strategy, prefs: new[] { ("InitialSkill", 1), ("SkillNum_Boom", 9), ("SkillNum_Freeze", -2), ("SkillNum_Step", 4) });
        // A saved stock of 9 bombs allows only 3 in one round.
        Assert.Equal(3, Play.Scene.addBoomNum);
        Assert.Equal(0, Play.Scene.deleteFreezeNum);
        // A negative saved stock counts as 0 and is saved again as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("SkillNum_Freeze"));
        // A saved step stock of 4 allows one use per round.
        Assert.Equal(1, Play.Scene.addStepNum);
        Play.Round(prefs: ("Coin", 0));
        Assert.Equal(3, PlayerPrefs.GetInt("SkillNum_Step"));
        Assert.Equal(1, PlayerPrefs.GetInt("InitialSkill"));
    }

    [Fact]
    public void Store_PricesFollowTheirSkillAndCoinsDisableButtons()
    {
        Play.Round(prefs: ("Coin", 100));
        Engine.Run(45);
        Play.Scene.EnterStore();
        Assert.True(Play.Scene.buySkillButtons.All(b => b.interactable));
        Play.Scene.AddStepStock();
        // The step skill costs 60, taking 100 coins to 40.
        Assert.Equal(40, PlayerPrefs.GetInt("Coin"));
        Play.Scene.AddBoomStock();
        // Called directly, the bomb purchase takes 50 coins from 40, which leaves -10, and raises
        // the bomb stock to four.
        Assert.Equal(-10, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(4, PlayerPrefs.GetInt("SkillNum_Boom"));
        Assert.Equal("4", Play.Text("BoomStock"));
        // With the balance below zero, every skill button is disabled.
        Assert.All(Play.Scene.buySkillButtons, b => Assert.False(b.interactable));
    }

    [Fact]
    public void Unlocks_StrategyNoticeBeforeTimeAndOnlyArcadeUnlocksTime()
    {
        var host = Play.Open("Menu", prefs: new[] { ("Coin", 99), ("Level_Strategy", 2), ("Level_Time", 2) });
        Engine.Frame();
        Assert.Contains("Strategy", Play.Text("LockPanelText"));
        host.Execute("tap LockPanelClose");
        // Both modes are waiting to be announced. Strategy's notice comes first, and closing it
        // shows Time's.
        Assert.Contains("Time", Play.Text("LockPanelText"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level_Strategy"));
        Play.Open("Menu", prefs: ("Coin", 99));
        Engine.Frame();
        // With 99 coins Strategy is not unlocked on a fresh save.
        Assert.Equal(0, PlayerPrefs.GetInt("Level_Strategy"));
        Play.Round(LevelType.Time);
        Play.Scene.score = 250;
        Engine.Run(65);
        // A score of 250 in Time mode doesn't unlock Time.
        Assert.Equal(0, PlayerPrefs.GetInt("Level_Time"));
        Play.Round(prefs: ("Level_Time", 1));
        Play.Scene.score = 250;
        Engine.Run(45);
        // When Time is already unlocked, a qualifying Arcade score leaves Level_Time at 1 rather
        // than resetting it to 2.
        Assert.Equal(1, PlayerPrefs.GetInt("Level_Time"));
    }
}
