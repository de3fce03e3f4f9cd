using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

/// <summary>
/// New levels for a finished pack. The level server names the bundle that holds a pack's levels
/// from a given level on; the bundle is kept under persistentDataPath, and its levels follow the
/// built-in ones with the pictures it holds.
/// </summary>
public class MyAssetBundleManager : MonoBehaviour {

    public enum STATES { None, Checking, NewLevelsDownloading, NewLevelsDownloaded, NoNewLevels }

    public STATES currentState = STATES.None;
    public string pack = string.Empty;
    public Texture tex;
    private WWW _download;

    /// <summary>
    /// Asks for the bundle that starts at the player's progress, one pack at a time.
    /// </summary>
    public void CheckForNewLevels(string packName, int progress) {
        if (currentState == STATES.Checking || currentState == STATES.NewLevelsDownloading) {
            return;
        }
        pack = packName;
        currentState = STATES.Checking;
        StartCoroutine(DownloadNewLevels(packName + "_" + progress));
    }

    IEnumerator DownloadNewLevels(string bundleName) {
        WWW check = new WWW(GameManager.Instance.serverUrl + "levels/" + bundleName + ".txt");
        yield return check;
        if (check.error != null) {
            currentState = STATES.NoNewLevels;
            yield break;
        }
        currentState = STATES.NewLevelsDownloading;
        _download = new WWW(GameManager.Instance.serverUrl + "levels/" + check.text.Trim());
        yield return _download;
        if (_download.error != null) {
            currentState = STATES.NoNewLevels;
            yield break;
        }
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, bundleName + ".unity3d"), _download.bytes);
        currentState = STATES.NewLevelsDownloaded;
    }

    /// <summary>
    /// In percent.
    /// </summary>
    public float GetDownloadProgress() {
        return _download == null ? 0f : _download.progress * 100f;
    }

    public int GetNumDownloadedLevels(string packName) {
        List<LevelData> levels = new List<LevelData>();
        AddDownloadedLevels(packName, levels);
        return levels.Count;
    }

    public void AddDownloadedLevels(string packName, List<LevelData> levels) {
        foreach (string file in KeptBundles(packName)) {
            AssetBundle bundle = AssetBundle.CreateFromFile(file);
            JSONNode data = JSON.Parse(((TextAsset)bundle.Load("data", typeof(TextAsset))).text);
            for (int i = 0; i < data.Count; i++) {
                LevelData level = new LevelData();
                level.optName = data[i]["name"];
                level.ansName = data[i]["full_name"];
                level.fullName = data[i]["complete_name"];
                level.levelType = LevelData.LEVEL_TYPE.AssetBundlePack;
                levels.Add(level);
            }
            bundle.Unload(false);
        }
    }

    /// <summary>
    /// Loads the level's picture into tex, then calls back.
    /// </summary>
    public IEnumerator GetTextureFromAssetBundle(string packName, string level, Action callback) {
        foreach (string file in KeptBundles(packName)) {
            WWW www = new WWW("file://" + file);
            yield return www;
            AssetBundle bundle = www.assetBundle;
            Texture found = (Texture)bundle.Load(level, typeof(Texture2D));
            bundle.Unload(false);
            if (found != null) {
                tex = found;
                break;
            }
        }
        callback();
    }

    /// <summary>
    /// The pack's kept bundles, in the order of the level each starts at.
    /// </summary>
    List<string> KeptBundles(string packName) {
        List<string> files = new List<string>();
        if (Directory.Exists(Application.persistentDataPath)) {
            files.AddRange(Directory.GetFiles(Application.persistentDataPath, packName + "_*.unity3d"));
        }
        files.Sort((a, b) => StartLevel(a).CompareTo(StartLevel(b)));
        return files;
    }

    int StartLevel(string file) {
        string fileName = Path.GetFileNameWithoutExtension(file);
        return int.Parse(fileName.Substring(fileName.LastIndexOf('_') + 1));
    }
}
