/*
 * Makes a UITexture blink by switching its alpha between 0 and 1 every `limit` frames, 50 by
 * default. Because it counts frames rather than time, the blink speed follows the frame rate.
 */
using UnityEngine;

public class StarAnimationCtrl : MonoBehaviour {

    int counter = 0;
    public int limit = 50;
    // Update is called once per frame
    void Update () {
        counter ++;
        if (counter >= limit) {
            counter = 0;
            // Any alpha other than exactly 1 is set to 1.
            if (GetComponent<UITexture> ().alpha == 1) {
                GetComponent<UITexture> ().alpha = 0;
            }
            else {
                GetComponent<UITexture> ().alpha = 1;
            }
        }
    }
}
