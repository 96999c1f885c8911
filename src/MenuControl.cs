/*
 * Drives the main menu. On start it reads the shared LoadData asset and the level-unlock flags and
 * coins in PlayerPrefs, then sets the lock icons, unlock notices, sound toggles and the localized
 * social panel. Button handlers either fire Animator triggers for panels or start EnterLevel,
 * which waits for an intro animation before loading the Level scene. Each Level_Strategy and
 * Level_Time key is read as 1 for unlocked, 2 for newly unlocked with its notice still pending,
 * and any other value as locked. Start's call order matters: DetectCoinNum can set Strategy to 1
 * before DisplayUnlockLevel and SetLockLevel read it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class MenuControl : MonoBehaviour {
	private Animator anim;
	private LoadData data;
	public GameObject strategyLock;
	public GameObject timeLock;
	private TextControl textControl;
	public Text lockPanelText;
	public Text lockPanelTitle;
	public Toggle musicToggle;
	public Toggle soundToggle;
	public AudioPlay audioPlay;
	public GameObject iosCn;
	public GameObject iosEn;
	public GameObject androidCn;
	public GameObject androidEn;
	public Image leaderboardImage;
	public Image achivementImage;
	public Sprite[] playGameIcons;

	void Awake () {
		// Resources.Load returns the prefab asset rather than a scene instance, so data and the
		// levelType written to it belong to that asset and are shared with any other code that
		// loads "Data".
		GameObject dataObject = Resources.Load("Data", typeof(GameObject)) as GameObject;
		data = dataObject.GetComponent<LoadData>();
		// Reset to Arcade on each menu entry; EnterLevel overwrites it with the chosen mode just
		// before the scene switch.
		data.levelType = LevelType.Arcade;   

	}

	void Start () {
		anim = GameObject.Find("Canvas").GetComponent<Animator>();
		textControl = GetComponent<TextControl>();
		Application.targetFrameRate = data.frameRate;
		DetectCoinNum();
		DisplayUnlockLevel();
		SetMusicButton();
		SetSocialPanel();
		SetPlayGameImage();
		// Runs after DisplayUnlockLevel, so a key still at 2 keeps its lock shown, because SetLock
		// clears the lock only on 1.
		SetLockLevel();
	}


	void SetLevelUnlock () {
		PlayerPrefs.SetInt("Level_Time", 1);
		PlayerPrefs.SetInt("Level_Strategy", 1);
	}


	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Layer 4 holds the overlay panels; Escape closes the translator or an opened settings
			// panel or lock panel, and quits otherwise.
			if (anim.GetCurrentAnimatorStateInfo(4).IsName("LockPanel") && anim.GetFloat("Speed_LockPanel") == 1) {
				// LockPanelReturn also chains to the next pending unlock notice, so Escape walks
				// through them one by one.
				LockPanelReturn();
			} else if (anim.GetCurrentAnimatorStateInfo(4).IsName("Translator") || ((anim.GetCurrentAnimatorStateInfo(4).IsName("SettingPanel")) && anim.GetFloat("Speed_SettingPanel") == 1)) {
				SettingPanelReturn();
			} else {
				Application.Quit();
			}
		}
	}


	void SetPlayGameImage () {
		achivementImage.sprite = playGameIcons[0];
		leaderboardImage.sprite = playGameIcons[2];
	}

	void SetSocialPanel () {
		string language = Application.systemLanguage.ToString();
		// Matching on the enum's name means ChineseTraditional and every other language get the
		// English panel.
		if (language == "Chinese" || language == "ChineseSimplified") {
			androidCn.SetActive(true);
		} else {
			androidEn.SetActive(true);
		}
	}

	void SetMusicButton () {
		// The toggles start on, and the BGM and sound switches are flipped only to match a saved
		// off state.
		if (!data.music) {
			musicToggle.isOn = false;
			// The BGM object is looked up by tag at each use rather than cached, here and in
			// MusicSwitch.
			BGM bgm = GameObject.FindGameObjectWithTag("BGM").GetComponent<BGM>();
			bgm.Switch();
		}
		if (!data.sound) {
			soundToggle.isOn = false;
			audioPlay.Switch();
		}
	}

	void SetLockLevel () {
		anim.SetBool("Breathe_Arcade", true);
		SetLock("Strategy", strategyLock);
		SetLock("Time", timeLock);
	}

	void DetectCoinNum () {
		// A balance of 100 or more sets Strategy straight to 1, so DisplayUnlockLevel's check for
		// 2 no longer matches it.
		if (PlayerPrefs.GetInt("Coin") >= 100) {
			PlayerPrefs.SetInt("Level_Strategy", 1);
		}
	}

	/// <summary>
	/// A value of 0 or 2 turns the Breathe bool off and leaves the lock object in its scene state.
	/// </summary>
	void SetLock (string type, GameObject theLock) {
		int level = PlayerPrefs.GetInt("Level_" + type);
		if (level == 1) {
			theLock.SetActive(false);
			anim.SetBool("Breathe_" + type, true);
		} else {
			anim.SetBool("Breathe_" + type, false);
		}
	}

	void DisplayUnlockLevel () {
		// Strategy is checked first and left at 2 here; LockPanelReturn sets it to 1 and calls
		// back in. With both keys at 2, the Strategy notice shows first, and closing it shows the
		// Time notice and drops Time to 1.
		if (PlayerPrefs.GetInt("Level_Strategy") == 2) {
			textControl.SetUnlockLevelInfo(lockPanelText, lockPanelTitle, LevelType.Strategy);
			anim.SetFloat("Speed_LockPanel", 1);
			anim.SetTrigger("LockPanel");
		} else if (PlayerPrefs.GetInt("Level_Time") == 2) {
			textControl.SetUnlockLevelInfo(lockPanelText, lockPanelTitle, LevelType.Time);
			anim.SetFloat("Speed_LockPanel", 1);
			anim.SetTrigger("LockPanel");
			PlayerPrefs.SetInt("Level_Time", 1);
		}
	}

	public void LevelArcadeStart () {
		StartCoroutine (EnterLevel(LevelType.Arcade, "LevelArcadeStart"));
	}

	public void LevelTimeStart () {
		// Only exactly 1 starts the mode; 0 or 2 open the lock panel with the locked explanation
		// instead.
		if (PlayerPrefs.GetInt("Level_Time") == 1) {
			StartCoroutine (EnterLevel(LevelType.Time, "LevelTimeStart"));
		} else {
			textControl.SetLockPanelText(lockPanelText, LevelType.Time);
			anim.SetFloat("Speed_LockPanel", 1);
			anim.SetTrigger("LockPanel");
		}
	}
	
	public void LevelStrategyStart () {
		if (PlayerPrefs.GetInt("Level_Strategy") == 1) {
			StartCoroutine (EnterLevel(LevelType.Strategy, "LevelStrategyStart"));
		} else {
			textControl.SetLockPanelText(lockPanelText, LevelType.Strategy);
			anim.SetFloat("Speed_LockPanel", 1);
			anim.SetTrigger("LockPanel");
		}
	}

	public void LockPanelReturn () {
		// Speed_LockPanel is set to -1 before the same trigger fires, marking the panel as
		// closing; Update treats only 1 as open.
		anim.SetFloat("Speed_LockPanel", -1);
		anim.SetTrigger("LockPanel");
		if (PlayerPrefs.GetInt("Level_Strategy") == 2) {
			PlayerPrefs.SetInt("Level_Strategy", 1);
			DisplayUnlockLevel();
		}
	}

	public void SettingPanel () {
		anim.SetFloat("Speed_SettingPanel", 1);
		anim.SetTrigger("SettingPanel");
	}

	public void SettingPanelReturn () {
		anim.SetFloat("Speed_SettingPanel", -1);
		anim.SetTrigger("SettingPanel");
	}

	/// <summary>
	/// Polls layer 0 each frame until the state named like the trigger is current and has played
	/// once (normalizedTime reaches 1), then records the mode and loads Level. The trigger and the
	/// state must share the name, or the loop keeps polling.
	/// </summary>
	IEnumerator EnterLevel (LevelType levelType, string name) {
		anim.SetTrigger(name);
		while (true) {
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			if (info.IsName(name) && info.normalizedTime >= 1) {
				data.levelType = levelType;
				SceneManager.LoadScene("Level");
				break;
			}
			yield return null;
		}
	}

	public void Translator () {
		anim.SetFloat("Speed_Translator", 1);
		anim.SetTrigger("Translator");
	}

	public void OpenURL (string url) {
		Application.OpenURL(url);
	}

	public void QuitReturn () {
		anim.SetFloat("Speed_Quit", -1);
		anim.SetTrigger("Quit");
	}

	public void Quit () {
		Application.Quit();
	}

	public void MusicSwitch () {
		BGM bgm = GameObject.FindGameObjectWithTag("BGM").GetComponent<BGM>();
		bgm.Switch();
	}

	/// <summary>
	/// Both keys flip together, based on Strategy alone. Any value other than 1 sets both to 1, and
	/// 1 sets both to 0. The Menu scene is then reloaded so Start reads the new values.
	/// </summary>
	public void LockAllLevel () {
		if (PlayerPrefs.GetInt("Level_Strategy") != 1) {
			PlayerPrefs.SetInt("Level_Strategy", 1);
			PlayerPrefs.SetInt("Level_Time", 1);
		} else {
			PlayerPrefs.SetInt("Level_Strategy", 0);
			PlayerPrefs.SetInt("Level_Time", 0);
		}
		SceneManager.LoadScene("Menu");
	}
	
	public void ReplayTutorial () {
		// The key is written before the scene switch, so the Tutorial scene sees 0 when it starts.
		PlayerPrefs.SetInt("Tutorial", 0);
		SceneManager.LoadScene("Tutorial");
	}
}
