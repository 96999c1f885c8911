/*
 * Builds each level's board of blocks. On start it caches scene services and the block size, then
 * each NextLevel call reads the current level's settings from the list for the scene's level type,
 * picks random grid cells for skill blocks and spawns the grid one cell at a time from a
 * coroutine. nextLevelLock stays set from the start of NextLevelCoroutine until CreateBlock
 * finishes, and canCheckBlock is false while blocks are still spawning. Skill cells are drawn
 * without repeats from skillPosition, which must be refilled before the Create*Position calls. Two
 * public methods spend skill counts stored in PlayerPrefs on blocks already on the board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InitializeBoard : MonoBehaviour {
	public List<GameObject> Blocks;
	public int boardSizeCol;
	public int boardSizeRow;
	/// <summary>
	/// Block width in world units, taken from the first block prefab's sprite bounds; the gap is a
	/// quarter of it and blockAddSize is the step between neighbouring cell centres, e.g. width 1
	/// gives gap 0.25 and step 1.25.
	/// </summary>
	private float blockLength;
	private float blockInterval;
	private float blockAddSize;
	/// <summary>
	/// World position of the next cell to fill; SetStartPosition puts it at the top-left cell
	/// centre and CreateBlock advances it along each row and down between rows.
	/// </summary>
	protected Vector2 currentPosition;
	/// <summary>
	/// NextLevelCoroutine increments this after LevelSet, so during CreateBlock it is one above the
	/// level whose settings are in use, hence the level - 1 checks there.
	/// </summary>
	public int level = 1;
	public int moves;
	public int changeColorLevel;
	[HideInInspector]
	public bool canCreateBlock = true;
	List<Level> levelArcadeList;
	List<Level> levelTimeList;
	List<Level> levelStrategyList;
	public GameObject nextLevelParticles;

	/// <summary>
	/// Coin chance, used as 1 / coinRate possible rolls; e.g. 0.2 gives Random.Range(0, 5) and a
	/// coin only on a roll of 1.
	/// </summary>
	public float coinRate;

	[HideInInspector]
	public bool canCheckBlock;
	[HideInInspector]
	public bool nextLevelLock;
	/// <summary>
	/// Cells still free for skill blocks, as {row, col} pairs; each pick is removed, so two skills
	/// never share a cell within a level.
	/// </summary>
	List<int[]> skillPosition;

	//ColorBoom
	public int boomNum = 2;
	public GameObject boomBlock;
	int currentBoomNum;
	public GameObject[] coinBalls = new GameObject[4];
	public GameObject[] colorBoom = new GameObject[4];
	/// <summary>
	/// One row per picked cell, holding row then column; the matching current count tracks how many
	/// of these cells are not yet spawned. The other skills below use the same layout.
	/// </summary>
	int[,] boomPosition;

	//Freeze
	public int freezeNum = 2;
	public GameObject freezeBlock;
	int currentFreezeNum;
	int[,] freezePosition;

	//Arrow
	public GameObject[] arrowBalls = new GameObject[4];
	public int arrowNum = 2;
	int currentArrowNum;
	int[,] arrowPosition;

	//Blank
	public GameObject blankBlock;
	public int blankNum = 2;
	int currentBlankNum;
	int[,] blankPosition;

	//Time
	public GameObject[] timeBalls = new GameObject[4];
	public int timeNum = 2;
	int currentTimeNum;
	int[,] timePosition;

	//Blackhole
	public GameObject blackhole;
	public int blackholeNum;
	int currentBlackholeNum;
	int[,] blackholePosition;

	//Else
	public List<GameObject> liveBlocks = new List<GameObject>();
	SceneControl sceneControl;
	Edge edge;
	AudioPlay audioPlay;

	CameraShake cameraShake;

	public Transform planeLeft;
	public Transform planeRight;

	DataRecord record;

	public BackgroundColor bgColor ;

	public TutorialVideoPlay videoPlay;

	/// <summary>
	/// Services are found by tag and must exist in the scene; the first board is built at once, so
	/// Blocks, the level lists and sceneControl.data must be ready when Start runs.
	/// </summary>
	void Start () {
		audioPlay = GameObject.FindGameObjectWithTag ("Audio").GetComponent<AudioPlay> ();
		sceneControl = GetComponent<SceneControl> ();
		record = GameObject.FindGameObjectWithTag ("GameController").GetComponent<DataRecord> ();
		edge = GameObject.FindGameObjectWithTag ("Edge").GetComponent<Edge> ();
		cameraShake = Camera.main.GetComponent<CameraShake> ();
		blockLength = Blocks [0].GetComponent<SpriteRenderer> ().bounds.size.x;
		blockInterval = Blocks [0].GetComponent<SpriteRenderer> ().bounds.size.x / 4;
		blockAddSize = blockLength + blockInterval;

		levelArcadeList = sceneControl.data.levelArcadeList;
		levelTimeList = sceneControl.data.levelTimeList;
		levelStrategyList = sceneControl.data.levelStrategyList;

		NextLevel ();
	}

	/// <summary>
	/// Calls made while a board is still being built are ignored, since nextLevelLock stays set
	/// until CreateBlock ends.
	/// </summary>
	public void NextLevel(){
		if (!nextLevelLock) {
			StartCoroutine (NextLevelCoroutine ());
		}
	}

	public IEnumerator NextLevelCoroutine(){
		nextLevelLock = true;
		// No congratulation effect before the first board.
		if (level > 1) {
			StartCoroutine (Congratulations ());
		}

		SocialService.Achievement_ArcadeLevel (level);

		// LevelSet reads the list entry at level - 1, so it must run before level is incremented.
		LevelSet ();
		if (sceneControl.levelType == LevelType.Time) 
		{
			sceneControl.currentTime = sceneControl.playTime;
			sceneControl.SetBgTarget ();
			sceneControl.SetLevelText(level);
		}

		// Refills the free-cell pool for the board size LevelSet just set.
		ResetSkillPosition ();
		level++;

		// Spawning waits until any camera shake has ended.
		while (cameraShake.shakeCamera) {
			yield return null;
		}
		audioPlay.PlayButton ();

		currentPosition = SetStartPosition ();
		StartCoroutine (CreateBlock ());
	}

	/// <summary>
	/// Fills the pool with every {row, col} of the board, e.g. a 5 by 5 board gives 25 pairs.
	/// </summary>
	private void ResetSkillPosition(){
		skillPosition = new List<int[]> ();
		for (int i = 0; i < boardSizeRow; i++) {
			for (int j = 0; j < boardSizeCol; j++) {
				skillPosition.Add (new int[] {i, j});
			}
		}
	}

	/// <summary>
	/// Spawns the next-level particles at the top centre of the screen, moves the two planes to the
	/// left and right screen edges at mid height, and removes the particles after five seconds.
	/// </summary>
	private IEnumerator Congratulations(){
		audioPlay.PlayNext ();
		GameObject newObject = Instantiate (nextLevelParticles, Camera.main.ScreenToWorldPoint (new Vector2 (Screen.width / 2f, Screen.height)), nextLevelParticles.transform.rotation);
		planeLeft.transform.position = Camera.main.ScreenToWorldPoint (new Vector2 (0, Screen.height/2));
		planeRight.transform.position = Camera.main.ScreenToWorldPoint (new Vector2 (Screen.width, Screen.height / 2));
	

		yield return new WaitForSeconds (5f);
		Destroy (newObject);
	}

	/// <summary>
	/// Centres the board on screen and returns the world position of its top-left cell centre.
	/// Board width and height in world units are turned into pixels by measuring horizontal world
	/// vectors, and the start sits half a block in from the left and top of that centred area. E.g.
	/// 5 columns of width 1 with gap 0.25 span 6 world units.
	/// </summary>
	private Vector2 SetStartPosition(){
		float tempWidthValue = (boardSizeCol) * blockLength + (boardSizeCol - 1) * blockInterval;
		float tempHeightValue = (boardSizeRow) * blockLength + (boardSizeRow - 1) * blockInterval;
		float tempWidth = (Camera.main.WorldToScreenPoint(new Vector2(tempWidthValue,0)) - Camera.main.WorldToScreenPoint(new Vector2(0,0))).magnitude;
		float tempHeight = (Camera.main.WorldToScreenPoint(new Vector2(tempHeightValue,0)) - Camera.main.WorldToScreenPoint(new Vector2(0,0))).magnitude;
		float offset = (Camera.main.WorldToScreenPoint(new Vector2(blockLength,0)) - Camera.main.WorldToScreenPoint(new Vector2(0,0))).magnitude;
		Vector2 tempStart = new Vector2 ((Screen.width - tempWidth) * 0.5f + offset * 0.5f, (Screen.height - tempHeight) * 0.5f + tempHeight - offset * 0.5f);
		return Camera.main.ScreenToWorldPoint (tempStart);
	}

	/// <summary>
	/// Spawns cells row by row with a short wait between each, checking every cell against the
	/// skill picks in a fixed priority before falling back to a coin ball or a plain block.
	/// </summary>
	private IEnumerator CreateBlock(){
		canCheckBlock = false;
		CreateBoomPosition ();
		CreateFreezePosition ();
		CreateArrowPosition ();
		CreateBlankPosition ();
		CreateBlackholePosition ();
		CreateTimePosition ();

		// For the early levels one colour is dropped: the same random index, drawn from Blocks'
		// count, is removed from both the coin ball list and the block list.
		List<GameObject> coinBallsList = new List<GameObject> (coinBalls);
		List<GameObject> blocksList = new List<GameObject> (Blocks);
		int del = Random.Range (0, blocksList.Count);
		coinBallsList.RemoveAt (del);
		blocksList.RemoveAt (del);
			
		// After a row, x moves back by the full row width and y down one step, e.g. 5 columns at
		// step 1.25 move x back 6.25 to the row start.
		Vector2 add = new Vector2 (-boardSizeCol * blockAddSize, -blockAddSize);
		for (int i = 0; i < boardSizeRow; i++) 
		{
			for (int j = 0; j < boardSizeCol; j++) 
			{
				// Clearing canCreateBlock skips all remaining cells: the break leaves only this
				// row, but every later row breaks at once, and the flags after the loops are still
				// reset.
				if (!canCreateBlock) {
					break;	
				}
				yield return new WaitForSeconds (0.01f);
			
				GameObject newBlock = null;
				bool isSkill = false;
				//Creat Skill
				if (currentBoomNum > 0) {
					// Skill checks run in a fixed order and stop at the first match; a skill is
					// skipped once all its picked cells have been spawned.
					isSkill = InstantiateSkill (i, j, ref boomNum, ref currentBoomNum, ref boomPosition, ref newBlock, colorBoom [Random.Range (0, colorBoom.Length)]);
				}
				if (!isSkill && currentFreezeNum > 0) {
					isSkill = InstantiateSkill (i, j, ref freezeNum, ref currentFreezeNum, ref freezePosition, ref newBlock, freezeBlock);
				}
				if (!isSkill && currentArrowNum > 0) {
					isSkill = InstantiateSkill (i, j, ref arrowNum, ref currentArrowNum, ref arrowPosition, ref newBlock, arrowBalls[Random.Range(0, arrowBalls.Length)]);
				}
				if (!isSkill && currentBlankNum > 0) {
					isSkill = InstantiateSkill (i, j, ref blankNum, ref currentBlankNum, ref blankPosition, ref newBlock, blankBlock);
				}
				if (!isSkill && currentTimeNum > 0) {
					isSkill = InstantiateSkill (i, j, ref timeNum, ref currentTimeNum, ref timePosition, ref newBlock, timeBalls[Random.Range(0, timeBalls.Length)]);
				}
				if (!isSkill && currentBlackholeNum > 0) {
					isSkill = InstantiateSkill (i, j, ref blackholeNum, ref currentBlackholeNum, ref blackholePosition, ref newBlock, blackhole);
				}

				if (!isSkill) {
					// A plain cell becomes a coin ball only when the roll equals 1.
					int num = Random.Range (0, (int)(1 / coinRate));
					if (num == 1) {
						// level - 1 is the level being built; up to level 3 the lists with one
						// colour removed are used.
						if (level - 1 <= 3) {
							newBlock = Instantiate (coinBallsList [Random.Range (0, coinBallsList.Count)], currentPosition, Quaternion.identity);
						} else {
							newBlock = Instantiate (coinBalls [Random.Range (0, coinBalls.Length)], currentPosition, Quaternion.identity);
						}
					} else {
						if (level - 1 <= 3) {
							newBlock = Instantiate (blocksList [Random.Range (0, blocksList.Count)], currentPosition, Quaternion.identity);
						} else {
							newBlock = Instantiate (Blocks [Random.Range (0, Blocks.Count)], currentPosition, Quaternion.identity);
						}

					}
				}

				liveBlocks.Add (newBlock);
				SetBlockPosition (newBlock);
				currentPosition.x += blockAddSize;
			}
			currentPosition += add;
		}
		// The board is complete, so blocks may now be checked and the next level may start.
		canCheckBlock = true;
		nextLevelLock = false;
		PlayTutorial ();
	}

	/// <summary>
	/// Plays each tutorial video once per device, setting its PlayerPrefs flag to 1 before playing.
	/// In Arcade a skill's tutorial plays when the level has that skill, and the skill tutorial
	/// when level is 6 after the increment; Time levels play none.
	/// </summary>
	void PlayTutorial(){
		switch (sceneControl.levelType) {
		case LevelType.Arcade:
			{
				if (blankNum > 0 && PlayerPrefs.GetInt ("BlankTutorial") == 0) {
					PlayerPrefs.SetInt ("BlankTutorial", 1);
					videoPlay.PlayBlankTutorial ();
				}
				if (freezeNum > 0 && PlayerPrefs.GetInt ("FreezeTutorial") == 0) {
					PlayerPrefs.SetInt ("FreezeTutorial", 1);
					videoPlay.PlayFreezeTutorial ();
				}
				if (boomNum > 0 && PlayerPrefs.GetInt ("BoomTutorial") == 0) {
					PlayerPrefs.SetInt ("BoomTutorial", 1);
					videoPlay.PlayBoomTutorial ();
				}
				if (level == 6 && PlayerPrefs.GetInt ("SkillTutorial") == 0) {
					PlayerPrefs.SetInt ("SkillTutorial", 1);
					videoPlay.PlaySkillTutorial ();
				}

			}
			break;
		case LevelType.Strategy:{
				if (arrowNum > 0 && PlayerPrefs.GetInt ("ArrowTutorial") == 0) {
					PlayerPrefs.SetInt ("ArrowTutorial", 1);
					videoPlay.PlayArrowTutorial ();
				}
				if (blackholeNum > 0 && PlayerPrefs.GetInt ("BlackholeTutorial") == 0) {
					PlayerPrefs.SetInt ("BlackholeTutorial", 1);
					videoPlay.PlayBlackholeTutorial ();
				}
			}
			break;
		}
	}

	/// <summary>
	/// Checks whether cell (i, j) is among the first skillNum picked cells of one skill; on a match
	/// it spawns target at currentPosition into newBlock and lowers currentNum. skillNum and
	/// positions are only read here, though passed by ref.
	/// </summary>
	bool InstantiateSkill(int i, int j, ref int skillNum, ref int currentNum, ref int[,] positions, ref GameObject newBlock, GameObject target){
		bool isSkill = false;
		for (int count = 0; count < skillNum; count++) {
			if (i == positions [count, 0] && j == positions [count, 1]) {
				isSkill = true;
				newBlock = Instantiate (target, currentPosition, Quaternion.identity);
				currentNum--;
			}
		}
		return isSkill;
	}
		
	/// <summary>
	/// Rebuilds the position with z set to 0, keeping x and y.
	/// </summary>
	private void SetBlockPosition(GameObject newBlock){
		newBlock.transform.position = new Vector3 (newBlock.transform.position.x, newBlock.transform.position.y);
	}

	/// <summary>
	/// Picks targetNum distinct cells from the shared pool and sets the spawn counter to targetNum;
	/// with targetNum 0 it returns without touching currentNum or positions. The pool must hold
	/// enough cells for all skills of the level.
	/// </summary>
	private void  CreateSkillPosition(ref int currentNum, int targetNum, ref int[,] positions){
		if (targetNum == 0) {
			return;
		}
		currentNum = targetNum;
		positions = new int[targetNum, 2];
		for (int i = 0; i < targetNum; i++) {
			int[] position = skillPosition [Random.Range (0, skillPosition.Count)];
			positions [i, 0] = position [0]; 
			positions [i, 1] = position [1];
			skillPosition.Remove (position);
		}
	}

	/// <summary>
	/// The Create*Position wrappers share one pool, so the call order in CreateBlock decides which
	/// skill draws first.
	/// </summary>
	private void CreateBoomPosition(){
		CreateSkillPosition (ref currentBoomNum, boomNum, ref boomPosition);
	}

	private void CreateArrowPosition(){
		CreateSkillPosition (ref currentArrowNum, arrowNum, ref arrowPosition);
	}

	private void CreateFreezePosition(){
		CreateSkillPosition (ref currentFreezeNum, freezeNum, ref freezePosition);
	}

	private void CreateBlankPosition(){
		CreateSkillPosition (ref currentBlankNum, blankNum, ref blankPosition);
	}
	private void CreateTimePosition()
	{
		CreateSkillPosition(ref currentTimeNum, timeNum, ref timePosition);
	}

	private void CreateBlackholePosition(){
		CreateSkillPosition (ref currentBlackholeNum, blackholeNum, ref blackholePosition);
	}

	/// <summary>
	/// Spends one stored Boom skill: a random normal ball is replaced by a boom block at the same
	/// place and rotation, the old ball is removed without match detection and one point is taken
	/// off the score. Does nothing when the stored count is zero or less; record.normalBallsList
	/// must not be empty.
	/// </summary>
	public void CreateSkillBoom(){
		if(PlayerPrefs.GetInt("SkillNum_Boom") <= 0){
			return;
		}
		PlayerPrefs.SetInt("SkillNum_Boom",PlayerPrefs.GetInt("SkillNum_Boom") - 1);
		GameObject rndBlock = record.normalBallsList [Random.Range (0, record.normalBallsList.Count)];
		Vector3 pos = rndBlock.transform.position;
		var block = Instantiate (boomBlock, pos, rndBlock.transform.rotation);
		liveBlocks.Add (block);
		SetBlockPosition (block);	
		sceneControl.addBoomNum--;
		sceneControl.SetSkillText ();
		BlockInfo info = rndBlock.GetComponent<BlockInfo> ();
		info.DestroyBlockNoDetect ();
		sceneControl.DecreaseScore (1);
	}

	/// <summary>
	/// Spends one stored Freeze skill to turn every freeze ball into a random plain block at the
	/// same place, costing one point per ball. It loops over an array copy, so changes to
	/// freezeBallsList during the loop do not affect it.
	/// </summary>
	public void DeleteFreeze(){
		if(PlayerPrefs.GetInt("SkillNum_Freeze") <= 0){
			return;
		}
		PlayerPrefs.SetInt("SkillNum_Freeze",PlayerPrefs.GetInt("SkillNum_Freeze") - 1);

		GameObject[] tmpArray = record.freezeBallsList.ToArray ();
		for (int i = 0; i < tmpArray.Length; i++) {
			Vector3 pos = tmpArray [i].transform.position;
			FreezeBlockInfo info = tmpArray [i].GetComponent<FreezeBlockInfo> ();
			info.DestroyBlock ();
			sceneControl.DecreaseScore (1);
			var block = Instantiate (Blocks [Random.Range (0, Blocks.Count)], pos, tmpArray [i].transform.rotation);
			liveBlocks.Add (block);
			SetBlockPosition (block);
		}
		sceneControl.deleteFreezeNum--;
		sceneControl.SetSkillText ();
	}

	/// <summary>
	/// Loads settings for level - 1 from the list for the current level type, reusing the last
	/// entry once levels run past the list, e.g. with 10 Arcade entries level 13 uses entry 9. Time
	/// levels use a fixed time of 60 and a 5 by 5 board; Strategy uses a 6 by 6 board, edge speed
	/// 0.2 and no booms.
	/// </summary>
	void LevelSet(){
		int trueLevel = level - 1;
		int listLength = 0;
		switch (sceneControl.levelType) {
		case LevelType.Time: {
				listLength = levelTimeList.Count - 1;
				if (trueLevel < levelTimeList.Count) {
					SetLevelInfo (60, levelTimeList [trueLevel].edgeMoveSpeed, 5, 5, levelTimeList[trueLevel].boomRate, levelTimeList [trueLevel].freezeNum, levelTimeList [trueLevel].arrowNum, levelTimeList [trueLevel].boomMax, levelTimeList [trueLevel].blankNum,levelTimeList [trueLevel].timeNum,0);
				} else {
					SetLevelInfo (60, levelTimeList [listLength].edgeMoveSpeed, 5, 5, levelTimeList[listLength].boomRate, levelTimeList [listLength].freezeNum, levelTimeList [listLength].arrowNum,levelTimeList [listLength].boomMax, levelTimeList [listLength].blankNum, levelTimeList [listLength].timeNum,0);
				}
			} 
			break;
		case LevelType.Strategy:{
				listLength = levelStrategyList.Count - 1;
				if (trueLevel < levelStrategyList.Count) {
					SetLevelInfo (0, 0.2f,6, 6, 0, levelStrategyList [trueLevel].freezeNum, levelStrategyList [trueLevel].arrowNum, 0, levelStrategyList [trueLevel].blankNum,0,levelStrategyList[trueLevel].blackNum);
				} else {
					SetLevelInfo (0, 0.2f,6, 6, 0, levelStrategyList [listLength].freezeNum, levelStrategyList [listLength].arrowNum, 0, levelStrategyList [listLength].blankNum,0,levelStrategyList[listLength].blackNum);
				}
			}	
			break;
		case LevelType.Arcade:{
				listLength = levelArcadeList.Count - 1;
				if (trueLevel < levelArcadeList.Count) {
					SetLevelInfo (levelArcadeList [trueLevel].time, levelArcadeList [trueLevel].edgeMoveSpeed, levelArcadeList [trueLevel].col, levelArcadeList [trueLevel].row,levelArcadeList [trueLevel].boomRate, levelArcadeList [trueLevel].freezeNum, levelArcadeList [trueLevel].arrowNum, levelArcadeList [trueLevel].boomMax, levelArcadeList [trueLevel].blankNum, 0,0);
				} else {
					SetLevelInfo (levelArcadeList [listLength].time, levelArcadeList [listLength].edgeMoveSpeed, levelArcadeList  [listLength].col, levelArcadeList [listLength].row, levelArcadeList [listLength].boomRate, levelArcadeList [listLength].freezeNum, levelArcadeList [listLength].arrowNum, levelArcadeList [listLength].boomMax,levelArcadeList [listLength].blankNum,0,0);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Stores the settings. boomNum is a roll from 0 to 1 / boomRate - 1, kept only when it lies
	/// between 1 and boomMax, else 0; e.g. boomRate 0.25 and boomMax 2 roll 0 to 3, so there are
	/// booms half the time.
	/// </summary>
	void SetLevelInfo(float time,float edgeMoveSpeed,int col,int row, float boomRate, int freezeNum,int arrowNum,int boomMax,int blankNum,int timeNum,int blackNum){
		sceneControl.playTime = time;
		boardSizeCol = col;
		boardSizeRow = row;
		edge.edgeMoveSpeed = edgeMoveSpeed;
		int num = 0;
		if (boomRate != 0) {
			num = Random.Range (0, (int)(1 / boomRate));
		}
			
		if (num != 0 && num <= boomMax) {
			boomNum = num;
		} else {
			boomNum = 0;
		}
	
		// The very first level on a device always gets one boom.
		if (level == 1 && PlayerPrefs.GetInt ("FirstEnterGame") == 0) {
			boomNum = 1;
			PlayerPrefs.SetInt ("FirstEnterGame", 1);
		}

		this.freezeNum = freezeNum;
		this.arrowNum = arrowNum;
		this.blankNum = blankNum;
		this.timeNum = timeNum;
		this.blackholeNum = blackNum;
	}
}
