// Stand-in for the Chartboost SDK, not the SDK: it shows only what was cached. The more-apps page once
// cacheMoreApps was called for its location; no interstitial is ever cached, so showInterstitial fails.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK {
	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation("Default");
		public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
		string name;

		CBLocation (string name) {
			this.name = name;
		}

		public override string ToString () {
			return name;
		}
	}

	public enum CBImpressionError { NoAdFound }

	public static class Chartboost {
		public static event Action<CBLocation> didCloseInterstitial, didDisplayInterstitial, didClickInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		static List<CBLocation> cached = new List<CBLocation>();

		public static void cacheMoreApps (CBLocation location) {
			cached.Add(location);
		}

		public static void showMoreApps (CBLocation location) {
			if (cached.Contains(location)) Debug.Log("Chartboost: more apps page at " + location);
		}

		public static void showInterstitial (CBLocation location) {
			Debug.Log("Chartboost: no interstitial cached at " + location);
			if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
		}
	}
}
