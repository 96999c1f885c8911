/*
 * Connects the coin shop to Unity IAP. Start registers this object as the store listener,
 * OnInitialized keeps the controller and raises canPurchase, and OnPurchaseClicked asks the
 * controller to buy a product. Purchase results are forwarded to the SceneControl on the object
 * tagged GameController, which credits coins or reports the failure.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener {

	private IStoreController controller;
	/// <summary>
	/// Static so other scripts can read it without a reference; it is false until initialization
	/// succeeds and is set false again on failure.
	/// </summary>
	public static bool canPurchase;
	/// <summary>
	/// The store's product id of each coin pack, in the order of SceneControl.addCoinNum.
	/// </summary>
	public string[] productIds;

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
		SceneControl sceneControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<SceneControl>();
		// productIds and addCoinNum are matched by index: if the bought id is productIds[1],
		// addCoinNum[1] is credited. Returning Complete tells the store the purchase is finished
		// and need not be delivered again.
		sceneControl.OnPurchaseComplete(sceneControl.addCoinNum[System.Array.IndexOf(productIds, e.purchasedProduct.definition.id)]);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product item, PurchaseFailureReason r) {
		GameObject.FindGameObjectWithTag("GameController").GetComponent<SceneControl>().OnPurchaseFailed();
	}
	#endregion

	public void OnPurchaseClicked (string productId) {
		// Needs OnInitialized to have run, since that is the only place controller is assigned.
		controller.InitiatePurchase(productId);
	}
}
