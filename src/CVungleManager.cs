/*
 * Wraps the Vungle plugin. initialize subscribes the finish handler and starts the SDK, and
 * show_video plays an incentivized, auto-rotating ad.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class CVungleManager : CSingletonMonobehaviour<CVungleManager> {

	public void initialize()
	{
		Vungle.onAdFinishedEvent += on_video_finished;
		Vungle.init ("VUNGLE_ANDROID_APP_ID", "VUNGLE_IOS_APP_ID", string.Empty);
	}

	public void show_video()
	{
		Dictionary<string, object> options = new Dictionary<string, object>();
		options["incentivized"] = "YES";
		options["orientation"] = VungleAdOrientation.AutoRotate;

		Vungle.playAdWithOptions (options);
	}

	void on_video_finished (AdFinishedEventArgs args)
	{
		// A view that is not completed is reported as Failed, never Skipped, so it earns no
		// reward.
		ShowResult result = args.IsCompletedView ? ShowResult.Finished : ShowResult.Failed;
		CVideoAdManager.Instance.on_ad_result (result);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Forwards application pause and resume to the SDK.
		if (pauseStatus)
			Vungle.onPause();
		else
			Vungle.onResume();
	}
	
	public bool is_ready()
	{
		return Vungle.isAdvertAvailable();
	}
}
