/*
 * Runs the game from the GTFS object. On first launch, Awake seeds each pack's unlocked-level
 * count and the hint balance in PlayerPrefs. After that, the game shows one screen at a time as a
 * child of this object and keeps that screen in _currentScreen. Purchases go through the billing
 * chosen by STORE_TYPE and come back to CreditIAPToPlayer. That method raises pack unlocks or
 * hints in PlayerPrefs and refreshes the store if one is open under the current screen. The back
 * key, rewarded videos and store refreshes all act on the screen that Start adds before any of
 * them can run.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The game's hub on the GTFS object: the build's settings and prices, the saved hint balance, the
/// menu, pack and play screens, purchases, sharing, video ads and the back key.
/// </summary>
public class GameManager : MonoBehaviour {

    /// <summary>
    /// Program parses these names from the --store argument, so a value's name is also its
    /// command-line spelling.
    /// </summary>
    public enum STORE { AppStore, Amazon, SingTel, Fortumo, Pixtel }

    /// <summary>Which billing this build uses.</summary>
    public static STORE STORE_TYPE = STORE.AppStore;
    /// <summary>
    /// Start compares this with the saved target_build and offers an update only if the saved
    /// number is greater. For example, 11 prompts and 10 does not.
    /// </summary>
    public const int BUILD_NUMBER = 10;

    public const string COMPLETE_IN_APP_PRODUCT_ID = "unlock_main_pack";
    public const string UNLOCK_BATSMEN_PACK = "unlock_batsmen_pack";
    public const string UNLOCK_BOWLER_PACK = "unlock_bowlers_pack";
    public const string UNLOCK_CAPTAIN_PACK = "unlock_captain_pack";
    public const string UNLOCK_ALL_PACKS = "unlock_all_packs";
    public const string HINT_PRODUCT_ID = "hints_20";
    public const string HINT_50_PRODUCT_ID = "hints_50";
    public const string HINT_100_PRODUCT_ID = "hints_100";

    /// <summary>
    /// Language restates these three costs in its texts (20, 10, 5), so a change here needs the
    /// matching text changed too.
    /// </summary>
    public const int LEVEL_SKIP_HINT_COST = 20;
    public const int BOMB_HINT_COST = 10;
    public const int REVEAL_HINT_COST = 5;
    /// <summary>
    /// Used only when no hint_balance key exists yet, so a saved balance of 0 stays at 0.
    /// </summary>
    const int START_HINT_BALANCE = 50;

    // The main pack opens its levels step by step: the free ones, then rating, then sharing, then
    // one video at a time; the other packs have their free levels and are bought.
    public const int NUM_FREE_LEVELS_MAIN = 10;
    /// <summary>
    /// Each of the batsmen, bowlers and captain packs starts with 5 unlocked levels, against 10 for
    /// main.
    /// </summary>
    const int NUM_FREE_LEVELS_PACK = 5;
    public const int RATE_US_PROMPT_LEVEL = NUM_FREE_LEVELS_MAIN;
    public const int RATE_US_UNLOCK_NUM_LEVELS = 5;
    /// <summary>
    /// Works out to 10 + 5 = 15: the rate prompt comes at 10 and the share prompt at 15.
    /// </summary>
    public const int SHARE_PROMPT_LEVEL = RATE_US_PROMPT_LEVEL + RATE_US_UNLOCK_NUM_LEVELS;
    public const int SHARE_UNLOCK_NUM_LEVELS = 5;
    public const int VIDEO_AD_UNLOCK_NUM_LEVELS = 5;

    /// <summary>
    /// Set in Awake, so other scripts can reach it from their Start onward.
    /// </summary>
    public static GameManager Instance;

    public GameObject GameMenuPrefab;
    public GameObject GamePackPrefab;
    public GameObject GamePlayPrefab;
    public GameObject GameConfirmationPrefab;
    public GameObject SharePopupPrefab;
    public GoogleAnalyticsV3 GoogleAnalytics;
    public MyAssetBundleManager myAssetBundleManager;
    /// <summary>The game's server: the more-games list and the level bundles.</summary>
    public string serverUrl = string.Empty;

    public Language _myLanguage = new Language();
    public List<MoreGame> MoreGamesList = new List<MoreGame>();
    public string selectedCategory = "main";
    /// <summary>
    /// Mirrors the saved hint_balance. CreditHints updates both together.
    /// </summary>
    public int _hintBalance;
    public int achievementCounter;

    /// <summary>
    /// Only one screen exists at a time. AddScreen destroys the old one before adding the next.
    /// </summary>
    private GameObject _currentScreen;
    /// <summary>
    /// Holds only the update prompt. The quit prompt belongs to the menu screen.
    /// </summary>
    private GameObject _confirmationPopup;

    void Awake() {
        Instance = this;
        // First launch: every pack opens at level 1 with its free levels, and some hints to start.
        foreach (string pack in new string[] { "main", "batsmen", "bowlers", "captain" }) {
            // HasKey keeps saved progress, so a pack bought at 999 is never reset on a later
            // launch.
            if (!PlayerPrefs.HasKey(pack + "_unlock_levels")) {
                PlayerPrefs.SetInt(pack + "_unlock_levels", pack == "main" ? NUM_FREE_LEVELS_MAIN : NUM_FREE_LEVELS_PACK);
            }
        }
        if (!PlayerPrefs.HasKey("hint_balance")) {
            PlayerPrefs.SetInt("hint_balance", START_HINT_BALANCE);
        }
        _hintBalance = PlayerPrefs.GetInt("hint_balance");
    }

    void Start() {
        // Completed billing-library purchases are credited by product id, through the same path
        // the other stores use.
        Unibiller.onPurchaseComplete += item => CreditIAPToPlayer(item.Id);
        Unibiller.onPurchaseFailed += item => Debug.Log("Purchase failed " + item.Id);
        // Runs alongside the menu, so MoreGamesList fills a frame or more later, or stays empty on
        // error.
        StartCoroutine(LoadMoreGames());
        AddGameMenuContent();

        // A push notice saved a newer build: offer the update.
        if (PlayerPrefs.GetInt("target_build") > BUILD_NUMBER) {
            // The prompt is a child of GTFS next to the screen, so screen swaps do not remove it.
            // The z of -2 puts it in front.
            _confirmationPopup = NGUITools.AddChild(gameObject, GameConfirmationPrefab);
            _confirmationPopup.name = "ConfirmationContent";
            _confirmationPopup.GetComponent<NotificationPopupCtrl>().UpdateNotificationPopup("A new version is available. Update now?", _myLanguage.YES, _myLanguage.NO);
            _confirmationPopup.transform.localPosition = new Vector3(0, 0, -2);
        }
    }

    void Update() {
        // Android's back key.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            handleBackKeyPress();
        }
    }

    /// <summary>
    /// Leaves MoreGamesList empty when the server cannot be reached.
    /// </summary>
    IEnumerator LoadMoreGames() {
        // serverUrl ends with a slash, so the file is read from the server folder's root.
        WWW www = new WWW(serverUrl + "moregames.json");
        yield return www;
        if (www.error != null) {
            Debug.Log("More games list not loaded: " + www.error);
            yield break;
        }
        JSONNode games = JSON.Parse(www.text);
        for (int i = 0; i < games.Count; i++) {
            MoreGame game = new MoreGame();
            game.name = games[i]["name"];
            game.state = games[i]["state"];
            game.and_link = games[i]["and_link"];
            game.ios_link = games[i]["ios_link"];
            game.wp8_link = games[i]["wp8_link"];
            game.amz_link = games[i]["amz_link"];
            MoreGamesList.Add(game);
        }
    }

    public void AddGameMenuContent() {
        AddScreen(GameMenuPrefab, "GameMenuContent");
    }

    public void AddGamePackContent() {
        AddScreen(GamePackPrefab, "GamePackContent");
    }

    public void AddGamePlayContent() {
        AddScreen(GamePlayPrefab, "GamePlayContent");
    }

    /// <summary>
    /// The other files find the screens by these names.
    /// </summary>
    void AddScreen(GameObject prefab, string screenName) {
        if (_currentScreen != null) {
            // Destroy takes effect at the end of the frame, so for the rest of that frame the old
            // and new screens both exist.
            Destroy(_currentScreen);
        }
        _currentScreen = NGUITools.AddChild(gameObject, prefab);
        _currentScreen.name = screenName;
    }

    public void handleBackKeyPress() {
        // Back steps from play to packs to menu. On the menu it asks to quit instead of going
        // further.
        if (_currentScreen.name == "GamePlayContent") {
            AddGamePackContent();
        }
        else if (_currentScreen.name == "GamePackContent") {
            AddGameMenuContent();
        }
        else {
            _currentScreen.GetComponent<GameMenuScreenCtrl>().AddConfirmationPopup();
        }
    }

    /// <summary>
    /// The update prompt: Yes opens the saved update link.
    /// </summary>
    public void RemoveConfirmationPopup(string actionName) {
        if (_confirmationPopup == null) {
            return;
        }
        Destroy(_confirmationPopup);
        _confirmationPopup = null;
        // Any other button only closes the prompt.
        if (actionName == "YesBtn") {
            Application.OpenURL(PlayerPrefs.GetString("update_link"));
        }
    }

    public void BuyIAP(string productId) {
        if (STORE_TYPE == STORE.SingTel) {
            PlayPhone.Billing.Purchase(productId);
        }
        else if (STORE_TYPE == STORE.Fortumo) {
            // This works only while the store panel is open. The menu adds that panel under itself
            // as GameStoreContent, holding an inactive FortumoStore.
            _currentScreen.transform.FindChild("GameStoreContent/FortumoStore").GetComponent<FortumoStore>().BuyProduct(productId);
        }
        else {
            Unibiller.initiatePurchase(productId);
        }
    }

    /// <summary>
    /// A completed purchase: 999 unlocked levels mark a pack as owned.
    /// </summary>
    public void CreditIAPToPlayer(string productId) {
        // UNLOCK_ALL_PACKS passes all four checks, so one purchase sets every pack to 999. The
        // hint ids are a separate chain: hints_50 adds 50 hints and unlocks nothing.
        if (productId == COMPLETE_IN_APP_PRODUCT_ID || productId == UNLOCK_ALL_PACKS) {
            PlayerPrefs.SetInt("main_unlock_levels", 999);
        }
        if (productId == UNLOCK_BATSMEN_PACK || productId == UNLOCK_ALL_PACKS) {
            PlayerPrefs.SetInt("batsmen_unlock_levels", 999);
        }
        if (productId == UNLOCK_BOWLER_PACK || productId == UNLOCK_ALL_PACKS) {
            PlayerPrefs.SetInt("bowlers_unlock_levels", 999);
        }
        if (productId == UNLOCK_CAPTAIN_PACK || productId == UNLOCK_ALL_PACKS) {
            PlayerPrefs.SetInt("captain_unlock_levels", 999);
        }
        if (productId == HINT_PRODUCT_ID) {
            // refresh is false here because UpdateOpenStore runs once at the end anyway.
            CreditHints(20, false);
        }
        else if (productId == HINT_50_PRODUCT_ID) {
            CreditHints(50, false);
        }
        else if (productId == HINT_100_PRODUCT_ID) {
            CreditHints(100, false);
        }
        UpdateOpenStore();
    }

    public void CreditHints(int amount, bool refresh) {
        _hintBalance += amount;
        PlayerPrefs.SetInt("hint_balance", _hintBalance);
        // SingTel builds keep hints only in PlayerPrefs and _hintBalance.
        if (STORE_TYPE != STORE.SingTel) {
            Unibiller.CreditBalance("Hints", amount);
        }
        if (refresh) {
            UpdateOpenStore();
        }
    }

    void UpdateOpenStore() {
        // This finds only a direct child named GameStoreContent. With no store open it finds
        // nothing, and nothing is refreshed.
        Transform store = _currentScreen.transform.FindChild("GameStoreContent");
        if (store != null) {
            store.GetComponent<GameStoreScreenCtrl>().UpdateStoreUIAfterPurchase();
        }
    }

    /// <summary>
    /// A rewarded video (not interstitial) that is watched to the end unlocks levels on the play screen.
    /// </summary>
    public void ShowUnityAd(bool interstitial) {
        ShowOptions options = new ShowOptions();
        options.resultCallback = result => {
            // Only a rewarded video watched to the end pays out. A skip, a failure or any
            // interstitial gives nothing.
            if (result == ShowResult.Finished && !interstitial) {
                _currentScreen.GetComponent<GamePlayController>().OnAdIncentive();
            }
        };
        Advertisement.Show(interstitial ? "video" : "rewardedVideo", options);
    }

    public void FbShare(int level) {
        // level counts from zero, so index 2 is shared as "level 3".
        Share(FACEBOOK, "Can you help me guess this cricketer? I am stuck on level " + (level + 1) + ".");
    }

    public void TwitterShare(int level) {
        Share(TWITTER, "Can you help me guess this cricketer? I am stuck on level " + (level + 1) + ".");
    }

    public void WhatsAppShareHelpGuess(string screenshotUrl) {
        Share(WHATSAPP, "Can you help me guess this cricketer? " + screenshotUrl);
    }

    public void FbShareAchievement(int level) {
        Share(FACEBOOK, "I guessed the cricketer of level " + (level + 1) + "!");
    }

    public void TwitterShareAchievement(int level) {
        Share(TWITTER, "I guessed the cricketer of level " + (level + 1) + "!");
    }

    public void WhatsAppShareAchievement(string screenshotUrl) {
        Share(WHATSAPP, "I guessed this cricketer! " + screenshotUrl);
    }

    public void FbProductShare() {
        Share(FACEBOOK, PRODUCT_MESSAGE);
    }

    public void FbShareGTCS() {
        Share(FACEBOOK, PRODUCT_MESSAGE);
    }

    public void TwitterShareGTCS() {
        Share(TWITTER, PRODUCT_MESSAGE);
    }

    public void WhatsAppShareGTCS(string logoUrl) {
        Share(WHATSAPP, PRODUCT_MESSAGE + " " + logoUrl);
    }

    const string PRODUCT_MESSAGE = "How many cricket stars can you guess from their pictures? Play the quiz with me!";
    const string FACEBOOK = "https://www.facebook.com/sharer/sharer.php?quote=";
    const string TWITTER = "https://twitter.com/intent/tweet?text=";
    const string WHATSAPP = "whatsapp://send?text=";

    void Share(string shareAddress, string message) {
        // The message is escaped so spaces and punctuation survive in the address. For example,
        // "level 3." becomes "level%203.".
        Application.OpenURL(shareAddress + Uri.EscapeDataString(message));
    }
}
