/*
 * Handles clicks on the pack-selection buttons. Each pack button logs analytics, then either
 * starts that pack or opens the store through GamePackScreenCtrl. Starting a pack sets
 * GameManager's selectedCategory and calls AddGamePlayContent 0.1 seconds later. The main pack
 * always starts. The other three start unless their PlayerPrefs value is negative. BackBtn returns
 * to the game menu.
 */
using UnityEngine;

public class PackSelectionHandler : MonoBehaviour {

    void OnClickAction () {
        GameManager.Instance.AddGamePlayContent();
    }

	void OnClick () {

        Debug.Log (gameObject.name);

        if (gameObject.name == "MainPack") {
            GameManager.Instance.GoogleAnalytics.LogEvent ("PackSelection", "Main", "Main pack selected", 0);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("PackSelection:Main:Main pack selected");
            GameManager.Instance.selectedCategory = "main";
            // Invoke finds the method by its name string, so renaming OnClickAction breaks this
            // without a compile error.
            Invoke ("OnClickAction", 0.1f);
        }
        else if (gameObject.name == "GoalKeeperPack") {
            GameManager.Instance.GoogleAnalytics.LogEvent ("PackSelection", "Batsman", "Batsman pack selected", 0);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("PackSelection:Batsman:Batsman pack selected");
            // A missing key reads as 0, which counts as unlocked. Only an explicitly stored
            // negative value sends the player to the store.
            if (PlayerPrefs.GetInt ("batsmen") < 0) {
                transform.parent.GetComponent<GamePackScreenCtrl> ().AddGameStoreContent ();
            }
            else {
                GameManager.Instance.selectedCategory = "batsmen";
                Invoke ("OnClickAction", 0.1f);
            }   
        }
        else if (gameObject.name == "MidFielderPack") {
            GameManager.Instance.GoogleAnalytics.LogEvent ("PackSelection", "Bowler", "Bowler pack selected", 0);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("PackSelection:Bowler:Bowler pack selected");
            if (PlayerPrefs.GetInt ("bowlers") < 0) {
                transform.parent.GetComponent<GamePackScreenCtrl> ().AddGameStoreContent ();
            }
            else {
                GameManager.Instance.selectedCategory = "bowlers";
                Invoke ("OnClickAction", 0.1f);
            }
        }
        else if (gameObject.name == "StrikerPack") {
            GameManager.Instance.GoogleAnalytics.LogEvent ("PackSelection", "Captain", "Captain pack selected", 0);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("PackSelection:Captain:Captain pack selected");
            if (PlayerPrefs.GetInt ("captain") < 0) {
                transform.parent.GetComponent<GamePackScreenCtrl> ().AddGameStoreContent ();
            }
            else {
                GameManager.Instance.selectedCategory = "captain"; 
                Invoke ("OnClickAction", 0.1f);
            }
        }
        else if (gameObject.name == "BackBtn") {
            GameManager.Instance.AddGameMenuContent ();
        }
    }
}
