using UnityEngine;

/// <summary>
/// The background behind every screen, on the object tagged BgGameObj.
/// </summary>
public class UpdateGameBg : MonoBehaviour {

    public void UpdateBg(string bgName) {
        GetComponent<UITexture>().mainTexture = (Texture)Resources.Load("Backgrounds/" + bgName, typeof(Texture));
    }
}
