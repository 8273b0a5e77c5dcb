/*
 * Bridges the game to its Android activity through one object that is kept across scene loads.
 * CreateInstance must run before any call, since it fetches the current activity. showVideo keeps
 * the callback and hands Java this object's name and "OnVideoResult", so the answer comes back
 * here.
 */
using System;
using UnityEngine;

public class AMenu : MonoBehaviour
{
	public static AMenu mInstance;

	private AndroidJavaObject activity;
	private Action<bool> videoCallback;

	public static void CreateInstance ()
	{
		if (mInstance == null) {
			GameObject menu = new GameObject ("AMenu");
			DontDestroyOnLoad (menu);
			mInstance = menu.AddComponent<AMenu> ();
			mInstance.activity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity");
		}
	}

	public void callVoidJavaMethod (string methodName)
	{
		activity.Call (methodName);
	}

	public void callRunningTrigger (bool running)
	{
		activity.Call ("runningTrigger", running);
	}

	public void showRateCenter (int place)
	{
		activity.Call ("showRateCenter", place);
	}

	public void showVideo (Action<bool> callback)
	{
		videoCallback = callback;
		activity.Call ("showVideo", gameObject.name, "OnVideoResult");
	}

	// Java answers through UnitySendMessage, with "true" when the video was watched.
	void OnVideoResult (string watched)
	{
		videoCallback (watched == "true");
	}
}
