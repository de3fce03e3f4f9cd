using UnityEngine;
using System.IO;

public class SharePopupCtrl : MonoBehaviour {

    public GameObject logo;

    // Use this for initialization
    void Start () {

    }

    public void UpdateSharePopup(string msg, bool showWhatsAppBtn = true) {
        transform.FindChild("WhatsAppShareBtn").gameObject.SetActive(showWhatsAppBtn);
        transform.FindChild("MessageTxt").GetComponent<UILabel>().text = msg;
    }

    public string TakeLogoScreenshot () {
        // The logo's world bounds are turned into screen pixels with the current UI camera. Width
        // and height are cut to whole pixels; for example, x from 100.6 to 300.2 gives a width of
        // 199. The rect's origin keeps the fractional screenMin values.
        Bounds logoBounds = NGUIMath.CalculateAbsoluteWidgetBounds (logo.transform);
        Vector3 screenMin = UICamera.currentCamera.WorldToScreenPoint(logoBounds.min);
        Vector3 screenMax = UICamera.currentCamera.WorldToScreenPoint (logoBounds.max);
        int width = (int)(screenMax.x - screenMin.x);
        int height = (int)(screenMax.y - screenMin.y);
        Rect rec = new Rect(screenMin.x, screenMin.y, width, height);

        // The render texture is full-screen so that the screen coordinates from the logo bounds
        // line up with it.
        RenderTexture RTT = new RenderTexture(Screen.width, Screen.height, 24);
        //apply it to the camera.
        Camera camUI = transform.parent.parent.parent.parent.GetComponent<Camera>();
        camUI.targetTexture = RTT;

        //Make a new texture and read the active Render Texture into it.
        Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);

        // The camera renders into RTT first, then RTT is made active, because ReadPixels reads
        // from the active render texture.
        camUI.Render();
        RenderTexture.active = RTT;
        image.ReadPixels(rec, 0, 0);

        //Set the clean
        camUI.targetTexture = null;
        RenderTexture.active = null;
        Destroy(RTT);
        byte[] byteBuffer = image.EncodeToPNG();
        Destroy(image);
        string imgPath = Application.persistentDataPath + "/GTCS.png";
        // Every call overwrites the same file in persistentDataPath.
        File.WriteAllBytes(imgPath, byteBuffer);
        Debug.Log("Logo screenshot saved " + imgPath);
        return "file://" + imgPath;
    }

    void OnClick() {
        Debug.Log("OnClick " + transform.parent.parent.name);
        if (transform.parent.parent.name == "GamePlayContent") {
            Debug.Log("Here" + transform.parent.parent.name);
            transform.parent.parent.GetComponent<GamePlayController>().RemoveSharePopup(gameObject.name);
        }
    }
}
