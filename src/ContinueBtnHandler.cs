/*
 * Sends a clicked game-over button to its action, chosen by the GameObject's name. Each recognized
 * button logs one event to two analytics services. It then dismisses the game-over screen, shares
 * the current level to Facebook or Twitter, shares a level screenshot file through WhatsApp, or
 * adds a more-games panel. Names not listed do nothing.
 */
using UnityEngine;

public class ContinueBtnHandler : MonoBehaviour {
	
	void OnClick () 
	{
	// The name checks are exact and case-sensitive, so renaming a button in the scene turns its
	// branch off without any error.
	if(name == "ContinueBtn"){
			GameManager.Instance.GoogleAnalytics.LogEvent ("GameOver", "Continue", "Continue button selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("GameOver:Continue:Continue button selected");
			// Continue looks for GameOverController on its direct parent. The share buttons and
			// the more-games button look one level higher, and WhatsApp looks for
			// GamePlayController two levels higher. Moving a button in the hierarchy therefore
			// changes which object is found.
			transform.parent.GetComponent<GameOverController> ().GameOverDismissAnimation ();
		} else if(name == "FbShareBtn"){
			GameManager.Instance.GoogleAnalytics.LogEvent ("GameOver", "FB", "FB achievement share selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("GameOver:FB:FB achievement share selected");
			GameManager.Instance.FbShareAchievement (transform.parent.parent.GetComponent<GameOverController> ()._currentLevel);
		} else if(name == "TwitterShareBtn"){
			GameManager.Instance.GoogleAnalytics.LogEvent ("GameOver", "Twitter", "Twitter achievement share selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("GameOver:Twitter:Twitter achievement share selected");
			GameManager.Instance.TwitterShareAchievement (transform.parent.parent.GetComponent<GameOverController> ()._currentLevel);
		} else if(name == "WhatsAppBtn"){
			GameManager.Instance.GoogleAnalytics.LogEvent ("GameOver", "WhatsApp", "WhatsApp achievement share selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("GameOver:WhatsApp:WhatsApp achievement share selected");
			GameManager.Instance.WhatsAppShareAchievement (transform.parent.parent.parent.GetComponent<GamePlayController> ().levelImgScreenshotFileName);
		} else if(name == "MoreGameBtn"){
			GameManager.Instance.GoogleAnalytics.LogEvent ("GameOver", "More Games", "More games selected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("GameOver:More Games:More games selected");
			transform.parent.parent.GetComponent<GameOverController> ().AddMoreGamesPanel ();
		}
	}
}
