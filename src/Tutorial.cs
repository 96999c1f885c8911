using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Tutorial scene: a short series of guided boards of TutorialBall prefabs. Board one: swipe
/// the ball out through its own colour. Board two: swipe the lower ball up through the other ball
/// of its colour. A wrong move builds the board again; after the last one the Menu opens.
/// </summary>
public class Tutorial : MonoBehaviour {
	public GameObject ball;//教學球
	public float ballInterval = 7.5f;//球距
	[HideInInspector]
	public bool canTouch;
	int level;
	List<TutorialBall> balls = new List<TutorialBall>();
	// Each board lists its balls' cells; the first ball is the one to swipe.
	readonly Vector2[][] boards = {
		new Vector2[] { new Vector2(0, 0) },
		new Vector2[] { new Vector2(0, -1), new Vector2(0, 1) }
	};

	void Awake() {
		GameObject data = Resources.Load("Data", typeof(GameObject)) as GameObject;
		data.GetComponent<LoadData>().levelType = LevelType.Tutorial;
	}

	void Start() {
		StartCoroutine(CreateLevel());
	}

	IEnumerator CreateLevel() {
		// Waits a frame so the balls of the last board have reported their removal.
		yield return null;
		balls.Clear();
		foreach (Vector2 cell in boards[level]) {
			GameObject newBall = Instantiate(ball, cell * ballInterval, Quaternion.identity);
			balls.Add(newBall.GetComponent<TutorialBall>());
		}
		yield return null;
		balls[0].PlayTutorialMoveUp(true);
		canTouch = true;
	}

	public void NextLevel() {
		canTouch = false;
		level++;
		if (level >= boards.Length) {
			PlayerPrefs.SetInt("Tutorial", 1);
			SceneManager.LoadScene("Menu");
		} else {
			StartCoroutine(CreateLevel());
		}
	}

	public void RestartLevel() {
		// Both balls of a wrong hit call this; the board is built again once.
		if (!canTouch) {
			return;
		}
		canTouch = false;
		foreach (TutorialBall tutorialBall in balls) {
			if (tutorialBall != null) {
				tutorialBall.PlayDisappear();
			}
		}
		StartCoroutine(RebuildLevel());
	}

	IEnumerator RebuildLevel() {
		// PlayDisappear takes the balls away after one second.
		yield return new WaitForSeconds(1.1f);
		StartCoroutine(CreateLevel());
	}
}
