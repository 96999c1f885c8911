/*
 * Checks how each special ball acts when it is swiped or hit, on a board from Play.Round with its
 * feature tutorials already marked as seen. Each test puts prefab copies in place of chosen balls
 * through Play.Replace and drives the round with Host.Execute commands such as "swipe", "wait" and
 * "back". It then reads the balls left from host.balls and the tallies from Play.Record and
 * Play.Scene. Balls are numbered from 1 in board order, and that numbering counts only the balls
 * still on the board.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Special balls, put on an Arcade 3 x 3 board (balls 1-9, top row first) or a Time 5 x 5 one.</summary>
public class BallTests
{
    /// <summary>
    /// The plain ball whose colour RoundTests compares with Scenes.Red, so every ball replaced with
    /// it shares one colour.
    /// </summary>
    static GameObject Red => Play.Board.Blocks[0];

    [Fact]
    public void PlainBombTakesWhatItTouchesAtAnyEdge()
    {
        var host = Play.Round();
        Play.Replace<BoomBlockInfo>(host, 8, Play.Board.boomBlock);
        // The "show" dump has one line per ball, and the fifth space-separated word of ball 8's
        // line is its kind.
        Assert.Equal("bomb", host.Execute("show").Split('\n').First(l => l.Contains("ball 8")).Split(' ')[4]);
        host.Execute("swipe 8 left");
        // Nine balls drop to seven: the bomb and the ball it met both leave, and both count in
        // destroy.
        Assert.Equal(7, host.balls.Count);
        Assert.Equal(2, Play.Record.destroy);
        Assert.Equal(0, Play.Record.boomBalls);
    }

    [Fact]
    public void ColourBombScoresOnlyAtItsOwnColour()
    {
        var host = Play.Round();
        Play.Replace<BoomBlockInfo>(host, 5, Play.Board.colorBoom[0]);
        int score = Play.Scene.score;
        host.Execute("swipe 5 down");
        // At another colour's edge the bomb goes as wrong, and the ball it gathered goes unscored.
        Assert.Equal(7, host.balls.Count);
        Assert.Equal(score, Play.Scene.score);
        Play.Replace<BoomBlockInfo>(host, 7, Play.Board.colorBoom[0]);
        host.Execute("swipe 7 up");
        // Seven balls drop to four, so the bomb and two balls on its upward path were taken.
        Assert.Equal(4, host.balls.Count);
        Assert.Equal(4, Play.Record.destroy);
    }

    [Fact]
    public void FreezeBallFreezesNeighboursAndBothGoAsWrong()
    {
        var host = Play.Round();
        Play.Replace<FreezeBlockInfo>(host, 5, Play.Board.freezeBlock);
        float before = Play.Scene.currentTime;
        host.Execute("swipe 8 up");
        // The swiped ball and the freeze ball both leave, and the clock loses more than a second
        // for the wrong move.
        Assert.Equal(7, host.balls.Count);
        Assert.Equal(0, Play.Record.freezeBalls);
        Assert.True(Play.Scene.currentTime < before - 1);
        // With balls 5 and 8 gone, the seven left are the old 1, 2, 3, 4, 6, 7 and 9, so entries
        // 2, 4 and 5 are the old balls 2, 4 and 6: the centre's remaining neighbours.
        Assert.All(new[] { 2, 4, 5 }.Select(n => host.balls[n - 1]), b => Assert.True(b.beFreezed));
        host.Execute("swipe 2 up");
        // A frozen ball doesn't move when swiped, so the count stays at seven until the freeze
        // wears off.
        Assert.Equal(7, host.balls.Count);
        host.Execute("wait 4");
        Assert.DoesNotContain(host.balls, b => b.beFreezed);
    }

    [Fact]
    public void ArrowTurnsTheBall()
    {
        var host = Play.Round();
        ArrowBlockInfo arrow = Play.Replace<ArrowBlockInfo>(host, 5, Play.Board.arrowBalls[3]);
        Assert.Contains("arrow right", host.Show());
        Play.Replace<BlockInfo>(host, 6, Play.Board.Blocks[1]);
        Play.Replace<BlockInfo>(host, 8, Play.Board.Blocks[1]);
        // The app goes to the background as the turned ball sets off: it waits, and goes on once play resumes.
        Play.SwipeAndWatch(host, 8, Vector2.up, () => { if (arrow == null && !Play.Scene.pause) Engine.ApplicationPause(true); return true; });
        // "back" ends the pause so that the turned ball finishes its path through ball 6.
        host.Execute("back");
        host.Execute("wait 1");
        // Balls 8, 5 and 6 leave, and each adds to destroy and to the combo.
        Assert.Equal(6, host.balls.Count);
        Assert.Equal(3, Play.Record.destroy);
        Assert.Equal(3, Play.Scene.highestCombo);
    }

    [Fact]
    public void BlankIsTakenAsAMatch()
    {
        var host = Play.Round();
        Play.Replace<BlankBlockInfo>(host, 5, Play.Board.blankBlock);
        Play.Replace<BlockInfo>(host, 2, Red);
        Play.Replace<BlockInfo>(host, 8, Red);
        host.Execute("swipe 8 up");
        // Balls 8, 5 and 2 leave, and the blank in the middle counts toward the combo of three.
        Assert.Equal(6, host.balls.Count);
        Assert.Equal(0, Play.Record.blankBalls);
        Assert.Equal(3, Play.Scene.highestCombo);
    }

    [Fact]
    public void CoinBallAddsToSavedCoins()
    {
        var host = Play.Round(prefs: ("Coin", 10));
        Play.Replace<CoinBlockInfo>(host, 8, Play.Board.coinBalls[2]);
        host.Execute("swipe 8 down");
        // The saved 10 coins rise by the single coin, and the on-screen counter shows the new
        // total.
        Assert.Equal(11, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, Play.Record.addCoin);
        Assert.Equal("11", Play.Text("Coins"));
    }

    [Fact]
    public void BlackholeSendsTheBallOutOfItsPartner()
    {
        var host = Play.Round();
        Play.Replace<BlackholeInfo>(host, 4, Play.Board.blackhole);
        Play.Replace<BlackholeInfo>(host, 6, Play.Board.blackhole);
        Play.Replace<BlockInfo>(host, 3, Red);
        Play.Replace<BlockInfo>(host, 7, Red);
        BlockInfo left = host.balls[0];
        host.Execute("swipe 7 up");
        // Ball 7 enters the hole at 4 and comes out of 6, then goes up into red ball 3. Only those
        // two leave, and ball 1 above the first hole stays.
        Assert.Equal(7, host.balls.Count);
        Assert.Contains(left, host.balls);
        Assert.Equal(2, Play.Scene.highestCombo);
    }

    [Fact]
    public void TimeBallAddsItsSeconds()
    {
        var host = Play.Round(LevelType.Time);
        Engine.Run(5);
        Play.Replace<TimeBlockInfo>(host, 3, Play.Board.timeBalls[0]);
        float before = Play.Scene.currentTime;
        host.Execute("swipe 3 up");
        // The range allows for the frames that pass between the swipe and the read.
        Assert.InRange(Play.Scene.currentTime - before, 1.5f, 2.5f);
    }
}
