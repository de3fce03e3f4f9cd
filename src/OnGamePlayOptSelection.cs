/*
 * When clicked, passes this object's name to the GamePlayController on its grandparent.
 */
using UnityEngine;

public class OnGamePlayOptSelection : MonoBehaviour {

	
	void OnClick()
	{
		transform.parent.parent.GetComponent<GamePlayController>().OnGamePlayOptSelection(name);
	}
}
