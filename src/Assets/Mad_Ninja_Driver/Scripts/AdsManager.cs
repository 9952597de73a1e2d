/*
 * A manager that lasts across scenes and picks among AdColony video, Unity Ads and Chartboost
 * interstitials for each game location, with a countdown limiting how often ads appear. Start
 * selects the AdColony ids for the configured market and initialises the networks, and Update
 * counts delayBetweenAds down until ads are allowed again. Other scripts call ShowAds. For the
 * main menu it rotates curAdsId through 0, 1 and 2 to vary which network is tried first.
 * Chartboost callbacks feed the timer and the rotation, and they hold or release a LevelLoader
 * through WaitAds.
 */
using UnityEngine;
using ChartboostSDK;

/// <summary>
/// Places that may request an ad. Each has its own enable flag on AdsManager, and Quit also ends
/// the application.
/// </summary>
public enum Location{
	MainMenu,
	Garage,
	Preview,
	Pause,
	MissionEnd,
	Quit
}

public class AdsManager : MonoBehaviour {
	public  Market market;
	public  string bundleVersion;
	public  string adcolonyAppId_GP;
	public  string adcolonyZone_GP;
	public  string adcolonyZoneV4VC_GP;
	public  string adcolonyAppId_Amazon;
	public  string adcolonyZone_Amazon;
	public  string adcolonyZoneV4VC_Amazon;
	public  string unityadsGameId;
	public  string unityadsZoneV4VC;
	public  bool adsInMainMenu;
	public  bool adsInGarage;
	public  bool adsInPreview;
	public  bool adsAtPause;
	public  bool adsAtMissionEnd;
	public  bool adsAtQuit;
	public  float delayBetweenAds;
	public  bool autoLoadNextScene;
	public  string levelName;
	
	/// <summary>
	/// Main-menu rotation slot, kept in 0–2 by ResetAdsTimer and didFailToLoadInterstitial. It
	/// decides which network ShowAds tries first.
	/// </summary>
	private int curAdsId;
	private int curAdsV4VCId;

	string adcolonyAppId;
	string adcolonyZone;
	string adcolonyZoneV4VC;
	
	// Adv timeout
	private bool itsTimeToShowAds;
	/// <summary>
	/// Seconds left before itsTimeToShowAds turns true. It is set from delayBetweenAds in Start and
	/// after each ad that is shown.
	/// </summary>
	private float timeToShowAdsDelay;
	
	/// <summary>
	/// Counts Chartboost main-menu load failures. Reaching 3 advances curAdsId and sets this back
	/// to 0.
	/// </summary>
	private int fail;

  	public static AdsManager Instance { get; private set; } 

  	/// <summary>
  	/// Keeps the first instance across scene loads and destroys any later copy at once, so Instance
  	/// refers to the first one to run Awake.
  	/// </summary>
  	void Awake() {
	    if (Instance)
	      DestroyImmediate(gameObject);
	    else {
	      DontDestroyOnLoad(gameObject);
	      Instance = this;
	    }
 	}
	
	/// <summary>
	/// Chartboost events are static, so these handlers are removed again in OnDisable, one for one.
	/// Otherwise a disabled or destroyed manager would still get callbacks.
	/// </summary>
	void OnEnable(){
		#region        Chartboost
    	Chartboost.didCloseInterstitial		+= didCloseInterstitial;
        Chartboost.didDisplayInterstitial 	+= didDisplayInterstitial;
        Chartboost.didFailToLoadInterstitial+= didFailToLoadInterstitial;
        Chartboost.didClickInterstitial		+= didClickInterstitial;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        #endregion            
	}
	
	void OnDisable(){
		#region        Chartboost
    	Chartboost.didCloseInterstitial		-= didCloseInterstitial;
        Chartboost.didDisplayInterstitial 	-= didDisplayInterstitial;
        Chartboost.didFailToLoadInterstitial-= didFailToLoadInterstitial;
        Chartboost.didClickInterstitial		-= didClickInterstitial;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        #endregion            
	}

	// Use this for initialization
	void Start () {
		// Sends AdColony rewarded-video results to OnV4VCResult.
		AdColony.OnV4VCResult = OnV4VCResult;
		
		if(market == Market.GooglePlay){
			//Initialize Unity ads
			if(unityadsGameId != null && !unityadsGameId.Equals(string.Empty)){
				UnityEngine.Advertisements.Advertisement.Initialize(unityadsGameId);
			}			
		}
		
		// Only GooglePlay and Amazon set the AdColony ids. For any other market they stay null and
		// AdColony.Configure below is skipped.
		switch(market){
			case Market.GooglePlay:
				adcolonyAppId = adcolonyAppId_GP;
				adcolonyZone = adcolonyZone_GP;
				adcolonyZoneV4VC = adcolonyZoneV4VC_GP;
				break;
			case Market.Amazon:
				adcolonyAppId = adcolonyAppId_Amazon;
				adcolonyZone = adcolonyZone_Amazon;
				adcolonyZoneV4VC = adcolonyZoneV4VC_Amazon;
				break;			
		}
		
		if(adcolonyAppId != null && !adcolonyAppId.Equals(string.Empty)){
			//Initialize Adcolony ads
			AdColony.Configure(
				bundleVersion,
				adcolonyAppId,
				new string[]{
	                adcolonyZone,
	                adcolonyZoneV4VC
				}				
			);			
		}
		
		// The first ad waits a full delay. With delayBetweenAds at 30, ads become allowed about 30
		// seconds of game time after Start.
		timeToShowAdsDelay = delayBetweenAds;		
				
		// When set, switches straight to levelName; DontDestroyOnLoad keeps the manager alive
		// through the switch.
		if(autoLoadNextScene){
			Application.LoadLevel(levelName);	
		}
		
		// Preloads the Chartboost more-apps page that ShowMoreGames opens.
		Chartboost.cacheMoreApps(CBLocation.Default);
	}
	
	/// <summary>
	/// Time.deltaTime is scaled, so while GameController's pause holds timeScale near zero this
	/// countdown practically stops.
	/// </summary>
	void Update(){
		if(!itsTimeToShowAds){
			timeToShowAdsDelay -= Time.deltaTime;
			if(timeToShowAdsDelay < 0f){
				itsTimeToShowAds = true;
			}
		}
	}

	public void ShowMoreGames () {
        Chartboost.showMoreApps(CBLocation.Default);
    }

	/// <summary>
	/// Every location except Quit needs itsTimeToShowAds. Quit schedules ExitFromApp on every
	/// branch, so the app closes with or without an ad.
	/// </summary>
	public void ShowAds(Location loc){
		switch(loc){
			case Location.MainMenu:
				if(adsInMainMenu){
					if(itsTimeToShowAds){
						// Slot 0 tries AdColony, then Unity Ads on Google Play, then Chartboost.
						// Slot 1 tries Unity Ads on Google Play, then AdColony, then Chartboost.
						// Slot 2 goes straight to Chartboost. Example: in slot 0 with an AdColony
						// video ready, the video plays and ResetAdsTimer moves the next main-menu
						// ad to slot 1.
						switch(curAdsId){
							case 0:
								if(AdColony.IsVideoAvailable(adcolonyZone)){
									AdColony.ShowVideoAd(adcolonyZone);		
									ResetAdsTimer();
								}else{
									if(market == Market.GooglePlay){
										if(UnityEngine.Advertisements.Advertisement.IsReady()){
											UnityEngine.Advertisements.Advertisement.Show();
											ResetAdsTimer();
										}else{
                            				Chartboost.showInterstitial(CBLocation.MainMenu);        									
										}										
									}else{
                       					Chartboost.showInterstitial(CBLocation.MainMenu);        	
									}
								}
								break;
							case 1:
								if(market == Market.GooglePlay && UnityEngine.Advertisements.Advertisement.IsReady()){
									UnityEngine.Advertisements.Advertisement.Show();
									ResetAdsTimer();
								}else if(AdColony.IsVideoAvailable(adcolonyZone)){
									AdColony.ShowVideoAd(adcolonyZone);		
									ResetAdsTimer();
								}else{
                            		Chartboost.showInterstitial(CBLocation.MainMenu);        	
								}								
								break;								
							case 2:
								Chartboost.showInterstitial(CBLocation.MainMenu);        	
								break;														
						}
					}
				}
				break;
			case Location.Garage:
				// Other locations use only Chartboost at the Default location, so their display
				// callback restarts the delay without advancing curAdsId.
				if(adsInGarage && itsTimeToShowAds){
                    Chartboost.showInterstitial(CBLocation.Default);
				}
				break;
			case Location.Preview:
				if(adsInPreview && itsTimeToShowAds){
                    Chartboost.showInterstitial(CBLocation.Default);
				}
				break;
			case Location.Pause:
				if(adsAtPause && itsTimeToShowAds){
                  	Chartboost.showInterstitial(CBLocation.Default);
				}
				break;
			case Location.MissionEnd:
				if(adsAtMissionEnd && itsTimeToShowAds){
                    Chartboost.showInterstitial(CBLocation.Default);
				}				
				break;
			case Location.Quit:
				if(adsAtQuit){					
					// On Google Play the quit waits 2.1 seconds, on other markets 1.2 seconds.
					if(market == Market.GooglePlay){
						if(UnityEngine.Advertisements.Advertisement.IsReady()){
							if(itsTimeToShowAds){
								UnityEngine.Advertisements.Advertisement.Show();
							}
						}else{
							if(AdColony.IsVideoAvailable(adcolonyZone)){
								if(itsTimeToShowAds){
									AdColony.ShowVideoAd(adcolonyZone);		
								}
							}
						}					
						Invoke("ExitFromApp", 2.1f);
					}else{
						Invoke("ExitFromApp", 1.2f);					
					}
				}else{
					Invoke("ExitFromApp", 1.2f);
				}
				break;
		}
	}
	
	public bool ShowAdsReward(){
		return false;
	}
	
	private  void RewardUser() {
	}
	
	// Adcolony callback
	void OnV4VCResult(bool success, string name, int amount) {
	  	if (success){
	    	RewardUser();
		}
	}
	
	/// <summary>
	/// Closing or clicking an interstitial releases the LevelLoader, which then loads its scene at
	/// once.
	/// </summary>
	void didCloseInterstitial(CBLocation location) {
    	WaitAds(false);
  	}

  	/// <summary>
  	/// Holds the LevelLoader while the ad is on screen. A main-menu display also advances the
  	/// rotation through ResetAdsTimer. Other locations only restart the delay and leave curAdsId
  	/// and fail as they were.
  	/// </summary>
  	void didDisplayInterstitial(CBLocation location) {
    	WaitAds(true);//pause seq
    	if(location == CBLocation.MainMenu){
    		ResetAdsTimer();
		}else{
        	itsTimeToShowAds = false;
			timeToShowAdsDelay = delayBetweenAds;
		}    		
  	}

  	void didClickInterstitial(CBLocation location) {
    	WaitAds(false);
  	}

	void didCompleteRewardedVideo(CBLocation location, int reward){
		RewardUser();
	}

  	/// <summary>
  	/// Only main-menu failures count. Example: with curAdsId at 2, the third failure sets fail to 0
  	/// and wraps curAdsId to 0, so the next main-menu request tries AdColony first.
  	/// </summary>
  	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
		if(location == CBLocation.MainMenu){
			fail ++;
			if(fail == 3){
				fail = 0;
				curAdsId ++;
				if(curAdsId == 3){
					curAdsId = 0;
				}
			}
		}
  	}

	/// <summary>
	/// Passes the flag to the first LevelLoader found: true cancels its pending load, false loads
	/// at once.
	/// </summary>
	void WaitAds(bool wait){
		FindObjectOfType<LevelLoader>().WaitAds(wait);
	}
	
	void ExitFromApp(){
		 Application.Quit();
	}
	
	/// <summary>
	/// Runs after an ad is shown from the main-menu branch. It advances the rotation, wrapping
	/// after 2, blocks ads for delayBetweenAds seconds and clears the failure count.
	/// </summary>
	void ResetAdsTimer(){
		curAdsId ++;
		if(curAdsId == 3){
			curAdsId = 0;
		}
		
		itsTimeToShowAds = false;
		timeToShowAdsDelay = delayBetweenAds;
		fail = 0;	
	}
}
