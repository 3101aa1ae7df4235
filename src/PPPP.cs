using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using MiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class PPPP : MonoBehaviour, IStoreListener
{

	#region Initialize In Inspector

    // IAP Product Commands	
	public static string kCoins2000 = "gg_2000";
	public static string kCoins10000 = "gg_10000";
	public static string kCoins50000 = "gg_50000";
	public static string kCoins100000 = "gg_100000";
	public static string kCoins500000 = "gg_500000";
	public static string kPromo = "gg_promo";
	public static string kPromo2 = "gg_holiday";
	public static string kPromo3 = "gg_holiday_300";

    #endregion

    #region IAP Items

	// Restore User Button (For restoring Users only in iOS)
	[SerializeField]
	private GameObject restoreButton;

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private ObscuredString amazonUserId;
	private string platform;
	private int platformID;
	/// <summary>
	/// Order matters: coinsValue is indexed by the same position, so index 2 "gg_50000" pairs with
	/// 250. Inserting or reordering an entry here without the same change in coinsValue grants the
	/// wrong amount.
	/// </summary>
	private string[] coins = {kCoins2000, kCoins10000, kCoins50000, kCoins100000, kCoins500000, kPromo, kPromo2};
	public static int[] coinsValue = {10, 50, 250, 500, 2000, 150, 650};
	private ConfigurationBuilder builder = null;

    private static System.Action<bool> bfn;

    private enum IAPTYPE {
		Gems
	}

    #endregion

	void Start()
	{
		StartIAPLoad();

    } // start

    void StartIAPLoad()
	{
		if (builder == null) {
			builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		}
		// Initialization starts only when no earlier instance has already received a controller.
		if (m_StoreController == null) {
			InitializePurchasing ();
		}
        // Also ready to set up user's platform
        if (Application.platform == RuntimePlatform.Android) {
			platform = "Android";
			platformID = 1;

		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			platform = "Apple";
			platformID = 2;

        } else {
			platform = "Windows";
			platformID = 3;

        }
    } // startiapload

    #region InitIAP
    public void InitializePurchasing() {
        // m_StoreController is static, so a second instance of this component does not add the
        // products or initialize the store again.
        if (IsInitialized()) return;
		for (int i=0; i<coins.Length; i++)
        {
			builder.AddProduct(coins[i], ProductType.Consumable);
        }

		UnityPurchasing.Initialize(this, builder);

    }

    /// <summary>
    /// A controller without an extension provider would break RestorePurchases and the Amazon id
    /// lookup, so both are required.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

	public void BuyProductID(string productId) {
		try {
            if (IsInitialized()) {
                Product product = m_StoreController.products.WithID (productId);
                // WithID returns null for ids not registered in InitializePurchasing. In that
                // case, and for unavailable products, the attempt is only logged.
                if (product != null && product.availableToPurchase) {
					string details = string.Format ("Purchasing product asychronously: '{0}'", product.definition.id);
					MyAnalytics.LogClick(details, "Purchase");
                    m_StoreController.InitiatePurchase (product);
                } else {
					MyAnalytics.LogFail("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", "IAP");
                }
            } else {
				MyAnalytics.LogFail("BuyProductID FAIL. Not initialized.", "IAP");
            }
        } catch (Exception ex) {
			MyAnalytics.LogFail("BuyProductID: FAIL. Exception during purchase. " + ex, "IAP");
		}
	}

	public void RestorePurchases() {
        if (!IsInitialized()) {
			MyAnalytics.LogFail("RestorePurchases FAIL. Not initialized.", "IAP");
            return;
        }

		// Restore is offered only on Apple platforms. Elsewhere, consumables are not restored.
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer) {
			IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			apple.RestoreTransactions((bool result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
			});
		}
		else {
			MyAnalytics.LogFail("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, "IAP");
        }
    }

    private void SetupPackages()
    {
		for (int i=0; i<coins.Length; i++)
        {
            Product currentProduct = m_StoreController.products.WithID(coins[i]);
			// Promo products feed the sale banner instead of the regular IAP list, and they use
			// coinsValue for the displayed amount.
			if (coins[i] == kPromo) {
				GameController.instance.hud.salePromo.Init(coinsValue[i], currentProduct.metadata.localizedPriceString, coins[i]);
            }
			else if (coins[i] == kPromo2)
            {
				GameController.instance.hud.salePromo.Init(coinsValue[i], currentProduct.metadata.localizedPriceString, coins[i]);
            }
			else // IAP
            {
				GameController.instance.hud.uiIap.InitIAP(currentProduct, coins[i], i);
			}
		}
    }
    #endregion

    #region IStoreListator
    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Stored here because _Validate sends it as "aid" for Amazon purchases.
        amazonUserId = extensions.GetExtension<IAmazonExtensions>().amazonUserId;

        // The store's product metadata is available only after OnInitialized, so the shop UI is
        // filled from here.
        SetupPackages();
	}


    public void OnInitializeFailed(InitializationFailureReason error) {
		MyAnalytics.LogFail (string.Format("OnInitializeFailed InitializationFailureReason:{0}", error), "IAP");
    }

	private IEnumerator _LogIt(Product product, int success) {

        string receipt = product.receipt;

        var wrapper = Json.Deserialize(receipt) as Dictionary<string, object>;
		if (null == wrapper) {
			throw new InvalidReceiptDataException();
		}


        // For Apple the payload is a string. For Google it's a dictionary
        string payload = (string)wrapper["Payload"]; 
		// On Google the payload is itself a JSON string. Its "json" entry is parsed again below to
		// reach orderId and purchaseToken.
		Dictionary<string, object> details = Json.Deserialize(payload) as Dictionary<string, object>;
		string transId = product.transactionID;

		int[] productInfo = CheckIfProductIdIsGood(product.definition.id);

		string url = "https://iap-server.example/app/validation.php";
		WWWForm form = new WWWForm();
		
		//The unique identifier of your user.
		form.AddField("uid", GameController.instance.uid);
		
		//The value of the items in the bundle that was just purchased.
		form.AddField("val", productInfo[1] > -1 ? coinsValue[productInfo[1]] : 0);
		
		//The platform that the user is on. 1 for Android, 2 for iOS and 3 for Windows.
		form.AddField("plat", platformID);
		
		//Whether the purchase was successful.
		form.AddField("succ", success);
		
		//An encoded salted hash to prevent someone from changing this data before sending it to the server.
		form.AddField("ss", Helpers.Md5Sum(GameController.instance.uid + "YOUR_VALIDATION_SALT"));

        //The package the user bought. This will be used to determine what to give them.
        form.AddField ("pack", product.definition.id);

        // platformID is set in StartIAPLoad, so it stays 0 if Start has not run yet.
        if (platformID == 1) { 							//Only Android platforms
			string json = (string)details["json"];
			Dictionary<string, object> jsonPayload = Json.Deserialize(json) as Dictionary<string, object>;
			if (jsonPayload.ContainsKey("orderId")) {	//new api has 'orderId'	instead 'purchase_state'
														//Only Android new api.
				transId = (string)jsonPayload ["purchaseToken"];
				form.AddField ("oid", (string)jsonPayload ["orderId"]);
			}
		} else if (platformID == 2) { 					//Only iOS platforms
			//iOS payload.  These do not exist on android, so be wary of blank keys being sent.
			form.AddField("payload",payload);
		}
			
		//The id for the purchase. This is used to prevent replay attacks.
		form.AddField("trans", transId);

        WWW hs_get = new WWW(url, form);

		yield return hs_get;
		
		if (hs_get.error != null) {
			MyAnalytics.LogFail(hs_get.error, "IAP");
			yield return null;
		}
	} // _LogIt

	private IEnumerator _Validate(Product product) {
		int[] productInfo = CheckIfProductIdIsGood(product.definition.id);

		string url = "https://iap-server.example/app/validation.php";
		WWWForm form = new WWWForm();
		
		//The unique identifier of your user.
		form.AddField("uid", GameController.instance.uid);
		form.AddField("aid", (string)amazonUserId);
		//The value of the items in the bundle that was just purchased.
		form.AddField("val", productInfo[1] > -1 ? coinsValue[productInfo[1]] : 0);
		
		//The platform of the purchase. 0 is sent for Amazon.
		form.AddField("plat", 0);
		
		//Whether the purchase was successful.
		form.AddField("succ", 1);
		
		//An encoded salted hash to prevent someone from changing this data before sending it to the server.
		form.AddField("ss", Helpers.Md5Sum(GameController.instance.uid + "YOUR_VALIDATION_SALT"));

        //The package the user bought. This will be used to determine what to give them.
        form.AddField ("pack", product.definition.id);
		
		//The id for the purchase. This is used to prevent replay attacks.
		form.AddField("trans", product.transactionID);

		WWW hs_get = new WWW(url, form);

		yield return hs_get;
		
		if (hs_get.error != null) {
			yield return null;
		} else {
			if (hs_get.text.Length > 0 && hs_get.text != string.Empty) {
				// The server answers "package,uid". Each part is a salted MD5 checked against
				// locally computed hashes, and both must match before the item is unlocked.
				string[] rows = hs_get.text.Split(',');
				if (rows.Length != 2) {
					MyAnalytics.LogFail("Invalid AMAZON Receipt:" + product.definition.id, "IAP");
				} else {
					string _package = rows [0];
					string _uid = rows [1];

					if (Helpers.Md5Sum ("YOUR_AMAZON_SALT" + GameController.instance.uid) != _uid) {
						MyAnalytics.LogFail ("Invalid AMAZON UID Receipt:" + GameController.instance.uid, "IAP");
					} else if (Helpers.Md5Sum ("YOUR_AMAZON_SALT" + product.definition.id) != _package) {
						MyAnalytics.LogFail ("Invalid AMAZON PACKAGE Receipt:" + GameController.instance.uid, "IAP");
					} else {
						//Success
						if (productInfo [0] > -1) {
							UnlockItem (productInfo [0], productInfo [1]);
						} else {
							MyAnalytics.LogFail ("Invalid Receipt:" + product.definition.id, "IAP");
						}
					}

				}
				// Any non-empty response closes the transaction, even when the row count or hashes
				// are wrong and nothing was granted.
				m_StoreController.ConfirmPendingPurchase(product);
			} else {
				yield return null;
			}
		}
	} // _Validate
	
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		if (GameController.instance.AMAZON) {
			StartCoroutine (_Validate (args.purchasedProduct));
			// Pending keeps the transaction open until _Validate calls ConfirmPendingPurchase. If
			// the request errors or returns empty text, it is never confirmed, and the store
			// delivers it again later.
			return PurchaseProcessingResult.Pending;
		} else {
			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

			string productId = string.Empty;

            try {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate (args.purchasedProduct.receipt);
                // Every receipt must name a known product, be a GooglePlayReceipt and carry this
                // app's bundle id. Anything else throws IAPSecurityException, which the catch
                // below turns into a logged rejection.
                foreach (IPurchaseReceipt productReceipt in result) {
					productId = productReceipt.productID;
					int[] idCheck = CheckIfProductIdIsGood(productId);
					if (idCheck[0] > -1) {
                        GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
						if (google != null) {
							if (!string.Equals (google.packageName, Application.bundleIdentifier, StringComparison.Ordinal)) {
								MyAnalytics.LogFail ("FAKE PURCHASE:" + google.packageName, "IAP");
								StartCoroutine (_LogIt (args.purchasedProduct, 0));
								throw new IAPSecurityException ();
							}
							int[] googleIdCheck = CheckIfProductIdIsGood(google.productID);
							if (googleIdCheck [0] > -1) {
								UnlockItem (googleIdCheck [0], googleIdCheck [1]);
								StartCoroutine (_LogIt (args.purchasedProduct, 1));
							} else {
								// we purchased a product that doesn't exist in our game?
								StartCoroutine (_LogIt (args.purchasedProduct, 0));
								MyAnalytics.LogFail ("Invalid Receipt:" + google.productID, "IAP");
								throw new IAPSecurityException ();
							}
						} else {
							// Not Google? We purchased a product that doesn't exist in our game?
							StartCoroutine (_LogIt (args.purchasedProduct, 0));
							MyAnalytics.LogFail("FAKE PURCHASE:" + productId, "IAP");
							throw new IAPSecurityException();
						}
					} else {
						MyAnalytics.LogFail("FAKE PURCHASE:" + productId, "IAP");
						throw new IAPSecurityException();
					}
                    // If the purchased product is consumable and its receipt validates, then
                    // the purchase is valid and we can allow the user access their item.
					Product cProduct = m_StoreController.products.WithID(productId);
					MyAnalytics.LogTransaction(cProduct.metadata.isoCurrencyCode, cProduct.metadata.localizedPriceString, productId, platform);
                }
            } catch (IAPSecurityException) {
				StartCoroutine(_LogIt(args.purchasedProduct, 0));
				MyAnalytics.LogFail("Invalid Receipt:" + args.purchasedProduct.definition.id, "IAP");

                // If the purchase is deemed invalid, we should not assume ownership 
                // of the named product (or provide/water it).
                return PurchaseProcessingResult.Complete;
            } catch (Exception ex) {
				StartCoroutine(_LogIt(args.purchasedProduct, 0));
				MyAnalytics.LogFail("Invalid Validation: " + ex + " ID:" + args.purchasedProduct.transactionID, "IAP");
				GameController.instance.PotentialPurchaseHack();

				// Any other validation error is also closed as Complete, after flagging the player
				// through PotentialPurchaseHack.
				return PurchaseProcessingResult.Complete;
			}
		} // else

        return PurchaseProcessingResult.Complete;
    } // ProcessPurchase

	private void UnlockItem(int category, int id){
		switch (category) {
        case (int)IAPTYPE.Gems:
            GameController.instance.goods.AddGem(coinsValue[id]);
			GameController.instance.sound.PlaySfx(Sfx.combineSuccess);
			GameController.instance.hud.characterCreate.UpdateGemText();
			// The purchase flag and cloud save run after the gems are added, so the saved state
			// includes them.
			GameController.instance.goods.HasPurchased();
			GameController.instance.social.SaveToCloud();
			break;
		}
		// After a promo is bought, the sale banner is hidden so it cannot be offered again in this
		// session.
		if (coins[id] == kPromo || coins[id] == kPromo2) {
			GameController.instance.hud.salePromo.Hide();
		}
	} // UnlockItem
	/// <summary>
	/// Returns {category, index into coins}. For example "gg_50000" gives {0, 2}. An id not in
	/// coins gives {-1, -1}. The match is ordinal, so case must be exact.
	/// </summary>
	private int[] CheckIfProductIdIsGood(string productId){

		int[] results = new int[2]{ -1, -1 };
		// Get Gems
		if (results [0] == -1) {
			for (int i = 0; i < coins.Length; i++) {
				if (string.Equals (productId, coins [i], StringComparison.Ordinal)) {
					results [0] = (int)IAPTYPE.Gems;
					results [1] = i;
					break;	
				}
			}
		}

		return results;
	} // CheckIfProductIdIsGood

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
		MyAnalytics.LogFail("OnPurchaseFailed " + product.definition.id + " FailReason: " + failureReason, "IAP");
    }
    #endregion
}
