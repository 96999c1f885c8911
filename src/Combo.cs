using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the balls taken in scoring moves in a row; a wrong move ends the combo.
/// </summary>
public class Combo : MonoBehaviour {
	public Text comboText;
	int comboNum;
	SceneControl sceneControl;
	AudioPlay audioPlay;

	void Start() {
		sceneControl = GetComponent<SceneControl>();
		audioPlay = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioPlay>();
	}

	public void StartCombo(int n) {
		comboNum += n;
		if (comboNum > 1) {
			audioPlay.PlayComboUp();
			comboText.text = "Combo ×" + comboNum;
			comboText.gameObject.SetActive(true);
		}
		audioPlay.AddComboNum();
		if (comboNum > sceneControl.highestCombo) {
			sceneControl.highestCombo = comboNum;
		}
	}

	public void EndCombo() {
		comboNum = 0;
		audioPlay.ResetComboNum();
		comboText.gameObject.SetActive(false);
	}
}
