using UnityEngine;

/// <summary>
/// The menu: the way to the packs, the store and the studio's other games, and the quit
/// confirmation of the back key. The store and the more-games panel open over it and hide it.
/// </summary>
public class GameMenuScreenCtrl : MonoBehaviour {

    public GameObject GameStorePrefab;
    public GameObject MoreGamesPrefab;
    public GameObject GameConfirmationPrefab;
    private GameObject _gameStoreContent;
    private GameObject _moreGameContent;
    private GameObject _confirmationPopup;

    void Start() {
        GameObject.FindGameObjectWithTag("BgGameObj").GetComponent<UpdateGameBg>().UpdateBg("menu");
    }

    public void MenuOptionSelection(string optName) {
        if (optName == "PlayBtn") {
            GameManager.Instance.AddGamePackContent();
        }
        else if (optName == "StoreBtn" && _gameStoreContent == null) {
            _gameStoreContent = AddPanel(GameStorePrefab, "GameStoreContent");
        }
        else if (optName == "MoreGamesBtn" && _moreGameContent == null) {
            _moreGameContent = AddPanel(MoreGamesPrefab, "MoreGameContent");
        }
    }

    public void RemoveGameStoreContent() {
        RemovePanel(_gameStoreContent);
        _gameStoreContent = null;
    }

    public void RemoveMoreGameContent() {
        RemovePanel(_moreGameContent);
        _moreGameContent = null;
    }

    /// <summary>
    /// Every other child is hidden while the panel is open.
    /// </summary>
    GameObject AddPanel(GameObject prefab, string panelName) {
        GameObject panel = NGUITools.AddChild(gameObject, prefab);
        panel.name = panelName;
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).gameObject != panel) {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        return panel;
    }

    void RemovePanel(GameObject panel) {
        // Destroyed at once so that the loop below does not show it again.
        DestroyImmediate(panel);
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void AddConfirmationPopup() {
        if (_confirmationPopup != null) {
            return;
        }
        _confirmationPopup = NGUITools.AddChild(gameObject, GameConfirmationPrefab);
        _confirmationPopup.name = "ConfirmationContent";
        _confirmationPopup.GetComponent<NotificationPopupCtrl>().UpdateNotificationPopup("Do you want to quit the game?", GameManager.Instance._myLanguage.YES, GameManager.Instance._myLanguage.NO);
        _confirmationPopup.transform.localPosition = new Vector3(0, 0, -2);
    }

    public void RemoveConfirmationPopup(string actionName) {
        if (_confirmationPopup == null) {
            return;
        }
        Destroy(_confirmationPopup);
        _confirmationPopup = null;
        if (actionName == "YesBtn") {
            Application.Quit();
        }
    }
}
