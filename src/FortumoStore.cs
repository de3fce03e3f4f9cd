/*
 * Sells the game's packs and its hint bundle through the mp.MpUtils payment library, and credits
 * each billed purchase through GameManager. Every item is a triple of service ID, app secret and
 * product name, and each library call is given the matching triple. Start asks for price data only
 * on the first run, guarded by a PlayerPrefs flag, then writes whatever prices the library returns
 * into price labels on sibling objects. Update polls one payment broadcast per frame and maps a
 * billed service ID to its GameManager credit. BuyProduct starts payments, and RestorePurchase
 * re-credits packs that were already bought.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class FortumoStore : MonoBehaviour {
    /// <summary>
    /// Incoming payments are matched on the service ID alone, and every matching branch credits.
    /// Distinct IDs therefore give exactly one credit per billed payment.
    /// </summary>
    private string mainPackServiceId = "YOUR_MAIN_PACK_SERVICE_ID";
    private string mainPackSecret = "YOUR_MAIN_PACK_APP_SECRET";
    private string mainPackName = "MainPack";
	
    private string goalKeeperPackServiceId = "YOUR_GOALKEEPER_PACK_SERVICE_ID";
    private string goalKeeperPackSecret = "YOUR_GOALKEEPER_PACK_APP_SECRET";
	/// <summary>
	/// The goalkeeper, striker and midfielder fields feed the batsmen, captain and bowler products.
	/// That pairing holds in BuyProduct, PollBroadcastMessages and RestorePurchase alike.
	/// </summary>
	private string goalKeeperPackName = "BatsmenPack";
	
    private string strikerPackServiceId = "YOUR_STRIKER_PACK_SERVICE_ID";
    private string strikerPackSecret = "YOUR_STRIKER_PACK_APP_SECRET";
    private string strikerPackName = "CaptainPack";
	
    private string midfielderPackServiceId = "YOUR_MIDFIELDER_PACK_SERVICE_ID";
    private string midfielderPackSecret = "YOUR_MIDFIELDER_PACK_APP_SECRET";
    private string midfielderPackName = "BowlerPack";
	
    private string unlockAllPackServiceId = "YOUR_UNLOCK_ALL_PACK_SERVICE_ID";
    private string unlockAllPackSecret = "YOUR_UNLOCK_ALL_PACK_APP_SECRET";
    private string unlockAllPackName = "UnlockAll";
	
	/// <summary>
	/// Hints are bought as consumable and are left out of RestorePurchase. Each billed hints
	/// payment therefore credits again.
	/// </summary>
	private string hintsServiceId = "YOUR_HINTS_SERVICE_ID";
	private string hintsInAppSecret = "YOUR_HINTS_APP_SECRET";
	private string hintsProductName = "Hints";
	
    // to show whether fetching api values on launch or not
    private string PP_KEY_ONLY_ONCE  =  "pp_key_only_once";
	
    /// <summary>
    /// Labels are cleared before ShowPrice runs. An item with no fetched data therefore ends up
    /// with an empty label instead of the text set in the scene.
    /// </summary>
    void Start () {
        // to enable Android logcat debug messages:
        mp.MpUtils.SetLoggingEnabled(true);
        // Turns on the broadcast delivery that PullBroadcastMessageId reads from in
        // PollBroadcastMessages, using this permission name.
        mp.MpUtils.EnablePaymentBroadcast("com.unity3d.player.permissions.PAYMENT_BROADCAST");
		
        // The flag is set to 1 right after the requests and nothing here resets it. The fetch
        // requests therefore go out only on the first Start, and later Starts only read with
        // GetFetchedPriceData.
        if (PlayerPrefs.GetInt(PP_KEY_ONLY_ONCE, 0) == 0)
        {
            // fetch all pack price info once
            mp.MpUtils.FetchPaymentData(mainPackServiceId, mainPackSecret);
            mp.MpUtils.FetchPaymentData(goalKeeperPackServiceId, goalKeeperPackSecret);
            mp.MpUtils.FetchPaymentData(strikerPackServiceId, strikerPackSecret);
            mp.MpUtils.FetchPaymentData(midfielderPackServiceId, midfielderPackSecret);
            mp.MpUtils.FetchPaymentData(unlockAllPackServiceId, unlockAllPackSecret);
			mp.MpUtils.FetchPaymentData(hintsServiceId, hintsInAppSecret);
            PlayerPrefs.SetInt(PP_KEY_ONLY_ONCE, 1);
        }
        
        //clear pack prices.
		transform.parent.FindChild("MainPack/Price").GetComponent<UILabel>().text 		= string.Empty;
		transform.parent.FindChild("GoalKeeperPack/Price").GetComponent<UILabel>().text	= string.Empty;
		transform.parent.FindChild("StrikerPack/Price").GetComponent<UILabel>().text 	= string.Empty;
		transform.parent.FindChild("MidFielderPack/Price").GetComponent<UILabel>().text	= string.Empty;
		transform.parent.FindChild("UnlockAllPacks/Price").GetComponent<UILabel>().text = string.Empty;
		
		
		transform.parent.FindChild("20HintsPack/PriceLbl").GetComponent<UILabel>().text	= string.Empty;
		
        transform.parent.FindChild("20HintsPack/HintsLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.PACKS;
		transform.parent.FindChild("20HintsPack/AmountLbl").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.HINTS;
        
		// Each price the library fetched is shown in its item's price label.
		string[] mainResult 	= mp.MpUtils.GetFetchedPriceData(mainPackServiceId, mainPackSecret);
        string[] goalKeeperResult 	= mp.MpUtils.GetFetchedPriceData(goalKeeperPackServiceId, goalKeeperPackSecret);
        string[] strikerResult 		= mp.MpUtils.GetFetchedPriceData(strikerPackServiceId, strikerPackSecret);
        string[] midFielderResult 	= mp.MpUtils.GetFetchedPriceData(midfielderPackServiceId, midfielderPackSecret);
        string[] unlockAllResult 	= mp.MpUtils.GetFetchedPriceData(unlockAllPackServiceId, unlockAllPackSecret);
		string[] hintsResult 		= mp.MpUtils.GetFetchedPriceData(hintsServiceId, hintsInAppSecret);
		ShowPrice("MainPack/Price", mainResult);
		ShowPrice("GoalKeeperPack/Price", goalKeeperResult);
		ShowPrice("StrikerPack/Price", strikerResult);
		ShowPrice("MidFielderPack/Price", midFielderResult);
		ShowPrice("UnlockAllPacks/Price", unlockAllResult);
		ShowPrice("20HintsPack/PriceLbl", hintsResult);
		
		// Only the 20-hint item is sold through this store, so the 50 and 100 hint items are
		// hidden. BuyProduct has no case for them either.
		transform.parent.FindChild("50HintsPack").gameObject.SetActive(false);
		transform.parent.FindChild("100HintsPack").gameObject.SetActive(false);
    }
	
    /// <summary>
    /// Joins the fetched fields with single spaces, so a result of "0.99" and "EUR" shows as "0.99
    /// EUR". A null array leaves the label as Start cleared it. label is a path under the parent
    /// transform, such as "MainPack/Price".
    /// </summary>
    void ShowPrice (string label, string[] priceData) {
        if (priceData != null) {
            transform.parent.FindChild(label).GetComponent<UILabel>().text = string.Join(" ", priceData);
        }
    }
	
    void Update () {
        // pull a message from queue
        PollBroadcastMessages();
    }
	
    /// <summary>
    /// Handles at most one queued message per frame. An ID of zero or below means the queue had
    /// nothing. The response comes back through the callback, and a null response or any status
    /// other than Billed credits nothing.
    /// </summary>
    private void PollBroadcastMessages() {
        long broadcastMessageId = mp.MpUtils.PullBroadcastMessageId();
		
        if (broadcastMessageId > 0){
            mp.MpUtils.QueryPaymentResponse(broadcastMessageId, (mp.PaymentResponse paymentResponse) => {
                if (paymentResponse != null) {
                    if (paymentResponse.billingStatus == mp.MessageStatus.Billed) {
                        Debug.Log ("Fortumo::PurchaseSuccess " + paymentResponse.serviceId + " " + paymentResponse.productName);
                        // Each service ID is tested on its own, with no else chain. The product
                        // IDs passed to CreditIAPToPlayer are the same ones BuyProduct switches
                        // on.
                        if (string.Equals(paymentResponse.serviceId, mainPackServiceId)) {
							GameManager.Instance.CreditIAPToPlayer(GameManager.COMPLETE_IN_APP_PRODUCT_ID);
						}
						
                        if (string.Equals(paymentResponse.serviceId, goalKeeperPackServiceId)) {
							GameManager.Instance.CreditIAPToPlayer(GameManager.UNLOCK_BATSMEN_PACK);
						}
						
                        if (string.Equals(paymentResponse.serviceId, midfielderPackServiceId)) {
							GameManager.Instance.CreditIAPToPlayer(GameManager.UNLOCK_BOWLER_PACK);
						}
						
                        if (string.Equals(paymentResponse.serviceId, strikerPackServiceId)) {
							GameManager.Instance.CreditIAPToPlayer(GameManager.UNLOCK_CAPTAIN_PACK);
						}
						
                        if (string.Equals(paymentResponse.serviceId, unlockAllPackServiceId)) {
							GameManager.Instance.CreditIAPToPlayer(GameManager.UNLOCK_ALL_PACKS);
						}
						
						if (string.Equals(paymentResponse.serviceId, hintsServiceId))
						{
							// Hints are credited by the amount the response reports rather than by
							// a fixed count.
							GameManager.Instance.CreditHints(paymentResponse.creditAmountAsInt, true);
						}
                    }
                }
            });
        }
    }
	
    /// <summary>
    /// productName is a GameManager product ID. An ID with no case, such as the 50 or 100 hint
    /// products, is logged and then ignored. Only the hints case passes consume as true.
    /// </summary>
    public void BuyProduct (string productName) {
        Debug.Log ("Fortumo::Purchase " + productName);
        switch(productName){
		
            case GameManager.HINT_PRODUCT_ID:
                purchaseFromFortumo(hintsServiceId, hintsInAppSecret, hintsProductName, GameManager.Instance._myLanguage.HINTS, true);
                break;
                
            case GameManager.COMPLETE_IN_APP_PRODUCT_ID:
                purchaseFromFortumo(mainPackServiceId, mainPackSecret, mainPackName, GameManager.Instance._myLanguage.UNLOCK_MAIN_PACK, false);
                break;
				
            case GameManager.UNLOCK_BATSMEN_PACK:
                purchaseFromFortumo(goalKeeperPackServiceId, goalKeeperPackSecret, goalKeeperPackName, GameManager.Instance._myLanguage.UNLOCK_BATSMEN_PACK, false);
                break;
				
            case GameManager.UNLOCK_BOWLER_PACK:
                purchaseFromFortumo(midfielderPackServiceId, midfielderPackSecret, midfielderPackName, GameManager.Instance._myLanguage.UNLOCK_BOWLER_PACK, false);
                break;
				
            case GameManager.UNLOCK_CAPTAIN_PACK:
                purchaseFromFortumo(strikerPackServiceId, strikerPackSecret, strikerPackName, GameManager.Instance._myLanguage.UNLOCK_CAPTAIN_PACK, false);
                break;
				
            case GameManager.UNLOCK_ALL_PACKS:
                purchaseFromFortumo(unlockAllPackServiceId, unlockAllPackSecret, unlockAllPackName, GameManager.Instance._myLanguage.UNLOCK_ALL_PACKS, false);
                break;
        }       
    }
	
    /// <summary>
    /// Restores the five non-consumable packs one by one. Each pack is credited from the local
    /// record or through restoreGlobal, and hints are not restored.
    /// </summary>
    public void RestorePurchase () {
        Debug.Log ("Fortumo::RestorePurchase");
        restorePurchaseFromFortumo(mainPackServiceId, mainPackSecret, mainPackName, GameManager.COMPLETE_IN_APP_PRODUCT_ID);
        restorePurchaseFromFortumo(goalKeeperPackServiceId, goalKeeperPackSecret, goalKeeperPackName, GameManager.UNLOCK_BATSMEN_PACK);
        restorePurchaseFromFortumo(midfielderPackServiceId, midfielderPackSecret, midfielderPackName, GameManager.UNLOCK_BOWLER_PACK);
        restorePurchaseFromFortumo(strikerPackServiceId, strikerPackSecret, strikerPackName, GameManager.UNLOCK_CAPTAIN_PACK);
        restorePurchaseFromFortumo(unlockAllPackServiceId, unlockAllPackSecret, unlockAllPackName, GameManager.UNLOCK_ALL_PACKS);
    }
	
    /// <summary>
    /// Only starts the payment. The pack or hints are credited later, when PollBroadcastMessages
    /// sees a Billed response for this service ID.
    /// </summary>
    void purchaseFromFortumo (string id, string secret, string prodname, string displayName, bool consume) {
        Debug.Log ("Fortumo::purchaseFromFortumo " + id + " " + displayName);
        mp.MpUtils.MakePayment (new mp.PaymentRequest
        {
            serviceId = id,
            appSecret = secret,
            productName = prodname,
            displayString = displayName,
            consumable = consume,
        });
    }
	
    /// <summary>
    /// Checks the library's local record first. If it says Billed, the pack is credited at once;
    /// otherwise restoreGlobal checks again through GetNonConsumablePaymentStatus. our_pack is the
    /// GameManager product ID to credit.
    /// </summary>
    void restorePurchaseFromFortumo (string id, string secret, string prodname, string our_pack) {
        Debug.Log ("Fortumo::restorePurchaseFromFortumo " + id);
        mp.MessageStatus localStatus = mp.MpUtils.GetLocalNonConsumablePaymentStatus(id, secret, prodname);
		
        if (localStatus == mp.MessageStatus.Billed){
            GameManager.Instance.CreditIAPToPlayer(our_pack);
        } else {
            StartCoroutine(restoreGlobal (id, secret, prodname, our_pack));
        }
    }
	
    /// <summary>
    /// The status call runs before the yield, and yielding a plain value resumes on the next frame,
    /// so any credit lands one frame later. Only Billed credits; any other status leaves the pack
    /// as it was.
    /// </summary>
    IEnumerator restoreGlobal(string id, string secret, string prodname, string our_pack) {
        mp.MessageStatus globalStatus = mp.MpUtils.GetNonConsumablePaymentStatus(id, secret, prodname);
        yield return globalStatus;

        if (globalStatus == mp.MessageStatus.Billed){
            GameManager.Instance.CreditIAPToPlayer(our_pack);
        }
    }
}
