/*
 * Handles a click on one store option by first storing the clicked object's name on the parent
 * GameStoreScreenCtrl, then replacing it with a fixed purchase key. Most options are also logged
 * to both analytics services. Every purchasable option ends by opening the purchase-confirmation
 * popup through that same controller. The close option instead asks whichever screen controller
 * sits two levels up, chosen by that object's name, to remove the store content, and returns
 * early. The restore option starts a restore through the billing path picked by
 * GameManager.STORE_TYPE and never opens the popup.
 */
using UnityEngine;

public class OnStoreOptSelection : MonoBehaviour {
	private void OnClick() {
		// The raw name is stored before any branch, so a name matching no branch below keeps it as
		// selectedOpt and still reaches the confirmation popup.
		transform.parent.GetComponent<GameStoreScreenCtrl>().selectedOpt = name;// Get the name of the store item and save it
		// Close hands control back to the grandparent screen; if that object's name matches none
		// of the three checked, nothing is removed, and the return still keeps the popup from
		// opening.
		if (name == "CloseBtn") {
			GameManager.Instance.GoogleAnalytics.LogEvent("StoreOptions", "Close", "Close button selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StoreOptions:Close:Close button selected");
			// Go To Main Game Screens
			if (transform.parent.parent.name == "GameMenuContent") {
				transform.parent.parent.GetComponent<GameMenuScreenCtrl>().RemoveGameStoreContent();
			} else if (transform.parent.parent.name == "GamePackContent") {
				transform.parent.parent.GetComponent<GamePackScreenCtrl>().RemoveGameStoreContent();
			} else if (transform.parent.parent.name == "GamePlayContent") {
				transform.parent.parent.GetComponent<GamePlayController>().RemoveGameStoreContent();
			}
			return;
		}
		// Set the name of the selected item for purchase confirmation functionality
		if (name == "MainPack") {
			GameManager.Instance.GoogleAnalytics.LogEvent("StoreOptions", "Main", "Main pack selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StoreOptions:Main:Main Pack selected");
			// Each pack branch overwrites the raw object name with the key that the confirmation
			// step will act on.
			transform.parent.GetComponent<GameStoreScreenCtrl>().selectedOpt = "main";
		} else if (name == "GoalKeeperPack") {
			// These three player packs only set their key and log no analytics event.
			transform.parent.GetComponent<GameStoreScreenCtrl>().selectedOpt = "batsmen";
		} else if (name == "MidFielderPack") {
			transform.parent.GetComponent<GameStoreScreenCtrl>().selectedOpt = "bowlers";
		} else if (name == "StrikerPack") {
			transform.parent.GetComponent<GameStoreScreenCtrl>().selectedOpt = "captain";
		} else if (name == "UnlockAllPacks") {
			GameManager.Instance.GoogleAnalytics.LogEvent("StoreOptions", "Unlock All", "Unlock All packs selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StoreOptions:Unlock All Packs:Unlock All packs selected");
			transform.parent.GetComponent<GameStoreScreenCtrl>().selectedOpt = "all_packs";
		} else if (name == "20HintsPack") {
			GameManager.Instance.GoogleAnalytics.LogEvent("StoreOptions", "20 Hints", "20 Hints packs selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StoreOptions:20 Hints:20 Hints pack selected");
			transform.parent.GetComponent<GameStoreScreenCtrl>().selectedOpt = "hints_20";
		} else if (name == "50HintsPack") {
			GameManager.Instance.GoogleAnalytics.LogEvent("StoreOptions", "50 Hints", "50 Hints packs selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StoreOptions:50 Hints:50 Hints pack selected");
			transform.parent.GetComponent<GameStoreScreenCtrl>().selectedOpt = "hints_50";
		} else if (name == "100HintsPack") {
			GameManager.Instance.GoogleAnalytics.LogEvent("StoreOptions", "100 Hints", "100 Hints packs selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StoreOptions:100 Hints:100 Hints pack selected");
			transform.parent.GetComponent<GameStoreScreenCtrl>().selectedOpt = "hints_100";
		} else if (name == "RestorePurchaseBtn") {
			// On the Pixtel store a restore click does nothing at all: it returns before logging,
			// and selectedOpt keeps the raw button name.
			if (GameManager.STORE_TYPE == GameManager.STORE.Pixtel) {
				return;
			}
			GameManager.Instance.GoogleAnalytics.LogEvent("StoreOptions", "Restore", "Restore purchases selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StoreOptions:Restore:Restore purchases selected");
			transform.parent.GetComponent<GameStoreScreenCtrl>().selectedOpt = "restore";
			// If Store is SingTel do purchase else do it by Unibiller
			if ((GameManager.STORE_TYPE == GameManager.STORE.SingTel) && GameManager.STORE_TYPE != GameManager.STORE.Fortumo && GameManager.STORE_TYPE != GameManager.STORE.Pixtel) {
				PlayPhone.Billing.RestorePurchases();
			} else if (GameManager.STORE_TYPE == GameManager.STORE.Fortumo) {
				transform.parent.FindChild("FortumoStore").gameObject.GetComponent<FortumoStore>().RestorePurchase();
			} else if (GameManager.STORE_TYPE != GameManager.STORE.Pixtel) {
				Unibiller.restoreTransactions();
			}
		}
		// If name of the item is RestorePurchaseBtn conformation will be skipped and trigger the store screen controller to do the purchase confirmation
		if (name != "RestorePurchaseBtn") {
			// Pop-up the conformation alert box
			transform.parent.GetComponent<GameStoreScreenCtrl>().AddConfirmationPopup(GameManager.Instance._myLanguage.PURCHASE_CONFIRMATION, GameManager.Instance._myLanguage.YES, GameManager.Instance._myLanguage.NO, "forConfirmation");
		}
	}
}
