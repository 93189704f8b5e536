/*
 * Sets up AdColony with one zone, shows its video when one is ready, and forwards the finished
 * result to CVideoAdManager. initialize must run first, since it registers the callbacks and fills
 * zone_string, which show_video and is_available both query.
 */
using UnityEngine;

public class CAdColonyManager : CSingletonMonobehaviour<CAdColonyManager>
{
    public CAdColonyManager()
    {
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void initialize()
    {
        app_id = "YOUR_ADCOLONY_APP_ID";
        zone_string = "YOUR_ADCOLONY_ZONE_ID";

        // These are plain assignments, not +=, so each call replaces any handler already set on
        // these AdColony static fields.
        AdColony.OnVideoStarted = this.on_video_started;
        AdColony.OnVideoFinished = this.on_video_finished;
        AdColony.OnVideoFinishedWithInfo = this.on_video_finished_with_info;

        AdColony.Configure("1.0", app_id, new string[] { zone_string });
    }

    private string app_id = string.Empty;
    private string zone_string = string.Empty;

    private void on_video_started()
    {
        // nothing to do.
    }

    private void on_video_finished(bool ad_shown)
    {

        // Converts AdColony's flag into the Unity Ads ShowResult that on_ad_result takes: true
        // gives Finished and false gives Failed. Skipped is never produced here.
        UnityEngine.Advertisements.ShowResult result = ad_shown ? UnityEngine.Advertisements.ShowResult.Finished : UnityEngine.Advertisements.ShowResult.Failed;
        CSingletonMonobehaviour<CVideoAdManager>.Instance.on_ad_result(result);
    }

    private void on_video_finished_with_info(AdColonyAd result)
    {

    }

    /// <summary>
    /// 광고 보여주기
    /// </summary>
    public void show_video()
    {
        // Does nothing when no video is ready; callers can check is_available first.
        if (AdColony.IsVideoAvailable(zone_string))
        {
            AdColony.ShowVideoAd(zone_string);
        }
    }

    public bool is_available()
    {
        return AdColony.IsVideoAvailable(zone_string);
    }
}
