// The start: does Unity's part for the scripts in src/ with the stand-in in stubs/. It builds the game's
// scenes in code, runs the frames and reads what the player does as typed commands (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game from the console. AddScenes registers a builder for each scene name,
/// UnityHost.Start builds the first scene, and each typed line goes through Do. Do turns the line
/// into a wait, a key press or a message sent to a named object, and Screen then prints what is
/// visible. The builders create objects with Make and Label and wire them into the game's
/// components. Button objects are named after the command that presses them, such as "MAIN
/// OnBtnPause", so a name shown on screen can be typed back as is.
/// </summary>
public static class Program {
	public static void Main () {
		AddScenes();
		UnityHost.Start("Init");
		// Start only builds the scene, so this frame runs Awake, Start and the first Update before
		// the first screen is printed.
		UnityHost.Frame();
		Console.WriteLine(Screen());
		string line;
		// The loop ends when input runs out or when something sets UnityHost.quit.
		while(!UnityHost.quit && (line = Console.ReadLine()) != null){
			Do(line);
			Console.WriteLine(Screen());
		}
	}

	public static void AddScenes () {
		UnityHost.scenes = new Dictionary<string, Action>{
			{ "Init", Init }, { "Logo", Logo }, { "Menu", Menu }, { "SelectLevel", Select }, { "Loading", Loading }, { "Game", Game }
		};
	}

	// <object> <method> [value], <object> OnTriggerEnter|OnTriggerExit <other>, key <KeyCode>, wait <seconds>
	public static void Do (string line) {
		// "Menu OnBtnMoreGame 0" splits into the object name, the message name and an optional
		// argument.
		string[] w = line.Split(' ');
		// This is kept so a scene change caused by this command can be detected after the try
		// block.
		string scene = UnityHost.scene;
		// A missing word, an unparsable number or key name, or a failed lookup or message all land
		// in the catch, which echoes the line. The scene check below runs either way.
		try {
			if(w[0] == "wait"){
				// InvariantCulture makes "0.5" parse the same in any locale. The host steps 1/32 s
				// frames until the time is covered, so "wait 0.1" runs four frames.
				UnityHost.Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
			}else if(w[0] == "key"){
				// Enum.Parse is case-sensitive here, so the name must match a KeyCode member
				// exactly, as in "key Escape".
				UnityHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
			}else{
				GameObject target = GameObject.Find(w[0]);
				object value = w.Length > 2 ? w[2] : null;
				// In trigger commands the third word names the other object, and the message gets
				// that object's Collider instead of the word.
				if(w[1].StartsWith("OnTrigger")){
					Transform other = GameObject.Find(w[2]).transform;
					if(w[1] == "OnTriggerEnter"){
						// On enter, the other object's whole root is moved onto the target first,
						// so "Finish OnTriggerEnter Player" also places the player at the finish.
						other.root.position = target.transform.position;
					}
					value = other.GetComponent<Collider>();
				}
				target.SendMessage(w[1], value);
				// Only object messages get their frame here, because wait and key run their own
				// frames.
				UnityHost.Frame();
			}
		} catch (Exception) {
			Console.WriteLine("Not understood, or no such object on screen: " + line);
		}
		// A new scene gets its first frame before the player sees it
		if(UnityHost.scene != scene){
			UnityHost.Frame();
		}
	}

	// The scene's name and the active objects under Canvas, with their texts
	public static string Screen () {
		// parent != null leaves out the Canvas root itself, and activeInHierarchy hides the
		// children of inactive panels. Objects appear in the order of GameObject.all.
		IEnumerable<string> shown = GameObject.all.Where(g => g.activeInHierarchy && g.transform.parent != null && g.transform.root.gameObject.name == "Canvas")
			.Select(g => g.GetComponent<Text>() ? g.name + " \"" + g.GetComponent<Text>().text + "\"" : g.name);
		return "[" + UnityHost.scene + "] " + string.Join(" | ", shown);
	}

	/// <summary>
	/// Each name in buttons becomes an active child of the new object, so the children show or hide
	/// with it.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, bool active = true, params string[] buttons) {
		GameObject g = new GameObject(name);
		if(parent){
			g.transform.SetParent(parent.transform);
		}
		g.SetActive(active);
		foreach(string b in buttons){
			Make(b, g);
		}
		return g;
	}

	static Text Label (string name, GameObject parent, string text, bool active = true) {
		Text label = Make(name, parent, active).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// The Init scene contains only the ads manager. Its levelName field holds "Logo".
	/// </summary>
	static void Init () {
		AdsManager ads = Make("AdsManager").AddComponent<AdsManager>();
		ads.market = Market.GooglePlay;
		ads.bundleVersion = "1.0";
		ads.adcolonyAppId_GP = "app-googleplay";
		ads.adcolonyZone_GP = "zone-googleplay";
		ads.adcolonyZoneV4VC_GP = "zone-reward-googleplay";
		ads.adcolonyAppId_Amazon = "app-amazon";
		ads.adcolonyZone_Amazon = "zone-amazon";
		ads.adcolonyZoneV4VC_Amazon = "zone-reward-amazon";
		ads.unityadsGameId = "10000";
		ads.adsInMainMenu = ads.adsInGarage = ads.adsInPreview = ads.adsAtPause = ads.adsAtMissionEnd = ads.adsAtQuit = true;
		ads.delayBetweenAds = 3f;
		ads.autoLoadNextScene = true;
		ads.levelName = "Logo";
	}

	static void Logo () {
		GameObject logo = Make("Logo", Make("Canvas"));
		logo.AddComponent<Image>();
		logo.AddComponent<ScreenFader>().nextLevelName = "Menu";
	}

	static void Menu () {
		GameObject canvas = Make("Canvas");
		MainMenuController menu = Make("Menu").AddComponent<MainMenuController>();
		menu.playLevel = "Loading";
		menu.selectLevel = "SelectLevel";
		menu.bundleIdentifier = "com.madninja.driver";
		menu.vkLink = "https://vk.com/madninjadriver";
		menu.fbLink = "https://www.facebook.com/madninjadriver";
		menu.moreGameBundleIdentifier = new string[]{ "com.madninja.racer", "com.madninja.runner" };
		// Each button name starts with "Menu", the name of the object holding MainMenuController,
		// so typing the name sends that handler to it.
		menu.buttonsPanel = Make("Buttons", canvas, true, "Menu OnBtnPlay", "Menu OnBtnRate", "Menu OnBtnVk", "Menu OnBtnFb", "Menu OnBtnMore", "Menu OnBtnExit");
		// The arguments 0 and 1 match the two entries of moreGameBundleIdentifier.
		menu.moreGamesPanel = Make("MoreGames", canvas, true, "Menu OnBtnMoreGame 0", "Menu OnBtnMoreGame 1");
		menu.loadingLabel = Label("Loading", canvas, "Loading...", false).gameObject;
		menu.gameObject.AddComponent<AdsRunAtStart>().loc = Location.MainMenu;
	}

	static void Select () {
		GameObject canvas = Make("Canvas");
		SelectLevel select = Make("SelectLevel").AddComponent<SelectLevel>();
		select.levelName = "Loading";
		select.buttonsPanel = Make("Buttons", canvas);
		select.level = new SelectLevel.LevelsDefs[5];
		// Level buttons are numbered from zero ("SelectLevel OnBtnLevel 0" to 4), while lockers
		// are numbered from one ("Locked 1" to 5).
		for(int i = 0; i < 5; i++){
			select.level[i] = new SelectLevel.LevelsDefs();
			select.level[i].btn = Make("SelectLevel OnBtnLevel " + i, select.buttonsPanel);
			select.level[i].locker = Make("Locked " + (i + 1), select.buttonsPanel);
		}
		select.loadingLbl = Label("Loading", canvas, "Loading...").gameObject;
	}

	static void Loading () {
		Label("Loading", Make("Canvas"), "Loading...");
		GameObject loader = Make("Loader");
		loader.AddComponent<LevelLoader>().levelName = "Game";
		loader.AddComponent<AdsRunAtStart>().loc = Location.Preview;
	}

	static void Game () {
		GameObject canvas = Make("Canvas");
		GameObject main = Make("MAIN");
		main.tag = "MAIN";
		GuiController gui = main.AddComponent<GuiController>();
		GameController game = main.AddComponent<GameController>();
		game.musicPlayer = main.AddComponent<AudioSource>();
		gui.cpCounter = Label("Checkpoints", canvas, "");
		gui.pauseBtn = Make("MAIN OnBtnPause", canvas);
		gui.pauseGui = Make("Pause", canvas, false, "MAIN OnBtnContinue", "MAIN OnBtnLoad", "MAIN OnBtnRestart", "MAIN OnBtnMainMenu");
		gui.muteBtnTxt = Label("MAIN OnBtnMusic", gui.pauseGui, "");
		gui.selectControl = Make("SelectControl", canvas, true, "SelectControl OnSelectControls 0", "SelectControl OnSelectControls 1", "SelectControl OnSelectControls 2");
		ToggleControls toggles = gui.selectControl.AddComponent<ToggleControls>();
		// The toggles are looked up by the names Make just gave them inside SelectControl.
		toggles.toggleGSensor = GameObject.Find("SelectControl OnSelectControls 0");
		toggles.toggleArrows = GameObject.Find("SelectControl OnSelectControls 1");
		toggles.toggleWheel = GameObject.Find("SelectControl OnSelectControls 2");
		foreach(GameObject toggle in new GameObject[]{ toggles.toggleGSensor, toggles.toggleArrows, toggles.toggleWheel }){
			toggle.AddComponent<Toggle>();
		}
		gui.controlGUI1 = Make("GSensor Controls", canvas, false);
		gui.controlGUI2 = Make("Arrow Controls", canvas, false);
		gui.controlGUI3 = Make("Wheel Controls", canvas, false);
		gui.winGui = Make("Win", canvas, false, "MAIN OnBtnNextLevel", "MAIN OnBtnMainMenu");
		gui.loseGui = Make("Lose", canvas, false, "MAIN OnBtnLoad", "MAIN OnBtnRestart", "MAIN OnBtnMainMenu");
		gui.loseTxt = Label("LoseMessage", gui.loseGui, "").gameObject;
		gui.gameWinGui = Make("GameWin", canvas, false, "MAIN OnBtnMainMenu");
		gui.msgTxt = Label("Message", canvas, "", false).gameObject;

		GameObject player = Make("Player");
		player.tag = "Player";
		player.AddComponent<Rigidbody>();
		player.AddComponent<Collider>();
		GameObject cargo = Make("Cargo", player);
		// Cargo is a child of the player, one unit up and two behind, so it moves with the player.
		cargo.transform.localPosition = new Vector3(0f, 1f, -2f);
		cargo.AddComponent<Rigidbody>();
		cargo.AddComponent<Collider>();
		game.cargo = cargo.transform;
		Make("CargoZone", player).AddComponent<CheckingCargo>().cargo = cargo;

		// Each level ends where the next one starts
		game.levels = new GameObject[5];
		game.music = new AudioClip[5];
		for(int i = 0; i < 5; i++){
			GameObject level = game.levels[i] = Make("Level " + (i + 1));
			// Level i starts at x = i * 100 and its Finish sits 100 further. For i = 1 the Finish
			// is at 200, which is exactly the StartPoint of Level 3.
			level.transform.position = new Vector3(i * 100f, 0f, 0f);
			Make("StartPoint", level).tag = "StartPoint";
			for(int c = 1; c <= 2; c++){
				GameObject checkpoint = Make("Checkpoint" + c, level);
				checkpoint.tag = "Checkpoint";
				// The two checkpoints sit at 30 and 60 along each level.
				checkpoint.transform.localPosition = new Vector3(c * 30f, 0f, 0f);
				checkpoint.AddComponent<BonusSphere>();
			}
			Make("Finish", level).AddComponent<NextLevelEntry>().transform.localPosition = new Vector3(100f, 0f, 0f);
			// The Fall trigger lies 45 along and 20 below the level's origin, between the two
			// checkpoints.
			Make("Fall", level).AddComponent<Fall>().transform.localPosition = new Vector3(45f, -20f, 0f);
			game.music[i] = new AudioClip();
			game.music[i].name = "Level " + (i + 1) + " Music";
		}
	}
}
