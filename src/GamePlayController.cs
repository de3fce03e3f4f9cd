/*
 * Runs one round of a picture-guessing word game: it loads a category's level list from JSON,
 * shows the current level's image, builds empty answer slots, and lays out fourteen shuffled
 * letter tiles for the player to tap. Tapped tiles fly into the first empty slot. A full, correct
 * answer opens the game-over popup and saves progress, while a wrong one shakes the slots red.
 * Paid power-ups (skip, bomb, reveal) spend a shared hint balance kept in PlayerPrefs. Progress is
 * bounded by an unlocked-level count, and reaching that bound leads to unlock prompts, a store
 * overlay, rate and share offers or a video ad. Only one store, confirmation popup and share popup
 * can exist at a time, and the store and popups also pause the auto-hint timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

using SimpleJSON; 

/// <summary>
/// MonoBehaviour on the game screen root. Its child paths (BottomArea, MiddleArea/..., TopArea/...)
/// are looked up by name, so renaming them in the scene breaks Start and several handlers.
/// </summary>
public class GamePlayController : MonoBehaviour {

	public GameObject GameOverPrefab;

	/// <summary>
	/// Pool of filler letters used to pad the option tiles up to fourteen.
	/// </summary>
	private List<string> _alphabet = new List<string>(){"A","B","C","D","E","F","G","H","I","J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z"};

	/// <summary>
	/// One entry per level in the category's JSON order; _currentLevel indexes into it.
	/// </summary>
	private List<LevelData> _levelsData = new List<LevelData>();
	/// <summary>
	/// Answer slots in display order: first-line slots, then second-line slots. A slot named
	/// exactly "AnsBlock_" is empty; "AnsBlock_&lt;n&gt;" means option tile OptBlock_&lt;n&gt;
	/// fills it.
	/// </summary>
	private List<GameObject> _answerBlock = new List<GameObject>();
	/// <summary>
	/// Zero-based level index. It equals _levelsData.Count when every level is solved, and then no
	/// level is drawn.
	/// </summary>
	private int _currentLevel;
	public GameObject OptionContainerPrefab;
	public GameObject AnswerContainerPrefab;

	private GameObject bottomArea, firstLineArea, secondLineArea, guessImg;
	private GameObject currentLevel;
	private GameObject hintValLabel;

	private GameObject _gameOverContent;

	public GameObject GameStorePrefab;
	private GameObject _gameStoreContent;

	private GameObject _confirmationPopup;
	/// <summary>
	/// Selects what the Yes/No answer of the confirmation popup does: "watch_video", "fb_share",
	/// "guessed_all", or anything else, which opens the store.
	/// </summary>
	private string _promptType = string.Empty;
	
	/// <summary>
	/// True when the player opened the store; when the store closes with this false, the rate/share
	/// prompt chain follows.
	/// </summary>
	private bool _storeOpenedByPlayer;
	private const int GUESSED_ALL_LEVEL_ADJUST = 0;
	
	/// <summary>
	/// Seconds without interaction; past 30 the reveal button starts its scale animation.
	/// </summary>
	private float _autoShakeHintButtonTimer;

	private GameObject _sharePopup;
	public string levelImgScreenshotFileName = string.Empty;

	// Use this for initialization
	void Start () {
		// Switches the shared background to its game-screen look before anything else is drawn.
		GameObject.FindGameObjectWithTag("BgGameObj").GetComponent<UpdateGameBg>().UpdateBg("game");

		bottomArea = transform.FindChild("BottomArea").gameObject;
		firstLineArea = transform.FindChild("MiddleArea/AnswerArea/FirstLineCont").gameObject;
		secondLineArea = transform.FindChild("MiddleArea/AnswerArea/SecondLineCont").gameObject;
		guessImg = transform.FindChild("MiddleArea/GuessImg").gameObject;
		
		currentLevel = transform.Find("TopArea/CurrentLevel").gameObject;
		hintValLabel = transform.Find("TopArea/HintBalanceBtn/HintValLabel").gameObject;

		// Needs the area references found above, because it ends by building the level UI.
		ParseLevelData();

		// The back button is enabled only on iPhone builds.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			transform.FindChild("TopArea/BackBtn").gameObject.SetActive(true);
		}
	}
	

	/// <summary>
	/// Counts idle time only while no game-over, store or confirmation overlay is open, so the hint
	/// animation never starts behind a popup.
	/// </summary>
	void FixedUpdate()
	{
		if(_gameOverContent != null || _gameStoreContent != null || _confirmationPopup != null)
		{
			return;
		}

		_autoShakeHintButtonTimer += Time.deltaTime;

		if(_autoShakeHintButtonTimer > 30f)
		{
			if(!transform.FindChild("MiddleArea/RevealBtn").GetComponent<TweenScale>().enabled)
			{
				transform.FindChild("MiddleArea/RevealBtn").GetComponent<TweenScale>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Stops the reveal button's attention animation, restores its scale and restarts the idle
	/// count. It is called on every level draw and every tile tap.
	/// </summary>
	void RemoveAutoHintAnimation()
	{
		transform.FindChild("MiddleArea/RevealBtn").GetComponent<TweenScale>().enabled = false;
		transform.FindChild("MiddleArea/RevealBtn").localScale = new Vector3(1, 1, 1);
		_autoShakeHintButtonTimer = 0f;
	}
	
	/// <summary>
	/// Reads Resources/&lt;category&gt;/data as a JSON array whose items have name (answer
	/// letters), full_name (answer with spaces) and complete_name (text for the game-over popup).
	/// It then clamps the saved progress and draws the level.
	/// </summary>
	private void ParseLevelData()
	{
		Debug.Log("ParseLevelData " + GameManager.Instance.selectedCategory);

		TextAsset _levelDataTxt = (TextAsset)Resources.Load(GameManager.Instance.selectedCategory + "/data", typeof(TextAsset));
		JSONNode _levelDataTreeJSON = JSON.Parse(_levelDataTxt.text);

		for(int i = 0; i < _levelDataTreeJSON.Count; i++)
		{
			LevelData _levelData = new LevelData();

			_levelData.optName = _levelDataTreeJSON[i]["name"];
			_levelData.ansName = _levelDataTreeJSON[i]["full_name"];
			_levelData.fullName = _levelDataTreeJSON[i]["complete_name"];

			_levelsData.Add(_levelData);
		}

		// Passes the parsed list to the asset bundle manager together with the category.
		GameManager.Instance.myAssetBundleManager.AddDownloadedLevels(GameManager.Instance.selectedCategory, _levelsData);

		// The saved value under the category's own key is the index of the next unsolved level, 0
		// when nothing is saved.
		_currentLevel = PlayerPrefs.GetInt(GameManager.Instance.selectedCategory);
		
		// If user had solved all the levels then we need to lock the last level
		if (_currentLevel >= _levelsData.Count) {
			_currentLevel = _levelsData.Count;

			// show an prompt here
			_promptType = "guessed_all";
			AddConfirmationPopup(GameManager.Instance._myLanguage.GUESSED_ALL, GameManager.Instance._myLanguage.OK);

		} else if (_currentLevel >= PlayerPrefs.GetInt(GameManager.Instance.selectedCategory + "_unlock_levels")) {
			CheckUnlockedLevels();
			_currentLevel = PlayerPrefs.GetInt(GameManager.Instance.selectedCategory + "_unlock_levels") - 1;
		}

		UpdateGamePlayUi();
	}

	/// <summary>
	/// Levels from an asset bundle load their texture in a coroutine and draw in its callback.
	/// Other levels draw at once.
	/// </summary>
	private void UpdateGamePlayUi()
	{
		if (_currentLevel >= _levelsData.Count) {
			return;
		}

		if(_levelsData[_currentLevel].levelType == LevelData.LEVEL_TYPE.AssetBundlePack)
		{
			StartCoroutine(GameManager.Instance.myAssetBundleManager.GetTextureFromAssetBundle(GameManager.Instance.selectedCategory, _currentLevel.ToString(), DoUpdateGamePlayUi));
		}
		else{
			DoUpdateGamePlayUi();
		}
	}

	/// <summary>
	/// Rebuilds the whole level: image, level number (one-based), hint balance, then fresh tiles.
	/// The old tiles must be cleared first, or the new slots would mix with the old ones in
	/// _answerBlock.
	/// </summary>
	private void DoUpdateGamePlayUi()
	{
		if(!guessImg.activeSelf)
		{
			guessImg.SetActive(true);
		}

		if(_levelsData[_currentLevel].levelType == LevelData.LEVEL_TYPE.AssetBundlePack)
		{
			guessImg.GetComponent<UITexture>().mainTexture = GameManager.Instance.myAssetBundleManager.tex;
		}
		else{
			// Built-in levels take their image from Resources/<category>/<zero-based index>.
			guessImg.GetComponent<UITexture>().mainTexture = (Texture)Resources.Load(GameManager.Instance.selectedCategory + "/" + _currentLevel, typeof(Texture));
		}

		currentLevel.GetComponent<UILabel>().text = GameManager.Instance._myLanguage.LEVEL + " " + (_currentLevel+1);
		hintValLabel.GetComponent<UILabel>().text = GameManager.Instance._hintBalance.ToString();

		RemovePreviousLevelData();

		RemoveAutoHintAnimation();

		UpdateBottomArea();
		UpdateAnswerArea();
	}

	/// <summary>
	/// Splits ansName over two rows. With a space, the first row gets the text before the first
	/// space and the second row gets the rest. Without a space, a name longer than 10 letters
	/// breaks after the tenth letter.
	/// </summary>
	private void UpdateAnswerArea()
	{
		string _answer = _levelsData[_currentLevel].ansName;
		string _firstWord = string.Empty;
		string _secondWord = string.Empty;
		
		if(_answer.IndexOf(" ") < 0)
		{
			if(_answer.Length > 10)
			{
				_firstWord = _answer.Substring(0, 10);
				_secondWord = _answer.Substring(10);
			}
			else
			{
				_firstWord = _answer;
			}
		}
		else
		{
			// Only the first space splits the lines; any later spaces stay in the second word and
			// become gaps below.
			_firstWord = _answer.Substring(0, _answer.IndexOf(" "));
			_secondWord = _answer.Substring(_answer.IndexOf(" ")+1);
		}

		float _localPosX = 0f;
		float _localPosY = 0f;
		int _answerBlockLinePadding = 5;
		
		// Each slot is 50 units wide with 5 units between slots, so slot i sits at x = 55 * i.
		for(int i = 0; i < _firstWord.Length; i++)
		{
			GameObject _ansObj = NGUITools.AddChild(firstLineArea, AnswerContainerPrefab);
			_ansObj.transform.localPosition = new Vector3(_localPosX, _localPosY, AnswerContainerPrefab.transform.localPosition.z);
			_ansObj.name = "AnsBlock_";

			_localPosX += 50 + _answerBlockLinePadding;

			_answerBlock.Add(_ansObj);
		}

		// Centres the row. For 6 letters the width is 6*50 + 5*5 = 325, so the container moves to
		// -162.5 + 25 = -137.5. Slot centres then run from -137.5 to 137.5.
		float _totalContainerWidth = (_firstWord.Length * 50) + ((_firstWord.Length - 1) * _answerBlockLinePadding);
		float halfWidth = _totalContainerWidth / 2;
		firstLineArea.transform.localPosition = new Vector3(-halfWidth + 25, firstLineArea.transform.localPosition.y, firstLineArea.transform.localPosition.z);

		_localPosX = 0f;
		_localPosY = 0f;

		for(int i = 0; i < _secondWord.Length; i++)
		{
			// A space advances the position without adding a slot, so multi-word second lines keep
			// a visual gap.
			if(_secondWord.Substring(i, 1) == " ")
			{
				_localPosX += 50 + _answerBlockLinePadding;
			} else {
				GameObject _ansObj = NGUITools.AddChild(secondLineArea, AnswerContainerPrefab);
				_ansObj.transform.localPosition = new Vector3(_localPosX, _localPosY, AnswerContainerPrefab.transform.localPosition.z);
				_ansObj.name = "AnsBlock_";

				_localPosX += 50 + _answerBlockLinePadding;

				_answerBlock.Add(_ansObj);
			}
		}

		// Spaces count in this width too, matching the gaps left in the loop above.
		_totalContainerWidth = (_secondWord.Length * 50) + ((_secondWord.Length - 1) * _answerBlockLinePadding);
		halfWidth = _totalContainerWidth / 2;
		secondLineArea.transform.localPosition = new Vector3(-halfWidth + 25, secondLineArea.transform.localPosition.y, secondLineArea.transform.localPosition.z);
	}

	/// <summary>
	/// Builds the fourteen option tiles: the answer letters plus random filler, shuffled into two
	/// rows of seven. Tile names OptBlock_0 to OptBlock_13 are the ids the answer slots refer back
	/// to.
	/// </summary>
	private void UpdateBottomArea()
	{
		List<string> _optCharList = new List<string>();

		for(int i = 0; i < _levelsData[_currentLevel].optName.Length; i++)
		{
			_optCharList.Add(_levelsData[_currentLevel].optName.Substring(i, 1));
		}

		if(_optCharList.Count < 14) //14 = 2 lines in bottom area, each lines have 7 option area
		{
			for(int i = _optCharList.Count; i < 14; i++)
			{ 
				int _randomIndex = NGUITools.RandomRange(0, _alphabet.Count-1);
				_optCharList.Add(_alphabet[_randomIndex]);
			}
		}

		// Shuffled after padding, so filler letters mix with the answer letters.
		ShuffleStringList(_optCharList);
		
		float _localPosX = 277.5f;
		float _localPosY = 147.5f;
		float _optionPadding = 5f;

		// x runs 272.5, 182.5, ... and is negated on placement, so the first row sits at -272.5,
		// -182.5, -92.5, -2.5, 87.5, 177.5, 267.5.
		_localPosX -= _optionPadding;

		for(int i = 0; i < 14; i++)
		{
			GameObject _ansObj = NGUITools.AddChild(bottomArea, OptionContainerPrefab);
			_ansObj.transform.localPosition = new Vector3(0f-_localPosX, _localPosY, OptionContainerPrefab.transform.localPosition.z);
			_ansObj.name = "OptBlock_"+i;
			_ansObj.transform.FindChild("OptChar").GetComponent<UILabel>().text = _optCharList[i];

			_localPosX -= 85 + _optionPadding;

			// After the seventh tile, x resets and y drops by 95, from 147.5 to 52.5, to start the
			// second row.
			if(i == 6)
			{
				_localPosX = 277.5f-_optionPadding;
				_localPosY -= 85 + 10f;
			}
		}
	}
	
	/// <summary>
	/// Empties the slot list and destroys every tile under the three layout containers. Children
	/// are destroyed from the last index down.
	/// </summary>
	private void RemovePreviousLevelData()
	{
		_answerBlock.Clear();

		if(bottomArea.transform.childCount > 0)
		{
			for(int i = bottomArea.transform.childCount-1; i >= 0; i--)
			{
				Destroy(bottomArea.transform.GetChild(i).gameObject);
			}
		}
		
		if(firstLineArea.transform.childCount > 0)
		{
			for(int i = firstLineArea.transform.childCount-1; i >= 0; i--)
			{
				Destroy(firstLineArea.transform.GetChild(i).gameObject);
			}
		}
		
		if(secondLineArea.transform.childCount > 0)
		{
			for(int i = secondLineArea.transform.childCount-1; i >= 0; i--)
			{
				Destroy(secondLineArea.transform.GetChild(i).gameObject);
			}
		}
	}

	// On selection of any powerups in game play screen
	private void OnLevelSkip()
	{
		if(GameManager.Instance._hintBalance < GameManager.LEVEL_SKIP_HINT_COST)
		{
			Debug.Log("Not sufficient hint balance for use this powerups..");

			_storeOpenedByPlayer = true;
			AddGameStoreContent();

			return;
		}

		// Progress is saved before the unlock check, so a skip that hits the unlock limit still
		// records the new index. No hints are charged in that case.
		_currentLevel ++;

		// If user skips the last level, lock that level and don't allow to go in next level.
		if(_currentLevel < _levelsData.Count)
		{
			PlayerPrefs.SetInt(GameManager.Instance.selectedCategory, _currentLevel);

			if (_currentLevel >= PlayerPrefs.GetInt (GameManager.Instance.selectedCategory + "_unlock_levels")) {
				CheckUnlockedLevels();
				_currentLevel = PlayerPrefs.GetInt (GameManager.Instance.selectedCategory + "_unlock_levels")-1;
			} else {
				// Each spend updates the in-memory balance, the store balance (except for one
				// store type) and the hint_balance pref, which are kept in step.
				GameManager.Instance._hintBalance -= GameManager.LEVEL_SKIP_HINT_COST;
				
				if(GameManager.STORE_TYPE != GameManager.STORE.SingTel)
				{
					Unibiller.DebitBalance("Hints", GameManager.LEVEL_SKIP_HINT_COST);
				}

				PlayerPrefs.SetInt("hint_balance", GameManager.Instance._hintBalance);
			}
			
			UpdateGamePlayUi();
		}

		// A confirmation popup comes here :)
		else{
			_currentLevel = _levelsData.Count;

			_promptType = "guessed_all";
			AddConfirmationPopup(GameManager.Instance._myLanguage.GUESSED_ALL, GameManager.Instance._myLanguage.OK);
			PlayerPrefs.SetInt(GameManager.Instance.selectedCategory, _currentLevel);
		}
	}

	/// <summary>
	/// Hides up to two option tiles whose letters are not needed by the answer, for one
	/// BOMB_HINT_COST charge. Nothing is charged when no wrong tile is found.
	/// </summary>
	private void OnBomb()
	{
		if(GameManager.Instance._hintBalance < GameManager.BOMB_HINT_COST)
		{
			GameManager.Instance.GoogleAnalytics.LogEvent("Store", "Bomb", "Bomb powerup failed:insufficient balance", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GamePlay:Bomb:Bomb powerup failed: insufficient balance");

			Debug.Log("Not sufficient hint balance for use this powerups..");

			_storeOpenedByPlayer = true;
			AddGameStoreContent();

			return;
		}

		List<GameObject> _wrongOptionBlockList = new List<GameObject>();

		// Working copy of the answer letters. Each matched letter is removed, so duplicate letters
		// count only as often as the answer uses them.
		string _correctAns = _levelsData[_currentLevel].optName;

		for(int i = 0; i < bottomArea.transform.childCount; i++)
		{
			string _optName = bottomArea.transform.GetChild(i).FindChild("OptChar").GetComponent<UILabel>().text;
			bool _isWrongAns = true;

			// Example: for answer "ANNA" with three N tiles, the first two Ns each consume an N
			// from the copy and the third finds none, so it counts as wrong.
			for(int j = _correctAns.Length-1;  j >= 0 ; j--)
			{
				if(_optName == _correctAns.Substring(j, 1))
				{
					_correctAns = _correctAns.Remove(j, 1);
					_isWrongAns = false;
					break;
				}
			}

			// Inactive tiles still consume letters above, but only visible tiles can be chosen for
			// removal.
			if(_isWrongAns && bottomArea.transform.GetChild(i).gameObject.activeSelf)
			{
				_wrongOptionBlockList.Add(bottomArea.transform.GetChild(i).gameObject);
			}
		}

		if(_wrongOptionBlockList.Count == 0)
		{
			Debug.Log("There is no wrong ans for remove");
		}
		else if(_wrongOptionBlockList.Count == 1)
		{
			_wrongOptionBlockList[0].gameObject.SetActive(false);

			GameManager.Instance._hintBalance -= GameManager.BOMB_HINT_COST;

			if(GameManager.STORE_TYPE != GameManager.STORE.SingTel)
			{
				Unibiller.DebitBalance("Hints", GameManager.BOMB_HINT_COST);
			}

			PlayerPrefs.SetInt("hint_balance", GameManager.Instance._hintBalance);

			hintValLabel.GetComponent<UILabel>().text = GameManager.Instance._hintBalance.ToString();
		} else if(_wrongOptionBlockList.Count > 1)
		{
			// Shuffled so the two removed tiles are a random pair of the wrong ones.
			ShuffleGameObjList(_wrongOptionBlockList);

			_wrongOptionBlockList[0].gameObject.SetActive(false);
			_wrongOptionBlockList[1].gameObject.SetActive(false);

			GameManager.Instance._hintBalance -= GameManager.BOMB_HINT_COST;

			if(GameManager.STORE_TYPE != GameManager.STORE.SingTel)
			{
				Unibiller.DebitBalance("Hints", GameManager.BOMB_HINT_COST);
			}

			PlayerPrefs.SetInt("hint_balance", GameManager.Instance._hintBalance);

			hintValLabel.GetComponent<UILabel>().text = GameManager.Instance._hintBalance.ToString();
		}
	}

	/// <summary>
	/// Fills one random empty slot with its correct letter, taken from a visible option tile. The
	/// letter is placed directly without the fly animation, and the answer is checked if that was
	/// the last empty slot.
	/// </summary>
	private void OnReveal()
	{
		if(GameManager.Instance._hintBalance < GameManager.REVEAL_HINT_COST)
		{
			GameManager.Instance.GoogleAnalytics.LogEvent("Store", "Reveal", "Reveal powerup failed:insufficient balance", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Reveal powerup failed: insufficient balance");

			Debug.Log("Not sufficient hint balance for use this powerups..");

			_storeOpenedByPlayer = true;
			AddGameStoreContent();

			return;
		}

		// Indexes of empty slots. Slot i's correct letter is optName[i], because the slots are
		// built in answer-letter order.
		List<int> correctIndex = new List<int>();

		for(int i = 0; i < _answerBlock.Count; i++)
		{
			if(_answerBlock[i].name == ("AnsBlock_"))
			{
				correctIndex.Add(i);
			}
 		}

		if(correctIndex.Count == 0)
		{
			Debug.Log("There is no space in answer block");
			return;
		}

		int _randomCorrectAnsBlock = NGUITools.RandomRange(0, correctIndex.Count-1);

		for(int i = 0; i < bottomArea.transform.childCount; i++)
		{
			// Several tiles may carry the needed letter. The loop keeps searching past hidden ones
			// and takes the first visible match, then stops at the break below.
			if(bottomArea.transform.GetChild(i).FindChild("OptChar").GetComponent<UILabel>().text == _levelsData[_currentLevel].optName.Substring(correctIndex[_randomCorrectAnsBlock], 1))
			{
				if(!bottomArea.transform.GetChild(i).gameObject.activeSelf)
				{
					Debug.Log("Already fill at wrong place.. First remove that..");
				}
				else{
					_answerBlock[correctIndex[_randomCorrectAnsBlock]].name = "AnsBlock_" + bottomArea.transform.GetChild(i).name.Substring(bottomArea.transform.GetChild(i).name.IndexOf("_")+1);
					_answerBlock[correctIndex[_randomCorrectAnsBlock]].transform.FindChild("AnsChar").GetComponent<UILabel>().text = bottomArea.transform.GetChild(i).FindChild("OptChar").GetComponent<UILabel>().text;
					
					bottomArea.transform.GetChild(i).gameObject.SetActive(false);

					// Hints are taken only when a letter is revealed; if every matching tile is
					// already placed, nothing is revealed and nothing is paid.
					GameManager.Instance._hintBalance -= GameManager.REVEAL_HINT_COST;

					if(GameManager.STORE_TYPE != GameManager.STORE.SingTel)
					{
						Unibiller.DebitBalance("Hints", GameManager.REVEAL_HINT_COST);
					}

					PlayerPrefs.SetInt("hint_balance", GameManager.Instance._hintBalance);
		
					hintValLabel.GetComponent<UILabel>().text = GameManager.Instance._hintBalance.ToString();

					// One empty slot before this reveal means the answer is now complete.
					if(correctIndex.Count == 1)
					{
						string _currentAns= "";

						for(int j = 0; j < _answerBlock.Count; j++)
						{
							_currentAns += _answerBlock[j].transform.FindChild("AnsChar").GetComponent<UILabel>().text;
						}

						if(_currentAns == _levelsData[_currentLevel].optName)
						{
							Debug.Log("Level completed successfully");
							AddGameOverContent();
						}else{
							Debug.Log("Guess name wrong try again");
							UpdateAnsBlockColor("red");
						}
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// Called when a filled slot is tapped. The suffix after "_" in the slot name (e.g.
	/// "AnsBlock_5") re-shows option tile OptBlock_5, and the red error state is cleared.
	/// </summary>
	public void OnAnswerBlockSelection(string ansName)
	{
		RemoveAutoHintAnimation();

		UpdateAnsBlockColor("white");

		//give option use tasg name to enable
		bottomArea.transform.FindChild("OptBlock_" + ansName.Substring(ansName.IndexOf("_")+1)).gameObject.SetActive(true);
	}

	/// <summary>
	/// Runs when a flying tile's scale tween ends. Its name "OptBlock_n&amp;i" gives the slot index
	/// i after '&amp;', and that slot's hidden letter is shown only now.
	/// </summary>
	public void AnimCompleted(UITweener tween)
	{
		Debug.Log(tween.gameObject.name);

		int _ansBlockIndex = 0;
		
		_ansBlockIndex = int.Parse(tween.gameObject.name.Substring(tween.gameObject.name.IndexOf("&")+1));

		_answerBlock[_ansBlockIndex].transform.FindChild("AnsChar").GetComponent<UILabel>().gameObject.SetActive(true);

		int _noOfAnsBlockOccupied = 0;

		for(int i = 0; i < _answerBlock.Count; i++)
		{
			if(_answerBlock[i].name != "AnsBlock_")
			{
				_noOfAnsBlockOccupied ++;
			}
		}

		// The answer is checked only when every slot holds a tile.
		if(_noOfAnsBlockOccupied == _answerBlock.Count)
		{
			//last answer block filled
			string _currentAns= "";

			for(int i = 0; i < _answerBlock.Count; i++)
			{
				_currentAns += _answerBlock[i].transform.FindChild("AnsChar").GetComponent<UILabel>().text;
			}

			if(_currentAns == _levelsData[_currentLevel].optName)
			{
				Debug.Log("Level completed successfully");
				AddGameOverContent();
			}else if(_gameOverContent == null){
				Debug.Log("Guess name wrong try again");
				UpdateAnsBlockColor("red");
			}
		}

		// The flying copy is only visual. The letter now lives in the answer slot.
		Destroy(tween.gameObject);
	}

	/// <summary>
	/// Places the tapped tile's letter in the first slot with empty text and animates a copy of the
	/// tile into it. If no slot is empty, the tap does nothing.
	/// </summary>
	public void OnOptionBlockSelection(string optName)
	{
		RemoveAutoHintAnimation();

		for(int i = 0; i < _answerBlock.Count; i++)
		{
			if(_answerBlock[i].transform.FindChild("AnsChar").GetComponent<UILabel>().text == string.Empty)
			{
				_answerBlock[i].name = "AnsBlock_" + optName.Substring(optName.IndexOf("_")+1);
				_answerBlock[i].transform.FindChild("AnsChar").GetComponent<UILabel>().text = bottomArea.transform.FindChild(optName + "/OptChar").GetComponent<UILabel>().text;
				// The slot gets its letter and name at once, so later taps skip it, but the label
				// stays hidden until AnimCompleted.
				_answerBlock[i].transform.FindChild("AnsChar").GetComponent<UILabel>().gameObject.SetActive(false);

				bottomArea.transform.FindChild(optName).gameObject.SetActive(false);

				//'&' is to distinguish different options that carry the same text..
				GameObject currentOpt = NGUITools.AddChild(this.gameObject, OptionContainerPrefab);
				currentOpt.name = optName + "&" + i;
				currentOpt.transform.FindChild("OptChar").GetComponent<UILabel>().text = bottomArea.transform.FindChild(optName + "/OptChar").GetComponent<UILabel>().text;

				//readjust sprite position
				Vector3 emptyOptPos = new Vector3(bottomArea.transform.FindChild(optName).transform.position.x, bottomArea.transform.FindChild(optName).transform.position.y, -1f);
				Vector3 ansPos = new Vector3(_answerBlock[i].transform.position.x, _answerBlock[i].transform.position.y, -1f);
				
				currentOpt.transform.position = emptyOptPos;

				currentOpt.GetComponent<TweenPosition>().from = currentOpt.transform.localPosition;
				// The tween runs in this object's local space, so the target world point is
				// converted into it.
				currentOpt.GetComponent<TweenPosition>().to = this.transform.InverseTransformPoint(ansPos);
				currentOpt.GetComponent<TweenPosition>().enabled = true;


				currentOpt.GetComponent<TweenScale>().delay = 0.1f;
				currentOpt.GetComponent<TweenScale>().duration = 0.11f;
				currentOpt.GetComponent<TweenScale>().enabled = true;

				currentOpt.GetComponent<TweenAlpha>().delay = 0.08f;
				currentOpt.GetComponent<TweenAlpha>().duration = 0.11f;
				currentOpt.GetComponent<TweenAlpha>().enabled = true;


				// Hooked on the scale tween, the last of the three to finish with these settings,
				// to trigger the answer check.
				currentOpt.GetComponent<TweenScale>().onFinished = AnimCompleted;

				break;
			}
		}
	}

	/// <summary>
	/// "red" colours every slot letter red, starts its shake tween, vibrates and stops the shake
	/// after 0.2 s. Any other value restores the normal (255, 206, 0) colour and stops a running
	/// shake.
	/// </summary>
	private void UpdateAnsBlockColor(string colorName = "red")
	{
		for(int i = 0; i < _answerBlock.Count; i++)
		{
			if(colorName == "red")
			{
				_answerBlock[i].transform.FindChild("AnsChar").GetComponent<UILabel>().color = Color.red;
				// shake animation
				_answerBlock[i].transform.FindChild("AnsChar").GetComponent<TweenPosition>().enabled = true;
			}
			else{
				_answerBlock[i].transform.FindChild("AnsChar").GetComponent<UILabel>().color = new Color32(255, 206, 0, 255);
				//  remove animation
				if(_answerBlock[i].transform.FindChild("AnsChar").GetComponent<TweenPosition>().enabled)
				{
					_answerBlock[i].transform.FindChild("AnsChar").GetComponent<TweenPosition>().enabled = false;
					// Resets the label to the resting offset the shake moved it from.
					_answerBlock[i].transform.FindChild("AnsChar").transform.localPosition = new Vector3(0f, 0f, -1f);
				}
			}
		}

		// Remove shake animation
		if(colorName == "red")
		{
			Invoke("RemoveShakeAnim", 0.2f);
			Handheld.Vibrate();
		}
	}

	/// <summary>
	/// Invoked 0.2 s after a wrong answer to stop each shake and put the letters back at (0, 0,
	/// -1).
	/// </summary>
	private void RemoveShakeAnim()
	{
		for(int i = 0; i < _answerBlock.Count; i++)
		{
			if(_answerBlock[i].transform.FindChild("AnsChar").GetComponent<TweenPosition>().enabled)
			{
				_answerBlock[i].transform.FindChild("AnsChar").GetComponent<TweenPosition>().enabled = false;
				_answerBlock[i].transform.FindChild("AnsChar").transform.localPosition = new Vector3(0f, 0f, -1f);
			}
		}
	}

	/// <summary>
	/// Routes top-bar and side buttons by GameObject name, logging each choice to both analytics
	/// services. Any name not listed falls through to the Facebook share.
	/// </summary>
	public void OnGamePlayOptSelection(string selectedOpt)
	{
		Debug.Log ("Selected option name is " + selectedOpt);

		RemoveAutoHintAnimation();
		
		switch (selectedOpt)
		{
			case "SkipLevelBtn" : 
								GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Options", "Skip level powerup selected", 0);
								GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GamePlay:Options:Skip Level powerup selected");
								OnLevelSkip(); 
								break;

			case "BombBtn" : 
								GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Options", "Bomb level powerup selected", 0);
								GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Bomb powerup selected");
								OnBomb(); 
								break;

			case "RevealBtn" : 
								GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Options", "Reveal level powerup selected", 0);
								GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Reveal powerup selected");
								OnReveal(); 
								break;

			case "BackBtn" : 
								GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Options", "Back button selected", 0);
								GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Back button selected");
								GameManager.Instance.handleBackKeyPress(); 
								break;

			case "HintBalanceBtn":
								GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Options", "Hint button selected", 0);
								GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Hint button selected");
								_storeOpenedByPlayer = true;
								AddGameStoreContent();
								break;

			case "TwitterBtn":
								GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Options", "Twitter button selected", 0);
								GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Twitter button selection");
								GameManager.Instance.TwitterShare(_currentLevel);
								break;

			case "WhatsAppBtn":
								GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Options", "WhatsApp button selected", 0);
								GameAnalyticsSDK.GameAnalytics.NewDesignEvent("WhatsApp button selection");
								// Shares a fresh capture of the level image, so the call needs the
								// image still on screen.
								GameManager.Instance.WhatsAppShareHelpGuess(TakeScreenshot());
								break;

			default : 
								GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Options", "Fb Share button selected", 0);
								GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Fb Share button selected");
								GameManager.Instance.FbShare(_currentLevel);
								break;
		}
	}

	/// <summary>
	/// Fisher-Yates shuffle driven by crypto random bytes. Rejection sampling keeps each pick
	/// uniform: for n = 14, 255 / 14 = 18, so only bytes below 252 are accepted and byte % 14 has
	/// no bias.
	/// </summary>
	void ShuffleStringList(IList<string> list) {  
	    var provider = new RNGCryptoServiceProvider();  
	    int n = list.Count;  
	    while (n > 1) {  
	        var box = new byte[1];  
	        do provider.GetBytes(box);  
	        while (!(box[0] < n * (byte.MaxValue / n)));  
	        int k = (box[0] % n);  
	        // The chosen element is swapped into the last unshuffled place, shrinking the range by
	        // one each pass.
	        n--;  
	        string value = list[k];  
	        list[k] = list[n];  
	        list[n] = value;  
	    }  
	}

	/// <summary>
	/// Same shuffle as ShuffleStringList, applied to GameObject lists.
	/// </summary>
	void ShuffleGameObjList(IList<GameObject> list) {  
	    var provider = new RNGCryptoServiceProvider();  
	    int n = list.Count;  
	    while (n > 1) {  
	        var box = new byte[1];  
	        do provider.GetBytes(box);  
	        while (!(box[0] < n * (byte.MaxValue / n)));  
	        int k = (box[0] % n);  
	        n--;  
	        GameObject value = list[k];  
	        list[k] = list[n];  
	        list[n] = value;  
	    }  
	}

	/// <summary>
	/// Records a solved level. The screenshot is taken first, while the solved image is on screen.
	/// Progress is then advanced and saved before the popup appears.
	/// </summary>
	private void AddGameOverContent()
	{
		GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Level", "Level completed:" + GameManager.Instance.selectedCategory + ":" + (_currentLevel + 1), (_currentLevel + 1));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Level completed:" + GameManager.Instance.selectedCategory + ":" + _currentLevel);

		// take screenshot here.
		levelImgScreenshotFileName = TakeScreenshot();
		
		_currentLevel ++;
		PlayerPrefs.SetInt(GameManager.Instance.selectedCategory, _currentLevel);

		if(_gameOverContent == null)
		{
			_gameOverContent = NGUITools.AddChild(this.gameObject, GameOverPrefab);
			_gameOverContent.transform.localPosition = new Vector3(0f, 0f, -2f);
			
			// After the increment, the popup is given the just-solved level's display name and its
			// zero-based index.
			_gameOverContent.GetComponent<GameOverController>().UpdateWithLevelInfo(_levelsData[_currentLevel-1].fullName, _currentLevel-1);
		}
	}

	/// <summary>
	/// Closes the game-over popup and moves on. It repeats the clamping in ParseLevelData (all
	/// solved, or unlock limit reached), and otherwise asks for a rating on reaching index 30 of
	/// the main category. The next level is drawn last.
	/// </summary>
	public void RemoveGameOverContent()
	{
		if(_gameOverContent != null && _gameOverContent.transform.parent != null)
		{
			Destroy(_gameOverContent);
			_gameOverContent = null;

			// If user had solved all the levels then we need to lock the last level
			if (_currentLevel >= _levelsData.Count) {
				_currentLevel = _levelsData.Count;

				// show an prompt here
				_promptType = "guessed_all";
				AddConfirmationPopup(GameManager.Instance._myLanguage.GUESSED_ALL, GameManager.Instance._myLanguage.OK);

			} else if (_currentLevel >= PlayerPrefs.GetInt(GameManager.Instance.selectedCategory + "_unlock_levels")) {
				CheckUnlockedLevels();
				_currentLevel = PlayerPrefs.GetInt(GameManager.Instance.selectedCategory + "_unlock_levels") - 1;
			} else if(GameManager.Instance.selectedCategory == "main" && (_currentLevel == 30)) {
				// The rate callback is added just before prompting and removes itself when called.
				UniRate.Instance.OnUserAttemptToRate += HandlePaidUserAttemptToRate;
				
				UniRate.Instance.PromptIfNetworkAvailable();

			}
			
			UpdateGamePlayUi();
		}
	}

	/// <summary>
	/// Marks the game as rated once the player chooses to rate.
	/// </summary>
	void HandlePaidUserAttemptToRate () {
    	UniRate.Instance.OnUserAttemptToRate -= HandlePaidUserAttemptToRate;
		PlayerPrefs.SetInt("is_game_rated", 1);
	}

	/// <summary>
	/// Opens the store as a child of this screen and hides every other child so nothing shows
	/// through. A second call while a store is open only logs.
	/// </summary>
	public void AddGameStoreContent()
	{
		if(_gameStoreContent != null)
		{
			Debug.Log("Something need to check in flow..");
			return;
		}

		_gameStoreContent = NGUITools.AddChild(this.gameObject, GameStorePrefab);
		_gameStoreContent.name = "GameStoreContent";
		_gameStoreContent.transform.localPosition = new Vector3(0f, 0f, -1f);

		GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Store", "Store opened from game play screen", 0);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GamePlay:Store:Store opened from game play screen");

		//deactivate current screen
		for(int i = 0; i < transform.childCount; i++)
		{
			// The store is skipped by name so it does not hide itself.
			if(transform.GetChild(i).name == "GameStoreContent")
			{
				continue;
			}

			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	public void RemoveGameStoreContent()
	{
		if(_gameStoreContent == null)
		{
			Debug.Log("Something need to check in flow..");
			return;
		}

		// Destroyed immediately, not at frame end, so it is already gone when the loop below
		// re-activates every remaining child.
		DestroyImmediate(_gameStoreContent);
		_gameStoreContent = null;
	
		//activate current screen
		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}

		// A store opened through a prompt rather than by the player continues into the rate/share
		// prompt chain when it closes.
		if(!_storeOpenedByPlayer)
		{
			ShowRateUsPrompt();
		}

		_storeOpenedByPlayer = false;
	}

	/// <summary>
	/// Shows a single confirmation popup with the given text and button labels. If one is already
	/// open, the call is ignored. Callers set _promptType beforehand to choose what the answer
	/// does.
	/// </summary>
	private void AddConfirmationPopup(string txt = "", string yesBtnTxt = "", string noBtnTxt = "")
	{
		if(_confirmationPopup != null)
		{
			return;
		}

		Debug.Log("GameManager.Instance.selectedCategory => " + GameManager.Instance.selectedCategory);

		_confirmationPopup = NGUITools.AddChild(this.gameObject, GameManager.Instance.GameConfirmationPrefab);
		_confirmationPopup.name = "ConfirmationContent";
		_confirmationPopup.GetComponent<NotificationPopupCtrl>().UpdateNotificationPopup(txt, yesBtnTxt, noBtnTxt);
		_confirmationPopup.transform.localPosition = new Vector3(0f, 0f, -2f);
	}

	/// <summary>
	/// Handles the popup's answer. Only "YesBtn" counts as Yes; any other action name runs the No
	/// path. Both paths close the popup first.
	/// </summary>
	public void RemoveConfirmationPopup(string actionName)
	{
		Debug.Log("RemoveConfirmationPopup");
		Debug.Log("this._promptType " + _promptType + ", Action " + actionName);

		if(_confirmationPopup == null)
		{
			return;
		}

		if(actionName == "YesBtn")
		{
			Destroy(_confirmationPopup);
			_confirmationPopup = null;

			if(_promptType.Equals("watch_video"))
			{
				_promptType = string.Empty;
				GameManager.Instance.ShowUnityAd(false);
			}
			else if(_promptType == "fb_share")
			{
				_promptType = string.Empty;
				GameManager.Instance.FbProductShare();

				// The product share is treated as done and unlocks levels straight away.
				OnFBTwitterShareSuccess();
			}
			else if(_promptType == "guessed_all")
			{
				Debug.Log("adding pack selection from prompt");
				GameManager.Instance.AddGamePackContent();
				_promptType = string.Empty;
			} else {
				Debug.Log("adding store from prompt");
				_storeOpenedByPlayer = false;
				AddGameStoreContent();
			}
		}else{
			Destroy(_confirmationPopup);
			_confirmationPopup = null;

			if(_promptType == "fb_share")
			{
				_promptType = string.Empty;
				GameManager.Instance.AddGameMenuContent();
			} else {
				// Declining anything but a share offer goes on to the rate/share chain.
				ShowRateUsPrompt();
			}
		}
	}

	/// <summary>
	/// Chooses the next offer for the main category (except under one store type). An unrated game
	/// with exactly the free level count unlocked gets a rate prompt that unlocks more levels. A
	/// rated game with exactly SHARE_PROMPT_LEVEL unlocked gets a share popup. Every other case
	/// returns to the menu.
	/// </summary>
	private void ShowRateUsPrompt()
	{
		if(GameManager.STORE_TYPE != GameManager.STORE.Pixtel && GameManager.Instance.selectedCategory == "main" && PlayerPrefs.GetInt("is_game_rated") == 0 && PlayerPrefs.GetInt("main_unlock_levels") == GameManager.NUM_FREE_LEVELS_MAIN)
		{
			Debug.Log("Here we will show a rate us prompt");
			UniRate.Instance.message = "Rate Us and we’ll unlock 5 more levels for FREE";

			// Four handlers are subscribed, and each removes all four when called, so repeat
			// prompts never stack duplicate handlers.
			UniRate.Instance.OnUserAttemptToRate += OnUserAttemptToRateDelegate;
		    UniRate.Instance.OnUserDeclinedToRate += OnUserDeclinedToRateDelegate;
		    UniRate.Instance.OnUserWantReminderToRate += OnUserWantReminderToRateDelegate;
		    UniRate.Instance.OnUniRateFaild += OnUniRateFaildDelegate;

			UniRate.Instance.PromptIfNetworkAvailable();
		}
		else if(GameManager.STORE_TYPE != GameManager.STORE.Pixtel && GameManager.Instance.selectedCategory == "main" && PlayerPrefs.GetInt("is_game_rated") == 1 && PlayerPrefs.GetInt("main_unlock_levels") == GameManager.SHARE_PROMPT_LEVEL)
		{
			// Started by name, so the coroutine can also be stopped by name.
			StartCoroutine("AddSharePopup", "Share and we'll unlock " + GameManager.SHARE_UNLOCK_NUM_LEVELS + " more levels for FREE!");
		}
		else{
			Debug.Log("not a main category");
			GameManager.Instance.AddGameMenuContent();
		}	
	}

	/// <summary>
	/// A rating sets the unlock count to RATE_US_PROMPT_LEVEL + RATE_US_UNLOCK_NUM_LEVELS, reloads
	/// saved progress and redraws.
	/// </summary>
	void OnUserAttemptToRateDelegate()
	{
		UniRate.Instance.OnUserAttemptToRate -= OnUserAttemptToRateDelegate;
		UniRate.Instance.OnUserDeclinedToRate -= OnUserDeclinedToRateDelegate;
		UniRate.Instance.OnUserWantReminderToRate -= OnUserWantReminderToRateDelegate;
		UniRate.Instance.OnUniRateFaild -= OnUniRateFaildDelegate;

		PlayerPrefs.SetInt("main_unlock_levels", GameManager.RATE_US_PROMPT_LEVEL + GameManager.RATE_US_UNLOCK_NUM_LEVELS);
		PlayerPrefs.SetInt("is_game_rated", 1);
		_currentLevel = PlayerPrefs.GetInt(GameManager.Instance.selectedCategory);

		GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Rate", "Unlock level by rate", PlayerPrefs.GetInt("main_unlock_levels"));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GamePlay:Rate:Unlock level by rate", PlayerPrefs.GetInt("main_unlock_levels")
);

		UpdateGamePlayUi();
	}

	void OnUserDeclinedToRateDelegate()
	{
		UniRate.Instance.OnUserAttemptToRate -= OnUserAttemptToRateDelegate;
		UniRate.Instance.OnUserDeclinedToRate -= OnUserDeclinedToRateDelegate;
		UniRate.Instance.OnUserWantReminderToRate -= OnUserWantReminderToRateDelegate;
		UniRate.Instance.OnUniRateFaild -= OnUniRateFaildDelegate;

		GameManager.Instance.AddGameMenuContent();
	}

	void OnUserWantReminderToRateDelegate()
	{
		UniRate.Instance.OnUserAttemptToRate -= OnUserAttemptToRateDelegate;
		UniRate.Instance.OnUserDeclinedToRate -= OnUserDeclinedToRateDelegate;
		UniRate.Instance.OnUserWantReminderToRate -= OnUserWantReminderToRateDelegate;
		UniRate.Instance.OnUniRateFaild -= OnUniRateFaildDelegate;
		
		GameManager.Instance.AddGameMenuContent();
	}

	void OnUniRateFaildDelegate(UniRate.Error err)
	{
		UniRate.Instance.OnUserAttemptToRate -= OnUserAttemptToRateDelegate;
		UniRate.Instance.OnUserDeclinedToRate -= OnUserDeclinedToRateDelegate;
		UniRate.Instance.OnUserWantReminderToRate -= OnUserWantReminderToRateDelegate;
		UniRate.Instance.OnUniRateFaild -= OnUniRateFaildDelegate;

		Debug.Log("OnUniRateFaildDelegate:Unirate failed " + err.ToString());
		GameManager.Instance.AddGameMenuContent();
	}

	/// <summary>
	/// Sets the main unlock count to SHARE_PROMPT_LEVEL + SHARE_UNLOCK_NUM_LEVELS, a fixed value
	/// rather than an increase. It then reloads progress and redraws.
	/// </summary>
	void OnFBTwitterShareSuccess()
	{
		PlayerPrefs.SetInt("main_unlock_levels", GameManager.SHARE_PROMPT_LEVEL + GameManager.SHARE_UNLOCK_NUM_LEVELS);
		_currentLevel = PlayerPrefs.GetInt(GameManager.Instance.selectedCategory);

		GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Share", "Unlock level by fb share", PlayerPrefs.GetInt("main_unlock_levels"));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GamePlay:Share:Unlock level by fb share", PlayerPrefs.GetInt("main_unlock_levels"));

		UpdateGamePlayUi();
	}

	/// <summary>
	/// A watched video adds VIDEO_AD_UNLOCK_NUM_LEVELS to the current main unlock count, then
	/// reloads progress and redraws.
	/// </summary>
	public void OnAdIncentive()
	{
		PlayerPrefs.SetInt ("main_unlock_levels", PlayerPrefs.GetInt ("main_unlock_levels") + GameManager.VIDEO_AD_UNLOCK_NUM_LEVELS);
		_currentLevel = PlayerPrefs.GetInt(GameManager.Instance.selectedCategory);

		GameManager.Instance.GoogleAnalytics.LogEvent("GamePlay", "Ad", "Unlock level by video ad", PlayerPrefs.GetInt("main_unlock_levels"));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GamePlay:Ad:Unlock level by video ad", PlayerPrefs.GetInt("main_unlock_levels"));

		UpdateGamePlayUi();
	}

	/// <summary>
	/// Chooses the offer shown at the unlock limit. The main category past the share tier gets a
	/// video offer. Earlier main levels and the three named categories get an unlock-pack offer.
	/// Any other category gets no popup. The pack branches leave _promptType as it was.
	/// </summary>
	private void CheckUnlockedLevels()
	{
		if (GameManager.Instance.selectedCategory == "main" && _currentLevel >= GameManager.SHARE_PROMPT_LEVEL + GameManager.SHARE_UNLOCK_NUM_LEVELS && GameManager.STORE_TYPE != GameManager.STORE.Pixtel) {
			_promptType = "watch_video";
			AddConfirmationPopup("Watch this video and unlock " + GameManager.VIDEO_AD_UNLOCK_NUM_LEVELS + " more levels!", GameManager.Instance._myLanguage.YES, GameManager.Instance._myLanguage.NO);
		} 
		else if(GameManager.Instance.selectedCategory == "main") {
			AddConfirmationPopup(GameManager.Instance._myLanguage.UNLOCK_ALL_MAIN_PACK, GameManager.Instance._myLanguage.YES, GameManager.Instance._myLanguage.NO);
		} else if(GameManager.Instance.selectedCategory == "batsmen") {
			AddConfirmationPopup(GameManager.Instance._myLanguage.UNLOCK_ALL_BATSMEN_PACK, GameManager.Instance._myLanguage.YES, GameManager.Instance._myLanguage.NO);
		} else if(GameManager.Instance.selectedCategory == "bowlers") {
			AddConfirmationPopup(GameManager.Instance._myLanguage.UNLOCK_ALL_BOWLERS_PACK, GameManager.Instance._myLanguage.YES, GameManager.Instance._myLanguage.NO);
		} else if(GameManager.Instance.selectedCategory == "captain") {
			AddConfirmationPopup(GameManager.Instance._myLanguage.UNLOCK_ALL_CAPTAIN_PACK, GameManager.Instance._myLanguage.YES, GameManager.Instance._myLanguage.NO);
		}
		
	}


	public string TakeScreenshot()
	{
		Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(guessImg.transform);
		Vector3 min = UICamera.currentCamera.WorldToScreenPoint(b.min);
		Vector3 max = UICamera.currentCamera.WorldToScreenPoint(b.max);

		int width = (int)(max.x - min.x);
		int height = (int)(max.y - min.y);
		Rect captureZone = new Rect(min.x, min.y, width, height);

		RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
		// The camera is expected three levels above this object.
		Camera newCamera = this.transform.parent.parent.parent.GetComponent<Camera>();
		newCamera.targetTexture = renderTexture;

		Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);

		newCamera.Render();
		// ReadPixels reads from the active render texture, so it must be set after Render and
		// before the read. Both targets are restored to null afterwards.
		RenderTexture.active = renderTexture;
		screenShot.ReadPixels(captureZone, 0, 0);
		
		newCamera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(renderTexture);

		byte[] bytes = screenShot.EncodeToPNG();
		Destroy(screenShot);

		// Every capture overwrites the same file in persistent storage.
		string filename = Application.persistentDataPath + "/GTCS.png";
		File.WriteAllBytes(filename, bytes);

		 Debug.Log("*** File saved "+filename );  

		return "file://" + filename;
	}

	/// <summary>
	/// Coroutine that checks connectivity with a web request before showing the share popup. On an
	/// error it shows a message with only an OK label instead.
	/// </summary>
	private IEnumerator AddSharePopup(string txt)
	{
		Debug.Log("GameManager:AddSharePopup:txt = " + txt);

		if(_sharePopup != null)
		{
			// Only one share popup is shown at a time.
			yield break;
		}

		WWW www = new WWW ("http://www.google.com");

		yield return www;
		Debug.Log("GameManager:CheckConnectionForAd:www.error = " + www.error);

		if(www.error != null)
		{
			_promptType = "_checkInternet";
			AddConfirmationPopup("Please check your net connection.", string.Empty, GameManager.Instance._myLanguage.OK);
		}else{

			_sharePopup = NGUITools.AddChild(this.gameObject, GameManager.Instance.SharePopupPrefab);
			_sharePopup.name = "SharePopup";
			_sharePopup.GetComponent<SharePopupCtrl>().UpdateSharePopup(txt, true);
			_sharePopup.transform.localPosition = new Vector3(0f, -100, -2f);
		}
	}

	/// <summary>
	/// Handles a share popup button. Each share choice captures the logo image first, shares,
	/// unlocks the share levels, closes the popup and redraws. Close returns to the menu.
	/// </summary>
	public void RemoveSharePopup(string actionName)
	{
		Debug.Log("RemoveSharePopup:Action " + actionName);

		if(_sharePopup == null)
		{
			return;
		}

		// we need to take a screenshot here
		string _fileUrl = _sharePopup.GetComponent<SharePopupCtrl>().TakeLogoScreenshot();

		if(actionName == "WhatsAppShareBtn")
		{
			GameManager.Instance.WhatsAppShareGTCS(_fileUrl);
			OnFBTwitterShareSuccess();

			// Unity treats a destroyed object as equal to null, so the _sharePopup checks pass
			// again once this takes effect.
			Destroy(_sharePopup);
			UpdateGamePlayUi();
		}

		if(actionName == "FbShareBtn")
		{
			GameManager.Instance.FbShareGTCS();
			OnFBTwitterShareSuccess();

			Destroy(_sharePopup);
			UpdateGamePlayUi();
		}

		if(actionName == "TwitterShareBtn")
		{
			GameManager.Instance.TwitterShareGTCS();
			OnFBTwitterShareSuccess();

			Destroy(_sharePopup);
			UpdateGamePlayUi();
		} else if(actionName == "CloseBtn") {
			Destroy(_sharePopup);
			GameManager.Instance.AddGameMenuContent();
		}
	}
}
