/*
 * Saves the owner's serialized data to Google Play saved games and reads it back. fetch reads it
 * to preview in the cloud popups, and load reads it to replace the local data. Each request
 * subscribes a one-shot handler to a static plugin event and shows the loading indicator; the
 * handler unsubscribes itself and hides the indicator first. Only the first entry of the available
 * saves list is read. Every save uses one fixed snapshot name with the current time in ticks as
 * its description, which fetch parses back into a DateTime.
 */
using System;
using UnityEngine;

public class CCloudSaveManager : CSingletonMonobehaviour<CCloudSaveManager>
{
    public CCloudSaveManager()
    {

    }

    private int maxNumberOfSavedGamesToShow = 1; 

    /// <summary>
    /// 불러오기
    /// </summary>
    public void fetch()
    {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += android_fetch_callback;
        SA.Common.Pattern.SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
        CLoading.show();
    }

    /// <summary>
    /// 세이브
    /// </summary>
    public void save()
    {
        // When not connected, save and load only start a connection and return; the caller has to
        // call again once signed in.
        if (false == SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.Connect();
            return;
        }
        GooglePlaySavedGamesManager.ActionGameSaveResult += android_save_callback;
        Texture2D defaultCoverImage = new Texture2D(128, 128, TextureFormat.RGB24, false);
        defaultCoverImage = Resources.Load<Texture2D>("google_corverImg");
        // The payload is the owner's string form encoded as UTF-8, the same string the local save
        // file receives.
        byte[] saveData = System.Text.Encoding.UTF8.GetBytes( CSingleton<CUserManager>.Instance.owner.ToString() );

        // The description carries DateTime.Now.Ticks as text, which android_fetch_callback reads
        // back with long.Parse.
        SA.Common.Pattern.SA_Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot("hrk_userinfo_d1", DateTime.Now.Ticks.ToString(), defaultCoverImage, saveData, 0);
        CLoading.show();
    }

    /// <summary>
    /// 로드 하기
    /// </summary>
    public void load()
    {
        if (false == SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.Connect();
            return;
        }
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += android_load_callback;
        SA.Common.Pattern.SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
        CLoading.show();
    }

    private void android_fetch_callback( GooglePlayResult res )
    {
        // Unsubscribes first so the handler runs for this request only, and a later fetch or load
        // does not trigger it as well.
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= android_fetch_callback;
        CLoading.hide();

        if( res.IsSucceeded )
        {
            // With no save on the account, the indicator is already hidden and nothing is shown.
            if ( SA.Common.Pattern.SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count <= 0 )
            {
                return;
            }


            CLoading.show();
            GP_SnapshotMeta meta = SA.Common.Pattern.SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves[0];
            
            // Declared as null first so the lambda can refer to itself when it unsubscribes.
            Action<GP_SpanshotLoadResult> on_loaded = null;
            on_loaded = delegate (GP_SpanshotLoadResult load_result)
             {
                 GooglePlaySavedGamesManager.ActionGameSaveLoaded -= on_loaded;
                 CLoading.hide();
                 if (load_result.IsSucceeded)
                 {
                     // Ticks are 100 ns units, so a description of 10000000 becomes one second
                     // after DateTime's zero point. A description that is not a number makes
                     // long.Parse throw.
                     long time = long.Parse(load_result.Snapshot.meta.Description);

                     // Whichever cloud popup is open receives the downloaded text; the download
                     // popup also gets the save time.
                     if (CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_CLOUD_DOWNLOAD).activeSelf)
                     {
                         CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupCloudDownload>().refresh(new DateTime(time).ToString(), System.Text.Encoding.UTF8.GetString(load_result.Snapshot.bytes));
                     }

                     if (CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_CLOUD_UPLOAD).activeSelf)
                     {
                         CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupCloudUpload>().refresh(System.Text.Encoding.UTF8.GetString(load_result.Snapshot.bytes) );
                     }
                 }
             };
            GooglePlaySavedGamesManager.ActionGameSaveLoaded += on_loaded;
            SA.Common.Pattern.SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(meta.Title);

        }
    }


    private void android_save_callback(GP_SpanshotLoadResult res)
    {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= android_save_callback;
        CLoading.hide();

        if(res.IsSucceeded)
        {
            CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_CLOUD_UPLOAD);
            CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_CLOUD_UPLOAD_OK);
        }
    }

    private void android_load_callback(GooglePlayResult res)
    {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= android_load_callback;
        CLoading.hide();

        if (res.IsSucceeded)
        {
            if (SA.Common.Pattern.SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count > 0)
            {
                GP_SnapshotMeta meta = SA.Common.Pattern.SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves[0];

                // The conflict and loaded handlers are attached before the load request, so either
                // outcome is caught.
                GooglePlaySavedGamesManager.ActionConflict += android_conflict_callback;
                GooglePlaySavedGamesManager.ActionGameSaveLoaded += android_loaded_callback;
                SA.Common.Pattern.SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(meta.Title);

                CLoading.show();
            }
        }
    }

    private void android_loaded_callback(GP_SpanshotLoadResult res)
    {
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= android_loaded_callback;
        CLoading.hide();

        if (res.IsSucceeded)
        {
            // The hitter is rebuilt after the owner is replaced, and the local file is written
            // last, so local storage matches the downloaded copy.
            CSingleton<CUserManager>.Instance.owner.initialize(System.Text.Encoding.UTF8.GetString(res.Snapshot.bytes));
            CSingletonMonobehaviour<CCharacterManager>.Instance.destroy(CSingletonMonobehaviour<CPlayManager>.Instance.hitter.gameObject);
            CSingletonMonobehaviour<CPlayManager>.Instance.instance_hitter();

            string json = CSingleton<CUserManager>.Instance.owner.ToString();
            CSingleton<CSaveFileManager>.Instance.save(json);

            CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_CLOUD_DOWNLOAD);
            CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_CLOUD_DOWNLOAD_OK);
        }
    }

    private void android_conflict_callback(GP_SnapshotConflict result)
    {
        GooglePlaySavedGamesManager.ActionConflict -= android_conflict_callback;
        CLoading.hide();
        //Save games conflicts can happen if user saved games on more than 1 device while offline.

        GP_Snapshot mySnapshot = result.Snapshot;
        GP_Snapshot conflictSnapshot = result.ConflictingSnapshot;

        // Resolve between conflicts by selecting the newest of the conflicting snapshots.
        GP_Snapshot resolveSnapshot = mySnapshot;
        // On a tie, mySnapshot is kept; only a strictly newer conflicting snapshot wins.
        if (mySnapshot.meta.LastModifiedTimestamp < conflictSnapshot.meta.LastModifiedTimestamp)
        {
            resolveSnapshot = conflictSnapshot;
        }

        result.Resolve(resolveSnapshot);
    }
};
