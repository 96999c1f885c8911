/// <summary>
/// The game modes; Tutorial is the guided scene.
/// </summary>
public enum LevelType {
	Arcade,
	Strategy,
	Time,
	Tutorial
}
