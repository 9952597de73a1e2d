/*
 * Handles the main-menu buttons for play, level select, rating, social links, more games and exit,
 * and uses AdsManager when one exists.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {
	public string[] moreGameBundleIdentifier;
	public string playLevel;
	public string selectLevel;
	public string bundleIdentifier;
	public string vkLink;
	public string fbLink;
	public GameObject buttonsPanel;
	public GameObject moreGamesPanel;
	public GameObject loadingLabel;

	/// <summary>
	/// The more-games panel shows only when an AdsManager exists and its market is Google Play.
	/// </summary>
	void Start () {
		if(AdsManager.Instance){
			if(AdsManager.Instance.market == Market.GooglePlay){
				moreGamesPanel.SetActive(true);
			}else{
				moreGamesPanel.SetActive(false);
			}
		}else{
			moreGamesPanel.SetActive(false);
		}
	}
	
	public void OnBtnPlay(){
		buttonsPanel.SetActive(false);
		moreGamesPanel.SetActive(false);
		loadingLabel.SetActive(true);
		// GameController sets Completed to 3 after the final level, and from then on Play opens
		// level select.
		if(PlayerPrefs.GetInt("Completed", 0) == 3){
			Application.LoadLevel(selectLevel);	
		}else{
			Application.LoadLevel(playLevel);
		}
		
	}
	
	public void OnBtnMore(){
		if(AdsManager.Instance){
			AdsManager.Instance.ShowMoreGames();
		}
	}
	
	public void OnBtnRate(){
		// Opens this game's Google Play store page when a bundle identifier is set.
		if(!bundleIdentifier.Equals(string.Empty)){
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundleIdentifier);	
		}else{
			Debug.Log("Google Play Game Link not defined");
		}
	}
	
	public void OnBtnExit(){
		// With an AdsManager, quitting is handed to ShowAds(Quit), which may show an ad and then
		// quits after a short delay.
		if(AdsManager.Instance){
			AdsManager.Instance.ShowAds(Location.Quit);
		}else{
			Application.Quit();
		}
	}
	
	public void OnBtnVk(){
		if(!vkLink.Equals(string.Empty)){
			Application.OpenURL(vkLink);
		}else{
			Debug.Log("Social Group Link not defined");
		}
	}
	
	public void OnBtnFb(){
		if(!fbLink.Equals(string.Empty)){
			Application.OpenURL(fbLink);
		}else{
			Debug.Log("Social Group Link not defined");
		}
	}
	
	public void OnBtnMoreGame(int num){
		// num indexes moreGameBundleIdentifier directly, so each button's number must lie inside
		// that array.
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + moreGameBundleIdentifier[num]);
	}
} 
