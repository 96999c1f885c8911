/*
 * Checks the splash and menu scenes: the splash delay, unlock notices and lock icons, the mode
 * buttons, the panels and the back key, the audio settings as scenes change, and the
 * settings-panel buttons. Play.Open loads a scene after seeding PlayerPrefs and runs one frame,
 * and Engine.Frame and Engine.Run then move time on. Unlock state lives in the Level_Strategy and
 * Level_Time keys. There, 0 means locked, 1 unlocked, and 2 unlocked but not yet announced.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SplashOpensMenuAfterDelay()
    {
        var host = new Host(System.IO.Path.GetTempFileName(), 1);
        // At 2.4 seconds the splash is still showing, and by 2.6 seconds the menu has opened.
        Engine.Run(2.4f);
        Assert.Equal("Logo", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.StartsWith("== Menu", host.Execute("wait 0.2"));
    }

    [Fact]
    public void MenuStartUnlocksByCoinsAndAnnouncesModes()
    {
        Play.Open("Menu", prefs: new[] { ("Coin", 120), ("Level_Time", 2) });
        Engine.Frame();
        // With 120 coins Strategy unlocks when the menu opens, which RuleTests shows 99 coins does
        // not do.
        Assert.Equal(1, PlayerPrefs.GetInt("Level_Strategy"));
        Assert.False(Play.Shown("StrategyLock"));
        Assert.False(Play.Shown("TimeLock"));
        Assert.Equal("LockPanel", Play.State(4));
        Assert.Contains("Time", Play.Text("LockPanelText"));
        // The Time unlock waiting as 2 is announced in the lock panel and then stored as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Level_Time"));
    }

    [Fact]
    public void LockedModesShowLocksAndMusicToggleShowsSavedSetting()
    {
        var host = Play.Open("Menu");
        host.Execute("tap SettingButton");
        host.Execute("tap MusicToggle");
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Engine.Run(0.1f);
        Assert.True(Play.Shown("StrategyLock") && Play.Shown("TimeLock"));
        // After the scene reloads, the toggle is read back from the saved setting, and the menu
        // music stays silent.
        Assert.False(GameObject.Find("MusicToggle").GetComponent<Toggle>().isOn);
        Assert.False(Play.Data.music);
        Assert.False(GameObject.FindGameObjectWithTag("BGM").GetComponent<BGM>().audioSource.isPlaying);
    }

    [Fact]
    public void ModeButtonsEnterLevelOrShowHowToUnlock()
    {
        var host = Play.Open("Menu");
        host.Execute("tap TimeButton");
        Assert.Equal("LockPanel", Play.State(4));
        // The locked Time panel names the 200-point score that unlocks it.
        Assert.Contains("200", Play.Text("LockPanelText"));
        host.Execute("tap LockPanelClose");
        PlayerPrefs.SetInt("Level_Strategy", 1);
        host.Execute("tap StrategyButton");
        // The scene changes only after a transition, so right after the tap the menu is still
        // active.
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.StartsWith("== Level (Strategy)", host.Execute("wait 1.1"));
    }

    [Fact]
    public void PanelsOpenAndCloseBackQuitsAndLinksOpen()
    {
        var host = Play.Open("Menu", prefs: ("Level_Strategy", 2));
        Engine.Frame();
        host.Execute("back");
        // The first back closes the unlock notice, and closing it turns the pending 2 into 1.
        Assert.DoesNotContain("LockPanel", host.Show());
        Assert.Equal(1, PlayerPrefs.GetInt("Level_Strategy"));
        host.Execute("tap SettingButton");
        Assert.Contains("panels: SettingPanel", host.Show());
        host.Execute("back");
        Assert.DoesNotContain("SettingPanel", host.Show());
        // Back with a panel open only closes that panel.
        Assert.False(Application.quit);
        host.Execute("tap RateLink");
        Assert.Contains("YOUR_STORE_PAGE", Application.openedURL);
        host.Execute("tap SettingButton");
        host.Execute("tap TranslatorButton");
        Assert.Contains("Translator", host.Show());
        host.Execute("back");
        Assert.False(Application.quit);
        host.Execute("back");
        // Back quits the app only when no panel is open on the menu.
        Assert.True(Application.quit);
    }

    [Fact]
    public void MusicAndSoundStayAsSetAcrossScenes()
    {
        var host = Play.Open("Menu");
        BGM bgm = GameObject.FindGameObjectWithTag("BGM").GetComponent<BGM>();
        Assert.True(bgm.audioSource.isPlaying);
        host.Execute("tap SettingButton");
        host.Execute("tap MusicToggle");
        host.Execute("tap SoundToggle");
        Assert.False(bgm.audioSource.isPlaying);
        // With sound off, every audio source under the player is muted.
        Assert.All(Play.Audio.GetComponentsInChildren<AudioSource>(), a => Assert.True(a.mute));
        host.Execute("tap SettingClose");
        host.Execute("tap ArcadeButton");
        host.Execute("wait 1.2");
        Assert.Single(GameObject.FindGameObjectsWithTag("BGM"));
        // The music object carries over into the level rather than being doubled, and it switches
        // to the arcade clip without playing.
        Assert.Same(bgm, GameObject.FindGameObjectWithTag("BGM").GetComponent<BGM>());
        Assert.Equal(bgm.arcade, bgm.audioSource.clip);
        Assert.False(bgm.audioSource.isPlaying);
        Assert.All(Play.Audio.GetComponentsInChildren<AudioSource>(), a => Assert.True(a.mute));
        host.Execute("tap PauseButton");
        // The pause menu's toggles show the settings saved in the menu.
        Assert.Contains("MusicToggle (off), SoundToggle (off)", host.Show());
        host.Execute("tap MusicToggle");
        host.Execute("tap SoundToggle");
        Assert.True(bgm.audioSource.isPlaying);
        Assert.All(Play.Audio.GetComponentsInChildren<AudioSource>(), a => Assert.False(a.mute));
        Assert.True(Play.Data.music && Play.Data.sound);
        host.Execute("tap SoundToggle");
        host.Execute("tap ExitButton");
        host.Execute("wait 1.2");
        // Music turned on and sound turned off inside the level are the settings the menu shows
        // afterward.
        Assert.Contains("MusicToggle (on), SoundToggle (off)", host.Execute("tap SettingButton"));
        Assert.All(Play.Audio.GetComponentsInChildren<AudioSource>(), a => Assert.True(a.mute));
    }

    [Fact]
    public void LockAllFlipsLocksAndReplayStartsTutorial()
    {
        var host = Play.Open("Menu");
        host.Execute("tap SettingButton");
        host.Execute("tap LockAllButton");
        host.Execute("wait 0.1");
        // The first LockAll tap clears both locks, and a second tap restores them.
        Assert.False(Play.Shown("StrategyLock") || Play.Shown("TimeLock"));
        host.Execute("tap SettingButton");
        host.Execute("tap LockAllButton");
        host.Execute("wait 0.1");
        Assert.True(Play.Shown("StrategyLock") && Play.Shown("TimeLock"));
        PlayerPrefs.SetInt("Tutorial", 1);
        host.Execute("tap SettingButton");
        Assert.StartsWith("== Tutorial", host.Execute("tap TutorialButton"));
        // Replaying the tutorial resets its seen flag to 0 and opens the Tutorial scene.
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
    }
}
