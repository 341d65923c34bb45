// Stand-ins for the outside services the game calls, not the real ones: the leaderboard and achievement
// service (Social2) and the ad service (AdsManager) log what they are given; Grayscale is the image
// effect's component, and nothing is rendered.
using UnityEngine;

public class Social2 : MonoBehaviour {
	public static Social2 Instance;

	void Awake () {
		Instance = this;
	}

	public void ReportScore (int leaderboard, float score) {
		Debug.Log("Social2: score " + score.ToString("0.") + " to leaderboard " + leaderboard);
	}

	public void ReportProgress (int achievement) {
		Debug.Log("Social2: progress of achievement " + achievement);
	}
}

public enum Location { MissionEnd }

public class AdsManager : MonoBehaviour {
	public static AdsManager Instance;

	void Awake () {
		Instance = this;
	}

	public void ShowAds (Location location) {
		Debug.Log("AdsManager: ads asked at " + location);
	}
}

namespace UnityStandardAssets.ImageEffects {
	public class Grayscale : MonoBehaviour {
		public Shader shader;
	}
}
