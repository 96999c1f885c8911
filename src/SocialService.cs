/*
 * Turns game figures into leaderboard scores or achievement progress through the two private
 * helpers, which hand them to Unity's Social API. Per-mode IDs are built from the upper-cased
 * LevelType name.
 */
using UnityEngine;

/// <summary>
/// Passes scores and achievement progress to the platform's leaderboards and achievements. The
/// IDs are placeholders, to be filled per store like the ad IDs in PreloadAds.
/// </summary>
public static class SocialService {

	static string Board(string name, LevelType levelType) {
		// For example, name COMBO with LevelType.Time gives YOUR_LEADERBOARD_COMBO_TIME_ID.
		return "YOUR_LEADERBOARD_" + name + "_" + levelType.ToString().ToUpper() + "_ID";
	}

	static void Score(long value, string board) {
		// The empty callback drops the success flag, so a failed report is neither retried nor
		// noticed.
		Social.ReportScore(value, board, success => { });
	}

	static void Progress(string achievement, double value) {
		Social.ReportProgress(achievement, value, success => { });
	}

	public static void ReportScore(int score, LevelType levelType) {
		Score(score, Board("SCORE", levelType));
	}

	public static void ReportCombo(int combo, LevelType levelType) {
		Score(combo, Board("COMBO", levelType));
	}

	public static void ReportEliminate(int totalEliminate) {
		Score(totalEliminate, "YOUR_LEADERBOARD_ELIMINATE_ID");
	}

	public static void ReportRings(int coins) {
		Score(coins, "YOUR_LEADERBOARD_RINGS_ID");
	}

	public static void Achievement_ArcadeLevel(int level) {
		Progress("YOUR_ACHIEVEMENT_ARCADE_LEVEL_ID", level);
	}

	public static void Achievement_Score(int score, LevelType levelType) {
		Progress("YOUR_ACHIEVEMENT_SCORE_" + levelType.ToString().ToUpper() + "_ID", score);
	}

	public static void Achievement_Rings(int coins) {
		Progress("YOUR_ACHIEVEMENT_RINGS_ID", coins);
	}

	public static void Achievement_Revival(LevelType levelType) {
		// 100 is full progress on the 0 to 100 scale of Social.ReportProgress, so one report
		// completes this achievement.
		Progress("YOUR_ACHIEVEMENT_REVIVAL_" + levelType.ToString().ToUpper() + "_ID", 100);
	}
}
