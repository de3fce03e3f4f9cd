/*
 * Drives the store screen: it labels and lays out the pack and hint items, marks packs already
 * unlocked, and runs the yes/no confirmation before a purchase. Awake turns on the child store
 * object for the active GameManager.STORE_TYPE. Start localizes the text, positions the three
 * parts of the unlock-all title, and fills prices from Unibiller for store types that use it.
 * selectedOpt and paymentProcessStatus are the state shared between AddConfirmationPopup and
 * RemoveConfirmationPopup. RemoveConfirmationPopup turns a confirmed choice into a
 * GameManager.BuyIAP call and then resets both fields.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GameStoreScreenCtrl : MonoBehaviour {

	/// <summary>
	/// AddConfirmationPopup calls NotificationPopupCtrl on the instance without a null check. The
	/// prefab therefore has to carry that component.
	/// </summary>
	public 	GameObject 		GameConfirmationPrefab;
	private GameObject		_confirmationPopup;
	/// <summary>
	/// Short key for the chosen item, such as "main" or "hints_50". RemoveConfirmationPopup maps it
	/// to a product ID and empties it on every call that gets past its null-popup check.
	/// </summary>
	public 	string 			selectedOpt 		= string.Empty;
	/// <summary>
	/// Only "forConfirmation" makes the Yes button buy; with any other status the popup simply
	/// closes.
	/// </summary>
	public  string  		paymentProcessStatus = string.Empty;
	
	/// <summary>
	/// The status is stored first so that RemoveConfirmationPopup knows what Yes means. The popup
	/// is parented under this object and placed at z -2, in front of the screen's items.
	/// </summary>
	public void AddConfirmationPopup(string msg, string yesBtn, string noBtn, string status){
		Debug.Log("AddConfirmationPopup " + msg + " " + status);
		paymentProcessStatus	= status;
		_confirmationPopup = NGUITools.AddChild(gameObject, GameConfirmationPrefab);
		_confirmationPopup.name = "ConfirmationContent";
		_confirmationPopup.GetComponent<NotificationPopupCtrl>().UpdateNotificationPopup(msg, yesBtn, noBtn);
		_confirmationPopup.transform.localPosition = new Vector3(0, 0 , -2);
	}
	
	public void RemoveConfirmationPopup(string actionName){
		Debug.Log("RemoveConfirmationPopup");
		// With no popup open the call returns early, which also leaves selectedOpt and
		// paymentProcessStatus unchanged.
		if(_confirmationPopup == null)  
		{
			Debug.Log("RemoveConfirmationPopup: inside return condition");
			return; 
		}
		if(paymentProcessStatus == "forConfirmation"){
			// Only the action name YesBtn confirms; any other name is logged as a cancel.
			if(actionName == "YesBtn")
			{
                GameManager.Instance.GoogleAnalytics.LogEvent("Store", "Purchase", "Confirm Purchase", 0);
                GameAnalytics.NewDesignEvent("Store:Purchase:Confirm Purchase");
                
				// An unmatched selectedOpt buys nothing, but the popup is still closed and the
				// state reset below.
				if(selectedOpt == "main"){
					GameManager.Instance.BuyIAP(GameManager.COMPLETE_IN_APP_PRODUCT_ID);
				}else if(selectedOpt == "batsmen"){
					GameManager.Instance.BuyIAP(GameManager.UNLOCK_BATSMEN_PACK);
				}else if(selectedOpt == "bowlers"){
					GameManager.Instance.BuyIAP(GameManager.UNLOCK_BOWLER_PACK);
				}else if(selectedOpt == "captain"){
					GameManager.Instance.BuyIAP(GameManager.UNLOCK_CAPTAIN_PACK);
				}else if(selectedOpt == "all_packs"){
					GameManager.Instance.BuyIAP(GameManager.UNLOCK_ALL_PACKS);
				}else if(selectedOpt == "hints_20"){
					GameManager.Instance.BuyIAP(GameManager.HINT_PRODUCT_ID);
				}else if(selectedOpt == "hints_50"){
                    GameManager.Instance.BuyIAP(GameManager.HINT_50_PRODUCT_ID);
				}else if(selectedOpt == "hints_100"){
                    GameManager.Instance.BuyIAP(GameManager.HINT_100_PRODUCT_ID);
				}
                
                
				// Every branch destroys the popup and clears its reference and status. The null
				// check at the top then stops a second removal from doing anything.
				Destroy(_confirmationPopup);
				_confirmationPopup = null;
				paymentProcessStatus	= string.Empty;
			}else{
				Debug.Log("RemoveConfirmationPopup: inside else condition");
                GameManager.Instance.GoogleAnalytics.LogEvent("Store", "Purchase", "Cancel Purchase", 0);
                GameAnalytics.NewDesignEvent("Store:Purchase:Cancel Purchase");
				Destroy(_confirmationPopup);
				_confirmationPopup = null;
				paymentProcessStatus	= string.Empty;
			}
		}else{
			Destroy(_confirmationPopup);
			_confirmationPopup = null;
			paymentProcessStatus	= string.Empty;
		}
		selectedOpt = string.Empty;
	}

	// Use this for initialization
	void Awake()
	{
        // Only the child for the active store type is activated. For any other store type neither
        // child is touched here, so both stay as the scene set them.
        if (GameManager.STORE_TYPE == GameManager.STORE.Fortumo)
        {
            transform.FindChild("FortumoStore").gameObject.SetActive(true);
        }
        else if (GameManager.STORE_TYPE == GameManager.STORE.Pixtel)
        {
            transform.FindChild("PixtelStore").gameObject.SetActive(true);

        }
	}
	
	void Start () {
        // Each chained FindChild path must exist under this object, or the GetComponent call on
        // its null result throws and the rest of Start is skipped.
        transform.FindChild("BottomContainer/BalanceAmountLbl").GetComponent<UILabel>().text 	= GameManager.Instance._hintBalance.ToString();
        //20 Hint Pack string literal hints consistent with localization change
        transform.FindChild("20HintsPack/HintsLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.HINTS;
		
		//100 Hint Pack string literal hints consistent with localization change
		if(transform.FindChild("100HintsPack") != null)
		transform.FindChild("100HintsPack/HintsLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.HINTS;
		
		//50 Hint Pack string literal hints consistent with localization change
		if(transform.FindChild("50HintsPack") != null)
		transform.FindChild("50HintsPack/HintsLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.HINTS;
		
		transform.FindChild("BottomContainer/BalanceCaption").GetComponent<UILabel>().text 		= GameManager.Instance._myLanguage.CURRENT_HINT_BALANCE + ":";
		transform.FindChild("BottomContainer/BombLbl").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.BOMB_COST_10_HINTS;
		transform.FindChild("BottomContainer/RevealLbl").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.REVEAL_COST_5_HINTS;
		transform.FindChild("BottomContainer/SkipLbl").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.SKIP_COST_20_HINTS;
		transform.FindChild("RestorePurchaseBtn/Label").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.RESTORE_PURCHASES;
		transform.FindChild("MainPack/UnlockPackLbl").GetComponent<UILabel>().text 				= GameManager.Instance._myLanguage.UNLOCK;
		transform.FindChild("MainPack/PackLbl").GetComponent<UILabel>().text 					= GameManager.Instance._myLanguage.PACKS;
		// Pack name labels name the pack each item buys (GoalKeeperPack BATSMEN, MidFielderPack
		// BOWLERS, StrikerPack CAPTAIN); keep this pairing in line with the products bought in
		// RemoveConfirmationPopup.
		transform.FindChild("MainPack/PackNameLbl").GetComponent<UILabel>().text 				= GameManager.Instance._myLanguage.MAIN.ToUpper();
		transform.FindChild("GoalKeeperPack/UnlockPackLbl").GetComponent<UILabel>().text 		= GameManager.Instance._myLanguage.UNLOCK;
		transform.FindChild("GoalKeeperPack/PackLbl").GetComponent<UILabel>().text				= GameManager.Instance._myLanguage.PACKS;
		transform.FindChild("GoalKeeperPack/PackNameLbl").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.BATSMEN.ToUpper();
		transform.FindChild("MidFielderPack/UnlockPackLbl").GetComponent<UILabel>().text 		= GameManager.Instance._myLanguage.UNLOCK;
		transform.FindChild("MidFielderPack/PackLbl").GetComponent<UILabel>().text 				= GameManager.Instance._myLanguage.PACKS;
		transform.FindChild("MidFielderPack/PackNameLbl").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.BOWLERS.ToUpper();
		transform.FindChild("StrikerPack/UnlockPackLbl").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.UNLOCK;
		transform.FindChild("StrikerPack/PackLbl").GetComponent<UILabel>().text 				 = GameManager.Instance._myLanguage.PACKS;
		transform.FindChild("StrikerPack/PackNameLbl").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.CAPTAIN.ToUpper();

        // For the store type whose child is PixtelStore, with SelectedLanguage 2, the unlock-all
        // title becomes one fixed phrase in ALLlbl and its other two parts are blanked. In that
        // case pack names keep their case, and each UnlockPackLbl carries both UNLOCK and PACKS.
        if (GameManager.STORE_TYPE == GameManager.STORE.Pixtel && PlayerPrefs.GetInt("SelectedLanguage") == 2)
        {
            transform.FindChild("UnlockAllPacks/ALLlbl").GetComponent<UILabel>().text = "Débloquez tous les packs";
            transform.FindChild("UnlockAllPacks/UnlockPackLbl").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("UnlockAllPacks/PackLbl").GetComponent<UILabel>().text = string.Empty;
			
			transform.FindChild("MainPack/PackNameLbl").GetComponent<UILabel>().text 				= GameManager.Instance._myLanguage.MAIN;
			transform.FindChild("GoalKeeperPack/PackNameLbl").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.BATSMEN;
			transform.FindChild("MidFielderPack/PackNameLbl").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.BOWLERS;
			transform.FindChild("StrikerPack/PackNameLbl").GetComponent<UILabel>().text 			= GameManager.Instance._myLanguage.CAPTAIN;
			

			transform.FindChild("MainPack/PackLbl").GetComponent<UILabel>().text 				= string.Empty;
            transform.FindChild("GoalKeeperPack/PackLbl").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("MidFielderPack/PackLbl").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("StrikerPack/PackLbl").GetComponent<UILabel>().text = " ";

            transform.FindChild("MainPack/UnlockPackLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.UNLOCK + " " + GameManager.Instance._myLanguage.PACKS;
            transform.FindChild("GoalKeeperPack/UnlockPackLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.UNLOCK + " " + GameManager.Instance._myLanguage.PACKS;
            transform.FindChild("MidFielderPack/UnlockPackLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.UNLOCK + " " + GameManager.Instance._myLanguage.PACKS;
            transform.FindChild("StrikerPack/UnlockPackLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.UNLOCK + " " + GameManager.Instance._myLanguage.PACKS;
        }
        else
        {
            // Otherwise the title is split over three uppercased labels. SelectedLanguage 0
            // appends an S to the PACKS text.
            transform.FindChild("UnlockAllPacks/ALLlbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.ALL.ToUpper();
            transform.FindChild("UnlockAllPacks/UnlockPackLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.UNLOCK.ToUpper();
            transform.FindChild("UnlockAllPacks/PackLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.PACKS.ToUpper() + (PlayerPrefs.GetInt("SelectedLanguage") == 0 ? "S" : string.Empty);
        }
		

		
		// Lays the title out left to right by estimating each label's width from its character
		// count. The estimate is 21 units per character by default, 20 for SelectedLanguage 1 to 3
		// and 19 for 4. For example, a 6-character UnlockPackLbl at x -100 with language 0
		// measures 126, which moves ALLlbl to x 26, y 15. After the fixed-phrase branch
		// UnlockPackLbl is empty, so ALLlbl sits at its x.
		float curXLoc = transform.FindChild("UnlockAllPacks/UnlockPackLbl").GetComponent<UILabel>().transform.localPosition.x;
		float curWidth = transform.FindChild("UnlockAllPacks/UnlockPackLbl").GetComponent<UILabel>().text.Length * 21;
		if(PlayerPrefs.GetInt("SelectedLanguage") == 1)
			curWidth = transform.FindChild("UnlockAllPacks/UnlockPackLbl").GetComponent<UILabel>().text.Length * 20;
		 else if(PlayerPrefs.GetInt("SelectedLanguage") == 2)
			curWidth = transform.FindChild("UnlockAllPacks/UnlockPackLbl").GetComponent<UILabel>().text.Length * 20;
		 else if(PlayerPrefs.GetInt("SelectedLanguage") == 3)
			curWidth = transform.FindChild("UnlockAllPacks/UnlockPackLbl").GetComponent<UILabel>().text.Length * 20;
		 else if(PlayerPrefs.GetInt("SelectedLanguage") == 4)
			curWidth = transform.FindChild("UnlockAllPacks/UnlockPackLbl").GetComponent<UILabel>().text.Length * 19;
		transform.FindChild("UnlockAllPacks/ALLlbl").GetComponent<UILabel>().transform.localPosition = new Vector3((curXLoc + curWidth), 15, 0);
		 
		 // PackLbl follows ALLlbl at 23 units per character in both branches. A 3-character ALLlbl
		 // at x 26 therefore puts PackLbl at x 95, y 15.
		 curXLoc = transform.FindChild("UnlockAllPacks/ALLlbl").GetComponent<UILabel>().transform.localPosition.x;
		 if(PlayerPrefs.GetInt("SelectedLanguage") == 0 || PlayerPrefs.GetInt("SelectedLanguage") == 3)
		 	curWidth = transform.FindChild("UnlockAllPacks/ALLlbl").GetComponent<UILabel>().text.Length * 23; 
		 else
		 	curWidth = transform.FindChild("UnlockAllPacks/ALLlbl").GetComponent<UILabel>().text.Length * 23; 
		 	
		transform.FindChild("UnlockAllPacks/PackLbl").GetComponent<UILabel>().transform.localPosition = new Vector3((curXLoc+ curWidth),15,0);
		 
		// Runs during Start, so packs already unlocked lose their selection handler and start
		// their colour tween as soon as the screen opens.
		UpdateStoreUIAfterPurchase();
		
        // Every store type except these three takes localized prices from Unibiller. Unibiller is
        // looked up by the same product IDs that BuyIAP receives.
        if (GameManager.STORE_TYPE != GameManager.STORE.SingTel
            && GameManager.STORE_TYPE != GameManager.STORE.Fortumo
            && GameManager.STORE_TYPE != GameManager.STORE.Pixtel)
        {
            transform.FindChild("20HintsPack/PriceLbl").GetComponent<UILabel>().text 		= Unibiller.GetPurchasableItemById(GameManager.HINT_PRODUCT_ID).localizedPriceString; 
        	transform.FindChild("50HintsPack/PriceLbl").GetComponent<UILabel>().text 		= Unibiller.GetPurchasableItemById(GameManager.HINT_50_PRODUCT_ID).localizedPriceString;
			transform.FindChild("100HintsPack/PriceLbl").GetComponent<UILabel>().text 		= Unibiller.GetPurchasableItemById(GameManager.HINT_100_PRODUCT_ID).localizedPriceString;
			
			transform.FindChild("MainPack/Price").GetComponent<UILabel>().text 				= Unibiller.GetPurchasableItemById(GameManager.COMPLETE_IN_APP_PRODUCT_ID).localizedPriceString;	
			transform.FindChild("GoalKeeperPack/Price").GetComponent<UILabel>().text 		= Unibiller.GetPurchasableItemById(GameManager.UNLOCK_BATSMEN_PACK).localizedPriceString;	
			transform.FindChild("MidFielderPack/Price").GetComponent<UILabel>().text 		= Unibiller.GetPurchasableItemById(GameManager.UNLOCK_BOWLER_PACK).localizedPriceString;
			transform.FindChild("StrikerPack/Price").GetComponent<UILabel>().text 			= Unibiller.GetPurchasableItemById(GameManager.UNLOCK_CAPTAIN_PACK).localizedPriceString;	
			transform.FindChild("UnlockAllPacks/Price").GetComponent<UILabel>().text 		= Unibiller.GetPurchasableItemById(GameManager.UNLOCK_ALL_PACKS).localizedPriceString;
        }
        else if (GameManager.STORE_TYPE == GameManager.STORE.Pixtel)
        {
            Debug.Log("GameManager.STORE_TYPE == GameManager.STORE.Pixtel");
            transform.FindChild("20HintsPack/PriceLbl").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("50HintsPack/PriceLbl").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("100HintsPack/PriceLbl").GetComponent<UILabel>().text = string.Empty;

            transform.FindChild("MainPack/Price").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("GoalKeeperPack/Price").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("MidFielderPack/Price").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("StrikerPack/Price").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("UnlockAllPacks/Price").GetComponent<UILabel>().text = string.Empty;
        }
	}
	
	/// <summary>
	/// Public, so callers can reapply the unlocked state after a purchase. The hint balance label
	/// is refreshed at the end as well.
	/// </summary>
	public void UpdateStoreUIAfterPurchase()
	{
		int countOfUnlockedPacks = 0;
		// A stored value of 999 under a pack's PlayerPrefs key marks the pack unlocked. Removing
		// OnStoreOptSelection stops the item from reacting to selection, and its TweenColor is
		// enabled.
		if(PlayerPrefs.GetInt("main_unlock_levels") == 999){
			Destroy(transform.FindChild("MainPack").GetComponent<OnStoreOptSelection>()); //as we should not call its function
			transform.FindChild("MainPack").GetComponent<TweenColor>().enabled = true;
			countOfUnlockedPacks++;
		}
		if(PlayerPrefs.GetInt("batsmen_unlock_levels") == 999){
			Destroy(transform.FindChild("GoalKeeperPack").GetComponent<OnStoreOptSelection>()); //as we should not call its function		
			transform.FindChild("GoalKeeperPack").GetComponent<TweenColor>().enabled = true;
			countOfUnlockedPacks++;
		}
		if(PlayerPrefs.GetInt("bowlers_unlock_levels") == 999){
			Destroy(transform.FindChild("MidFielderPack").GetComponent<OnStoreOptSelection>()); //as we should not call its function
			transform.FindChild("MidFielderPack").GetComponent<TweenColor>().enabled = true;
			countOfUnlockedPacks++;
		}
		if(PlayerPrefs.GetInt("captain_unlock_levels") == 999){
			Destroy(transform.FindChild("StrikerPack").GetComponent<OnStoreOptSelection>()); //as we should not call its function
			transform.FindChild("StrikerPack").GetComponent<TweenColor>().enabled = true;
			countOfUnlockedPacks++;
		}
		
		// The unlock-all item is disabled the same way only when all four packs count as unlocked.
		// With three unlocked packs it stays selectable.
		if(countOfUnlockedPacks == 4){
			Destroy(transform.FindChild("UnlockAllPacks").GetComponent<OnStoreOptSelection>()); //as we should not call its function
			transform.FindChild("UnlockAllPacks").GetComponent<TweenColor>().enabled = true;
		}
		Debug.Log("Packs purchased already : " + countOfUnlockedPacks);
		transform.FindChild("BottomContainer/BalanceAmountLbl").GetComponent<UILabel>().text = GameManager.Instance._hintBalance.ToString();
	}
	
}
