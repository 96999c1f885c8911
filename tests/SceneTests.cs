using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneTests
{
    [Fact]
    public void TutorialGuidesBoardsRestartsOnMissAndReturnsToMenu()
    {
        var host = Play.Open("Menu");
        host.Execute("tap SettingButton");
        host.Execute("tap TutorialButton");
        host.Execute("wait 0.5");
        // The tutorial starts with a single ball that plays the move-up hint.
        Assert.Single(host.balls);
        Assert.True(host.balls[0].GetComponent<Animator>().GetBool("TutorialMoveUp"));
        host.Execute("swipe 1 up");
        host.Execute("wait 0.5");
        Assert.Equal(2, host.balls.Count);
        // A wrong swipe replays the board, so two balls stand after two seconds.
        host.Execute("swipe 1 left");
        host.Execute("wait 2");
        Assert.Equal(2, host.balls.Count);
        host.Execute("swipe 2 up");
        // The last right swipe returns to the menu and marks the tutorial done.
        Assert.StartsWith("== Menu", host.Execute("wait 0.5"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
    }

    [Fact]
    public void FeatureTutorialShowsOnceOverThePausedRound()
    {
        var host = Play.Open("Level", prefs: ("FirstEnterGame", 1));
        Play.Ready(host);
        Play.Scene.GoNextLevel();
        Play.Ready(host);
        Assert.Equal("TutorialEnter", Play.State(2));
        Assert.True(Play.Shown("BlankTutorial"));
        // The tutorial pauses the round, so the clock stands still under it.
        Assert.True(Play.Scene.pause);
        float clock = Play.Scene.currentTime;
        host.Execute("wait 2");
        Assert.Equal(clock, Play.Scene.currentTime);
        // The newest tutorial lies on top; its close button is the one to tap.
        foreach (string name in new[] { "Boom", "Freeze", "Blank" })
            if (Play.Shown(name + "Tutorial")) host.Execute("tap " + name + "TutorialClose");
        Assert.False(Play.Shown("BlankTutorial"));
        Assert.False(Play.Scene.pause);
        Assert.Equal(1, PlayerPrefs.GetInt("BlankTutorial"));
    }

    [Fact]
    public void BackClosesTheTutorial()
    {
        var host = Play.Open("Level", LevelType.Strategy, prefs: ("FirstEnterGame", 1));
        Play.Ready(host);
        Assert.True(Play.Shown("ArrowTutorial"));
        // Back closes the tutorial and lifts the pause.
        host.Execute("back");
        Assert.False(Play.Shown("ArrowTutorial"));
        Assert.False(Play.Scene.pause);
    }

    [Fact]
    public void ScreenFitZoomShakeAndBackground()
    {
        Screen.height = 2340;
        try
        {
            var host = Play.Round();
            // At 1080 by 2340, ratio ≈ 0.4615, so size ≈ 46 + 0.0385 × 48 ≈ 47.85 and match ≈ 0.5
            // - 0.077 ≈ 0.423.
            float ratio = 1080f / 2340;
            Assert.Equal(46f + (0.5f - ratio) * 48f, Camera.main.orthographicSize, 3);
            Assert.Equal(0.5f - (0.5f - ratio) * 2f, GameObject.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight, 3);
            float size = Camera.main.orthographicSize;
            var cc = Play.Controller.GetComponent<ColorControl>();
            SpriteRenderer bg = GameObject.FindGameObjectWithTag("Background").GetComponent<BackgroundColor>().spriteRenderer;
            var miss = Play.Shot(host, match: false);
            // A miss zooms the camera in, shakes it and greys the background.
            Assert.True(Play.SwipeAndWatch(host, miss.ball, miss.way == "up" ? Vector2.up : miss.way == "down" ? Vector2.down : miss.way == "left" ? Vector2.left : Vector2.right,
                () => Camera.main.orthographicSize < size - 0.5f && Camera.main.GetComponent<CameraShake>().shakeCamera && bg.color == cc.grey));
            Play.Replace<BoomBlockInfo>(host, 1, Play.Board.boomBlock);
            Assert.True(Play.SwipeAndWatch(host, 1, Vector2.left, () => bg.color == cc.bgGreen));
            int last = host.balls.Count;
            // The last three balls become the same block, so the final swipe turns the background
            // yellow.
            foreach (int n in new[] { last - 2, last - 1, last }) Play.Replace<BlockInfo>(host, n, Play.Board.Blocks[3]);
            host.Execute($"swipe {last} left");
            Assert.Contains("background: yellow", host.Execute("wait 0.5"));
        }
        finally { Screen.height = 1920; }
    }

    [Fact]
    public void SkipLevelClearsTheBoardAndBuildsTheNext()
    {
        var host = Play.Round();
        host.Execute("tap SkipLevelButton");
        // Skipping clears the board at once; the next level is 3 with 12 balls.
        Assert.Empty(Play.Board.liveBlocks);
        Play.Ready(host);
        Assert.Equal(3, Play.Board.level);
        Assert.Equal(12, host.balls.Count);

        // A second skip while the next board fills clears what stands; the rest of the fill is played.
        host.Execute("tap SkipLevelButton");
        host.Execute("wait 0.5");
        Assert.InRange(host.balls.Count, 1, 11);
        host.Execute("tap SkipLevelButton");
        // A second hit while the camera shakes: once the shake ends, the camera is back where it stood.
        host.Execute("tap SkipLevelButton");
        while (Camera.main.GetComponent<CameraShake>().shakeCamera) Engine.Frame();
        Assert.Equal(new Vector2(0, 0), (Vector2)Camera.main.transform.position);
        Play.Ready(host);
        Assert.InRange(host.balls.Count, 1, 11);
        host.Execute("tap SkipLevelButton");
        Play.Ready(host);
        Assert.Equal(5, Play.Board.level);
    }
}
