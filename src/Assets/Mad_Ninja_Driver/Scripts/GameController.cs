/*
 * Runs a gameplay scene that holds every level as a child object. Only the current level's object
 * is active, and the car starts at that level's StartPoint. Progress is kept in PlayerPrefs as
 * CurrentLevel and LastOpenLevel, each paired with a Utilities.Md5Sum string that must match, or
 * the value is read as 0. Checkpoint triggers move the save point. The exit trigger calls
 * AllCheckpointsTaked, which starts a win coroutine only once every checkpoint of the active level
 * is taken. Ending a level sets gameOver, pauses time, shows a panel through GuiController and
 * requests a MissionEnd ad, and the GUI buttons resume or advance from there.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {
	public string loadingScene = "Loading";
	public string menuScene = "Menu";
	public int checkpoints;
	public AudioClip[] music;
	public AudioSource musicPlayer;
	public GameObject[] levels;
	/// <summary>
	/// The cargo carried on levels below 4. It is disabled from level 4 on, and after a checkpoint
	/// on level 3.
	/// </summary>
	public Transform cargo;
	
	bool isPause;
	bool isMute;
	bool gameOver;
	int curLevel;	
	GuiController guiCtrl;
	/// <summary>
	/// How many Checkpoint-tagged objects the active level holds, counted by LoadLevelProps.
	/// </summary>
	int allCheckpoints;	
	Transform cargoPoint;
	Transform player;
	/// <summary>
	/// The pose OnBtnLoad restores. It is set at the StartPoint, at each checkpoint and when a next
	/// level begins.
	/// </summary>
	Vector3 savePointPos;
	Quaternion savePointRot;
	
	
	/// <summary>
	/// Order matters. The player must be found before PositioningCar moves it, and LoadLevelProps
	/// must activate the level before its StartPoint and checkpoints can be found by tag.
	/// </summary>
	void Awake(){
		guiCtrl = GetComponent<GuiController>();
		
		if(!player){
			player = GameObject.FindGameObjectWithTag("Player").transform;
		}
		
		curLevel = GetCurrentLevelNum();
		LoadLevelProps(curLevel);
		PositioningCar();
	}
	
	int GetCurrentLevelNum(){
		// A non-matching companion string, or an index past the last level, resets to 0 and
		// rewrites both keys. Example: CurrentLevel 7 with five levels starts level 0.
		int result = PlayerPrefs.GetInt("CurrentLevel", 0);		
		string savedMd5 = PlayerPrefs.GetString("CurrentLevelVer", null);
		string md5 = Utilities.Md5Sum(result.ToString(), 0);
		if(!savedMd5.Equals(md5) || result >= levels.Length){
			result = 0;	
			PlayerPrefs.SetInt("CurrentLevel", result);
			PlayerPrefs.SetString("CurrentLevelVer", Utilities.Md5Sum(result.ToString(), 0));			
		}		
		return result;
	}

	// Use this for initialization
	void Start () {
		LoadVolume();

		// The cargo point is a child of the player that keeps the cargo's starting local pose;
		// ResetCargo copies it back when the player reloads.
		if(curLevel < 4){
			GameObject cargoPointObj = new GameObject("Cargo Point");
			cargoPointObj.transform.SetParent(player);
			cargoPointObj.transform.localPosition = cargo.localPosition;
			cargoPointObj.transform.localRotation = cargo.localRotation;
			cargoPoint = cargoPointObj.transform;
		}else{
			cargo.gameObject.SetActive(false);		
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			SetPause();	
		}
	}

	#region        GUI ACTIONS
	public void SetPause(){
		// Pausing is refused while the control selector or the win panel is open.
		if(!guiCtrl.ShowSomething()){
			isPause = !isPause;
			
			guiCtrl.Pause(isPause);
			
			if(isPause){
				PauseTime();	
			}else{
				UnpauseTime();			
			}
		}
	}
	
	public void PauseTime(){
		// Scales game time to almost nothing, so WaitForSeconds waits and deltaTime countdowns
		// elsewhere practically halt until UnpauseTime.
		Time.timeScale = 0.000000001f;
		AudioListener.pause = true;
	}
	
	public void UnpauseTime(){
		Time.timeScale = 1f;
		AudioListener.pause = false;
	}

	public void OnBtnPause(){
		SetPause();
	}

	public void OnBtnContinue(){
		SetPause();
	}
	
	// Restart Level
	public void OnBtnRestart(){
		UnpauseTime();
		Application.LoadLevel(loadingScene);
	}
	
	// Last Save
	public void OnBtnLoad(){
		// Resumes from the save point. Clearing gameOver lets the win and lose coroutines run
		// again. Then the car is restored and, below level 4, the cargo too.
		UnpauseTime();
		isPause = false;
		gameOver = false;
		guiCtrl.Pause(false);
		guiCtrl.loseGui.SetActive(false);
		
		ResetPlayer();
		
		if(curLevel < 4){
			ResetCargo();
		}
	}
	
	// Next Level
	public void OnBtnNextLevel(){
		// SaveCurrentLevel already advanced curLevel when the win began; on the last level it did
		// not, so that level's props load again. The save point becomes the car's current pose,
		// and music needs a clip for each level.
		UnpauseTime();
		guiCtrl.winGui.SetActive(false);
		isPause = false;
		gameOver = false;
		LoadLevelProps(curLevel);
		savePointPos = player.position;
		savePointRot = player.rotation;
		
		musicPlayer.Stop();
		musicPlayer.audio.clip = music[curLevel];
		if(!isMute){
			musicPlayer.Play();
		}
	}
	
	void ResetPlayer(){
		player.position = savePointPos;
		player.rotation = savePointRot;
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		player.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
	}
	
	void ResetCargo(){
		cargo.localPosition = cargoPoint.localPosition;
		cargo.localRotation = cargoPoint.localRotation;
		cargo.GetComponent<Rigidbody>().velocity = Vector3.zero;
		cargo.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
	}
	
	// To Main Menu Scene
	public void OnBtnMainMenu(){
		UnpauseTime();
		Application.LoadLevel(menuScene);
	}
	
	public void OnBtnMusic(){
		isMute = !isMute;
		// Stored as 1 or 0 and read back by LoadVolume the next time the scene starts.
		PlayerPrefs.SetInt("Mute", isMute ? 1 : 0);
		
		if(isMute){
			musicPlayer.Stop();
		}else{
			musicPlayer.Play();
		}
		
		guiCtrl.Mute(isMute);
	}
	
	void LoadVolume(){
		musicPlayer.audio.clip = music[curLevel];
		
		isMute = PlayerPrefs.GetInt("Mute", 0) == 1;
		if(isMute){
			musicPlayer.Stop();
		}else{
			musicPlayer.Play();
		}
		
		guiCtrl.Mute(isMute);		
	}
	#endregion

	#region        END OF LEVEL
	/// <summary>
	/// Started from AllCheckpointsTaked. The gameOver guard lets only the first end-of-level call
	/// run. Progress is saved before the one-second wait, then time pauses and the win panel and
	/// MissionEnd ad follow.
	/// </summary>
	IEnumerator PlayerWin(){
		if(!gameOver){
			gameOver = true;
			SaveLastOpenLevel();
			SaveCurrentLevel();
			yield return new WaitForSeconds(1);
			PauseTime();
			
			guiCtrl.winGui.SetActive(true);
			
			if(AdsManager.Instance){
				AdsManager.Instance.ShowAds(Location.MissionEnd);
			}
		}
	}
	
	IEnumerator GameWin(){
		if(!gameOver){
			gameOver = true;
			// Completed 3 makes the main menu open level select instead of the play scene.
			PlayerPrefs.SetInt("Completed", 3);
			yield return new WaitForSeconds(1);
			PauseTime();
			
			guiCtrl.gameWinGui.SetActive(true);

			if(AdsManager.Instance){
				AdsManager.Instance.ShowAds(Location.MissionEnd);
			}
		}
	}
	
	/// <summary>
	/// Called by name through SendMessage from Fall and CheckingCargo, with the text shown on the
	/// lose panel. The same gameOver guard applies.
	/// </summary>
	IEnumerator PlayerLose(string loseMsg){
		if(!gameOver){
			gameOver = true;
			yield return new WaitForSeconds(1);
			PauseTime();			
			guiCtrl.LoseMessage(loseMsg);

			if(AdsManager.Instance){
				AdsManager.Instance.ShowAds(Location.MissionEnd);
			}
		}
	}
	#endregion
	
	#region        PLAYER CONTROLS
	//              CONTROL TYPES
	// 0 - Gyro
	// 1 - Arrows
	// 2 - Wheel	
	void SetControlType(int controlType){
		if(!player){
			player = GameObject.FindGameObjectWithTag("Player").transform;
		}
		
		// Passes the choice on to the player. SendMessage from ToggleControls reaches this whole
		// object, so GuiController.SetControlType here gets the same value.
		player.SendMessage("SetControlType", controlType, SendMessageOptions.DontRequireReceiver);	
	}
	#endregion

	public void TakeCheckpoint(){
		// Called by BonusSphere. The counter shows taken / total, and on level 3 a checkpoint also
		// disables the cargo and stores Cargo 3.
		checkpoints ++;
		guiCtrl.cpCounter.text = checkpoints.ToString() + " / " + allCheckpoints;
		savePointPos = player.position;
		savePointRot = player.rotation;
		if(curLevel == 3){
			cargo.gameObject.SetActive(false);
			PlayerPrefs.SetInt("Cargo", 3);
		}
	}

	void LoadLevelProps(int levelNum){
		// FindGameObjectsWithTag finds only active objects, so the count below covers just the
		// chosen level. Example: five checkpoint objects there show 0 / 5.
		foreach(GameObject g in levels){
			g.SetActive(false);
		}
		
		levels[levelNum].SetActive(true);
		
		allCheckpoints = GameObject.FindGameObjectsWithTag("Checkpoint").Length;
		checkpoints = 0;
		guiCtrl.cpCounter.text = checkpoints + " / " + allCheckpoints;
		
	}
	
	void PositioningCar(){
		Transform startPoint = GameObject.FindGameObjectWithTag("StartPoint").transform;
		savePointPos = startPoint.position;
		savePointRot = startPoint.rotation;

		player.position = savePointPos;
		player.rotation = savePointRot;
	}

	void SaveLastOpenLevel(){
		int lastOpenLevel = PlayerPrefs.GetInt("LastOpenLevel", 0);
		string savedMd5 = PlayerPrefs.GetString("LastOpenLevelVer", null);
		string md5 = Utilities.Md5Sum(lastOpenLevel.ToString(), 1);
		if(!savedMd5.Equals(md5)){
			lastOpenLevel = 0;	
			PlayerPrefs.SetInt("LastOpenLevel", lastOpenLevel);
			PlayerPrefs.SetString("LastOpenLevelVer", Utilities.Md5Sum(lastOpenLevel.ToString(), 1));			
		}
		
		// Only ever raises the unlock mark. Finishing level 2 with LastOpenLevel 1 stores 3, and
		// replaying level 0 afterwards leaves it at 3. This runs before SaveCurrentLevel, so
		// curLevel is still the finished level.
		if(lastOpenLevel < curLevel + 1){
			PlayerPrefs.SetInt("LastOpenLevel", curLevel + 1);
			PlayerPrefs.SetString("LastOpenLevelVer", Utilities.Md5Sum((curLevel + 1).ToString(), 1));
		}
	}
	
	void SaveCurrentLevel(){
		// On the last index, curLevel stays and nothing is saved.
		if(curLevel == levels.Length - 1){
			return;	
		}
		curLevel ++;
		PlayerPrefs.SetInt("CurrentLevel", curLevel);
		PlayerPrefs.SetString("CurrentLevelVer", Utilities.Md5Sum(curLevel.ToString(), 0));
	}

	// Called when player emter next level trigger
	public void AllCheckpointsTaked(){
		if(!gameOver){

			// Entering the exit with checkpoints missing only shows a hint. Level index 4 ends the
			// game, and any other level shows the normal win.
			if(checkpoints == allCheckpoints){
				if(curLevel == 4){
					StartCoroutine("GameWin");
				}else{
					StartCoroutine("PlayerWin");
				}
			}else{
				guiCtrl.ShowMessage("Find All Checkpoints to \n Unlock Next Level");
			}
		}
	}	
}
