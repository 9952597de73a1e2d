// Stand-in for the Unity Ads SDK, not the SDK: ready once initialized with a game id; showing an ad prints a line.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		static bool ready;

		public static void Initialize (string gameId) {
			ready = gameId != string.Empty;
		}

		public static bool IsReady () {
			return ready;
		}

		public static void Show () {
			Debug.Log("Unity Ads: video ad");
		}
	}
}
