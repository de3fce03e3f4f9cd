/*
 * Drives the "more games" panel. On Awake it shows either the DF or the SS promotion button, based
 * on the "df" entry in GameManager's MoreGamesList; Amazon and Fortumo builds skip this. Button
 * clicks arrive in MoreGamesOptionSelection with the clicked object's name. Close removes the
 * panel in a way that depends on its parent. A game button looks up the entry with the matching
 * name and opens the link for the current store or platform. An empty list, or a GTIB link of "*",
 * opens a notification popup as a child of this object. NotificationPopupCtrl closes that popup
 * through RemoveConfirmationPopup.
 */
using UnityEngine;

public class MoreGamesController : MonoBehaviour {

    /// <summary>
    /// Prefab for the message popup. It must carry a NotificationPopupCtrl.
    /// </summary>
    public GameObject GameConfirmationPrefab;
    /// <summary>
    /// The popup currently open, or null. Clicking a popup button clears it through
    /// RemoveConfirmationPopup.
    /// </summary>
    private GameObject _confirmationPopup;

    void Awake () {

        // On these stores both buttons keep whatever state the prefab gave them.
        if (GameManager.STORE_TYPE == GameManager.STORE.Amazon || GameManager.STORE_TYPE == GameManager.STORE.Fortumo)
            return;

        // Only the first entry named "df" is used. If the list has no such entry, neither button
        // is toggled.
        for (int i = 0; i < GameManager.Instance.MoreGamesList.Count; i++) {
            if (GameManager.Instance.MoreGamesList[i].name == "df") {
                // A state of "0" hides DF and shows SS in its place. Any other state string shows
                // DF and hides SS.
                if (GameManager.Instance.MoreGamesList[i].state == "0") {
                    transform.FindChild("MoreGames_DF").gameObject.SetActive(false);
                    transform.FindChild("MoreGames_SS").gameObject.SetActive(true);
                }
                else {
                    transform.FindChild("MoreGames_DF").gameObject.SetActive(true);
                    transform.FindChild("MoreGames_SS").gameObject.SetActive(false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Receives the clicked button's object name from MoreGamesOptSelection. Names that match no
    /// branch do nothing.
    /// </summary>
    public void MoreGamesOptionSelection (string objName) {
        if (objName == "CloseBtn") {
            GameManager.Instance.GoogleAnalytics.LogEvent ("MoreGames", "Close", "Close button selected", 0);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("MoreGames:Close:More games close selection");

            // Inside GTFS this panel removes itself and brings back the GamePlayContent sibling.
            // Under any parent other than these two, Close does nothing.
            if (transform.parent.name == "GTFS") {
                transform.parent.FindChild ("GamePlayContent").gameObject.SetActive (true);
                Destroy (gameObject);
            }
            else if (transform.parent.name == "GameMenuContent") {
                // Under the game menu, removal is handed to GameMenuScreenCtrl, which owns this
                // content.
                transform.parent.GetComponent<GameMenuScreenCtrl> ().RemoveMoreGameContent ();
            }
        }
        else {
            // An empty list is reported as a connection problem. This check runs before any link
            // lookup.
            if (GameManager.Instance.MoreGamesList.Count < 1) {
                // The popup is added under this object, so a button inside it sees this controller
                // as its grandparent. The NotificationPopupCtrl OnClick routing depends on that.
                _confirmationPopup = NGUITools.AddChild (gameObject, GameConfirmationPrefab);
                _confirmationPopup.name = "ConfirmationContent";
                _confirmationPopup.GetComponent<NotificationPopupCtrl> ().UpdateNotificationPopup ("Please check your internet connection", "Ok");
                // A z of -2 places the popup in front of the panel's buttons.
                _confirmationPopup.transform.localPosition = new Vector3 (0, 0, -2);
            }
            else {
                // Only the GTIB branch sets this flag.
                bool comingSoon = false;
                if (objName == "MoreGames_GTFS") {
                    // The loop stops at the first matching entry, and analytics is logged only
                    // when an entry is found. A missing entry makes the click do nothing. The link
                    // rule is the same in every branch: an Amazon build uses amz_link; otherwise
                    // Android uses and_link, WP8 uses wp8_link, and every other platform, the
                    // editor included, uses ios_link.
                    for (int i = 0; i < GameManager.Instance.MoreGamesList.Count; i++) {
                        if (GameManager.Instance.MoreGamesList[i].name == "gtfs") {
                            if (GameManager.STORE_TYPE == GameManager.STORE.Amazon) {
                                Application.OpenURL (GameManager.Instance.MoreGamesList [i].amz_link);
                            }
                            else {
                                if (Application.platform == RuntimePlatform.Android) {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList [i].and_link);
                                }
                                else if (Application.platform == RuntimePlatform.WP8Player) {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList[i].wp8_link);
                                }
                                else {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList [i].ios_link);
                                }
                            }
                            GameManager.Instance.GoogleAnalytics.LogEvent ("MoreGames", "GTFS", "GTFS button selected", 0);
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("MoreGames:GTFS:GTFS button selected");
                            break;
                        }
                    }
                }
                else if (objName == "MoreGames_GTBF") {
                    for (int i = 0; i < GameManager.Instance.MoreGamesList.Count; i++) {
                        if (GameManager.Instance.MoreGamesList[i].name == "gtbf") {
                            if (GameManager.STORE_TYPE == GameManager.STORE.Amazon) {
                                Application.OpenURL (GameManager.Instance.MoreGamesList [i].amz_link);
                            }
                            else {
                                if (Application.platform == RuntimePlatform.Android) {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList [i].and_link);
                                }
                                else if (Application.platform == RuntimePlatform.WP8Player) {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList[i].wp8_link);
                                }
                                else {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList [i].ios_link);
                                }
                            }
                            GameManager.Instance.GoogleAnalytics.LogEvent ("MoreGames", "GTBF", "GTBF button selected", 0);
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("MoreGames:GTBF:GTBF button selected");
                            break;
                        }
                    }
                }
                else if (objName == "MoreGames_DF") {
                    for (int i = 0; i < GameManager.Instance.MoreGamesList.Count; i++) {
                        if (GameManager.Instance.MoreGamesList[i].name == "df") {
                            if (GameManager.STORE_TYPE == GameManager.STORE.Amazon) {
                                Application.OpenURL (GameManager.Instance.MoreGamesList [i].amz_link);
                            }
                            else {
                                if (Application.platform == RuntimePlatform.Android) {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList [i].and_link);
                                }
                                else if (Application.platform == RuntimePlatform.WP8Player) {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList[i].wp8_link);
                                }
                                else {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList [i].ios_link);
                                }
                            }
                            GameManager.Instance.GoogleAnalytics.LogEvent ("MoreGames", "DF", "DF button selected", 0);
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("MoreGames:DF:DF button selected");
                            break;
                        }
                    }
                }
                else if (objName == "MoreGames_SS") {
                    for(int i=0; i<GameManager.Instance.MoreGamesList.Count; i++) {
                        if (GameManager.Instance.MoreGamesList[i].name == "ss") {
                            if (GameManager.STORE_TYPE == GameManager.STORE.Amazon) {
                                Application.OpenURL (GameManager.Instance.MoreGamesList [i].amz_link);
                            }
                            else {
                                if (Application.platform == RuntimePlatform.Android) {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList [i].and_link);
                                }
                                else if (Application.platform == RuntimePlatform.WP8Player) {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList[i].wp8_link);
                                }
                                else {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList [i].ios_link);
                                }
                            }
                            GameManager.Instance.GoogleAnalytics.LogEvent ("MoreGames", "SS", "SS button selected", 0);
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("MoreGames:SS:SS button selected");
                            break;
                        }
                    }
                }
                else if (objName == "MoreGames_GTIB") {
                    for(int i=0; i<GameManager.Instance.MoreGamesList.Count; i++) {
                        if (GameManager.Instance.MoreGamesList[i].name == "gtib") {
                            if (GameManager.STORE_TYPE == GameManager.STORE.Amazon) {
                                // "*" marks a game with no link yet for this store or platform.
                                // Such a link is not opened, and a coming-soon popup is shown
                                // instead.
                                if (GameManager.Instance.MoreGamesList[i].amz_link != "*") {
                                    Application.OpenURL (GameManager.Instance.MoreGamesList[i].amz_link);
                                }
                                else {
                                    comingSoon = true;
                                }
                            }
                            else {
                                if (Application.platform == RuntimePlatform.Android) {
                                    if (GameManager.Instance.MoreGamesList[i].and_link != "*") {
                                        Application.OpenURL (GameManager.Instance.MoreGamesList[i].and_link);
                                    }
                                    else {
                                        comingSoon = true;
                                    }
                                }
                                else if (Application.platform == RuntimePlatform.WP8Player) {
                                    if (GameManager.Instance.MoreGamesList[i].wp8_link != "*") {
                                        Application.OpenURL (GameManager.Instance.MoreGamesList[i].wp8_link);
                                    }
                                    else {
                                        comingSoon = true;
                                    }
                                }
                                else { //IOS
                                    if (GameManager.Instance.MoreGamesList[i].ios_link != "*") {
                                        Application.OpenURL (GameManager.Instance.MoreGamesList[i].ios_link);
                                    }
                                    else {
                                        comingSoon = true;
                                    }
                                }

                            }
                            // The popup is shown and the click is still logged, just as when a
                            // link opens.
                            if (comingSoon) {
                                _confirmationPopup = NGUITools.AddChild (gameObject, GameConfirmationPrefab);
                                _confirmationPopup.name = "ConfirmationContent";
                                _confirmationPopup.GetComponent<NotificationPopupCtrl> ().UpdateNotificationPopup ("Stay tuned, Coming soon!", "Ok");
                                _confirmationPopup.transform.localPosition = new Vector3 (0, 0, -2);
                            }

                            GameManager.Instance.GoogleAnalytics.LogEvent ("MoreGames", "GTIB", "GTIB button selected", 0);
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("MoreGames:GTIB:GTIB button selected");
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// actionName is not used. Any popup button closes the popup.
    /// </summary>
    public void RemoveConfirmationPopup (string actionName) {
        Debug.Log ("RemoveConfirmationPopup");
        // A repeated click after the popup has closed returns here.
        if (_confirmationPopup == null) {
            Debug.Log ("RemoveConfirmationPopup: inside return condition");
            return;
        }
        // Destroy takes effect at the end of the frame. The field is cleared right away, so a new
        // popup can be created at once.
        Destroy (_confirmationPopup);
        _confirmationPopup = null;
    }
}
