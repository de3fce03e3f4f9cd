/*
 * Runs the pack-selection screen. On start it sets the background, shows the back button only on
 * iPhone, and asks the asset bundle manager to look for new levels. Update polls the manager's
 * state every frame and writes a status or progress message into the DownloadProgress label. When
 * a download finishes, Update runs the new-level check again. AddGameStoreContent and
 * RemoveGameStoreContent swap the store prefab in and out over the screen's other children. They
 * share _gameStoreContent, so each call only acts when the other one ran before it.
 */
using UnityEngine;
using SimpleJSON;

public class GamePackScreenCtrl : MonoBehaviour {

    public GameObject GameStorePrefab;
    private GameObject _gameStoreContent;

    /// <summary>
    /// Last manager state shown on the label. It starts at the enum's default value, so the label
    /// is first written once the manager reports a different state.
    /// </summary>
    private MyAssetBundleManager.STATES newLevelsState;

    // Use this for initialization
    void Start () {
        GameObject.FindGameObjectWithTag ("BgGameObj").GetComponent<UpdateGameBg> ().UpdateBg("game");
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            // Any other platform keeps the prefab's state for the button; RemoveGameStoreContent
            // keeps the same rule when it re-enables children.
            transform.FindChild ("BackBtn").gameObject.SetActive (true);
        }
        CheckForNewLevelsAllPacks ();
    }

    public void AddGameStoreContent() {
        // A second open while the store is showing is refused, so only one store instance exists
        // at a time.
        if (_gameStoreContent != null) {
            Debug.Log("Something need to check in flow..");
            return;
        }
        _gameStoreContent = NGUITools.AddChild (gameObject, GameStorePrefab);
        _gameStoreContent.name = "GameStoreContent";

        GameManager.Instance.GoogleAnalytics.LogEvent("PackSelection", "Store", "Store opened", 0);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("PackSelection:Store:Store opened");

        // Every other child is hidden, the DownloadProgress label included. The store child is
        // matched by the name set above, so it stays visible.
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).name == "GameStoreContent")
                continue;
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void RemoveGameStoreContent() {
        if (_gameStoreContent == null) {
            Debug.Log ("Something need to check in flow..");
            return;
        }
        // Destroyed at once so that the loop below no longer counts it among the children it
        // re-enables; the back button stays as Start left it.
        DestroyImmediate (_gameStoreContent);
        _gameStoreContent = null;
        // Every remaining child is re-enabled, even ones the prefab had switched off. The only
        // exception is BackBtn on non-iPhone platforms.
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).name == "BackBtn" && Application.platform != RuntimePlatform.IPhonePlayer)
                continue;
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Checks the packs in a fixed order: main, batsmen, bowlers, captain. It stops at the first
    /// pack whose saved level has reached its level count, so at most one CheckForNewLevels call is
    /// made. A pack's count is the entries in its bundled Resources "&lt;pack&gt;/data" JSON plus
    /// its downloaded levels. Example: main has 40 bundled and 10 downloaded levels, giving 50. A
    /// saved 50 triggers the check for main, while a saved 30 moves on to batsmen. A negative saved
    /// value never reaches a count of 0 or more, so such a pack is never checked.
    /// PackSelectionHandler treats such a pack as locked.
    /// </summary>
    private void CheckForNewLevelsAllPacks () {
        string pack = "main";
        TextAsset levelDataTxt = (TextAsset)Resources.Load (pack + "/data", typeof(TextAsset));
        JSONNode levelDataJSON = JSON.Parse (levelDataTxt.text);
        int numLevels = levelDataJSON.Count + GameManager.Instance.myAssetBundleManager.GetNumDownloadedLevels (pack);
        // GetInt returns 0 when the key is missing, so an unplayed pack only matches if its level
        // count is also 0.
        int savedLevel = PlayerPrefs.GetInt (pack);
        if (savedLevel >= numLevels) {
            GameManager.Instance.myAssetBundleManager.CheckForNewLevels (pack, savedLevel);
        }
        else {
            pack = "batsmen";
            levelDataTxt = (TextAsset)Resources.Load (pack + "/data", typeof(TextAsset));
            levelDataJSON = JSON.Parse (levelDataTxt.text);
            numLevels = levelDataJSON.Count + GameManager.Instance.myAssetBundleManager.GetNumDownloadedLevels (pack);
            savedLevel = PlayerPrefs.GetInt (pack);
            if (savedLevel >= numLevels) {
                GameManager.Instance.myAssetBundleManager.CheckForNewLevels (pack, savedLevel);
            }
            else {
                pack = "bowlers";
                levelDataTxt = (TextAsset)Resources.Load (pack + "/data", typeof(TextAsset));
                levelDataJSON = JSON.Parse (levelDataTxt.text);
                numLevels = levelDataJSON.Count + GameManager.Instance.myAssetBundleManager.GetNumDownloadedLevels (pack);
                savedLevel = PlayerPrefs.GetInt (pack);
                if (savedLevel >= numLevels) {
                    GameManager.Instance.myAssetBundleManager.CheckForNewLevels (pack, savedLevel);
                }
                else {
                    pack = "captain";
                    levelDataTxt = (TextAsset)Resources.Load (pack + "/data", typeof(TextAsset));
                    levelDataJSON = JSON.Parse (levelDataTxt.text);
                    numLevels = levelDataJSON.Count + GameManager.Instance.myAssetBundleManager.GetNumDownloadedLevels (pack);
                    savedLevel = PlayerPrefs.GetInt (pack);
                    if (savedLevel >= numLevels) {
                        GameManager.Instance.myAssetBundleManager.CheckForNewLevels (pack, savedLevel);
                    }
                }
            }
        }
    }


    void Update() {
        // An unchanged state returns early, except while downloading. This keeps the percentage
        // refreshing every frame without rewriting the other messages.
        if(newLevelsState == GameManager.Instance.myAssetBundleManager.currentState)
            if(newLevelsState != MyAssetBundleManager.STATES.NewLevelsDownloading)
                return;

        newLevelsState = GameManager.Instance.myAssetBundleManager.currentState;
        switch (newLevelsState) {
            case MyAssetBundleManager.STATES.None:
                transform.FindChild("DownloadProgress").GetComponent<UILabel>().text = string.Empty;
            break;
            case MyAssetBundleManager.STATES.Checking:
                // Every "%" in the checking message is replaced with the manager's current pack
                // name.
                transform.FindChild("DownloadProgress").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.NEW_LEVELS_CHECKING.Replace("%", GameManager.Instance.myAssetBundleManager.pack);
            break;
            case MyAssetBundleManager.STATES.NewLevelsDownloading:
            // The manager's progress value is rounded to a whole number, for example 42.6 becomes
            // "43". A "%" is then appended after the localized prefix.
            string progress = Mathf.RoundToInt(GameManager.Instance.myAssetBundleManager.GetDownloadProgress()).ToString();
            progress = GameManager.Instance._myLanguage.NEW_LEVELS_DOWNLOADING + progress + "%";
                // Only "%s" is replaced here. The appended "43%" has nothing after the percent
                // sign, so it stays as it is.
                transform.FindChild("DownloadProgress").GetComponent<UILabel>().text = progress.Replace("%s", GameManager.Instance.myAssetBundleManager.pack);
            break;
            case MyAssetBundleManager.STATES.NewLevelsDownloaded:
                transform.FindChild("DownloadProgress").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.NEW_LEVELS_LOADED;
                // Runs the check again so the next qualifying pack is looked at. If it starts a
                // new check, the manager's state changes and Update picks that up on a later
                // frame.
                CheckForNewLevelsAllPacks();
            break;
            case MyAssetBundleManager.STATES.NoNewLevels:
                transform.FindChild("DownloadProgress").GetComponent<UILabel>().text = GameManager.Instance._myLanguage.NO_NEW_LEVELS;
            break;
        }
    }

}
