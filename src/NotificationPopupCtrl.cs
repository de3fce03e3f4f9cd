/*
 * Fills a message popup and routes its button clicks. UpdateNotificationPopup sets the message
 * text and decides which of the Yes and No buttons show. An empty label hides its button, and a
 * lone button is moved to the centre. OnClick runs on an object two levels below the owning
 * screen. It picks the owner's controller from the owner's object name and calls its
 * RemoveConfirmationPopup with the clicked object's name.
 */
using UnityEngine;

public class NotificationPopupCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Button cases: with both labels, both buttons are active and keep their prefab positions.
    /// With one label, that button is centred at (0, -45, -2) and the other is hidden. With
    /// neither, both are hidden and the message moves down.
    /// </summary>
    public void UpdateNotificationPopup (string msg, string yesBtnTxt = "", string noBtnTxt = "") {
        Debug.Log (yesBtnTxt + noBtnTxt);
        transform.FindChild ("MessageTxt").GetComponent<UILabel>().text = msg;
        if (yesBtnTxt.Length > 0) {
            transform.FindChild ("YesBtn").gameObject.SetActive (true);
            transform.FindChild ("YesBtn/Label").GetComponent<UILabel>().text = yesBtnTxt;
            if (noBtnTxt.Length < 1) {
                transform.FindChild ("NoBtn").gameObject.SetActive (false);
                transform.FindChild ("YesBtn").transform.localPosition = new Vector3 (0, -45, -2);
            }
        }

        if (noBtnTxt.Length > 0) {
            transform.FindChild ("NoBtn").gameObject.SetActive (true);
            transform.FindChild ("NoBtn/Label").GetComponent<UILabel> ().text = noBtnTxt;
            if (yesBtnTxt.Length < 1) {
                transform.FindChild ("YesBtn").gameObject.SetActive (false);
                transform.FindChild ("NoBtn").transform.localPosition = new Vector3 (0, -45, -2);
            }
        }

        // With no buttons, the message drops 25 units to use the space the buttons would take.
        // Only y changes.
        if(yesBtnTxt.Length <= 0 && noBtnTxt.Length <= 0) {
            transform.FindChild("YesBtn").gameObject.SetActive(false);
            transform.FindChild("NoBtn").gameObject.SetActive(false);
            transform.FindChild ("MessageTxt").transform.localPosition = new Vector3(transform.FindChild("MessageTxt").transform.localPosition.x,
                transform.FindChild("MessageTxt").transform.localPosition.y - 25,
                transform.FindChild("MessageTxt").transform.localPosition.z);
        }

    }

    /// <summary>
    /// Owner names are matched exactly; a name not listed does nothing. Both
    /// "MoreGamesPrefab(Clone)" and "MoreGameContent" reach MoreGamesController, and under "GTFS"
    /// the call goes to GameManager.
    /// </summary>
    void OnClick () {
        Debug.Log ("OnClick " + transform.parent.parent.name);
        if (transform.parent.parent.name == "GTFS") {
            Debug.Log("Here" + transform.parent.parent.name);
            transform.parent.parent.GetComponent<GameManager>().RemoveConfirmationPopup(gameObject.name);
        }
        else if (transform.parent.parent.name == "GameMenuContent") {
            Debug.Log("Here" + transform.parent.parent.name);
            transform.parent.parent.GetComponent<GameMenuScreenCtrl>().RemoveConfirmationPopup(gameObject.name);
        }
        else if (transform.parent.parent.name == "GamePlayContent") {
            Debug.Log("Here" + transform.parent.parent.name);
            transform.parent.parent.GetComponent<GamePlayController>().RemoveConfirmationPopup(gameObject.name);
        }
        else if (transform.parent.parent.name == "GameStoreContent") {
            Debug.Log("Here" + transform.parent.parent.name);
            transform.parent.parent.GetComponent<GameStoreScreenCtrl>().RemoveConfirmationPopup(gameObject.name);
        }
        else if (transform.parent.parent.name == "MoreGamesPrefab(Clone)") {
            Debug.Log("Here" + transform.parent.parent.name);
            transform.parent.parent.GetComponent<MoreGamesController>().RemoveConfirmationPopup(gameObject.name);
        }
        else if (transform.parent.parent.name == "MoreGameContent") {
            Debug.Log("Here" + transform.parent.parent.name);
            transform.parent.parent.GetComponent<MoreGamesController>().RemoveConfirmationPopup(gameObject.name);
        }
        else if (transform.parent.parent.name == "GameOverPrefab(Clone)") {
            Debug.Log("Here" + transform.parent.parent.name);
            transform.parent.parent.GetComponent<GameOverController>().RemoveConfirmationPopup(gameObject.name);
        }
    }
}
