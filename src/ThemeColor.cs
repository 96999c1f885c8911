using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A colour theme in the results store: red, green, blue, yellow and their background tints, in
/// the order ColorControl.ThemeColor reads them. Bought once for coins, applied any time after.
/// </summary>
public class ThemeColor : MonoBehaviour {
	public Color32[] colors = new Color32[8];
	public int price;
	public Button buyButton;
	public Text priceText;
	ColorControl colorControl;
	SceneControl sceneControl;

	void Start() {
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		colorControl = gameController.GetComponent<ColorControl>();
		sceneControl = gameController.GetComponent<SceneControl>();
		InitialBuyButton();
	}

	bool Owned() {
		return PlayerPrefs.GetInt("Theme_" + name) == 1;
	}

	public void InitialBuyButton() {
		bool owned = Owned();
		priceText.text = owned ? "✓" : price.ToString();
		buyButton.interactable = owned || PlayerPrefs.GetInt("Coin") >= price;
	}

	public void BuyTheme() {
		if (!Owned()) {
			if (PlayerPrefs.GetInt("Coin") < price) {
				return;
			}
			PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") - price);
			PlayerPrefs.SetInt("Theme_" + name, 1);
			sceneControl.SetTotalCoin();
			sceneControl.SetAddSkillButton();
		}
		colorControl.ThemeColor(colors);
	}
}
