/*
 * Plays rounds to their end and checks the skill buttons, the pause menu, the continue offers, the
 * result panel, the store, the double-coin ad and the coin-pack purchase. Ended plays an Arcade
 * round, moves to a second board when asked, and waits out the clock so that the end panels show.
 * The tests then tap buttons by name and read PlayerPrefs, on-screen Text and Animator states
 * through Play. Saved values such as Coin and the SkillNum_ keys are seeded through Play.Round's
 * prefs and checked again after each tap.
 */
using System.Linq;
using Together;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EndTests
{
    /// <summary>Plays an Arcade round to its end: a board skipped when two boards are wanted, then the clock runs out.</summary>
    static Host Ended(int boards = 1, params (string, int)[] prefs)
    {
        var host = Play.Round(prefs: prefs);
        // GoNextLevel followed by Ready waits for the new board to be built. Reaching a second
        // board is what brings up the continue offer, while a one-board round goes straight to
        // FinishMenuEnter.
        for (int i = 1; i < boards; i++) { Play.Scene.GoNextLevel(); Play.Ready(host); }
        // Forty-five seconds outlast the Arcade clock, which RuleTests shows is full at 30.
        host.Execute("wait 45");
        return host;
    }

    [Fact]
    public void SkillsUseSavedStockUntilNoneIsLeft()
    {
        var host = Play.Round(prefs: new[] { ("InitialSkill", 1), ("SkillNum_Time", 1), ("SkillNum_Boom", 1), ("SkillNum_Freeze", 2) });
        Assert.Equal("1", Play.Text("AddTimeNum"));
        Assert.Equal("2", Play.Text("DeleteFreezeNum"));
        // The button stays off with a stock of two while no freeze ball is on the board, and it is
        // tapped only after one is placed at ball 1.
        Assert.False(GameObject.Find("DeleteFreezeButton").GetComponent<Button>().interactable);
        // Running five seconds first keeps the skill's rise below full, where RuleTests shows
        // AddTime clamps to 30.
        host.Execute("wait 5");
        float before = Play.Scene.currentTime;
        host.Execute("tap AddTimeButton");
        Assert.InRange(Play.Scene.currentTime - before, 2.5f, 3.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("SkillNum_Time"));
        // Using the skill dropped its saved stock to zero, so a second tap finds the button
        // disabled.
        Assert.Contains("AddTimeButton is disabled", host.Execute("tap AddTimeButton"));
        host.Execute("tap AddBoomButton");
        Assert.Contains("bomb", host.Show());
        Assert.Equal(0, PlayerPrefs.GetInt("SkillNum_Boom"));
        Assert.False(GameObject.Find("AddBoomButton").GetComponent<Button>().interactable);
        Play.Replace<FreezeBlockInfo>(host, 1, Play.Board.freezeBlock);
        host.Execute("tap DeleteFreezeButton");
        Assert.Equal(0, Play.Record.freezeBalls);
        Assert.Equal(9, host.Execute("show").Split('\n').Count(l => l.StartsWith("  ball")));
        // The stock of two falls by one for the single use.
        Assert.Equal(1, PlayerPrefs.GetInt("SkillNum_Freeze"));
    }

    [Fact]
    public void StepSkillAddsMovesOncePerRound()
    {
        var host = Play.Round(LevelType.Strategy);
        host.Execute("tap AddStepButton");
        // Strategy starts at 20 moves, so the skill adds five. The saved stock falls to two from
        // the three that RuleTests finds in a fresh save.
        Assert.Equal("25", Play.Text("Moves"));
        Assert.Equal(2, PlayerPrefs.GetInt("SkillNum_Step"));
        Assert.Contains("AddStepButton is disabled", host.Execute("tap AddStepButton"));
    }

    [Fact]
    public void PauseRestartAndExit()
    {
        var host = Play.Round();
        host.Execute("tap PauseButton");
        Assert.Contains("panels: PauseMenuEnter, camera away", host.Show());
        float clock = Play.Scene.currentTime;
        host.Execute("wait 2");
        // While paused, the clock holds its value through two seconds of waiting.
        Assert.Equal(clock, Play.Scene.currentTime);
        host.Execute("back");
        Assert.False(Play.Scene.pause);
        host.Execute("background");
        // Sending the app to the background brings the pause menu back on animator layer 0.
        Assert.Equal("PauseMenuEnter", Play.State(0));
        SceneControl old = Play.Scene;
        host.Execute("tap RestartButton");
        host.Execute("wait 1.1");
        // The restart loads a fresh Level scene after its transition, so the SceneControl instance
        // is a new one.
        Assert.NotSame(old, Play.Scene);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        host.Execute("tap PauseButton");
        host.Execute("tap ExitButton");
        Assert.StartsWith("== Menu", host.Execute("wait 1.1"));
    }

    [Fact]
    public void ContinueForCoinsAfterTwoBoards()
    {
        var host = Ended(2, ("Coin", 50));
        Assert.Equal("ContinueMenuEnter", Play.State(1));
        host.Execute("tap ContinueCoinButton");
        // The continue costs the full 50 seeded coins.
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        host.Execute("wait 4");
        Assert.False(Play.Scene.finish);
        // Four seconds after the continue the round is still running and the clock is back above
        // 25.
        Assert.True(Play.Scene.currentTime > 25);
        host.Execute("wait 45");
        Assert.Equal("FinishMenuEnter", Play.State(0));
    }

    [Fact]
    public void ContinueByAdOrDecline()
    {
        var host = Ended(2);
        // With no coins saved, the coin continue panel is not offered.
        Assert.False(Play.Shown("ContinueCoinPanel"));
        Assert.Contains("No button or toggle SkipLevelButton is shown", host.Execute("tap SkipLevelButton"));
        host.Execute("tap ContinueAdButton");
        host.Execute("wait 4");
        Assert.False(Play.Scene.finish);
        host.Execute("wait 45");
        // After the second time-out, the skill buttons are no longer on screen.
        Assert.Contains("No button or toggle AddTimeButton is shown", host.Execute("tap AddTimeButton"));
        Ended(2);
        // A new two-board round is ended and its offer declined, which leads to the result panel.
        host.Execute("tap ContinueCloseButton");
        host.Execute("wait 2");
        Assert.Equal("FinishMenuEnter", Play.State(0));
        // A round that ends on its first board skips the continue offer.
        Ended(1);
        Assert.Equal("FinishMenuEnter", Play.State(0));
    }

    [Fact]
    public void ResultsShowAndSaveTheRound()
    {
        var host = Play.Round(prefs: ("BestScore_Arcade", 1));
        Play.Swipe(host, Play.Shot(host));
        Play.Swipe(host, Play.Shot(host));
        host.Execute("wait 45");
        Assert.Equal("2", Play.Text("FinalScore"));
        // Two matching swipes in a row give a score of 2 and a combo of 2. This beats the seeded
        // best of 1, so the best is saved and the final score takes the new-record colour.
        Assert.Equal("Best 2", Play.Text("BestScore"));
        Assert.Equal(2, PlayerPrefs.GetInt("BestScore_Arcade"));
        Assert.Equal(Play.Controller.GetComponent<ColorControl>().newRecord, Play.Scene.finalScoreText.color);
        Assert.Equal("1", Play.Text("FinalLevel"));
        Assert.Equal("2", Play.Text("FinalDestroy"));
        Assert.Equal("2", Play.Text("FinalCombo"));
        // An untouched time-skill stock shows its starting count of three.
        Assert.Equal("3", Play.Text("TimeStock"));
        Assert.Contains("score YOUR_LEADERBOARD_SCORE_ARCADE_ID 2", Social.reports);
        // A score of 2 is below the 200 that unlocks Time, so Level_Time stays 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Level_Time"));
    }

    [Fact]
    public void TwoHundredInArcadeUnlocksTime()
    {
        Play.Round();
        Play.Scene.score = 200;
        Engine.Run(45);
        // Level_Time is set to 2 rather than 1. MenuTests shows that 2 makes the menu announce the
        // unlock and then store 1.
        Assert.Equal(2, PlayerPrefs.GetInt("Level_Time"));
    }

    [Fact]
    public void StoreSellsSkillsAndThemesForCoins()
    {
        var host = Ended(1, ("Coin", 130));
        host.Execute("tap StoreButton");
        host.Execute("tap BuyTimeButton");
        Assert.Equal(4, PlayerPrefs.GetInt("SkillNum_Time"));
        // The time skill costs 30 coins (130 to 100) and raises the stock from three to four.
        Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("100", Play.Text("StoreCoin"));
        // At 100 coins the ocean theme can't be bought.
        Assert.False(GameObject.Find("ThemeOceanButton").GetComponent<Button>().interactable);
        host.Execute("tap ThemeTab");
        host.Execute("tap ThemeCandyButton");
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("Theme_ThemeCandy"));
        Assert.Equal((Color)new Color32(255, 89, 94, 255), Play.Controller.GetComponent<ColorControl>().red);
        // The candy theme costs all 100 coins and changes both the palette's red and the colour
        // carried by the red block prefab.
        Assert.Equal((Color)new Color32(255, 89, 94, 255), Play.Board.Blocks[0].GetComponent<BlockInfo>().blockColor);
        host.Execute("tap SkillTab");
        Assert.Contains("BuyTimeButton is disabled", host.Execute("tap BuyTimeButton"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void AdDoublesTheRoundsCoinsOrShowsTheError()
    {
        var host = Play.Round();
        Play.Replace<CoinBlockInfo>(host, 8, Play.Board.coinBalls[2]);
        host.Execute("swipe 8 down");
        Play.Scene.GoNextLevel();
        Play.Ready(host);
        host.Execute("wait 45");
        host.Execute("tap ContinueAdButton");
        host.Execute("wait 45");
        // One coin was taken from the coin ball during play.
        Assert.Equal(1, PlayerPrefs.GetInt("Coin"));
        host.Execute("tap DoubleCoinButton");
        // Doubling adds the round's coins again, which takes the saved total from 1 to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("+1!", Play.Text("DoubleCoinAdded"));
        Assert.False(Play.Shown("DoubleCoinAd"));
        // After TGSDK is initialised again, no ad is ready. Asking to double then shows the error
        // panel and leaves coins unchanged.
        TGSDK.Initialize("no ad loaded yet");
        Play.Scene.AdsDoubleCoin();
        Assert.True(Play.Shown("AdsError"));
        Assert.Equal(2, PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void CoinPackPurchaseIsUnpaidUnlessMarkedPaid()
    {
        var host = Ended(1, ("Coin", 5));
        host.Execute("tap StoreButton");
        host.Execute("tap CoinTab");
        host.Execute("tap CoinPack1");
        Assert.True(Play.Shown("PurchaseError"));
        Assert.Equal("AfterDoubleCoin", Play.State(4));
        // An unpaid purchase shows the error and leaves the five coins as they were.
        Assert.Equal(5, PlayerPrefs.GetInt("Coin"));
        host.Execute("tap StoreButton");
        host.Execute("tap CoinTab");
        UnityPurchasing.paidForTest = true;
        host.Execute("tap CoinPack1");
        // Once marked paid, the first pack adds 500 coins to the five already saved.
        Assert.Equal(505, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("+500!", Play.Text("DoubleCoinAdded"));
        Assert.Equal("Congratulations!", Play.Text("InfoTitle"));
        Assert.False(Play.Shown("PurchaseError"));
        Assert.Equal("ExitStore", Play.State(2));
    }
}
