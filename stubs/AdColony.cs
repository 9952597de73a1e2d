// Stand-in for the AdColony SDK, not the SDK: a zone has a video once Configure was given it; showing one prints a line.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdColony {
	public static Action<bool, string, int> OnV4VCResult;
	static List<string> zones = new List<string>();

	public static void Configure (string version, string appId, string[] zoneIds) {
		zones = new List<string>(zoneIds);
	}

	public static bool IsVideoAvailable (string zoneId) {
		return zones.Contains(zoneId);
	}

	public static void ShowVideoAd (string zoneId) {
		Debug.Log("AdColony: video ad in zone " + zoneId);
	}
}
