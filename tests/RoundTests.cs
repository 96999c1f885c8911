/*
 * Checks the rules of a round across the three modes: Arcade scoring and clock, moving to a larger
 * board, the Time mode's display and warning tick, Strategy moves, combos, and the
 * four-of-a-colour clear. Play.Shot looks through host.balls for a ball of a given kind with a
 * clear path to a border of its own colour, or of another colour for a miss. Play.Swipe then sends
 * it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    [Fact]
    public void ArcadeScoresAddsTimeMissCostsTimeAndTimeOutShowsResults()
    {
        var host = Play.Round();
        Assert.Equal(9, host.balls.Count);
        float before = Play.Scene.currentTime;
        Play.Swipe(host, Play.Shot(host));
        Assert.Equal(1, Play.Scene.score);
        Assert.True(Play.Scene.currentTime > before);
        Assert.Equal(8, host.balls.Count);
        before = Play.Scene.currentTime;
        Play.Swipe(host, Play.Shot(host, match: false));
        // A wrong move costs more than 1.5 seconds and still removes the swiped ball.
        Assert.True(Play.Scene.currentTime < before - 1.5f);
        Assert.Equal(7, host.balls.Count);
        host.Execute("wait 40");
        Assert.Equal("FinishMenuEnter", Play.State(0));
        Assert.Equal("1", Play.Text("FinalScore"));
    }

    [Fact]
    public void ClearedBoardBuildsNextLargerLevel()
    {
        var host = Play.Round();
        // Board.level reads 2 on the first board (RuleTests compares level - 1), so the loop
        // swipes until that board is cleared. It tries a matching plain ball first, then a
        // matching coin ball, then a miss with either kind.
        while (Play.Board.level == 2)
        {
            var shot = Play.Shot(host);
            if (shot.ball == 0) shot = Play.Shot(host, kind: typeof(CoinBlockInfo));
            if (shot.ball == 0) shot = Play.Shot(host, match: false);
            if (shot.ball == 0) shot = Play.Shot(host, match: false, kind: typeof(CoinBlockInfo));
            Play.Swipe(host, shot);
        }
        Play.Ready(host);
        Assert.Equal(3, Play.Board.level);
        // The next board holds 12 balls against the first board's nine.
        Assert.Equal(12, Play.Board.liveBlocks.Count);
    }

    [Fact]
    public void TimeRoundShowsSecondsAndLevelAndTicks()
    {
        var host = Play.Round(LevelType.Time);
        Assert.Equal(25, Play.Board.liveBlocks.Count);
        Assert.Equal(60, Play.Scene.playTime);
        Assert.Equal("Level 1", Play.Scene.levelText.text);
        Assert.True(Play.Shown("Time"));
        host.Execute("wait 50.5");
        // After 50.5 of the 60 seconds, the display reads about nine, and the range allows for
        // frame timing.
        Assert.InRange(int.Parse(Play.Text("Time")), 8, 10);
        bool ticked = false;
        for (int i = 0; i < 60; i++, Engine.Frame()) ticked |= Play.Audio.clock.isPlaying;
        // The clock sound plays at some point during the last seconds.
        Assert.True(ticked);
    }

    [Fact]
    public void StrategyMovesRunOutOnWrongMoves()
    {
        var host = Play.Round(LevelType.Strategy);
        Assert.Equal(36, Play.Board.liveBlocks.Count);
        Assert.Equal("20", Play.Text("Moves"));
        Play.Swipe(host, Play.Shot(host, match: false));
        Assert.Equal("19", Play.Text("Moves"));
        Play.Swipe(host, Play.Shot(host));
        // Only wrong moves use up a move, so a match leaves 19.
        Assert.Equal("19", Play.Text("Moves"));
        Play.Board.moves = 0;
        Play.Swipe(host, Play.Shot(host, match: false));
        host.Execute("wait 3");
        // With moves at zero, one more wrong move ends the round.
        Assert.Equal("FinishMenuEnter", Play.State(0));
    }

    [Fact]
    public void BallsTakenOnTheWayMakeACombo_WrongMoveEndsIt()
    {
        var host = Play.Round();
        GameObject red = Play.Board.Blocks[0];
        Play.Replace<BlockInfo>(host, 2, red);
        Play.Replace<BlockInfo>(host, 5, red);
        host.Execute("swipe 5 up");
        // Ball 5 goes up through red ball 2 to the red top border, so both are taken and the combo
        // reaches two.
        Assert.Equal(2, Play.Scene.highestCombo);
        Assert.Equal("Combo ×2", Play.Text("Combo"));
        Play.Swipe(host, Play.Shot(host, match: false));
        Assert.False(Play.Shown("Combo"));
        // A wrong move hides the combo but keeps the highest combo reached.
        Assert.Equal(2, Play.Scene.highestCombo);
    }

    [Fact]
    public void FourOfOneColourClearsThatColour()
    {
        var host = Play.Round(LevelType.Time);
        GameObject red = Play.Board.Blocks[0];
        // On the 5 x 5 board, balls 3, 8, 13 and 18 make up the top four of the middle column.
        // Ball 1 is a fifth red ball off that path.
        foreach (int n in new[] { 3, 8, 13, 18, 1 }) Play.Replace<BlockInfo>(host, n, red);
        host.Execute("swipe 18 up");
        Engine.Run(1);
        Assert.DoesNotContain(Play.Board.liveBlocks, b => b.GetComponent<BlockInfo>().blockColor == Scenes.Red);
        // Ball 18 gathers four reds on its way up, which clears every red ball, including ball 1,
        // so the combo reaches at least five.
        Assert.True(Play.Scene.highestCombo >= 5);
    }
}
