// Host part of the Unity stand-in, not Unity's API: the scenes by name, as builders that the start supplies;
// a run started at a first scene; frames of 1/32 s, with time scaled by Time.timeScale; a key held for one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class UnityHost {
	internal class Routine {
		public MonoBehaviour owner;
		public string invoke;
		public IEnumerator e;
		public float due;
	}

	public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	public static string scene;
	public static bool quit;
	internal static string loading;
	internal static KeyCode key;
	internal static List<Routine> routines = new List<Routine>();

	// Starts a run at a scene, with objects, prefs and time reset
	public static void Start (string name) {
		foreach (GameObject g in GameObject.all.ToArray()) g.Destroy();
		routines.Clear();
		PlayerPrefs.prefs.Clear();
		Time.time = 0f;
		Time.timeScale = 1f;
		AudioListener.pause = quit = false;
		loading = name;
		Load();
	}

	public static void Frame () {
		Time.deltaTime = Time.timeScale / 32f;
		Time.time += Time.deltaTime;
		MonoBehaviour[] all = GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
		foreach (MonoBehaviour b in all) {
			if (b && !b.awake && b.gameObject.activeInHierarchy) {
				b.awake = true;
				b.Call("Awake", null);
				if (b) b.Call("OnEnable", null);
			}
		}
		foreach (MonoBehaviour b in all) {
			if (b && b.awake && !b.started && b.gameObject.activeInHierarchy) {
				b.started = true;
				b.Call("Start", null);
			}
		}
		foreach (MonoBehaviour b in all) {
			if (b && b.started && b.gameObject.activeInHierarchy) b.Call("Update", null);
		}
		foreach (Routine r in routines.ToArray()) {
			if (!r.owner) routines.Remove(r);
			else if (Time.time >= r.due && routines.Contains(r)) Step(r);
		}
		key = KeyCode.None;
		if (loading != null) Load();
	}

	public static void Wait (float seconds) {
		for (float t = 0f; t < seconds; t += 1f / 32f) Frame();
	}

	public static void Key (KeyCode k) {
		key = k;
		Frame();
	}

	internal static void Run (MonoBehaviour owner, string invoke, IEnumerator e) {
		Routine r = new Routine { owner = owner, invoke = invoke, e = e };
		routines.Add(r);
		Step(r);
	}

	static void Step (Routine r) {
		if (!r.e.MoveNext()) {
			routines.Remove(r);
			return;
		}
		WaitForSeconds wait = r.e.Current as WaitForSeconds;
		r.due = Time.time + (wait == null ? 0f : wait.seconds);
	}

	// Application.LoadLevel takes effect here, at the end of the frame
	static void Load () {
		string name = loading;
		loading = null;
		if (!scenes.TryGetValue(name, out Action build)) {
			Debug.Log("Scene '" + name + "' couldn't be loaded: no scene of that name");
			return;
		}
		foreach (GameObject g in GameObject.all.ToArray()) {
			if (!g.transform.root.gameObject.kept) g.Destroy();
		}
		scene = name;
		build();
	}
}
