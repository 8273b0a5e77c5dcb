/*
 * Wraps Unity Ads for one rewarded-video placement. Only the first instance survives scene loads,
 * and later copies destroy themselves. Initialization uses gameId once, and a finished show tells
 * the UIManager through RewardAdWatched.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Ads : MonoBehaviour
{
	public static Ads instance;

	public string gameId;

	private const string placementId = "rewardedVideo";

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	public void RequestRewardedVideoAd ()
	{
		if (!Advertisement.isInitialized) {
			Advertisement.Initialize (gameId);
		}
	}

	public bool HasRewardedVideoAd ()
	{
		return Advertisement.IsReady (placementId);
	}

	public void PlayRewardedVideoAd ()
	{
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResult;
		Advertisement.Show (placementId, options);
	}

	void HandleShowResult (ShowResult result)
	{
		// Only a video watched to its end earns the reward.
		if (result == ShowResult.Finished) {
			UIManager.instance.SendMessage ("RewardAdWatched");
		}
	}
}
