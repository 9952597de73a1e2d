/*
 * Level-select screen. It unlocks buttons up to the stored LastOpenLevel, and on a press it stores
 * the choice as CurrentLevel and loads the gameplay scene.
 */
using UnityEngine;

public class SelectLevel : MonoBehaviour {

	[System.Serializable]
	public class LevelsDefs
	{
		[SerializeField]		
		public GameObject btn;
		[SerializeField]
		public GameObject locker;
		[SerializeField]
		public string name;
		[SerializeField]
		public string openingLevel;
	}	
	
	public LevelsDefs[] level;
	public string levelName;
	public GameObject loadingLbl;
	public GameObject buttonsPanel;

	void Start () {
		loadingLbl.SetActive(false);
		CheckBtnForLocking();
	}

	public void OnBtnLevel(int levelNum){
		// Written with Md5Sum key 0, the form GameController.GetCurrentLevelNum checks; a mismatch
		// there would start level 0.
		PlayerPrefs.SetInt("CurrentLevel", levelNum);
		PlayerPrefs.SetString("CurrentLevelVer", Utilities.Md5Sum(levelNum.ToString(), 0));
		loadingLbl.SetActive(true);
		buttonsPanel.SetActive(false);
		Application.LoadLevel(levelName);		
	}
	
	void CheckBtnForLocking(){
		// A non-matching companion string locks everything but the first entry. Example:
		// LastOpenLevel 2 shows buttons 0–2 and lockers from 3 on.
		int lastOpenLevel = PlayerPrefs.GetInt("LastOpenLevel", 0);
		string savedMd5 = PlayerPrefs.GetString("LastOpenLevelVer", null);
		if(!savedMd5.Equals(Utilities.Md5Sum(lastOpenLevel.ToString(), 1))){
			lastOpenLevel = 0;
		}
		
		for(int i = 0; i < level.Length; i++){
			level[i].btn.SetActive(i <= lastOpenLevel);
			level[i].locker.SetActive(i > lastOpenLevel);
		}
	}
}
