using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Shows a special ball's tutorial (its panel and video) over the paused round; the canvas holds
/// state TutorialEnter on layer 2 while one is open.
/// </summary>
public class TutorialVideoPlay : MonoBehaviour {
	public GameObject blankTutorial;
	public GameObject freezeTutorial;
	public GameObject boomTutorial;
	public GameObject skillTutorial;
	public GameObject arrowTutorial;
	public GameObject blackholeTutorial;
	public VideoClip blankClip;
	public VideoClip freezeClip;
	public VideoClip boomClip;
	public VideoClip skillClip;
	public VideoClip arrowClip;
	public VideoClip blackholeClip;
	public VideoPlayer videoPlayer;
	public Animator canvasAnim;
	public SceneControl sceneControl;
	List<GameObject> openTutorials = new List<GameObject>();//開啟中的教學

	public void PlayBlankTutorial() {
		PlayTutorial(blankTutorial, blankClip);
	}

	public void PlayFreezeTutorial() {
		PlayTutorial(freezeTutorial, freezeClip);
	}

	public void PlayBoomTutorial() {
		PlayTutorial(boomTutorial, boomClip);
	}

	public void PlaySkillTutorial() {
		PlayTutorial(skillTutorial, skillClip);
	}

	public void PlayArrowTutorial() {
		PlayTutorial(arrowTutorial, arrowClip);
	}

	public void PlayBlackholeTutorial() {
		PlayTutorial(blackholeTutorial, blackholeClip);
	}

	void PlayTutorial(GameObject panel, VideoClip clip) {
		sceneControl.pause = true;
		panel.SetActive(true);
		openTutorials.Add(panel);
		videoPlayer.clip = clip;
		videoPlayer.Play();
		canvasAnim.SetTrigger("TutorialEnter");
	}

	/// <summary>
	/// Closes the newest tutorial; the round goes on when none is left open.
	/// </summary>
	public void ExitTutorial() {
		if (openTutorials.Count == 0) {
			return;
		}
		openTutorials[openTutorials.Count - 1].SetActive(false);
		openTutorials.RemoveAt(openTutorials.Count - 1);
		if (openTutorials.Count == 0) {
			videoPlayer.Stop();
			canvasAnim.SetTrigger("TutorialExit");
			sceneControl.pause = false;
		}
	}
}
