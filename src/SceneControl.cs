/*
 * Runs one play session of the ball game scene. Awake loads settings from the Data prefab and
 * finds the sibling components. Start sets up the HUD, skills and mode timers. Coroutines then
 * tick the clock and slide the background down. A run ends when the background reaches its bottom
 * limit, or when moves reach zero in Strategy. GameOver then offers one continue, by coins or an
 * ad; otherwise GameFinish fills the results screen, clears leftover blocks and plays the exit
 * animations. Coins, best scores and skill stock live in PlayerPrefs, and the pause and finish
 * flags are shared by the coroutines, UI handlers and ad callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Together;

public class SceneControl : MonoBehaviour {

	/***********variable**********/

	public LevelType levelType;//遊戲模式
	/// <summary>
	/// Set once the continue menu has been shown, so GameOver offers a continue only once per run.
	/// </summary>
	[HideInInspector]
	public bool isContinue;
	/// <summary>
	/// Moves handed back to the board when a Strategy run is continued; see PrepareContinue.
	/// </summary>
	public int removeSteps;

	/// <summary>
	/// Also the time cap used by AddTime and the divisor that maps currentTime onto the background
	/// position in SetBgTarget.
	/// </summary>
	public float playTime = 30.0f;//遊戲時間（限時模式）
	public float currentTime;//目前倒數時間
	[HideInInspector]
	public int score;//遊戲分數
	/// <summary>
	/// Set by DetectNewRecord the first time the score passes a nonzero best; FinishMenuSet then
	/// recolours the results score.
	/// </summary>
	bool newRecord;//偵測是否有新紀錄
	int bestScore;//首頁最佳分數
	Color newRecordColor;//新紀錄顏色
	public int highestCombo;//最高combo

	/*遊戲畫面Text*/
	public Text scoreText;//分數
	public Text levelText;//關卡數
	public Text timeText;//時間（限時模式）
	public Text moveText;//步數（挑戰模式）
	public GameObject movePanel;//步數背景（挑戰模式）

	/*技能*/
	public Text addTimeText;
	public Text addStepText;
	public Text addBoomText;
	public Text deleteFreezeText;
	public Button addTimeButton;
	public Button addStepButton;
	public Button addBoomButton;
	public Button deleteFreezeButton;

	public int addTimeNum;
	public int addStepNum;
	public int addBoomNum;
	public int deleteFreezeNum;

	/*上方的Bar*/
	public Button topBar;   //暫停按鈕

	public Text finalScoreText;//結算分數
	public Text bestScoreText;//結算最高分數
	public Text coinNum;//結算總幣數
	public Text finishMenuTitle;//結算標題

	public Text finalLevel;//結算關卡
	public Text finalDestroy;//消掉球數
	public Text finalCombo;//結算combo
	public Text timeStock;//結算時間技能庫存
	public Text boomStock;//結算爆球技能庫存
	public Text freezeStock;//結算刪除冰塊庫存
	public Text stepStock;//結算步數技能庫存
	public Text totalCoin;//結算總幣數（結算前）
	public Text storeCoin;//結算總幣數（結算後）
	public Text addCoin;//本次獲得幣數
	public Image scoreCircle;//結算分數背景
	public Image typeImage;//模式圖片
	public Image titleLine;//標題線段
	public Sprite levelTimeSprite;//限時模式圖示
	public Sprite levelStrategySprite;//挑戰模式圖示
	public Sprite levelArcadeSprite;//休閒模式圖示

	/*技能背景*/
	public GameObject skillTimePanel;
	public GameObject skillMovePanel;

	/*廣告*/
	public GameObject ad;//看廣告加倍panel
	public GameObject adLine;//廣告分隔線
	public Text continueStyle;//繼續遊戲廣告模式
	public Toggle musicToggle;//音樂開關
	public Toggle soundToggle;//音效開關

	/*其他panel*/
	public GameObject buyCoinPanel;

	/*教學*/
	public GameObject skillTutorialPanel;//技能教學
	/// <summary>
	/// Indexes 0 to 2 are shown for Arcade and 3 to 4 for Strategy, per SetSkillTutorialPanel.
	/// </summary>
	public GameObject[] skillTutorials;

	public Image leaderboardImage;
	public Image achivementImage;
	/// <summary>
	/// SetPlayGameImage reads entries 0 and 2, so the array needs at least three.
	/// </summary>
	public Sprite[] playGameIcons;

	/// <summary>
	/// Paired by index with addCoinNum; SetAddCoinNum walks addCoinNum, so this array must be at
	/// least as long.
	/// </summary>
	public Text[] addCoinText;
	public int[] addCoinNum;

	/*繼續遊戲*/
	public GameObject continueCoinPanel;
	public int continueCoinNum;
	public Text continueCoinText;

	/*廣告回饋*/
	public Text purchaseErrorText;
	public Text infoTitle;
	public Text addDoubleCoinInfo;
	public Text adsErrorText;
	public GameObject doubleCoinAddInfoPanel;

	public GameObject nativeAd;

	/***商店購買獲得幣數***/
	public int[] skillPrice;//商店購買技能價格
	public Text[] skillPriceText;//商店技能文字
	public Button[] buySkillButtons = new Button[4];
	/**************/

	public bool pause = false;//是否暫停
	[HideInInspector]
	public bool finish;//是否結束
	private Animator cameraAnim;//相機動畫狀態機

	/*canvas動畫*/
	public Animator canvasAnim;

	public float finishWaitTime;//結束畫面等待時間
	public float destroyBlockWaitTime;//等待破壞剩餘球時間

	public int addTimeSize = 3;//時間技能使用加幾秒
	[HideInInspector]
	public float buttonHeight;//底部panel高度
	[HideInInspector]
	public float skillHeight;//技能panel高度

	public Transform bgTop;
	/// <summary>
	/// World y of the background at full time (top) and at zero time (bottom); both are set in
	/// SetBgPosition.
	/// </summary>
	float top, bottom;//背景上方及下方的目標位置
	Vector3 target;//背景目前目標位置


	InitializeBoard initializeBoard;//生成板子
	TextControl textControl;//控制文字
	AudioPlay audioPlay;//音效
	ColorControl colorControl;//顏色
	public LoadData data;//本機端資料


	DataRecord record;//本次遊戲資料

	public CanvasScaler canvasScaler;//Canvas縮放

	public RectMask2D[] masks;//遮罩

	public Edge edge;//頂部邊線

	public BGM bgm;//背景音樂

	/*廣告*/
	PreloadAds ads;//手動廣告控制
	public TutorialVideoPlay tutorialVideoPlay;//教學影片

	public GameObject colorPanel;//主題色
	public GameObject[] themeColors;//主題色相關物件


	/***********function**********/

	//awake
	void Awake() {

		//抓取本機資料
		GameObject dataObject = (Resources.Load("Data", typeof(GameObject)) as GameObject);
		// GetComponent reads the settings straight off the loaded prefab asset, without
		// instantiating it.
		data = dataObject.GetComponent<LoadData>();
		levelType = data.levelType;
		Application.targetFrameRate = data.frameRate;

		//場景物件
		initializeBoard = this.GetComponent<InitializeBoard>();
		colorControl = this.GetComponent<ColorControl>();
		record = this.GetComponent<DataRecord>();
		textControl = this.GetComponent<TextControl>();

		//新紀錄顏色
		newRecordColor = this.GetComponent<ColorControl>().newRecord;

		//相機動畫
		cameraAnim = Camera.main.GetComponent<Animator>();

		//音效
		audioPlay = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioPlay>();

		//音樂
		if(GameObject.FindGameObjectWithTag("BGM") != null)
		{   
			// The music object may be absent, in which case bgm stays null and Start skips
			// SelectBGM.
			bgm = GameObject.FindGameObjectWithTag("BGM").GetComponent<BGM>();
		} 

		//廣告
		ads = Camera.main.GetComponent<PreloadAds>();

		//底部panel高度
		buttonHeight = topBar.GetComponent<RectTransform>().rect.height *
			Screen.height / 1920.0f;

		//面板裁切
		for(int i=0;i<masks.Length;i++)
		{
			// Masks are switched on at runtime for every entry in the array.
			masks[i].enabled = true;
		}

		//模式設置
		LevelInit();
	}
	/// <summary>
	/// Order matters here: SetBgPosition needs buttonHeight from Awake, and the skill counts must
	/// be filled before SetSkillText and CheckCanAddTime read them.
	/// </summary>
	void Start () {
		
		//背景高度初始化
		SetBgPosition();

		//遊戲時間初始化
		currentTime = playTime;

		//首頁最佳分數
		bestScore = PlayerPrefs.GetInt("BestScore_"+levelType);

		//遊戲分數初始化
		textControl.SetScoreText(scoreText,score);

		//目前幣數
		coinNum.text = PlayerPrefs.GetInt("Coin").ToString();

		//結算畫面標題
		textControl.SetFinishMenuTitle(finishMenuTitle,levelType);

		//繼續遊戲廣告文字
		textControl.SetContinueStyle(continueStyle,levelType);


		//設置增加幣數初始值
		SetAddCoinNum();

		//設置遊戲內技能與文字
		if(levelType != LevelType.Strategy)
		{
			//時間減少
			StartCoroutine(CalculateTime());

			//背景移動
			StartCoroutine(BackgroundMove());

			//技能
			InitialSkillNum("Boom",ref addBoomNum);
			InitialSkillNum("Time",ref addTimeNum);
			InitialSkillNum("Freeze",ref deleteFreezeNum);
		}
		else
		{
			// This shows the board's starting moves and, through SetMoveText, also takes one from
			// initializeBoard.moves.
			SetMoveText(initializeBoard.moves);

			//技能
			InitialSkillNum("Boom",ref addBoomNum);
			InitialSkillNum("Freeze",ref deleteFreezeNum);
			InitialSkillNum("Step",ref addStepNum);
		}
		SetSkillText();

		//確認技能按鈕是否可用（技能數初始化之後）
		CheckCanAddTime();
		SetMusicButton();//設置功能開關
		SetSkillTutorialPanel();

		SetPlayGameImage();

		//設置主題音樂
		if(bgm != null)
		{
			bgm.SelectBGM();
		}
	}
	void Update()
	{
		// Escape is also the Android back key. During play it closes a tutorial on canvas layer 2
		// or toggles pause; after the run ends it leaves the store or returns to the menu.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!finish)
			{
				if(canvasAnim.GetCurrentAnimatorStateInfo(2).IsName("TutorialEnter"))
				{
					tutorialVideoPlay.ExitTutorial();
				}
				else
				{
					TopBar();
				}
			}
			else
			{
				if(canvasAnim.GetCurrentAnimatorStateInfo(2).IsName("EnterStore"))
				{
					ExitStore();
				}
				else
				{
					Exit();
				}
			}
		}
	}
	//暫停遊戲
	void OnApplicationPause(bool pause)
	{
		// Unity calls this on both pause and resume; only going to the background opens the pause
		// menu, and it stays open on resume.
		if(pause && !canvasAnim.GetCurrentAnimatorStateInfo(0).IsName("PauseMenuEnter"))
		{
			TopBar();
		}
	}
	//設定關卡模式
	void LevelInit() {
		// Arcade keeps the default HUD. Time swaps the level text for the clock, and Strategy
		// swaps the time skill and panel for the move counter and step skill. Each mode also turns
		// on its own themeColors entry: 0 Arcade, 1 Strategy, 2 Time.
		switch(levelType)
		{
		case LevelType.Time:
			{
				levelText.gameObject.SetActive(false);
				timeText.gameObject.SetActive(true);
				typeImage.sprite = levelTimeSprite;
				typeImage.color = colorControl.blue;
				themeColors[2].SetActive(true);
			}
			break;
		case LevelType.Strategy:
			{
				levelText.gameObject.SetActive(false);
				addTimeButton.gameObject.SetActive(false);
				movePanel.SetActive(true);
				addStepButton.gameObject.SetActive(true);
				typeImage.sprite = levelStrategySprite;
				typeImage.color = colorControl.red;
				skillTimePanel.SetActive(false);
				skillMovePanel.SetActive(true);
				themeColors[1].SetActive(true);
			}
			break;
		case LevelType.Arcade:
			{
				typeImage.sprite = levelArcadeSprite;
				typeImage.color = colorControl.green;
				themeColors[0].SetActive(true);
			}
			break;
		}
	}

	//背景向上移動
	IEnumerator BackgroundMove()
	{
		// The background slides toward target until it reaches the bottom limit. Setting finish
		// here ends the CalculateTime loop, which then calls GameOver.
		while(bgTop.position.y>bottom)
		{
			// Each frame closes 20% of the remaining gap, so the background eases toward target.
			// The loop exits only once target sits at or below bottom, which is when currentTime
			// has run down to zero.
			bgTop.position = Vector3.Lerp(bgTop.position,target,0.2f);
			yield return new WaitForEndOfFrame();
		}
		pause = finish = true;					
	}
	//背景高度設置
	void SetBgPosition()
	{
		Vector3 bgPosition = bgTop.position;
		// The sprite's centre is set half its height above this point, so its lower edge starts
		// buttonHeight below the screen top; in Strategy the lower edge starts at the screen
		// bottom instead.
		bgPosition.y = Camera.main.ScreenToWorldPoint(new Vector2(0,Screen.height-buttonHeight)).y +
			(bgTop.GetComponent<SpriteRenderer>().bounds.size.y / 2.0f);


		if(levelType == LevelType.Strategy)
		{
			bgPosition.y = Camera.main.ScreenToWorldPoint(new Vector2(0,0)).y +
				(bgTop.GetComponent<SpriteRenderer>().bounds.size.y / 2.0f);
		}
		// z is set to -1 on the background position.
		bgPosition.z = -1;

		bgTop.position = bgPosition;
		top = bgTop.position.y;
		// At bottom the sprite's lower edge rests buttonHeight above the screen bottom, which is
		// the game-over line for BackgroundMove.
		bottom = Camera.main.ScreenToWorldPoint(new Vector2(0,buttonHeight)).y +
			(bgTop.GetComponent<SpriteRenderer>().bounds.size.y / 2.0f);

		// The target starts at top, so the background holds still until time is spent.
		target = new Vector3(bgTop.position.x,top,bgTop.position.z);
	}


	/*時間走遠與背景高度控制*/
	IEnumerator CalculateTime()
	{
		while(!finish)
		{
			// A realtime wait is used, so the 0.1 s tick ignores Time.timeScale. The clock does
			// not drop while paused or while nextLevelLock is set.
			yield return new WaitForSecondsRealtime(0.1f);
			if(!pause)
			{
				if(!initializeBoard.nextLevelLock)
				{
					currentTime -= 0.1f;
					if(levelType == LevelType.Time  && currentTime >= 0)
					{
						// The tick sounds once per whole second in the last ten, when the
						// fractional part is under 0.1; at 9.05, 9.05 - 9 = 0.05 plays, while 9.95
						// does not.
						if(currentTime <= 10  && (currentTime - (int)currentTime) < 0.1f)	//倒數滴答聲
						{
							audioPlay.PlayClock();
						}
						textControl.SetTimeText(timeText,(int)currentTime);
					}	
				}
				// The background target is updated on every unpaused tick, even during a level
				// transition.
				SetBgTarget();
			}
		}
		// Reached once finish becomes true, which here comes from BackgroundMove.
		GameOver();//時間結束
	}
	//遊戲結算
	void GameOver()
	{
		//確認是否結束動畫可播放
		if(initializeBoard.level - 1 >= 2 && !isContinue)
		{
			//判斷剩餘幣數不足結帳 
			if(PlayerPrefs.GetInt("Coin") < continueCoinNum)
			{
				continueCoinPanel.SetActive(false);
			}
			canvasAnim.SetTrigger("ContinueMenuEnter");
			isContinue = true;
		}
		else
		{
			StartCoroutine(GameFinish());
		}
	}
	IEnumerator GameFinish()
	{
		// Stops block creation and freezes the clock, score gains and time additions before the
		// results are filled in.
		initializeBoard.canCreateBlock = false;
		pause = finish = true;
		audioPlay.PlayGameOver();

		//結算畫面設定
		FinishMenuSet();
	
		//解鎖進入爆破模式
		DetectUnlockLevel();

		//技能庫存
		SetBoomStock();
		SetTimeStock();
		SetFreezeStock();
		SetStepStock();

		//碰到底下的球就爆破
		yield return new WaitForSeconds(destroyBlockWaitTime);
		// The live list is snapshotted with ToArray, so the loop runs over a fixed copy while the
		// blocks are destroyed.
		GameObject[] leftBlocks = initializeBoard.liveBlocks.ToArray();
		for(int i=0;i<leftBlocks.Length;i++)
		{
			leftBlocks[i].GetComponent<BlockInfo>().DestroyBlock();
		}

		yield return new WaitForSeconds(finishWaitTime);
		// Skips the triggers if the results menu is already showing.
		if(!canvasAnim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.FinishMenuEnter"))
		{
			canvasAnim.SetTrigger("FinishMenuEnter");
			canvasAnim.SetTrigger("ScoreCircle");
		}
		CameraExit();
	}
	void DetectUnlockLevel() {
		// An Arcade score of 200 or more stores 2 under Level_Time, unless that key already holds
		// 1.
		if(levelType == LevelType.Arcade && score >= 200 && PlayerPrefs.GetInt("Level_Time") != 1)
		{
			PlayerPrefs.SetInt("Level_Time",2);
		}
	}
	/// <summary>
	/// Fills the coin-reward labels, such as ×5 for an entry of 5, and shows the continue cost as a
	/// negative.
	/// </summary>
	void SetAddCoinNum()
	{
		for(int i=0;i<addCoinNum.Length;i++)
		{
			addCoinText[i].text = "×"+addCoinNum[i];
		}
		continueCoinText.text = "-"+continueCoinNum;
	}
	public void FinishMenuSet()
	{
		//新紀錄
		if(newRecord)
		{
			// newRecord is only set when an earlier best existed, so a first score saves a best
			// without this recolouring.
			Color update = colorControl.newRecord;
			finalScoreText.transform.parent.GetComponent<Image>().color = update;
			finalScoreText.color = update;
			scoreCircle.color = update;
		}
		if(score > bestScore)
		{
			PlayerPrefs.SetInt("BestScore_"+levelType,score);
			bestScore = score;
		}
				
		SocialService.ReportScore(score, levelType);	// Social
		SocialService.Achievement_Score(score, levelType);

		//分數設定
		textControl.SetFinalScore(finalScoreText,bestScoreText,score,bestScore);

		//關卡數
		finalLevel.text = (initializeBoard.level-1).ToString();

		//消除球數
		finalDestroy.text = record.destroy.ToString();
		// Lifetime eliminations accumulate across runs in PlayerPrefs before being reported.
		PlayerPrefs.SetInt("TotalEliminate", (PlayerPrefs.GetInt("TotalEliminate") + record.destroy));
		SocialService.ReportEliminate(PlayerPrefs.GetInt("TotalEliminate"));

		//combo
		finalCombo.text = highestCombo.ToString();
		SocialService.ReportCombo(highestCombo, levelType);

		//總幣數
		SetTotalCoin();

		SetAdAddCoin();

		for(int i=0;i<skillPriceText.Length;i++)
		{
			skillPriceText[i].text = skillPrice[i].ToString();
		}

		canvasAnim.SetTrigger("AdsBlink");

		//確定看廣告可增加幣是否為0
		if(record.addCoin == 0)
		{
			ad.SetActive(false);
			adLine.SetActive(false);
		}
	}

	public void SetAddSkillButton()
	{
		// A button is interactable only while the stored coins reach the price at the same index.
		for(int i=0;i<buySkillButtons.Length;i++)
		{
			if(PlayerPrefs.GetInt("Coin") < skillPrice[i])
			{
				buySkillButtons[i].interactable = false;
			}
			else
			{
				buySkillButtons[i].interactable = true;
			}
		}
		// The theme buy buttons follow the same coin total.
		foreach(ThemeColor theme in colorPanel.GetComponentsInChildren<ThemeColor>())
		{
			theme.InitialBuyButton();
		}
	}

	/*分數與時間控制*/
	//增加被爆破的球力量
	public void AddCurrentTime(float s)
	{
		//滿時間、時間模式、結束時，不增加時間
		if(levelType == LevelType.Time || finish || levelType == LevelType.Strategy)
			return;
		
		// The cap is checked before adding, so the result can pass playTime: with playTime 30,
		// 29.5 + 2 gives 31.5, and the target goes above top.
		if(currentTime < playTime)
		{
			currentTime += s;
			SetBgTarget();
		}
	}
	/// <summary>
	/// Unlike AddCurrentTime, this has no mode or finish check.
	/// </summary>
	public void AddCurrentTimeExtreme(int s)
	{
		if(currentTime < playTime)
		{
			currentTime += s;
			SetBgTarget();
		}
	}
	public void SetBgTarget()
	{
		if(levelType == LevelType.Time  && currentTime >= 0)
		{
			textControl.SetTimeText(timeText,(int)currentTime);
		}
		// Maps remaining time linearly between the limits; with bottom -3, top 5 and 15 of 30
		// seconds left, target.y = -3 + 8 × 0.5 = 1.
		target.y = bottom + (top-bottom)*(currentTime / playTime);
	}

	public void AddScore()
	{
		if(!finish)
		{
			score ++;
			SetScoreText();
		}
	}	
	/// <summary>
	/// Adds n points one at a time in a coroutine, with or without the score sound.
	/// </summary>
	public void AddScore(int n,bool audio)
	{
		if(!finish)
		{
			StartCoroutine(AddScoreCoroutine(n,audio));
		}
	}
	IEnumerator AddScoreCoroutine(int n,bool audio)
	{
		int origin = score;
		// The goal is fixed at the starting score plus n, and the count rises one point every 0.04
		// s of scaled time. Paused frames still wait but add nothing, so 10 points take at least
		// 0.4 s.
		while(score < origin+n)
		{
			if(!pause)
			{
				score ++;
				if(audio)
				{
					audioPlay.PlayScore();
				}
				SetScoreText();
			}
			yield return new WaitForSeconds(0.04f);
		}											
	}
	public void DecreaseScore(int i)
	{
		// There is no lower bound and no finish check, so the score can go below zero.
		score -= i;
		SetScoreText();
	}
	//懲罰技能
	public void DecreaseTime()
	{
		// One second is taken only while time is positive, so 0.5 becomes -0.5.
		if(currentTime > 0)
		{
			currentTime -= 1;
			SetBgTarget();
		}
	}
	//增加幣數
	public void AddCoin(int n)
	{
		// The run's total rises by n at once, while the stored Coin value and its label count up
		// one coin per 0.05 s.
		record.addCoin += n;
		StartCoroutine(AddCoinCoroutine(n));
	}
	IEnumerator AddCoinCoroutine(int n)
	{
		int origin = PlayerPrefs.GetInt("Coin");
		while(PlayerPrefs.GetInt("Coin") < origin+n)
		{
			if(!pause)
			{
				PlayerPrefs.SetInt("Coin",PlayerPrefs.GetInt("Coin") + 1);		
				SetCoinText();
			}
			yield return new WaitForSeconds(0.05f);																															
		}
	}

	//關卡set
	public void SetLevelText(int level)
	{
		// Level 1 shows no level-up animation.
		if(level != 1)
		{
			canvasAnim.SetTrigger("LevelAdd");
		}
		textControl.SetLevelText(levelText,level);
	}

	//技能set
	public void SetSkillText()
	{
		// Only one of the step and time counters is on screen for a mode, so only that one is
		// refreshed.
		if(levelType == LevelType.Strategy)
		{
			addStepText.text = addStepNum.ToString();
		}
		else
		{
			addTimeText.text = addTimeNum.ToString();
		}

		addBoomText.text = addBoomNum.ToString();
		deleteFreezeText.text = deleteFreezeNum.ToString();
	}

	//分數set
	void SetScoreText()
	{
		// The record check runs before the text update, so the new-record colour applies to the
		// value about to be shown.
		DetectNewRecord();
		canvasAnim.SetTrigger("ScoreAdd");
		textControl.SetScoreText(scoreText,score);
	}
	public void SetMoveText(int steps)
	{
		// Each call takes one from initializeBoard.moves, but the number shown is the argument
		// after clamping at zero, not the decremented count.
		initializeBoard.moves--;
		if(steps < 0)
		{
			steps = 0;
		}
		moveText.text = steps.ToString();
		// Running out of moves ends the run here, with a direct GameOver call.
		if(steps == 0)
		{
			pause = finish = true;
			GameOver();//步數用完
		}
	}

	//新紀錄
	void DetectNewRecord()
	{
		//是否破記錄
		if(score > bestScore && !newRecord && bestScore != 0)
		{
			audioPlay.PlayNewRecord();
			canvasAnim.SetTrigger("NewRecord");

			scoreText.color = newRecordColor;
			newRecord = true;
		}
	}

	//技能庫存顯示
	void SetStockNum(string type,ref Text stockText)
	{
		stockText.text = PlayerPrefs.GetInt("SkillNum_"+type).ToString();
	}
	void InitialSkillNum(string type,ref int skillNum)
	{
		//初始值
		if(!PlayerPrefs.HasKey("InitialSkill"))
		{
			// The first time the InitialSkill key is missing, DataRecord seeds the starting stock.
			record.InitialSkillNum();
		}

		// A negative stored count is written back as 0.
		int num = PlayerPrefs.GetInt("SkillNum_"+type);
		if(num < 0)
		{
			PlayerPrefs.SetInt("SkillNum_"+type,0);
			num = 0;
		}
		// Per-game use is capped by canUseSkillNum; a stock of 7 with a cap of 3 gives 3 uses.
		if(num > record.canUseSkillNum)
		{
			skillNum = record.canUseSkillNum;
		}
		else{
			skillNum = num;
		}
		// Step overrides the cap: one use if any stock exists, otherwise none.
		if(type == "Step")
		{
			if(num >= 1)
			{
				skillNum = 1;
			}
			else{
				skillNum = 0;
			}
		}

	}
	void SetBoomStock()
	{
		SetStockNum("Boom",ref boomStock);
	}
	void SetTimeStock()
	{	
		SetStockNum("Time",ref timeStock);
	}
	void SetFreezeStock()
	{	
		SetStockNum("Freeze",ref freezeStock);
	}
	void SetStepStock()
	{	
		SetStockNum("Step",ref stepStock);
	}
	void SetCoinText()
	{
		canvasAnim.SetTrigger("CoinAdd");
		coinNum.text = PlayerPrefs.GetInt("Coin").ToString();
	}

	//總幣數
	public void SetTotalCoin()
	{
		// Both results coin labels show the stored total, which is then reported along with this
		// run's earnings.
		storeCoin.text = totalCoin.text = PlayerPrefs.GetInt("Coin").ToString();
		SocialService.ReportRings(PlayerPrefs.GetInt("Coin"));
		SocialService.Achievement_Rings(record.addCoin);

		//放大縮小動畫
		storeCoin.GetComponent<Animator>().SetTrigger("SmallText");
	}

	void SetAdAddCoin()
	{
		addCoin.text = "+"+record.addCoin+"!";
	}

	/*Play Game Image*/
	void SetPlayGameImage()
	{
		achivementImage.sprite = playGameIcons[0];
		leaderboardImage.sprite = playGameIcons[2];
	}

	//設定功能
	void SetMusicButton()
	{
		// Toggles start on; a disabled setting turns its toggle off and switches that player off
		// once.
		if(!data.music)
		{
			musicToggle.isOn = false;
			bgm.Switch();
		}
		if(!data.sound)
		{
			soundToggle.isOn = false;
			audioPlay.Switch();
		}
	}
	void SetSkillTutorialPanel()
	{
		// Time mode hides the whole skill tutorial panel instead of choosing entries.
		switch(levelType)
		{
		case LevelType.Arcade:
			skillTutorials[0].SetActive(true);
			skillTutorials[1].SetActive(true);
			skillTutorials[2].SetActive(true);
			break;
		case LevelType.Strategy:
			skillTutorials[3].SetActive(true);
			skillTutorials[4].SetActive(true);
			break;
		case LevelType.Time:
			skillTutorialPanel.SetActive(false);
			break;
		}
	}


	//技能
	public void AddTime()
	{
		// Both the stored stock and this run's allowance must be positive, and both are spent
		// together.
		if(!(PlayerPrefs.GetInt("SkillNum_Time") > 0))
		{
			return;
		}

		if(addTimeNum > 0)
		{
			audioPlay.PlaySkill();
			addTimeNum--;
			PlayerPrefs.SetInt("SkillNum_Time",PlayerPrefs.GetInt("SkillNum_Time") - 1);
			CheckCanAddTime();
			SetSkillText();
			// Here the time is clamped to playTime: 28 + 3 gives 31, stored as 30.
			currentTime += addTimeSize;
			if(currentTime > playTime)
			{
				currentTime= playTime;
			}
			SetBgTarget();
		}
	}	
	public void AddStep()
	{
		if(!(PlayerPrefs.GetInt("SkillNum_Step") > 0))
		{
			return;
		}

		if(addStepNum > 0)
		{
			// Six moves are added, then SetMoveText shows the new total and takes one off the
			// board's count; with 2 moves the label shows 8 and the board holds 7.
			initializeBoard.moves += 6;
			addStepButton.interactable = false;
			addStepNum--;
			PlayerPrefs.SetInt("SkillNum_Step",PlayerPrefs.GetInt("SkillNum_Step") - 1);		
			SetSkillText();
			SetMoveText(initializeBoard.moves);
			addStepButton.interactable = false;
		}
	}
	public void CheckSkill()
	{	
		// Runs only while the board allows checks. Time and step buttons are only ever disabled
		// here, while boom and freeze are switched both ways, depending on stock and on normal or
		// frozen balls left.
		if(initializeBoard.canCheckBlock)
		{
			if(addTimeNum <= 0)
			{
				addTimeButton.interactable = false;
			}
			if(addStepNum <= 0)
			{
				addStepButton.interactable = false;
			}
			if(addBoomNum <= 0  || record.normalBalls <= 0 || initializeBoard.nextLevelLock)
			{
				addBoomButton.interactable = false;
			}
			else
			{
				addBoomButton.interactable = true;
			}
			if(record.freezeBalls <= 0 || deleteFreezeNum <= 0)
			{
				deleteFreezeButton.interactable = false;
			}
			else
			{
				deleteFreezeButton.interactable = true;
			}
		}
	}
	void CheckCanAddTime()
	{
		// Disables the time button once its per-run uses are gone.
		if(addTimeNum == 0)
		{
			addTimeButton.interactable = false;
		}
	}

	//商店使用
	void AddStock(string type)
	{
		// Adds one to the stored stock and then subtracts that skill's price from the stored
		// coins.
		PlayerPrefs.SetInt("SkillNum_"+type,PlayerPrefs.GetInt("SkillNum_"+type) + 1);

		switch(type)
		{
		case "Boom":
			SetStockNum(type,ref boomStock);
			PlayerPrefs.SetInt("Coin",PlayerPrefs.GetInt("Coin")-skillPrice[1]);
			break;
		case "Freeze":
			SetStockNum(type,ref freezeStock);
			PlayerPrefs.SetInt("Coin",PlayerPrefs.GetInt("Coin")-skillPrice[2]);
			break;
		case "Time":
			SetStockNum(type,ref timeStock);
			PlayerPrefs.SetInt("Coin",PlayerPrefs.GetInt("Coin")-skillPrice[0]);
			break;
		case "Step":
			SetStockNum(type,ref stepStock);
			PlayerPrefs.SetInt("Coin",PlayerPrefs.GetInt("Coin")-skillPrice[4]);
			break;
		}
		// Refreshes the buy buttons and coin labels to the reduced balance.
		SetAddSkillButton();
		SetTotalCoin();
	}
	public void AddBoomStock()
	{
		AddStock("Boom");
		boomStock.gameObject.GetComponent<Animator>().SetTrigger("BigText");
	}
	public void AddTimeStock()
	{
		AddStock("Time");
		timeStock.gameObject.GetComponent<Animator>().SetTrigger("BigText");
	}
	public void AddFreezeStock()
	{
		AddStock("Freeze");
		freezeStock.gameObject.GetComponent<Animator>().SetTrigger("BigText");
	}
	public void AddStepStock()
	{
		AddStock("Step");
		stepStock.gameObject.GetComponent<Animator>().SetTrigger("BigText");
	}

	public void EnterStore()
	{
		// Shows the current coins and re-evaluates which skills are affordable before opening the
		// store.
		storeCoin.text = totalCoin.text = PlayerPrefs.GetInt("Coin").ToString();
		SetAddSkillButton();
		canvasAnim.SetTrigger("EnterStore");
	}
	public void ExitStore()
	{
		canvasAnim.SetTrigger("ExitStore");
	}
	public void SkillToCoin(float speed)
	{
		// OnPurchaseComplete passes 1 and OnPurchaseFailed passes -1 as the animation speed.
		canvasAnim.SetFloat("SkillToCoinSpeed",speed);
		canvasAnim.SetTrigger("SkillToCoin");
	}
	public void SkillToTheme(float speed)
	{
		canvasAnim.SetFloat("SkillToThemeSpeed",speed);
		canvasAnim.SetTrigger("SkillToTheme");
	}

	public void UseCoinContinue()
	{
		// Every path out of the continue menu fires this trigger with ContinueMenuSpeed at -1.
		canvasAnim.SetFloat("ContinueMenuSpeed",-1f);
		canvasAnim.SetTrigger("ContinueMenuEnter");
		PlayerPrefs.SetInt("Coin",PlayerPrefs.GetInt("Coin") - continueCoinNum);
		SetCoinText();
		// Clearing finish lets CalculateTime, restarted in PrepareContinue, run again.
		pause = finish = false;
		// PrepareContinue restores the clock or moves for the mode.
		StartCoroutine(PrepareContinue());
	}
	public void ReportLeaderboard() {
		SocialService.ReportScore(score, levelType);
		SocialService.ReportCombo(highestCombo, levelType);
		SocialService.ReportEliminate(PlayerPrefs.GetInt("TotalEliminate"));
		SocialService.ReportRings(PlayerPrefs.GetInt("Coin"));
	}
	IEnumerator PrepareContinue()
	{
		canvasAnim.SetTrigger("PrepareContinue");
		SocialService.Achievement_Revival(levelType);
		// Arcade resets the background and full time, then waits 3 s before restarting both
		// coroutines. Strategy restores removeSteps and moves to the next level if no normal balls
		// remain. Time restarts at 20 seconds, and the background starts moving before the 3 s
		// wait while the clock only starts after it.
		switch(levelType)
		{
		case LevelType.Arcade:
			{
				//背景重置及時間重置
				SetBgPosition();
				currentTime = playTime;
				yield return new WaitForSeconds(3f);
				//重新倒數計時
				StartCoroutine(CalculateTime());
				StartCoroutine(BackgroundMove());
				edge.ResumeLine();
			}
			break;
		case LevelType.Strategy:
			{
				initializeBoard.moves = removeSteps;
				yield return new WaitForSeconds(3f);
				SetMoveText(initializeBoard.moves);
				edge.ResumeLine();
				if(record.normalBalls == 0)
				{
					initializeBoard.NextLevel();
				}
			}
			break;
		case LevelType.Time:
			{
				SetBgPosition();
				currentTime = 20;
				SetBgTarget();
				StartCoroutine(BackgroundMove());
				yield return new WaitForSeconds(3f);
				StartCoroutine(CalculateTime());

				edge.ResumeLine();
			}
			break;
		}
	}

	/*廣告*/
	public void AdsDoubleCoin()
	{
		// Callbacks are assigned after ShowAd. On reward, the run's coins are added a second time,
		// doubling the earnings.
		TGSDK.ShowAdScene(ads.adsID_DoubleCoin);
		if(TGSDK.CouldShowAd(ads.adsID_DoubleCoin)) 
		{
			TGSDK.ShowAd(ads.adsID_DoubleCoin);
			TGSDK.AdRewardSuccessCallback = 
				(ret) => 
				{
					//加幣
					PlayerPrefs.SetInt("Coin",PlayerPrefs.GetInt("Coin") + record.addCoin);
					totalCoin.text = PlayerPrefs.GetInt("Coin").ToString();

					//關閉廣告那個panel
					ad.SetActive(false);
					//顯示獲得的幣數文字
					textControl.SetCongratulation(infoTitle);
					adsErrorText.gameObject.SetActive(false);
					purchaseErrorText.gameObject.SetActive(false);
					doubleCoinAddInfoPanel.SetActive(true);
					//改變panel排列
					adLine.SetActive(false);
					addDoubleCoinInfo.text = "+"+record.addCoin+"!";

					//增加幣數動畫
					canvasAnim.SetTrigger("AfterDoubleCoin");
				};
			TGSDK.AdShowFailedCallback = 
				(error) =>
				{
					textControl.SetAdsErrorText(infoTitle);
					adsErrorText.gameObject.SetActive(true);
					doubleCoinAddInfoPanel.SetActive(false);
					purchaseErrorText.gameObject.SetActive(false);

					//增加幣數動畫
					canvasAnim.SetTrigger("AfterDoubleCoin");
				};
		}
		else
		{
			// When no ad is available, the same error panel as a failed ad is shown.
			textControl.SetAdsErrorText(infoTitle);
			adsErrorText.gameObject.SetActive(true);
			doubleCoinAddInfoPanel.SetActive(false);
			purchaseErrorText.gameObject.SetActive(false);

			//增加幣數動畫
			canvasAnim.SetTrigger("AfterDoubleCoin");
		}
	}

	public void AdsContinue()
	{
		string id = null;
		// Picks the ad id for the mode; Time uses the Extreme id.
		switch(levelType)
		{
		case LevelType.Arcade:
			id = ads.adsID_Arcade;
			break;
		case LevelType.Strategy:
			id = ads.adsID_Strategy;
			break;
		case LevelType.Time:
			id = ads.adsID_Extreme;
			break;
		}

		TGSDK.ShowAdScene(id);
		if(TGSDK.CouldShowAd(id)) 
		{
			TGSDK.ShowAd(id);
			// A rewarded ad resumes the run like UseCoinContinue, but with no coin cost.
			TGSDK.AdRewardSuccessCallback = 
				(ret) => 
				{
					//繼續遊戲
					canvasAnim.SetFloat("ContinueMenuSpeed",-1f);
					canvasAnim.SetTrigger("ContinueMenuEnter");
					pause = finish = false;
					StartCoroutine(PrepareContinue());
				};
			TGSDK.AdShowFailedCallback = 
				(error) =>
				{
					canvasAnim.SetFloat("ContinueMenuSpeed",-1f);
					canvasAnim.SetTrigger("ContinueMenuEnter");
					canvasAnim.SetTrigger("ErrorEnter");
				};
		}
		else
		{
			canvasAnim.SetFloat("ContinueMenuSpeed",-1f);
			canvasAnim.SetTrigger("ContinueMenuEnter");
			canvasAnim.SetTrigger("ErrorEnter");
		}
	}

	public void ExitContinueMenu()
	{
		canvasAnim.SetFloat("ContinueMenuSpeed",-1f);
		canvasAnim.SetTrigger("ContinueMenuEnter");
		string id = null;
		switch(levelType)
		{
		case LevelType.Arcade:
			id = ads.adsID_Arcade;
			break;
		case LevelType.Strategy:
			id = ads.adsID_Strategy;
			break;
		case LevelType.Time:
			id = ads.adsID_Extreme;
			break;
		}

		// The declined ad is reported to the ad SDK before the run is finished normally.
		TGSDK.ReportAdRejected(id);
		StartCoroutine(GameFinish());
	}

	public void OnPurchaseComplete(int coins)
	{
		// Purchases are acted on only after the run has ended, from the results store.
		if(finish)//商店
		{
			ExitStore();
			SkillToCoin(1);
			PlayerPrefs.SetInt("Coin",PlayerPrefs.GetInt("Coin") + coins);//記錄儲存 
			totalCoin.text = PlayerPrefs.GetInt("Coin").ToString();
			addDoubleCoinInfo.text = "+"+coins+"!";
			textControl.SetCongratulation(infoTitle);
			doubleCoinAddInfoPanel.SetActive(true);
			adsErrorText.gameObject.SetActive(false);
			purchaseErrorText.gameObject.SetActive(false);
			canvasAnim.SetTrigger("AfterDoubleCoin");
			// The buy buttons are re-evaluated against the new coin total.
			SetAddSkillButton();
		}
	}

	public void OnPurchaseFailed()
	{
		if(finish)//商店
		{
			ExitStore();
			SkillToCoin(-1);

			textControl.SetAdsErrorText(infoTitle);
			doubleCoinAddInfoPanel.SetActive(false);
			adsErrorText.gameObject.SetActive(false);
			purchaseErrorText.gameObject.SetActive(true);

			//增加幣數動畫
			canvasAnim.SetTrigger("AfterDoubleCoin");
		}
	}
	public void AdsContinueError()
	{
		// Closes the error panel and finishes the run without a continue.
		canvasAnim.SetTrigger("ErrorExit");
		StartCoroutine(GameFinish());
	}

	/*相機動畫與暫停*/
	void CameraExit()
	{
		cameraAnim.applyRootMotion = false;
		// Root motion is switched off, and the exit clip is not restarted if it is already
		// playing.
		if(!cameraAnim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.CameraExit"))
		{
			cameraAnim.Play("CameraExit");
			pause = true;
		}
	}
	void CameraReturn()
	{
		if(!cameraAnim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.CameraReturn"))
		{
			StartCoroutine(SetPause());
		}
	}
	IEnumerator SetPause()
	{
		// pause stays true until the camera's base layer is in CameraReturn; since normalizedTime
		// is never negative, play resumes on the first frame that state is current.
		cameraAnim.Play("CameraReturn");
		while(pause)
		{
			AnimatorStateInfo info = cameraAnim.GetCurrentAnimatorStateInfo(0);
			if(info.IsName("CameraReturn")  && info.normalizedTime >= 0.0f)
			{
				pause = false;
				break;
			}
			yield return null;	
		}
	}


	/*結算與暫停畫面*/
	public void TopBar()
	{
		if(!finish)
		{
			// Toggles pause only during play: the first call opens the menu and moves the camera
			// away, the next closes it and brings the camera back.
			if(!canvasAnim.GetCurrentAnimatorStateInfo(0).IsName("PauseMenuEnter"))
			{
				PauseMenuEnter();
				CameraExit();
			}
			else
			{
				PauseMenuExit();
				CameraReturn();
			}	
		}
	}
	void PauseMenuEnter()
	{
		canvasAnim.SetTrigger("PauseMenuEnter");
	}
	void PauseMenuExit()
	{
		if(!finish)
		{
			canvasAnim.SetTrigger("PauseMenuExit");
		}
	}

	//重新開始
	public void Restart()
	{
		// Picks the restart animation that matches the menu now open.
		AnimatorStateInfo info = canvasAnim.GetCurrentAnimatorStateInfo(0);
		if(info.IsName("PauseMenuEnter"))
		{
			canvasAnim.SetTrigger("Restart_PauseMenu");
		}
		else if(info.IsName("FinishMenuEnter"))
		{
			canvasAnim.SetTrigger("Restart_FinishMenu");
		}
		StartCoroutine(LoadScene());
	}
	IEnumerator LoadScene()
	{
		while(true)
		{
			AnimatorStateInfo info = canvasAnim.GetCurrentAnimatorStateInfo(0);
			// Waits until a restart animation has fully played before reloading the Level scene.
			// If neither state is ever reached, the coroutine keeps polling.
			if(info.IsName("Base Layer.Restart_PauseMenu") || info.IsName("Base Layer.Restart_FinishMenu"))
			{
				if(info.normalizedTime >=1.0f)
				{
					SceneManager.LoadScene("Level");
					break;
				}
			}
			yield return null;
		}
	}
	///////////////////////////
	//音樂開關
	public void MusicSwitch()
	{
		// Looks up the music object each time rather than using the cached bgm field.
		GameObject.FindGameObjectWithTag("BGM").GetComponent<BGM>().Switch();
	}

	//回主選單
	public void Exit()
	{
		StartCoroutine(ExitCoroutine());
	}
	IEnumerator ExitCoroutine()
	{
		string type = string.Empty;
		if(finish)
		{
			type = "Restart_FinishMenu";				
		}
		else
		{
			type = "Restart_PauseMenu";	
		}
		// The restart animation is played directly by name, chosen by whether the run has
		// finished, and the Menu scene loads once it completes.
		canvasAnim.Play(type);
		while(true)
		{
			AnimatorStateInfo info = canvasAnim.GetCurrentAnimatorStateInfo(0);		
			if(info.IsName(type) && info.normalizedTime >= 1.0f)
			{
				SceneManager.LoadScene("Menu");
				break;
			}
			yield return null;
		}
	}
	public void GoNextLevel()
	{
		// Destroys every object tagged Block that is present in the scene.
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		foreach(GameObject block in blocks)
		{
			block.GetComponent<BlockInfo>().DestroyBlock();
		}
	}
}
