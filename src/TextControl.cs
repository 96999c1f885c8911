/*
 * Loads the JSON word list once in Awake and fills Unity Text labels by index, passing numbers
 * into each entry's string.Format placeholders. Per-mode entries sit in consecutive slots, so a
 * mode's entry is its block's start plus the LevelType value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the game's words into the given Text. The words are the Resources text "Texts", read
/// into TextData; per-mode entries follow the order of LevelType.
/// </summary>
public class TextControl : MonoBehaviour {
	/// <summary>
	/// Example: LevelType.Time is 2, so its continue text is entry 9 and its lock panel text is
	/// entry 14.
	/// </summary>
	const int Score = 0, Time = 1, Level = 2, Best = 3, ModeName = 4, ContinueStyle = 7, Congratulation = 10,
		AdsError = 11, LockPanel = 12, UnlockTitle = 15, UnlockInfo = 16;
	TextData data;

	void Awake() {
		TextAsset asset = Resources.Load("Texts", typeof(TextAsset)) as TextAsset;
		data = JsonUtility.FromJson<TextData>(asset.text);
	}

	/// <summary>
	/// An entry whose placeholder index is beyond the values passed makes string.Format throw a
	/// FormatException.
	/// </summary>
	string Get(int index, params object[] values) {
		return string.Format(data.texts[index], values);
	}

	public void SetScoreText(Text text, int score) {
		text.text = Get(Score, score);
	}

	public void SetTimeText(Text text, int seconds) {
		text.text = Get(Time, seconds);
	}

	public void SetLevelText(Text text, int level) {
		text.text = Get(Level, level);
	}

	public void SetFinalScore(Text finalScore, Text bestScore, int score, int best) {
		finalScore.text = Get(Score, score);
		bestScore.text = Get(Best, best);
	}

	public void SetFinishMenuTitle(Text text, LevelType levelType) {
		text.text = Get(ModeName + (int)levelType);
	}

	public void SetContinueStyle(Text text, LevelType levelType) {
		text.text = Get(ContinueStyle + (int)levelType);
	}

	public void SetCongratulation(Text text) {
		text.text = Get(Congratulation);
	}

	public void SetAdsErrorText(Text text) {
		text.text = Get(AdsError);
	}

	public void SetLockPanelText(Text text, LevelType levelType) {
		text.text = Get(LockPanel + (int)levelType);
	}

	public void SetUnlockLevelInfo(Text text, Text title, LevelType levelType) {
		title.text = Get(UnlockTitle);
		// The mode's name is fetched first and then placed into the unlock message's placeholder.
		text.text = Get(UnlockInfo, Get(ModeName + (int)levelType));
	}
}
