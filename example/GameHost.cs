// The host's part, what Unity does for the game and no more: it builds the scene Unity would load
// and the prefabs the game copies, runs the frames and passes the player's taps and keys on.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public class GameHost
{
    /// <summary>
    /// Each simulated frame advances 1/30 s. Wait(0.5f) therefore runs about fifteen frames.
    /// </summary>
    const float FRAME = 1f / 30f;
    /// <summary>
    /// GameManager and the screens it adds live here. Find, Click and Show all take paths relative
    /// to this object.
    /// </summary>
    public readonly GameObject gtfs;
    /// <summary>
    /// Kept in a field because it sits beside GTFS rather than under it, so Show has to report it
    /// separately.
    /// </summary>
    readonly GameObject background;
    /// <summary>
    /// Inactive root for the templates the game copies. Under an inactive parent, the templates'
    /// own scripts never wake.
    /// </summary>
    readonly GameObject prefabs;

    /// <summary>Loads the game's scene, with its saves in saveDir; the frames start with Wait.</summary>
    public GameHost(string saveDir)
    {
        PlayerLoop.Reset();
        Application.persistentDataPath = saveDir;
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        GameObject camera = new GameObject("Camera");
        // The camera stays inactive until the last line of the constructor. That way no game
        // script wakes or starts before all of GameManager's prefab fields are set.
        camera.SetActive(false);
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        // Make reuses Anchor for GTFS below. The tag is how the menu finds this object with
        // FindGameObjectWithTag to change the background.
        background = Make(camera, "Anchor/Background", typeof(UITexture), typeof(UpdateGameBg));
        background.tag = "BgGameObj";
        gtfs = Make(camera, "Anchor/GTFS", typeof(GameManager), typeof(MyAssetBundleManager), typeof(GoogleAnalyticsV3), typeof(PushNotificationController));

        // The confirmation popup is built first because store, more games, menu and game over all
        // hold it. Store and more games are in turn built before the screens that open them.
        GameObject confirmation = ConfirmationPrefab();
        GameObject store = StorePrefab(confirmation);
        GameObject moreGames = MoreGamesPrefab(confirmation);
        GameManager gm = gtfs.GetComponent<GameManager>();
        gm.GameConfirmationPrefab = confirmation;
        gm.SharePopupPrefab = SharePopupPrefab();
        gm.GameMenuPrefab = MenuPrefab(store, moreGames, confirmation);
        gm.GamePackPrefab = PackPrefab(store);
        gm.GamePlayPrefab = PlayPrefab(store, GameOverPrefab(moreGames, confirmation));
        gm.GoogleAnalytics = gtfs.GetComponent<GoogleAnalyticsV3>();
        gm.myAssetBundleManager = gtfs.GetComponent<MyAssetBundleManager>();
        gm.serverUrl = new Uri(Path.Combine(AppContext.BaseDirectory, "server") + "/").AbsoluteUri;
        // Activation wakes every script under the camera at once, with all references wired.
        camera.SetActive(true);
    }

    public void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += FRAME) PlayerLoop.Frame(FRAME);
    }

    /// <summary>An object under GTFS by its path, or null.</summary>
    public GameObject Find(string path)
    {
        Transform t = gtfs.transform.Find(path);
        return t == null ? null : t.gameObject;
    }

    /// <summary>A tap: refused on a missing or hidden object, as a tap on nothing does nothing.</summary>
    public string Click(string path)
    {
        GameObject target = Find(path);
        // activeInHierarchy also refuses an object whose parent is hidden. A null return means
        // success, which Execute relies on.
        if (target == null || !target.activeInHierarchy) return "Nothing to tap at " + path;
        // Calls OnClick on every script of the object, as a real tap would.
        target.SendMessage("OnClick");
        return null;
    }

    /// <summary>What the player sees: the background, then every shown widget and button under GTFS.</summary>
    public string Show()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("Background" + Describe(background));
        // Walking starts at GTFS's children, so each printed path is one that Click accepts.
        foreach (Transform child in Children(gtfs.transform)) ShowTree(child, child.name, screen);
        // The rate prompt has no object under GTFS. It is listed with the answers that Execute
        // accepts.
        if (UniRate.Instance.isPrompting) screen.AppendLine("Rate dialog: " + UniRate.Instance.message + " [rate / remind / decline]");
        return screen.ToString();
    }

    static Transform[] Children(Transform t)
    {
        // A snapshot of the children at this moment.
        Transform[] children = new Transform[t.childCount];
        for (int i = 0; i < children.Length; i++) children[i] = t.GetChild(i);
        return children;
    }

    void ShowTree(Transform t, string path, StringBuilder screen)
    {
        // Recursion stops at a hidden object, so its whole subtree is left out. Objects with
        // nothing to describe are not printed, but their children are still walked.
        if (!t.gameObject.activeSelf) return;
        string details = Describe(t.gameObject);
        if (details.Length > 0) screen.AppendLine(path + details);
        foreach (Transform child in Children(t)) ShowTree(child, path + "/" + child.name, screen);
    }

    static string Describe(GameObject go)
    {
        string details = string.Empty;
        UILabel label = go.GetComponent<UILabel>();
        UITexture texture = go.GetComponent<UITexture>();
        // A label with a green channel under 0.1 is reported as red.
        if (label != null) details += " \"" + label.text + "\"" + (label.color.g < 0.1f ? " (red)" : string.Empty);
        if (texture != null && texture.mainTexture != null) details += " [picture " + texture.mainTexture.name + "]";
        // The store's pack tiles tween to grey 0.5. Once a tween has run, 0.5 < 0.9 shows as
        // "(greyed out)".
        if (texture != null && texture.color.r < 0.9f) details += " (greyed out)";
        // The game puts each button's click handler first on its object.
        MonoBehaviour script = go.GetComponent<MonoBehaviour>();
        // Private handlers count too. Only the first script is checked, which is why the store's
        // pack items add OnStoreOptSelection before UITexture.
        if (script != null && script.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
            details += " [button]";
        return details;
    }

    /// <summary>Runs one command; false when the game has ended.</summary>
    public bool Execute(string line, TextWriter output)
    {
        // Splits into at most three words, with the rest in the third. For example, "push 12 a b"
        // gives push, 12 and "a b". An empty line falls through to the help text.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : string.Empty;
        if (command == "show") output.Write(Show());
        else if (command == "wait" && words.Length > 1) Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
        else if (command == "quit") return false;
        else
        {
            // The path is everything after "click " in the trimmed line. For example, "click
            // GameMenuContent/PlayBtn" taps GameMenuContent/PlayBtn.
            if (command == "click" && words.Length > 1) output.WriteLine(Click(line.Trim().Substring(6)) ?? "Tapped " + line.Trim().Substring(6));
            else if (command == "back") Input.Press(KeyCode.Escape);
            else if (command == "rate" || command == "remind" || command == "decline") UniRate.Instance.Answer(command);
            else if (command == "push" && words.Length > 2)
                OneSignal.Deliver("A new version", new System.Collections.Generic.Dictionary<string, object> { { "build_number", words[1] }, { "link", words[2] } });
            else output.WriteLine("Commands: show, click <path under GTFS>, wait <seconds>, back, rate, remind, decline, push <build number> <link>, quit");
            // Every command except show, wait and quit lets half a second of frames run, so the
            // game reacts before the next command is read.
            Wait(0.5f);
        }
        // Becomes false once the game asks to quit, for example after Yes on the menu's quit
        // prompt. Program then stops reading.
        return !Application.quitRequested;
    }

    /// <summary>Finds or makes the objects along path under parent and puts the scripts on the last.</summary>
    static GameObject Make(GameObject parent, string path, params Type[] components)
    {
        Transform t = parent.transform;
        // Existing objects are reused by name, so calls that share a prefix build one tree. For
        // example, Anchor/Background and Anchor/GTFS share one Anchor.
        foreach (string part in path.Split('/'))
        {
            Transform child = t.Find(part);
            if (child == null)
            {
                child = new GameObject(part).transform;
                child.parent = t;
            }
            t = child;
        }
        // Components go only on the last object. Calling Make again on an existing path adds them
        // a second time.
        foreach (Type c in components) t.gameObject.AddComponent(c);
        return t.gameObject;
    }

    GameObject Prefab(string name, params Type[] components)
    {
        // Every template sits directly or deeply under the inactive Prefabs root.
        return Make(prefabs, name, components);
    }

    static UILabel Label(GameObject parent, string path, string text = "")
    {
        UILabel label = Make(parent, path, typeof(UILabel)).GetComponent<UILabel>();
        // The text defaults to empty. The game fills most labels itself.
        label.text = text;
        return label;
    }

    /// <summary>A tween that waits on the object until the game turns it on.</summary>
    static T Tween<T>(GameObject go, float duration, bool playing = false) where T : UITweener
    {
        T tween = go.AddComponent<T>();
        tween.duration = duration;
        // playing is true only for the game-over entry tweens, which start as soon as a copy
        // appears.
        tween.enabled = playing;
        return tween;
    }

    static Vector3 At(float x, float y, float z = 0f) { return new Vector3(x, y, z); }

    GameObject ConfirmationPrefab()
    {
        GameObject popup = Prefab("GameConfirmationPrefab", typeof(NotificationPopupCtrl));
        Label(popup, "MessageTxt");
        foreach (string button in new[] { "YesBtn", "NoBtn" })
        {
            // Each button gets its own popup controller as its first script, so Describe marks it
            // as a button when that controller has an OnClick.
            Make(popup, button, typeof(NotificationPopupCtrl));
            Label(popup, button + "/Label");
        }
        return popup;
    }

    GameObject SharePopupPrefab()
    {
        GameObject popup = Prefab("SharePopupPrefab", typeof(SharePopupCtrl));
        Label(popup, "MessageTxt");
        GameObject logo = Make(popup, "Logo", typeof(UITexture));
        // At(200, 100, 1) scales the logo to 200 by 100 with unit depth.
        logo.transform.localScale = At(200, 100, 1);
        popup.GetComponent<SharePopupCtrl>().logo = logo;
        foreach (string button in new[] { "WhatsAppShareBtn", "FbShareBtn", "TwitterShareBtn", "CloseBtn" })
            Make(popup, button, typeof(SharePopupCtrl));
        return popup;
    }

    GameObject MoreGamesPrefab(GameObject confirmation)
    {
        GameObject panel = Prefab("MoreGamesPrefab", typeof(MoreGamesController));
        panel.GetComponent<MoreGamesController>().GameConfirmationPrefab = confirmation;
        foreach (string button in new[] { "CloseBtn", "MoreGames_GTFS", "MoreGames_GTBF", "MoreGames_DF", "MoreGames_SS", "MoreGames_GTIB" })
            Make(panel, button, typeof(MoreGamesOptSelection));
        // Every copy of the panel starts with this entry hidden, so Show skips it.
        panel.transform.Find("MoreGames_SS").gameObject.SetActive(false);
        return panel;
    }

    GameObject StorePrefab(GameObject confirmation)
    {
        GameObject store = Prefab("GameStorePrefab", typeof(GameStoreScreenCtrl));
        store.GetComponent<GameStoreScreenCtrl>().GameConfirmationPrefab = confirmation;
        // The name matches the GameStoreContent/FortumoStore path that GameManager.BuyIAP looks
        // up. The object starts hidden, as does PixtelStore.
        Make(store, "FortumoStore", typeof(FortumoStore)).SetActive(false);
        Make(store, "PixtelStore").SetActive(false);
        foreach (string label in new[] { "BalanceCaption", "BalanceAmountLbl", "BombLbl", "RevealLbl", "SkipLbl" })
            Label(store, "BottomContainer/" + label);
        // These amounts match the hints_20, hints_50 and hints_100 products, and each AmountLbl
        // shows its number.
        foreach (string hints in new[] { "20", "50", "100" })
        {
            Make(store, hints + "HintsPack", typeof(OnStoreOptSelection));
            Label(store, hints + "HintsPack/AmountLbl", hints);
            Label(store, hints + "HintsPack/HintsLbl");
            Label(store, hints + "HintsPack/PriceLbl");
        }
        foreach (string pack in new[] { "MainPack", "GoalKeeperPack", "MidFielderPack", "StrikerPack", "UnlockAllPacks" })
        {
            GameObject item = Make(store, pack, typeof(OnStoreOptSelection), typeof(UITexture));
            // The color tween waits at full color until the game plays it toward grey.
            Tween<TweenColor>(item, 0.3f).to = new Color(0.5f, 0.5f, 0.5f);
            // The all-packs item gets ALLlbl in place of PackNameLbl. The labels are nested under
            // the item.
            foreach (string label in new[] { "UnlockPackLbl", "PackLbl", pack == "UnlockAllPacks" ? "ALLlbl" : "PackNameLbl", "Price" })
                Label(store, pack + "/" + label);
        }
        Make(store, "RestorePurchaseBtn", typeof(OnStoreOptSelection));
        Label(store, "RestorePurchaseBtn/Label");
        Make(store, "CloseBtn", typeof(OnStoreOptSelection));
        return store;
    }

    GameObject MenuPrefab(GameObject store, GameObject moreGames, GameObject confirmation)
    {
        GameObject menu = Prefab("GameMenuPrefab", typeof(GameMenuScreenCtrl));
        GameMenuScreenCtrl ctrl = menu.GetComponent<GameMenuScreenCtrl>();
        ctrl.GameStorePrefab = store;
        ctrl.MoreGamesPrefab = moreGames;
        ctrl.GameConfirmationPrefab = confirmation;
        // These names match the values MenuOptionSelection compares.
        foreach (string button in new[] { "PlayBtn", "StoreBtn", "MoreGamesBtn" })
            Make(menu, button, typeof(OnMenuOptSelection));
        Make(menu, "Star", typeof(UITexture), typeof(StarAnimationCtrl));
        return menu;
    }

    GameObject PackPrefab(GameObject store)
    {
        GameObject packs = Prefab("GamePackPrefab", typeof(GamePackScreenCtrl));
        packs.GetComponent<GamePackScreenCtrl>().GameStorePrefab = store;
        string[] names = { "MainPack", "GoalKeeperPack", "MidFielderPack", "StrikerPack", "BackBtn" };
        // Paired by index with names, so both arrays must keep the same length and order.
        string[] labels = { "Main", "Batsmen", "Bowlers", "Captain", "Back" };
        for (int i = 0; i < names.Length; i++)
        {
            Make(packs, names[i], typeof(PackSelectionHandler));
            Label(packs, names[i] + "/Label", labels[i]);
        }
        // Copies start without the back button.
        packs.transform.Find("BackBtn").gameObject.SetActive(false);
        Label(packs, "DownloadProgress");
        return packs;
    }

    GameObject GameOverPrefab(GameObject moreGames, GameObject confirmation)
    {
        GameObject panel = Prefab("GameOverPrefab", typeof(GameOverController));
        GameOverController ctrl = panel.GetComponent<GameOverController>();
        ctrl.MoreGamesPrefab = moreGames;
        ctrl.GameConfirmationPrefab = confirmation;
        foreach (string text in new[] { "TopTxt", "BottomTxt" })
            Tween<TweenScale>(Label(panel, text).gameObject, 0.3f, true).from = At(0, 0);
        // AnswerTxt follows 0.2 s later. When it finishes, it calls EntryAnimationComplete on the
        // panel.
        TweenScale entry = Tween<TweenScale>(Label(panel, "AnswerTxt").gameObject, 0.3f, true);
        entry.from = At(0, 0);
        entry.delay = 0.2f;
        entry.eventReceiver = panel;
        entry.callWhenFinished = "EntryAnimationComplete";
        GameObject next = Make(panel, "ContinueBtn", typeof(ContinueBtnHandler));
        // The end position is set here, and the slide runs from x = -560 to 0 at y = -200.
        next.transform.localPosition = At(0, -200);
        TweenPosition slide = Tween<TweenPosition>(next, 0.3f, true);
        slide.from = At(-560, -200);
        slide.to = At(0, -200);
        Label(panel, "ContinueBtn/Label");
        // Hidden before its children are added. Make then reuses it, so the children exist but
        // stay unseen until the game shows the parent.
        Make(panel, "OurMoreGames").SetActive(false);
        Make(panel, "OurMoreGames/GameTexture", typeof(UITexture));
        Make(panel, "OurMoreGames/MoreGameBtn", typeof(ContinueBtnHandler));
        Make(panel, "ShareAchievements").SetActive(false);
        foreach (string button in new[] { "FbShareBtn", "TwitterShareBtn", "WhatsAppBtn" })
            Make(panel, "ShareAchievements/" + button, typeof(ContinueBtnHandler));
        return panel;
    }

    GameObject PlayPrefab(GameObject store, GameObject gameOver)
    {
        GameObject play = Prefab("GamePlayPrefab", typeof(GamePlayController));
        GamePlayController ctrl = play.GetComponent<GamePlayController>();
        ctrl.GameStorePrefab = store;
        ctrl.GameOverPrefab = gameOver;

        // Template for the letter tiles. Its tweens wait at 0.2 s: scale toward 0.8 and alpha
        // toward 0.5.
        GameObject tile = Prefab("OptionContainerPrefab", typeof(OptionBlockController));
        Tween<TweenPosition>(tile, 0.2f);
        Tween<TweenScale>(tile, 0.2f).to = At(0.8f, 0.8f, 1);
        Tween<TweenAlpha>(tile, 0.2f).to = 0.5f;
        Label(tile, "OptChar");
        ctrl.OptionContainerPrefab = tile;

        GameObject slot = Prefab("AnswerContainerPrefab", typeof(AnswerBlockController), typeof(UIButtonSound));
        // The answer letter shakes between x = -4 and 4 in 0.1 s while the tween runs.
        TweenPosition shake = Tween<TweenPosition>(Label(slot, "AnsChar").gameObject, 0.1f);
        shake.from = At(-4, 0, -1);
        shake.to = At(4, 0, -1);
        ctrl.AnswerContainerPrefab = slot;

        Label(play, "TopArea/CurrentLevel");
        Make(play, "TopArea/HintBalanceBtn", typeof(OnGamePlayOptSelection));
        Label(play, "TopArea/HintBalanceBtn/HintValLabel");
        // Copies start with the top back button hidden.
        Make(play, "TopArea/BackBtn", typeof(OnGamePlayOptSelection)).SetActive(false);
        GameObject picture = Make(play, "MiddleArea/GuessImg", typeof(UITexture));
        picture.transform.localPosition = At(0, 150);
        picture.transform.localScale = At(300, 300, 1);
        foreach (string button in new[] { "RevealBtn", "BombBtn", "SkipLevelBtn" })
            Make(play, "MiddleArea/" + button, typeof(OnGamePlayOptSelection));
        // Make with no types returns the RevealBtn made just above and adds a 0.5 s tween that
        // grows it to 1.2.
        Tween<TweenScale>(Make(play, "MiddleArea/RevealBtn"), 0.5f).to = At(1.2f, 1.2f, 1);
        // The two answer rows sit at y = -40 and -95, above the bottom area at -300.
        Make(play, "MiddleArea/AnswerArea/FirstLineCont").transform.localPosition = At(0, -40);
        Make(play, "MiddleArea/AnswerArea/SecondLineCont").transform.localPosition = At(0, -95);
        Make(play, "BottomArea").transform.localPosition = At(0, -300);
        foreach (string button in new[] { "FbBtn", "TwitterBtn", "WhatsAppBtn" })
            Make(play, "ShareArea/" + button, typeof(OnGamePlayOptSelection));
        return play;
    }
}
