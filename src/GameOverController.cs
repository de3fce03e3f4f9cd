/*
 * Drives the popup shown after a correct answer. Awake fills the localized texts, increments
 * GameManager's achievementCounter and, on every fifth count, loads a promo texture. Once
 * EntryAnimationComplete runs, it removes the entry tweens and shows either the more-games area or
 * the share area, using the same counter test. GameOverDismissAnimation slides the texts off and
 * shrinks the answer. Its finish callback destroys this object and tells the parent
 * GamePlayController to remove it. At most one confirmation popup child is held in
 * _confirmationPopup.
 */
using UnityEngine;

public class GameOverController : MonoBehaviour {
	public		int			_currentLevel;
	public		GameObject	MoreGamesPrefab;
	public		GameObject	GameConfirmationPrefab;
	
	GameObject	_confirmationPopup;
	
	//--------------------------
	// Public Methods
	//--------------------------
		
	public void AddConfirmationPopup(string txt){
		// An existing confirmation popup is destroyed before the new one is added, so only one
		// exists at a time.
		if(_confirmationPopup!=null){
			Destroy(_confirmationPopup);
			_confirmationPopup=null;			
		}
		_confirmationPopup	=  NGUITools.AddChild(transform.gameObject, GameConfirmationPrefab);
		_confirmationPopup.name="ConfirmationContent";
		_confirmationPopup.GetComponent<NotificationPopupCtrl>().UpdateNotificationPopup(txt, "Ok", string.Empty);
		_confirmationPopup.transform.localPosition = new Vector3(0, 0, -2);					
	}
		
	public void RemoveConfirmationPopup(string actionName){
		// Removing when no popup exists only logs a message and returns.
		if(_confirmationPopup==null){
			Debug.Log("Something need to check");
			return;
		}
		Destroy(_confirmationPopup);
		_confirmationPopup=null;
	}
	
	
	//--------------------------
	// MonoBehaviour Functions
	//--------------------------
	
	void Awake () {
		
		transform.FindChild("TopTxt").GetComponent<UILabel>().text= GameManager.Instance._myLanguage.CONG_ARRAY[Random.Range(0,GameManager.Instance._myLanguage.CONG_ARRAY.Count)];
		transform.FindChild("ContinueBtn/Label").GetComponent<UILabel>().text= GameManager.Instance._myLanguage.CONTINUE;
		transform.FindChild("BottomTxt").GetComponent<UILabel>().text=  GameManager.Instance._myLanguage.GUESSED_IT_RIGHT;
		
		
		// ShowBottomArea repeats the same modulo-5 test on this counter, so both places must stay
		// in step.
		GameManager.Instance.achievementCounter++;
		if(GameManager.Instance.achievementCounter%5==0){
			
			// The picked number is used directly as the Resources path of the texture. If the
			// more-games entry named df has state "0", the lower bound is raised from 1 to 2,
			// which rules out resource 1.
			int randomIndx	= NGUITools.RandomRange(1,4);
			
			for (int i=0; i < GameManager.Instance.MoreGamesList.Count; i++) {
				if(GameManager.Instance.MoreGamesList[i].name=="df"){
					if(GameManager.Instance.MoreGamesList[i].state =="0")
					{
						randomIndx = NGUITools.RandomRange(2,4);
					}
					break;
				}
			}
			
			transform.FindChild("OurMoreGames/GameTexture").GetComponent<UITexture>().mainTexture = (Texture)Resources.Load(randomIndx.ToString(), typeof(Texture));
		}
	}
	
	public void AddMoreGamesPanel(){
		// The panel is added to the grandparent and the sibling GamePlayContent is hidden, so the
		// game is not visible behind it.
		NGUITools.AddChild(transform.parent.parent.gameObject, MoreGamesPrefab);
		transform.parent.parent.FindChild("GamePlayContent").gameObject.SetActive(false);
	}
	
	public void UpdateWithLevelInfo(string playerName, int currentLevel){
		_currentLevel=currentLevel;
		transform.FindChild("AnswerTxt").GetComponent<UILabel>().text=playerName;
	}
	
	void EntryAnimationComplete(){
		// The entry tweens are removed so that the TweenPosition added later on ContinueBtn is the
		// only one on it.
		Destroy(transform.FindChild("TopTxt").GetComponent<TweenScale>());
		Destroy(transform.FindChild("BottomTxt").GetComponent<TweenScale>());
		Destroy(transform.FindChild("ContinueBtn").GetComponent<TweenPosition>());
		ShowBottomArea();
	}
	
	void ShowBottomArea(){
		if(GameManager.Instance.achievementCounter%5 == 0 ){
			transform.FindChild("OurMoreGames").gameObject.SetActive(true);
			transform.FindChild("ShareAchievements").gameObject.SetActive(false);
		}
		else{
			transform.FindChild("OurMoreGames").gameObject.SetActive(false);
			transform.FindChild("ShareAchievements").gameObject.SetActive(true);
		}
	}
	
	public void GameOverDismissAnimation(){
		Destroy(transform.FindChild("AnswerTxt").GetComponent<TweenScale>());
		
		// The continue button and bottom text slide right by 560 and the top text slides left.
		// Each starts at x=0 and keeps its current y.
		TweenPosition tp = transform.FindChild("ContinueBtn").gameObject.AddComponent<TweenPosition>();
		tp.delay = 0.1f;
		tp.duration = 0.2f;
		tp.from = new Vector3(0,transform.FindChild("ContinueBtn").localPosition.y,0);
		tp.to = new Vector3(560,transform.FindChild("ContinueBtn").localPosition.y,0);
		
		TweenPosition twApTxt = transform.FindChild("TopTxt").gameObject.AddComponent<TweenPosition>();
		twApTxt.delay = 0.1f;
		twApTxt.duration = 0.2f;
		twApTxt.from = new Vector3(0,transform.FindChild("TopTxt").localPosition.y,0);
		twApTxt.to = new Vector3(-560,transform.FindChild("TopTxt").localPosition.y,0);
		
		TweenPosition twBtTxt = transform.FindChild("BottomTxt").gameObject.AddComponent<TweenPosition>();
		twBtTxt.delay = 0.1f;
		twBtTxt.duration = 0.2f;
		twBtTxt.from = new Vector3(0,transform.FindChild("BottomTxt").localPosition.y,0);
		twBtTxt.to = new Vector3(560,transform.FindChild("BottomTxt").localPosition.y,0);

		// The answer starts shrinking to zero at 0.2s, after the slides begin at 0.1s. When it
		// finishes, TweenCompleted closes the popup.
		TweenScale ts = transform.FindChild("AnswerTxt").gameObject.AddComponent<TweenScale>();
		ts.method=UITweener.Method.EaseOut;
		ts.delay = 0.2f;
		ts.duration = 0.3f;
		ts.from = new Vector3(transform.FindChild("AnswerTxt").localScale.x,transform.FindChild("AnswerTxt").localScale.y,0);
		ts.to = new Vector3(0,0,0);
		ts.eventReceiver = gameObject;
		ts.callWhenFinished = "TweenCompleted";
	}
	
	void TweenCompleted (){
		// Destroy is deferred to the end of the frame, so transform.parent is still reachable on
		// the next line.
		Destroy(gameObject);
		transform.parent.GetComponent<GamePlayController>().RemoveGameOverContent();
	}
}
