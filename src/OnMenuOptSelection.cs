using UnityEngine;

public class OnMenuOptSelection : MonoBehaviour {

    void OnClick() {
        // The button's name tells the menu which option was tapped.
        transform.parent.GetComponent<GameMenuScreenCtrl>().MenuOptionSelection(name);
    }
}
