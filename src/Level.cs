using System;

/// <summary>
/// One row of a mode's level table; InitializeBoard.LevelSet reads the fields its mode uses.
/// </summary>
[Serializable]
public class Level {
	public float time;
	public float edgeMoveSpeed;
	public int col;
	public int row;
	public float boomRate;
	public int freezeNum;
	public int arrowNum;
	public int boomMax;
	public int blankNum;
	public int timeNum;
	public int blackNum;
}
