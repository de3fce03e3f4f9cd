/*
 * When clicked, reports this block's name to the GamePlayController on its grandparent.
 */
using UnityEngine;

public class OptionBlockController : MonoBehaviour {
	void OnClick()
	{
		transform.parent.parent.GetComponent<GamePlayController>().OnOptionBlockSelection(name);
	}
}
