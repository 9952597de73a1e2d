using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Each test plays through the example's scenes with its typed commands. The stand-in's world is static,
// so the tests stay in this one class and run one at a time.
public class GameTests {
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own empty buffer.
	/// </summary>
	StringWriter output = new StringWriter();

	public GameTests () {
		Console.SetOut(output);
	}

	string Said () {
		string said = output.ToString();
		output.GetStringBuilder().Clear();
		return said;
	}

	static void Start (string scene) {
		// AddScenes must come first: UnityHost.Start loads the named scene from UnityHost.scenes
		// at once, and an unknown name only prints that it couldn't be loaded.
		Program.AddScenes();
		UnityHost.Start(scene);
	}

	static void Do (params string[] commands) {
		foreach(string command in commands){
			Program.Do(command);
		}
	}

	// A scene loads at the end of a frame and starts at the next
	static void Go (string scene) {
		Application.LoadLevel(scene);
		UnityHost.Frame();
		// After this second frame the new scene's Awake, Start and first Update have run, while
		// anything they Invoke is still pending.
		UnityHost.Frame();
	}

	static bool Shows (string name) {
		// Find returns only objects active in the hierarchy, so a hidden panel, or one under a
		// hidden parent, counts as not shown.
		return GameObject.Find(name) != null;
	}

	// The game scene at a saved level, with its controls chosen
	static void Play (int level) {
		Start("Game");
		// UnityHost.Start has just cleared prefs, so the level is set here. The sum is the level
		// text signed with key 0, the form the game accepts; a mismatched sum falls back to Level
		// 1.
		PlayerPrefs.SetInt("CurrentLevel", level);
		PlayerPrefs.SetString("CurrentLevelVer", Utilities.Md5Sum(level.ToString(), 0));
		// Control 0 is picked, then half a second passes, because the chosen controls only show
		// after that delay.
		Do("wait 0.1", "SelectControl OnSelectControls 0", "wait 0.5");
	}

	static void Win () {
		// Both checkpoints must be passed before the finish counts, and the win shows within the
		// following second.
		Do("Checkpoint1 OnTriggerEnter Player", "Checkpoint2 OnTriggerEnter Player", "Finish OnTriggerEnter Player", "wait 1");
	}

	[Fact]
	public void LogoFadesInThenOutThenTheMenuLoads () {
		Start("Logo");
		UnityHost.Frame();
		Image logo = GameObject.Find("Logo").GetComponent<Image>();
		Assert.True(logo.color.a < 255);
		Do("wait 1");
		Assert.Equal(255, logo.color.a);
		// Frames are 1/32 s, so about 4.8 s of game time have passed here and about 5.1 s after
		// the next wait; the switch to Menu falls between the two.
		Do("wait 3.8");
		Assert.Equal("Logo", UnityHost.scene);
		Do("wait 0.3");
		Assert.Equal("Menu", UnityHost.scene);
	}

	[Fact]
	public void AdsManagerIsKeptAndSetsTheMoreGamesPanel () {
		Start("Init");
		UnityHost.Frame();
		AdsManager ads = AdsManager.Instance;
		Assert.Equal("Logo", UnityHost.scene);
		Go("Init");
		UnityHost.Frame();
		// A second Init leaves Instance at the first manager, which survived the loads, and this
		// time the scene stays Init.
		Assert.Same(ads, AdsManager.Instance);
		Assert.Equal("Init", UnityHost.scene);
		Go("Menu");
		Assert.True(Shows("MoreGames"));
		// With the Amazon market the menu's more-games panel is not shown.
		ads.market = Market.Amazon;
		Go("Menu");
		Assert.False(Shows("MoreGames"));
	}

	[Fact]
	public void MainMenuAdsTakeTurnsOnceTheDelayIsOver () {
		Start("Init");
		UnityHost.Frame();
		Go("Menu");
		// The first menu load prints nothing, because main-menu ads wait for a delay; each wait
		// 3.1 gets past it.
		Assert.Equal("", Said());
		Do("wait 3.1");
		Go("Menu");
		Assert.Contains("AdColony: video ad in zone zone-googleplay", Said());
		Do("wait 3.1");
		Go("Menu");
		Assert.Contains("Unity Ads", Said());
		Do("wait 3.1");
		Go("Menu");
		Go("Menu");
		Go("Menu");
		// Split gives one more part than there are matches, so three failed Chartboost lines make
		// four parts. Chartboost is tried on three loads in a row, then AdColony's turn comes back
		// without a wait.
		Assert.Equal(3, Said().Split("Chartboost: no interstitial cached at Main Menu").Length - 1);
		Go("Menu");
		Assert.Contains("AdColony", Said());
		AdsManager.Instance.adsInMainMenu = false;
		Do("wait 3.1");
		Go("Menu");
		Assert.Equal("", Said());
	}

	static float SecondsToQuit (Market market, bool adsAtQuit) {
		Start("Init");
		// The fields are set before the first frame, so the manager's Awake and Start already see
		// them.
		AdsManager ads = Object.FindObjectOfType<AdsManager>();
		ads.market = market;
		ads.adsAtQuit = adsAtQuit;
		UnityHost.Frame();
		Go("Menu");
		float start = Time.time;
		Do("Menu OnBtnExit");
		// The five-second cap ends the loop if the quit never comes.
		while(!UnityHost.quit && Time.time < start + 5f){
			UnityHost.Frame();
		}
		return Time.time - start;
	}

	[Fact]
	public void ExitQuitsAfterTheTimeForTheQuitAd () {
		// Frames are 1/32 s, so times are checked to one decimal place. On GooglePlay with the
		// quit ad, exit takes about 2.1 s; in the other two cases it takes about 1.2 s.
		Assert.Equal(2.1, SecondsToQuit(Market.GooglePlay, true), 1);
		Assert.Equal(1.2, SecondsToQuit(Market.Amazon, true), 1);
		Assert.Equal(1.2, SecondsToQuit(Market.GooglePlay, false), 1);
	}

	[Fact]
	public void LoadingLoadsTheGameAfterFiveSeconds () {
		Start("Loading");
		Do("wait 4.9");
		Assert.Equal("Loading", UnityHost.scene);
		Do("wait 0.2");
		Assert.Equal("Game", UnityHost.scene);
	}

	[Fact]
	public void LoadingReadsTheLevelFromPrefsAndWaitsForAds () {
		Start("Loading");
		Object.FindObjectOfType<LevelLoader>().readLevelFromPrefs = true;
		// This is set before the first frame, so the loader reads Menu from the key.
		PlayerPrefs.SetString("playerLevel", "Menu");
		Do("wait 5.1");
		Assert.Equal("Menu", UnityHost.scene);
		Start("Loading");
		Object.FindObjectOfType<LevelLoader>().readLevelFromPrefs = true;
		Do("wait 5.1");
		// Without the key the loader asks for 'menu'. The scene lookup is a case-sensitive
		// dictionary, so no scene matches that name.
		Assert.Contains("'menu' couldn't be loaded", Said());
		Start("Loading");
		UnityHost.Frame();
		LevelLoader loader = Object.FindObjectOfType<LevelLoader>();
		// While waiting for ads the loader stays past its five seconds. Releasing it loads Game
		// within one frame, since its time has long passed.
		loader.WaitAds(true);
		Do("wait 6");
		Assert.Equal("Loading", UnityHost.scene);
		loader.WaitAds(false);
		UnityHost.Frame();
		Assert.Equal("Game", UnityHost.scene);
	}

	[Fact]
	public void PlayGoesToLoadingOrToTheLevelSelectOnceCompleted () {
		Start("Menu");
		Do("wait 0.1", "Menu OnBtnPlay");
		Assert.Equal("Loading", UnityHost.scene);
		Start("Menu");
		PlayerPrefs.SetInt("Completed", 3);
		// With Completed at 3, Play goes to the level select instead of Loading.
		Do("wait 0.1", "Menu OnBtnPlay");
		Assert.Equal("SelectLevel", UnityHost.scene);
	}

	[Fact]
	public void MenuLinksOpenTheirAddressesOrLog () {
		Start("Init");
		UnityHost.Frame();
		Go("Menu");
		Do("Menu OnBtnRate", "Menu OnBtnVk", "Menu OnBtnFb", "Menu OnBtnMore", "Menu OnBtnMoreGame 1");
		Assert.Equal("OpenURL https://play.google.com/store/apps/details?id=com.madninja.driver\nOpenURL https://vk.com/madninjadriver\n"
			+ "OpenURL https://www.facebook.com/madninjadriver\nChartboost: more apps page at Default\n"
			+ "OpenURL https://play.google.com/store/apps/details?id=com.madninja.runner\n", Said());
		MainMenuController menu = Object.FindObjectOfType<MainMenuController>();
		menu.bundleIdentifier = menu.vkLink = menu.fbLink = "";
		Do("Menu OnBtnRate", "Menu OnBtnVk", "Menu OnBtnFb");
		Assert.Equal("Google Play Game Link not defined\nSocial Group Link not defined\nSocial Group Link not defined\n", Said());
	}

	[Fact]
	public void ChosenLevelIsSavedAndPlayed () {
		Start("SelectLevel");
		UnityHost.Frame();
		// The index is sent as an int, so Call passes it through unconverted. The Loading panel
		// shows and the buttons hide at once, and the scene changes a frame later; index 2 is
		// shown as Level 3.
		GameObject.Find("SelectLevel").SendMessage("OnBtnLevel", 2);
		Assert.True(Shows("Loading"));
		Assert.False(Shows("Buttons"));
		UnityHost.Frame();
		Assert.Equal("Loading", UnityHost.scene);
		Go("Game");
		Assert.True(Shows("Level 3"));
	}

	[Fact]
	public void LevelSelectOpensTheLevelsUpToTheLastWon () {
		Start("SelectLevel");
		UnityHost.Frame();
		// With empty prefs only the first button is open, and each locked button shows its
		// one-based number, so Locked 2 is index 1. Winning level 0 opens button 1.
		Assert.Equal("[SelectLevel] Buttons | SelectLevel OnBtnLevel 0 | Locked 2 | Locked 3 | Locked 4 | Locked 5", Program.Screen());
		Play(0);
		Win();
		Go("SelectLevel");
		Assert.Equal("[SelectLevel] Buttons | SelectLevel OnBtnLevel 0 | SelectLevel OnBtnLevel 1 | Locked 3 | Locked 4 | Locked 5", Program.Screen());
	}

	[Fact]
	public void LevelSelectLocksAllButTheFirstWhenTheSumDoesNotMatch () {
		Start("SelectLevel");
		// This sum uses key 0, but the game signs LastOpenLevelVer with key 1, as the finish test
		// checks. The sum therefore does not match, and only the first level opens.
		PlayerPrefs.SetInt("LastOpenLevel", 3);
		PlayerPrefs.SetString("LastOpenLevelVer", Utilities.Md5Sum("3", 0));
		UnityHost.Frame();
		Assert.Equal("[SelectLevel] Buttons | SelectLevel OnBtnLevel 0 | Locked 2 | Locked 3 | Locked 4 | Locked 5", Program.Screen());
	}

	[Fact]
	public void ChosenControlsAreSavedAndShowHalfASecondLater () {
		Start("Game");
		PlayerPrefs.SetInt("ControlType", 2);
		UnityHost.Frame();
		Assert.True(GameObject.Find("SelectControl OnSelectControls 2").GetComponent<Toggle>().isOn);
		// The choice is saved at once, but the panel stays up until half a second has passed.
		Do("SelectControl OnSelectControls 1", "wait 0.4");
		Assert.Equal(1, PlayerPrefs.GetInt("ControlType"));
		Assert.True(Shows("SelectControl"));
		Do("wait 0.1");
		Assert.True(Shows("Arrow Controls"));
		Assert.False(Shows("SelectControl"));
		Start("Game");
		// An unknown type such as 7 falls back to toggle 0.
		PlayerPrefs.SetInt("ControlType", 7);
		UnityHost.Frame();
		Assert.True(GameObject.Find("SelectControl OnSelectControls 0").GetComponent<Toggle>().isOn);
	}

	[Fact]
	public void GameStartsAtTheSavedLevelWhenItsSumMatches () {
		Play(2);
		Assert.True(Shows("Level 3"));
		Assert.False(Shows("Level 1"));
		// Level index 2 starts with none of its two checkpoints passed, the player at StartPoint,
		// and the cargo present.
		Assert.Equal("0 / 2", GameObject.Find("Checkpoints").GetComponent<Text>().text);
		Assert.Equal(GameObject.Find("StartPoint").transform.position, GameObject.Find("Player").transform.position);
		Assert.True(Shows("Cargo"));
		Start("Game");
		PlayerPrefs.SetInt("CurrentLevel", 2);
		// The sum of "3" does not match the saved level 2, so the game starts at Level 1; later,
		// index 4 has no cargo.
		PlayerPrefs.SetString("CurrentLevelVer", Utilities.Md5Sum("3", 0));
		UnityHost.Frame();
		Assert.True(Shows("Level 1"));
		Play(4);
		Assert.False(Shows("Cargo"));
	}

	[Fact]
	public void EscapeAndThePauseButtonPauseUnlessAScreenIsUp () {
		Start("Game");
		// Escape is ignored while the control selection is still up.
		Do("wait 0.1", "key Escape");
		Assert.False(Shows("Pause"));
		Play(0);
		Do("key Escape");
		Assert.True(Shows("Pause"));
		Assert.False(Shows("MAIN OnBtnPause"));
		// Paused means a time scale near zero, audio paused and the pause button hidden.
		Assert.True(Time.timeScale < 0.001f && AudioListener.pause);
		Do("MAIN OnBtnContinue");
		Assert.False(Shows("Pause"));
		Assert.True(Time.timeScale == 1f && !AudioListener.pause);
		Do("MAIN OnBtnPause");
		Assert.True(Shows("Pause"));
		Do("MAIN OnBtnContinue");
		Win();
		Do("key Escape");
		Assert.False(Shows("Pause"));
	}

	[Fact]
	public void CheckpointCountsOnceAndLoadGoesBackToIt () {
		Play(0);
		GameObject checkpoint = GameObject.Find("Checkpoint1");
		Do("Checkpoint1 OnTriggerEnter Player");
		// A second entry, sent with the player's Collider itself, does not count again, so the
		// text stays at 1 / 2.
		checkpoint.SendMessage("OnTriggerEnter", GameObject.Find("Player").GetComponent<Collider>());
		Assert.Equal("1 / 2", GameObject.Find("Checkpoints").GetComponent<Text>().text);
		Transform cargo = GameObject.Find("Cargo").transform;
		cargo.localPosition = Vector3.zero;
		Do("Fall OnTriggerEnter Player", "wait 1", "MAIN OnBtnLoad");
		Assert.Equal(checkpoint.transform.position, GameObject.Find("Player").transform.position);
		// Load puts the player back at the last checkpoint and the cargo back at local offset 0,
		// 1, -2. Time runs again and the lose screen is gone.
		Assert.Equal(new Vector3(0f, 1f, -2f), cargo.localPosition);
		Assert.False(Shows("Lose"));
		Assert.True(Shows("MAIN OnBtnPause"));
		Assert.Equal(1f, Time.timeScale);
		Do("key Escape", "MAIN OnBtnLoad");
		Assert.False(Shows("Pause"));
		Assert.True(Shows("MAIN OnBtnPause"));
		Play(3);
		Do("Checkpoint1 OnTriggerEnter Player");
		// At level index 3 the cargo is gone once the first checkpoint is passed.
		Assert.False(Shows("Cargo"));
	}

	[Fact]
	public void FallingOrLosingTheCargoLosesASecondLater () {
		Play(0);
		// The loss comes a second after the fall: it has not happened at 0.9 s and has by 1.1 s.
		Do("Fall OnTriggerEnter Player", "wait 0.9");
		Assert.False(Shows("Lose"));
		Do("wait 0.2");
		Assert.Equal("You Falled Down", GameObject.Find("LoseMessage").GetComponent<Text>().text);
		Assert.True(Time.timeScale < 0.001f);
		// Load restarts time, so the cargo loss gets its own second and shows its own message.
		Do("MAIN OnBtnLoad", "CargoZone OnTriggerExit Cargo", "wait 1.1");
		Assert.Equal("You Lost a Cargo", GameObject.Find("LoseMessage").GetComponent<Text>().text);
	}

	[Fact]
	public void FinishWinsWithAllCheckpointsAndOpensTheNextLevel () {
		Play(0);
		Do("Checkpoint1 OnTriggerEnter Player", "Finish OnTriggerEnter Player");
		// With one of two checkpoints passed, the finish shows a message for about five seconds
		// and gives no win.
		Do("wait 4.9");
		Assert.True(Shows("Message"));
		Do("wait 0.2");
		Assert.False(Shows("Message"));
		Assert.False(Shows("Win"));
		Win();
		Assert.True(Shows("Win"));
		Assert.Equal(Utilities.Md5Sum("1", 1), PlayerPrefs.GetString("LastOpenLevelVer"));
		Assert.Equal(Utilities.Md5Sum("1", 0), PlayerPrefs.GetString("CurrentLevelVer"));
		// The product is 1 only if both values are 1, or both are -1.
		Assert.Equal(1, PlayerPrefs.GetInt("LastOpenLevel") * PlayerPrefs.GetInt("CurrentLevel"));
		Do("MAIN OnBtnNextLevel");
		Assert.True(Shows("Level 2"));
		Assert.False(Shows("Win"));
		AudioSource music = GameObject.Find("MAIN").GetComponent<AudioSource>();
		Assert.True(music.clip.name == "Level 2 Music" && music.isPlaying);
		Play(4);
		Win();
		Assert.True(Shows("GameWin"));
		// Winning the last level, index 4, shows GameWin and sets Completed to 3.
		Assert.Equal(3, PlayerPrefs.GetInt("Completed"));
	}

	[Fact]
	public void MusicButtonMutesAndTheChoiceHolds () {
		Play(0);
		Do("MAIN OnBtnMusic");
		Assert.False(GameObject.Find("MAIN").GetComponent<AudioSource>().isPlaying);
		// While muted, the button offers Music On. The choice holds across a reload and into the
		// next level.
		Assert.Equal("Music On", GameObject.Find("MAIN").GetComponent<GuiController>().muteBtnTxt.text);
		Go("Game");
		Assert.False(GameObject.Find("MAIN").GetComponent<AudioSource>().isPlaying);
		Do("MAIN OnBtnMusic");
		Assert.True(GameObject.Find("MAIN").GetComponent<AudioSource>().isPlaying);
		Assert.Equal("Music Off", GameObject.Find("MAIN").GetComponent<GuiController>().muteBtnTxt.text);
		Do("MAIN OnBtnMusic");
		Win();
		Do("MAIN OnBtnNextLevel");
		Assert.False(GameObject.Find("MAIN").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void RestartAndMainMenuLeaveWithTimeRunning () {
		Play(0);
		Do("key Escape", "MAIN OnBtnRestart");
		// Both Restart and Main Menu set the time scale back to 1, and the menu also unpauses
		// audio.
		Assert.True(UnityHost.scene == "Loading" && Time.timeScale == 1f);
		Play(0);
		Do("key Escape", "MAIN OnBtnMainMenu");
		Assert.True(UnityHost.scene == "Menu" && Time.timeScale == 1f && !AudioListener.pause);
	}
}
