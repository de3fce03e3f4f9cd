/*
 * Empties a clicked answer block, first reporting its name to the GamePlayController four levels
 * up.
 */
using UnityEngine;

public class AnswerBlockController : MonoBehaviour {

	void OnClick () {
		
		transform.GetComponent<UIButtonSound>().enabled = transform.FindChild("AnsChar").GetComponent<UILabel>().text.Length>0;
		
		if(name=="AnsBlock_") return;  // if empty block return
		
		transform.parent.parent.parent.parent.GetComponent<GamePlayController>().OnAnswerBlockSelection(name);
		// Renaming to the empty name makes later clicks return early.
		name="AnsBlock_";
		transform.FindChild("AnsChar").GetComponent<UILabel>().text=string.Empty;
		
	}	
}
