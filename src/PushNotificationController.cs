/*
 * Registers with OneSignal at start. It replaces the store_type and build_number tags so the
 * service sees this build's values. Each incoming notification is logged to analytics. If the
 * notification carries a higher build number than GameManager.BUILD_NUMBER, its link and build
 * number are saved to PlayerPrefs as update_link and target_build.
 */
using UnityEngine;
using System.Collections.Generic;

public class PushNotificationController : MonoBehaviour {

    private void Start() {
        OneSignal.Init ("ONESIGNAL_APP_ID", "GOOGLE_PROJECT_NUMBER", HandleNotification);
        // Each tag is deleted before being sent again, so the stored value matches the running
        // build.
        OneSignal.DeleteTag ("store_type");
        OneSignal.DeleteTag ("build_number");
        OneSignal.SendTag ("store_type", "GTCS");
        OneSignal.SendTag ("build_number", GameManager.BUILD_NUMBER.ToString ());
    }

    /// <summary>
    /// The payload must have both "build_number" and "link". A missing key throws from the
    /// dictionary indexer before anything is saved, and so does a build number that int.Parse
    /// cannot read.
    /// </summary>
    private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
        foreach (string key in additionalData.Keys) {
            Debug.Log (key);
        }
        Debug.Log ("Push notification received");
        GameManager.Instance.GoogleAnalytics.LogEvent ("PushNotification", "Notification", "Push notify", 0);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("PushNotification:Notification:Push notify");
        Debug.Log ("PNS build no: " + additionalData ["build_number"].ToString ());
        Debug.Log ("PNS link: " + additionalData ["link"].ToString ());
        // Example: a payload build of 12 with BUILD_NUMBER 10 saves both values. A build of 10 or
        // lower is ignored, and earlier saved values stay as they were.
        if (int.Parse (additionalData ["build_number"].ToString ()) > GameManager.BUILD_NUMBER) {
            Debug.Log ("Inside PNS if condition");
            PlayerPrefs.SetString ("update_link", additionalData["link"].ToString ());
            PlayerPrefs.SetInt ("target_build", int.Parse (additionalData ["build_number"].ToString ()));
        }
    }
}
