/*
 * Picks the ad-service IDs for one store and starts the ad SDK with them. The store comes from a
 * static initializer set to ChinaStore, so only that case of SetAdsID runs. Awake fills the IDs
 * before Start initializes and preloads, relying on Unity calling Awake before Start on the same
 * object.
 */
using UnityEngine;

public class PreloadAds : MonoBehaviour {

	/// <summary>
	/// Only read through the StoreType property, so it stays fixed for the app's lifetime and is
	/// shared by all instances.
	/// </summary>
	private static StoreType storeType = StoreType.ChinaStore;
	private LoadData data;
	/// <summary>
	/// Hidden from the Inspector; any serialized values are overwritten by SetAdsID in Awake.
	/// </summary>
	[HideInInspector] public string adsID;
	[HideInInspector] public string adsID_Arcade;
	[HideInInspector] public string adsID_Strategy;
	[HideInInspector] public string adsID_Extreme;
	[HideInInspector] public string adsID_DoubleCoin;

	public static StoreType StoreType { get { return storeType; } }

	void Awake () {
		SetAdsID();
	}

	void Start () {
		Together.TGSDK.Initialize( adsID );
		Together.TGSDK.PreloadAd();
	}

	void SetAdsID () {
		switch (StoreType) {
		case StoreType.ChinaStore:
 			adsID = "YOUR_CHINASTORE_APP_ID";
 			adsID_Arcade = "YOUR_CHINASTORE_ARCADE_AD_ID";
 			adsID_Strategy = "YOUR_CHINASTORE_STRATEGY_AD_ID";
 			adsID_Extreme = "YOUR_CHINASTORE_EXTREME_AD_ID";
 			adsID_DoubleCoin = "YOUR_CHINASTORE_DOUBLECOIN_AD_ID";
			break;
		case StoreType.GooglePlay:
 			adsID = "YOUR_GOOGLEPLAY_APP_ID";
 			adsID_Arcade = "YOUR_GOOGLEPLAY_ARCADE_AD_ID";
 			adsID_Strategy = "YOUR_GOOGLEPLAY_STRATEGY_AD_ID";
 			adsID_Extreme = "YOUR_GOOGLEPLAY_EXTREME_AD_ID";
 			adsID_DoubleCoin = "YOUR_GOOGLEPLAY_DOUBLECOIN_AD_ID";
			break;
		case StoreType.iOS:
 			adsID = "YOUR_IOS_APP_ID";
 			adsID_Arcade = "YOUR_IOS_ARCADE_AD_ID";
 			adsID_Strategy = "YOUR_IOS_STRATEGY_AD_ID";
 			adsID_Extreme = "YOUR_IOS_EXTREME_AD_ID";
 			adsID_DoubleCoin = "YOUR_IOS_DOUBLECOIN_AD_ID";
			break;
		}
	}

}
