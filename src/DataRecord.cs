using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the balls on the board as they report themselves (true, 1 at Start; false, -1 when they
/// go), and this round's cleared balls and earned coins.
/// </summary>
public class DataRecord : MonoBehaviour {
	public int normalBalls;
	public int boomBalls;
	public int freezeBalls;
	public int arrowBalls;
	public int blankBalls;
	public List<GameObject> normalBallsList = new List<GameObject>();
	public List<GameObject> freezeBallsList = new List<GameObject>();
	public List<GameObject> blackholeList = new List<GameObject>();

	[HideInInspector]
	public int destroy;//本次消除球數
	[HideInInspector]
	public int addCoin;//本次獲得幣數
	public int canUseSkillNum = 3;//每局技能使用上限
	public int initialSkillNum = 3;//首次遊戲技能庫存

	public void SetNormalBalls(bool add, int i, GameObject ball) {
		normalBalls += i;
		SetList(normalBallsList, add, ball);
	}

	public void SetBoom(bool add, int i) {
		boomBalls += i;
	}

	public void SetFreezeBalls(bool add, int i, GameObject ball) {
		freezeBalls += i;
		SetList(freezeBallsList, add, ball);
	}

	public void SetArrow(bool add, int i) {
		arrowBalls += i;
	}

	public void SetBlank(bool add, int i) {
		blankBalls += i;
	}

	/// <summary>
	/// Each blackhole's index is its place in the list, so the two of a pair are 0 and 1.
	/// </summary>
	public void SetBlackhole(bool add, int i, GameObject blackhole) {
		SetList(blackholeList, add, blackhole);
		for (int n = 0; n < blackholeList.Count; n++) {
			blackholeList[n].GetComponent<BlackholeInfo>().index = n;
		}
	}

	void SetList(List<GameObject> list, bool add, GameObject ball) {
		if (add) {
			list.Add(ball);
		} else {
			list.Remove(ball);
		}
	}

	public void InitialSkillNum() {
		PlayerPrefs.SetInt("SkillNum_Boom", initialSkillNum);
		PlayerPrefs.SetInt("SkillNum_Time", initialSkillNum);
		PlayerPrefs.SetInt("SkillNum_Freeze", initialSkillNum);
		PlayerPrefs.SetInt("SkillNum_Step", initialSkillNum);
		PlayerPrefs.SetInt("InitialSkill", 1);
	}
}
