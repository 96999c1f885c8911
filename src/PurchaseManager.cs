using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener {

	private IStoreController controller;
	/// <summary>
	/// Static so other scripts can check store availability; it stays false until initialization
	/// succeeds.
	/// </summary>
	public static bool canPurchase;

	void Start () {
		StandardPurchasingModule module = StandardPurchasingModule.Instance();
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
		UnityPurchasing.Initialize(this, builder);
	}

	#region Interface implementations
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		this.controller = controller;
		canPurchase = true;
	}

	public void OnInitializeFailed (InitializationFailureReason error) {
		canPurchase = false;
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e) {
		// Every purchase is reported complete right away, so the store will not redeliver it.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product item, PurchaseFailureReason r) {
		GameObject.FindGameObjectWithTag("GameController").GetComponent<SceneControl>().OnPurchaseFailed();
	}
	#endregion

	public void OnPurchaseClicked (string productId) {
		// Throws if called before OnInitialized has set the controller.
		controller.InitiatePurchase(productId);
	}
}
