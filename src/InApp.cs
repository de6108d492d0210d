/*
 * Wraps the Prime31 IAP plugin as a singleton component that initializes billing, fetches product
 * data and runs consumable, non-consumable and restore purchases. Each purchase result goes
 * through OnMakePurchase. That method calls the action passed to the purchase call, or else the
 * callback registered for that product id. The result is then shown in a popup through the
 * GameController found in Start. Purchases and restores first call request, which refreshes
 * product data when Android purchased items are already known.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Prime31;

/// <summary>
/// Instance access and the AfterInitInstance hook come from Singleton&lt;InApp&gt;.
/// </summary>
public class InApp : Singleton<InApp> {
    private string[] crossProductIds;

    /// <summary>
    /// Both id arrays hold the same nine product constants and are passed as the iOS and Android
    /// lists to requestProductData.
    /// </summary>
    private string[] androidSkus = new string[] {
        PURCHASE_COMMERCIAL_ID, PURCHASE_SKIP_ID, PURCHASE_FOREST_ID,
        PURCHASE_PIRATE_SHIP_ID, PURCHASE_SALAD_ID, PURCHASE_BALLOON_ID,
        PURCHASE_CANDY_ID, PURCHASE_BALL_ID, PURCHASE_STRAWBERRY_ID
    };

    private string[] iosProductIds = new string[] {
        PURCHASE_COMMERCIAL_ID, PURCHASE_SKIP_ID, PURCHASE_FOREST_ID,
        PURCHASE_PIRATE_SHIP_ID, PURCHASE_SALAD_ID, PURCHASE_BALLOON_ID,
        PURCHASE_CANDY_ID, PURCHASE_BALL_ID, PURCHASE_STRAWBERRY_ID
    };

    /// <summary>
    /// Fallback callbacks keyed by product id, with at most one per id, consulted only when a
    /// purchase call passes no action of its own.
    /// </summary>
    private Dictionary<string, PurchaseAction> purchaseEvent = new Dictionary<string, PurchaseAction>();

    public delegate void PurchaseAction(string v, bool didSucceed);

    public static string PURCHASE_COMMERCIAL_ID = "purchasetest";
    public static string PURCHASE_SKIP_ID = "purchaseskip";
    public static string PURCHASE_FOREST_ID = "purchaseforest";
    public static string PURCHASE_PIRATE_SHIP_ID = "purchasepirate";
    public static string PURCHASE_SALAD_ID = "purchasesalad";
    public static string PURCHASE_BALLOON_ID = "purchaseballon";
    public static string PURCHASE_CANDY_ID = "purchasecandy";
    public static string PURCHASE_BALL_ID = "purchaseball";
    public static string PURCHASE_STRAWBERRY_ID = "purchasestrawberrys";

    /// <summary>
    /// Initializes IAP with the key, then requests product data and only logs what arrives. A
    /// second request is scheduled one second later.
    /// </summary>
    public override void AfterInitInstance() {
        crossProductIds = androidSkus;
        string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        IAP.init(key);

        IAP.requestProductData(iosProductIds, androidSkus, productList => {
            Debug.Log("Product list received");
            Prime31.Utils.logObject(productList);
            Debug.Log("androidPurchasedItems list received");
            Prime31.Utils.logObject(Prime31.IAP.androidPurchasedItems);
        }
        );
        // Invoke looks the method up by its name string, so renaming request silently stops this
        // call.
        Invoke("request", 1);
    }

    private int requestTimes = 0;

    /// <summary>
    /// Does nothing while no Android purchased items are known; otherwise it requests and logs
    /// product data again.
    /// </summary>
    private void request() {
        if (Prime31.IAP.androidPurchasedItems.Count == 0)
        {
            return;
        }
        IAP.requestProductData(iosProductIds, androidSkus, productList => {
            Debug.Log("Product list received");
            Prime31.Utils.logObject(productList);
            Debug.Log("androidPurchasedItems list received");
            Prime31.Utils.logObject(Prime31.IAP.androidPurchasedItems);
        }
        );
        if (Prime31.IAP.androidPurchasedItems.Count == 0)
        {
            // requestTimes is never reset, and rescheduling happens only while the incremented
            // count stays below 10, so at most nine times over the component's life.
            if (++requestTimes < 10)
            {
                Invoke("request", 1);
            }
        }
    }

    string EncryptOrDecrypt(string text, string key)
    {
        string result = string.Empty;

        for (int i = 0; i < text.Length; i++)
            result += (char)(text[i] ^ key[i % key.Length]);

        return result;
    }

    string EncryptOrDecrypt(string text, int v)
    {
        string result = string.Empty;

        for (int i = 0; i < text.Length; i++)
            result += (char)(text[i] + v);

        return result;
    }

    /// <summary>
    /// Registers the singleton as early as Unity allows, before any Start runs.
    /// </summary>
    private void Awake() {
        InitInstance();
    }

    private GameController gameController;

    /// <summary>
    /// Popups in the purchase and restore callbacks use gameController. A scene without a
    /// GameController leaves it null for those calls.
    /// </summary>
    void Start() {
        gameController = Object.FindObjectOfType<GameController>();
    }

    /// <summary>
    /// Adds or replaces, so the most recent registration for a product id wins.
    /// </summary>
    public void AddCallbackForPurchace(string productId, PurchaseAction PurchaseAction) {
        if (!purchaseEvent.ContainsKey(productId)) {
            purchaseEvent.Add(productId, PurchaseAction);
            return;
        }

        purchaseEvent[productId] = PurchaseAction;
    }

    /// <summary>
    /// Sends a consumable purchase; the callback marks errors containing "response: 7" as success.
    /// The result handler runs before the optional popup.
    /// </summary>
    public void PurchaceConsumable(string productId, PurchaseAction purchaseAction = null, bool isShowDialog = true) {
        request();
        IAP.purchaseConsumableProduct(productId, (didSucceed, error) => {
            if (error != null && error.Contains("response: 7")) {
                didSucceed = true;
            }
            Debug.Log("purchasing product " + productId + " result: " + didSucceed);
            if (!didSucceed) {
                Debug.Log("purchase error: " + error);
            }
            OnMakePurchase(productId, didSucceed, purchaseAction);
            if (isShowDialog) {
                if (didSucceed) {
                    gameController.GetGUIController().PopUpWindow.WaitConfirm(null, "PURCHASE SUCCEEDED");
                }
                else {
                    gameController.GetGUIController().PopUpWindow.WaitConfirm(null, "PURCHASE FAILED");
                }
            }
        }
        );
    }

    /// <summary>
    /// Same flow as PurchaceConsumable, but uses the non-consumable purchase call.
    /// </summary>
    public void PurchaceNonConsumable(string productId, PurchaseAction purchaseAction = null, bool isShowDialog = true) {
        request();
        IAP.purchaseNonconsumableProduct(productId, (didSucceed, error) => {
            if (error != null&&error.Contains("response: 7"))
            {
                didSucceed = true;
            }
            Debug.Log("purchasing product " + productId + " result: " + didSucceed);
            if (!didSucceed) {
                Debug.Log("purchase error: " + error);
            }
            OnMakePurchase(productId, didSucceed, purchaseAction);
            if (isShowDialog) {
                if (didSucceed) {
                    gameController.GetGUIController().PopUpWindow.WaitConfirm(null, "PURCHASE SUCCEEDED");
                }
                else {
                    gameController.GetGUIController().PopUpWindow.WaitConfirm(null, "PURCHASE FAILED");
                }
            }
        }
        );
    }

    /// <summary>
    /// Reports every Android purchased item already known as a successful purchase. It then asks
    /// the plugin to restore transactions, each of which is reported the same way with its own
    /// popup.
    /// </summary>
    public void Restore() {
        request();
        bool isRestored = false;
        foreach (GooglePurchase androidPurchasedItem in IAP.androidPurchasedItems) {
            OnMakePurchase(androidPurchasedItem.productId, true);
            isRestored = true;
        }

        Prime31.IAP.restoreCompletedTransactions(productId => {
            OnMakePurchase(productId, true);
            isRestored = true;
            gameController.GetGUIController().PopUpWindow.WaitConfirm(null, "RESTORE SUCCEEDED");
        }
        );
        // Picks the popup from isRestored as it stands when this line runs.
        if (isRestored) {
            gameController.GetGUIController().PopUpWindow.WaitConfirm(null, "RESTORE SUCCEEDED");
        }
        else {
            gameController.GetGUIController().PopUpWindow.WaitConfirm(null, "RESTORE FAILED");
        }
    }

    /// <summary>
    /// An explicit action takes precedence and the registered callback is then skipped. With no
    /// action and no registration, the result is dropped.
    /// </summary>
    private void OnMakePurchase(string productID, bool didSucceed, PurchaseAction purchaseAction = null) {
        if (purchaseAction != null) {
            purchaseAction(productID, didSucceed);
        }
        else {
            if (purchaseEvent.TryGetValue(productID, out purchaseAction)) {
                purchaseAction(productID, didSucceed);
            }
        }
    }
}
