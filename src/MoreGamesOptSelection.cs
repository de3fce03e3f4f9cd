/*
 * Forwards this button's click to the parent MoreGamesController, passing the button's object name
 * as the choice.
 */
using UnityEngine;

public class MoreGamesOptSelection : MonoBehaviour {

    void OnClick () {
        transform.parent.GetComponent<MoreGamesController> ().MoreGamesOptionSelection (gameObject.name);
    }
}
