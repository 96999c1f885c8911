/*
 * Holds a palette of four colours and pushes each colour onto every sprite, line, block-info field
 * and particle system of that colour. Awake caches the info components of the normal, time and
 * coin blocks, then applies the palette at once only in tutorial levels. ThemeColor replaces the
 * palette from an eight-entry array, reapplies it and passes the green colour to the background.
 * ChangeColor needs the Awake caches to be set first.
 */
using UnityEngine;

public class ColorControl : MonoBehaviour {
	/// <summary>
	/// These four colours are the ones ChangeColor applies; ThemeColor overwrites them.
	/// </summary>
	public Color red;
	public Color green;
	public Color blue;
	public Color yellow;
	public Color bgRed;
	public Color bgGreen;
	public Color bgBlue;
	public Color bgYellow;
	public Color bgGrey;
	public Color grey;
	public Color newRecord;

	public SpriteRenderer blockRed;
	public SpriteRenderer blockBlue;
	public SpriteRenderer blockGreen;
	public SpriteRenderer blockYellow;

	public SpriteRenderer timeRed;
	public SpriteRenderer timeBlue;
	public SpriteRenderer timeGreen;
	public SpriteRenderer timeYellow;

	public SpriteRenderer circleRed;
	public SpriteRenderer circleBlue;
	public SpriteRenderer circleGreen;
	public SpriteRenderer circleYellow;

	public SpriteRenderer coinRed;
	public SpriteRenderer coinBlue;
	public SpriteRenderer coinGreen;
	public SpriteRenderer coinYellow;

	public SpriteRenderer circleCoinRed;
	public SpriteRenderer circleCoinBlue;
	public SpriteRenderer circleCoinGreen;
	public SpriteRenderer circleCoinYellow;

	public BoomBlockInfo boomRed;
	public BoomBlockInfo boomBlue;
	public BoomBlockInfo boomGreen;
	public BoomBlockInfo boomYellow;

	public LineRenderer lineRed;
	public LineRenderer lineBlue;
	public LineRenderer lineGreen;
	public LineRenderer lineYellow;

	public GameObject particleRed;
	public GameObject particleBlue;
	public GameObject particleGreen;
	public GameObject particleYellow;
	public GameObject particleRed2;
	public GameObject particleBlue2;
	public GameObject particleGreen2;
	public GameObject particleYellow2;

	/// <summary>
	/// These are info components cached in Awake from the block sprites, so that ChangeColor can
	/// set their blockColor.
	/// </summary>
	BlockInfo blockRedNormal;
	BlockInfo blockBlueNormal;
	BlockInfo blockGreenNormal;
	BlockInfo blockYellowNormal;

	TimeBlockInfo blockRedTime;
	TimeBlockInfo blockBlueTime;
	TimeBlockInfo blockGreenTime;
	TimeBlockInfo blockYellowTime;

	CoinBlockInfo blockRedCoin;
	CoinBlockInfo blockBlueCoin;
	CoinBlockInfo blockGreenCoin;
	CoinBlockInfo blockYellowCoin;

	public BackgroundColor bgColor;


	void Awake()
	{
		// The level type comes from the Data prefab in a Resources folder.
		GameObject data = Resources.Load ("Data", typeof (GameObject)) as GameObject;
		LevelType levelType = data.GetComponent<LoadData>().levelType;

		
		blockRedNormal = blockRed.GetComponent<BlockInfo> ();
		blockGreenNormal = blockGreen.GetComponent<BlockInfo> ();
		blockBlueNormal = blockBlue.GetComponent<BlockInfo> ();
		blockYellowNormal = blockYellow.GetComponent<BlockInfo> ();
		
		blockRedTime = timeRed.GetComponent<TimeBlockInfo> ();
		blockGreenTime = timeGreen.GetComponent<TimeBlockInfo> ();
		blockBlueTime = timeBlue.GetComponent<TimeBlockInfo> ();
		blockYellowTime = timeYellow.GetComponent<TimeBlockInfo> ();
		
		blockRedCoin = coinRed.GetComponent<CoinBlockInfo> ();
		blockGreenCoin = coinGreen.GetComponent<CoinBlockInfo> ();
		blockBlueCoin = coinBlue.GetComponent<CoinBlockInfo> ();
		blockYellowCoin = coinYellow.GetComponent<CoinBlockInfo> ();

		// Outside tutorial levels, the inspector colours stay on screen until ChangeColor or
		// ThemeColor is called.
		if (levelType == LevelType.Tutorial) {
			ChangeColor();	
		}

	}

	public void ChangeColor()
	{
		// An alpha of 100 out of 255, about 0.39, makes the inner circles of time blocks faded
		// versions of their colour.
		float particleAlpha = 100f/255f;
		
		// One single-colour gradient is reused for all four colours. MinMaxGradient is a struct,
		// so each startColor assignment keeps the colour it held at that moment.
		ParticleSystem.MinMaxGradient colorP = new ParticleSystem.MinMaxGradient ();
		colorP.mode = ParticleSystemGradientMode.Color;

			boomRed.transform.FindChild ("Circle (1)").GetComponent<SpriteRenderer> ().color = red;
			boomRed.blockColor=boomRed.transform.FindChild ("Circle").GetComponent<SpriteRenderer> ().color=red;
			// A chained assignment evaluates from the right, so red goes into colorP first and
			// then into each listed renderer, line end and blockColor field. For example, the
			// block sprite, its child Circle, and the coin and time sprites all end up red.
			lineRed.endColor=lineRed.startColor=circleRed.color=blockRed.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color=coinRed.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color=coinRed.color=blockRed.color=blockRedNormal.blockColor=blockRedCoin.blockColor=blockRedTime.blockColor=timeRed.color=circleCoinRed.color=colorP.color=red;
			// Color is a struct, so lowering the alpha here leaves red itself at full alpha.
			Color timeRedColor=red;
			timeRedColor.a=particleAlpha;
		timeRed.transform.FindChild ("Circle (1)").GetComponent<SpriteRenderer> ().color=timeRed.transform.FindChild ("Circle").GetComponent<SpriteRenderer> ().color=timeRedColor;
			// MainModule setters write through to their particle system, so setting startColor on
			// these local copies recolours both red particle systems.
			ParticleSystem.MainModule per=particleRed.GetComponent<ParticleSystem> ().main;
			ParticleSystem.MainModule per2=particleRed2.GetComponent<ParticleSystem> ().main;
			per.startColor=per2.startColor=colorP;


			// Blue, green and yellow repeat the red steps with their own objects.
			boomBlue.transform.FindChild ("Circle (1)").GetComponent<SpriteRenderer> ().color = blue;
			boomBlue.blockColor=boomBlue.transform.FindChild ("Circle").GetComponent<SpriteRenderer> ().color=blue;
			lineBlue.endColor=lineBlue.startColor=circleBlue.color=blockBlue.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color=coinBlue.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color=coinBlue.color=blockBlue.color=blockBlueNormal.blockColor=blockBlueCoin.blockColor=blockBlueTime.blockColor=timeBlue.color=circleCoinBlue.color=colorP.color=blue;
			Color timeBlueColor=blue;
			timeBlueColor.a=particleAlpha;
			timeBlue.transform.FindChild ("Circle (1)").GetComponent<SpriteRenderer> ().color=timeBlue.transform.FindChild ("Circle").GetComponent<SpriteRenderer> ().color=timeBlueColor;
			per=particleBlue.GetComponent<ParticleSystem> ().main;
			per2=particleBlue2.GetComponent<ParticleSystem> ().main;
			per.startColor=per2.startColor=colorP;


			boomGreen.transform.FindChild ("Circle (1)").GetComponent<SpriteRenderer> ().color = green;
			boomGreen.blockColor=boomGreen.transform.FindChild ("Circle").GetComponent<SpriteRenderer> ().color=green;
			lineGreen.endColor=lineGreen.startColor=circleGreen.color=blockGreen.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color=coinGreen.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color=coinGreen.color=blockGreen.color=blockGreenNormal.blockColor=blockGreenCoin.blockColor=blockGreenTime.blockColor=timeGreen.color=circleCoinGreen.color=colorP.color=green;
			Color timeGreenColor=green;
			timeGreenColor.a=particleAlpha;
			timeGreen.transform.FindChild ("Circle (1)").GetComponent<SpriteRenderer> ().color=timeGreen.transform.FindChild ("Circle").GetComponent<SpriteRenderer> ().color=timeGreenColor;
			per=particleGreen.GetComponent<ParticleSystem> ().main;
			per2=particleGreen2.GetComponent<ParticleSystem> ().main;
			per.startColor=per2.startColor=colorP;

			boomYellow.transform.FindChild ("Circle (1)").GetComponent<SpriteRenderer> ().color = yellow;
			boomYellow.blockColor=boomYellow.transform.FindChild ("Circle").GetComponent<SpriteRenderer> ().color=yellow;
			lineYellow.endColor=lineYellow.startColor=circleYellow.color=blockYellow.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color=coinYellow.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color=coinYellow.color=blockYellow.color=blockYellowNormal.blockColor=blockYellowCoin.blockColor=blockYellowTime.blockColor=timeYellow.color=circleCoinYellow.color=colorP.color=yellow;
			Color timeYellowColor=yellow;
			timeYellowColor.a=particleAlpha;
			timeYellow.transform.FindChild ("Circle (1)").GetComponent<SpriteRenderer> ().color=timeYellow.transform.FindChild ("Circle").GetComponent<SpriteRenderer> ().color=timeYellowColor;
			per=particleYellow.GetComponent<ParticleSystem> ().main;
			per2=particleYellow2.GetComponent<ParticleSystem> ().main;
			per.startColor=per2.startColor=colorP;
	}
	
		/// <summary>
		/// Expects at least eight colours. Indices 0 to 3 are red, green, blue and yellow, and 4 to
		/// 7 are their background shades; a shorter array throws IndexOutOfRangeException. Each
		/// Color32 converts implicitly to Color.
		/// </summary>
		public void ThemeColor(Color32[] colors)
	{
		red = colors [0];
		green=colors [1];
		blue=colors [2];
		yellow=colors [3];

		// The background shades are only stored here; ChangeColor does not read them.
		bgRed = colors [4];
		bgGreen=colors [5];
		bgBlue=colors [6];
		bgYellow=colors [7];

		ChangeColor ();

		// The background receives the new green only after the palette has been applied.
		bgColor.BackgroundChange (green);
	}

}
