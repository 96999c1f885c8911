using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The settings and level tables on the Resources prefab "Data". Loaded once and shared, so the
/// mode chosen in the menu and the music and sound switches carry over between scenes.
/// </summary>
public class LoadData : MonoBehaviour {
	public LevelType levelType;
	public int frameRate;
	public bool music;
	public bool sound;
	public List<Level> levelArcadeList;
	public List<Level> levelTimeList;
	public List<Level> levelStrategyList;
}
