/*
 * Drives the game's Facebook features through the SPFacebook plugin: login, user data, score
 * loading and submission, gifts and invites. After login, OnAuth either asks once for publish
 * permission or loads user data, whose callback loads player scores, which submits the owner's
 * best score and opens the main list. Each request subscribes a handler to a static SPFacebook
 * event just before the call, and the handler unsubscribes itself; most pair CLoading.show with
 * CLoading.hide. Sent gifts and invites are recorded on CUserManager's owner and saved through
 * CSaveFileManager, and retrive_app_requests rebuilds CFacebookAppRequestCache from them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CFacebookManager : CSingletonMonobehaviour<CFacebookManager>
{
    public int rank { get; set; }
    public int prev_rank{ get; set; }

    public List<FB_Score> score_list = new List<FB_Score>();

    public const int GOLD_SEND_ITEM = 200;
	public const int GOLD_INVITE_THIS_APP = 5000; 
	private string coin_item_id = "YOUR_FACEBOOK_COIN_OBJECT_ID";
    /// <summary>
    /// Per-recipient wait after a gift is sent; on_send_item_callback adds it to the current time.
    /// </summary>
    private System.TimeSpan send_cooldown_time = new System.TimeSpan(24, 0, 0);
    /// <summary>
    /// Set the first time publish permission is requested, so OnAuth asks for it at most once per
    /// manager lifetime.
    /// </summary>
    private bool publish_asked = false;

    void Start()
    {
        // These three plugin events stay subscribed for the life of the manager, while the request
        // handlers below are added and removed per call.
        SPFacebook.OnInitCompleteAction += OnInit;
        SPFacebook.OnFocusChangedAction += OnFocusChanged;
        SPFacebook.OnAuthCompleteAction += OnAuth;
    }

    public bool is_init()
    {
        return SPFacebook.Instance.IsInited;
    }

    public bool is_logged_in()
    {
        return false;
    }

    public string get_user_id()
    {
        return SPFacebook.Instance.UserId;
    }

    public FB_UserInfo get_user_info()
    {
        if (SPFacebook.Instance.userInfo == null)
            return null;

        return SPFacebook.Instance.userInfo;
    }

    public bool is_mine(string id)
    {
        return (id == SPFacebook.Instance.UserId) ? true : false;
    }

    public int get_score_by_user_id(string user_id)
    {
        return SPFacebook.Instance.GetScoreByUserId(user_id);
    }

    public void initialize()
    {
        SPFacebook.Instance.Init();
    }

    void OnInit()
	{
		if (SPFacebook.Instance.IsLoggedIn)
		{
        }
    }

    void OnFocusChanged(bool focus)
    {
        // Losing focus freezes game time by setting timeScale to 0; regaining it sets 1, not any
        // earlier value.
        if (!focus)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    public void login()
    {
        string[] permissions = new string[] { "email", "public_profile", "user_friends" };
        SPFacebook.Instance.Login(permissions);
    }

    void OnAuth(FB_Result result)
    {
        if (SPFacebook.Instance.IsLoggedIn)
        {
            // 로그인 성공.

            if (!result.RawData.Contains("publish_actions") && !publish_asked)   // 만약 권한이 없으면, (한 번만 묻는다)
            {
                //permission 권한 받자
                publish_asked = true;
                // Stops every coroutine on this component, so a permission request left from an
                // earlier login does not run alongside this one.
                StopAllCoroutines();
                StartCoroutine(routine_login_actions());
            } else{
                this.load_user_data();
            }
        }
        else
        {
            // 로그인 실패.
        }

    }

    IEnumerator routine_login_actions()
    {
        CLoading.show(0f);

        // 코루틴을 잠깐 유보시키는게 베스트.. 페이스북 창이 겹칠 수 있으니.
        yield return new WaitForSeconds(0.5f);

        string[] permissions = new string[] { "publish_actions" };
        SPFacebook.Instance.Login(permissions);

        // The overlay is hidden as soon as Login returns, not when the permission dialog finishes;
        // the outcome arrives through the plugin's events.
        CLoading.hide();
    }

    public void logout()
    {
        SPFacebook.Instance.Logout();
    }

    public void load_user_data()
    {
        SPFacebook.OnUserDataRequestCompleteAction += on_load_user_data_callback;
        CLoading.show(0f);
        SPFacebook.Instance.LoadUserData();
    }

    void on_load_user_data_callback(FB_Result result)
    {
        // Unsubscribing first keeps this handler to one run per load_user_data call; on error it
        // only hides the overlay.
        SPFacebook.OnUserDataRequestCompleteAction -= on_load_user_data_callback;

        CLoading.hide();

        if (result.Error == null)
        {
            SA_StatusBar.text = "User data loaded";
            this.load_player_scores();
        }
        else
        {
        }
    }

    public void load_friends_info(int limit)
    {
        SPFacebook.OnFriendsDataRequestCompleteAction += on_load_friends_info_callback;
        SPFacebook.Instance.LoadFrientdsInfo(limit);
    }

    void on_load_friends_info_callback(FB_Result res)
    {
        if (res.Error == null)
        {
            foreach (FB_UserInfo user in SPFacebook.Instance.friendsList)
            {
            }

        } else {
        }

        SPFacebook.OnFriendsDataRequestCompleteAction -= on_load_friends_info_callback;
    }

    public void load_player_scores()
    {
        SPFacebook.OnPlayerScoresRequestCompleteAction += on_load_player_scores_callback;
        SPFacebook.Instance.LoadPlayerScores();
    }

    void on_load_player_scores_callback(FB_Result result)
    {
        if (result.IsSucceeded)
        {
            string str = "Player has scores in " + SPFacebook.Instance.userScores.Count + " apps\n";
            str += "Current Player Score = " + SPFacebook.Instance.GetCurrentPlayerIntScoreByAppId(SPFacebook.Instance.AppId);

            // Sends the saved best score; submit_score submits only if it beats the score Facebook
            // already holds for this app.
            this.submit_score(CUserManager.Instance.owner.best_score);

            CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.MAIN_LIST);
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().refresh();

            CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.MAIN_VIEW);
        }
        else
        {
        }
        // Unsubscribed whether or not the request succeeded.
        SPFacebook.OnPlayerScoresRequestCompleteAction -= on_load_player_scores_callback;
    }

    public void load_app_scores()
    {
        // A non-empty applicationScoreList is reused without a new request or loading overlay.
        if (SPFacebook.Instance.applicationScoreList.Count != 0)
        {
            score_list.Clear();
            score_list = new List<FB_Score>(SPFacebook.Instance.applicationScoreList);
            // Comparing y to x sorts descending, so index 0 is the top score: values 300, 500, 100
            // become 500, 300, 100.
            score_list.Sort(delegate(FB_Score x, FB_Score y)
            {
                return y.value.CompareTo(x.value);
            });
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().instance_scroll_list(score_list);

            return;
        }

        SPFacebook.OnAppScoresRequestCompleteAction += on_load_app_scores_callback;
        CLoading.show(0f);
        SPFacebook.Instance.LoadAppScores();
    }

    void on_load_app_scores_callback(FB_Result result)
    {
        if (result.IsSucceeded)
        {

            string str = "Loaded " + SPFacebook.Instance.appScores.Count + " scores results\n";
            str += "Current Player Score = " + SPFacebook.Instance.GetScoreByUserId(SPFacebook.Instance.UserId);

            score_list.Clear();
            score_list = new List<FB_Score>(SPFacebook.Instance.applicationScoreList);
            score_list.Sort(delegate(FB_Score x, FB_Score y)
            {
                return y.value.CompareTo(x.value);
            });
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().instance_scroll_list(score_list);
        }
        else
        {
        }
        SPFacebook.OnAppScoresRequestCompleteAction -= on_load_app_scores_callback;
        CLoading.hide();
    }

    public void submit_score(long score)
    {
        // Only a higher score is sent; otherwise nothing is subscribed and no overlay appears.
        if (SPFacebook.Instance.GetCurrentPlayerIntScoreByAppId(SPFacebook.Instance.AppId) < score)
        {
            SPFacebook.OnSubmitScoreRequestCompleteAction += on_submit_score_callback;
            CLoading.show(0f);
            // SubmitScore takes an int, so larger values are clamped: 3,000,000,000 becomes
            // 2,147,483,647.
            int capped_score = (int)System.Math.Min(score, int.MaxValue);
            SPFacebook.Instance.SubmitScore(capped_score);
        }
    }

    void on_submit_score_callback(FB_Result result)
    {

        SPFacebook.OnSubmitScoreRequestCompleteAction -= on_submit_score_callback;
        CLoading.hide();

        if (result.IsSucceeded)
        {
            string str = "Score successfully submited\n";
            str += "Current Player Score = " + SPFacebook.Instance.GetScoreByUserId(SPFacebook.Instance.UserId);
            str += "응 = " + SPFacebook.Instance.lastSubmitedScore.ToString();

            // rank변화 체크.
            int start = (SPFacebook.Instance.applicationScoreList.FindIndex(obj => this.is_mine(obj.UserId)));
            int end = (score_list.FindIndex(obj => this.is_mine(obj.UserId)));
            prev_rank = (end < start) ? end :  start;
            score_list.Sort(delegate(FB_Score x, FB_Score y)
            {
                return y.value.CompareTo(x.value);
            });

            // Zero-based position after sorting by score descending, or -1 if the player is not in
            // score_list.
            rank = (score_list.FindIndex(obj => this.is_mine(obj.UserId)));

            if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().gameObject.activeSelf)
            {
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().refresh();
            }

        }
        else
        {
        }
    }


    public void send_item(string[] to=null, string data = null)
    {
        SPFacebook.OnAppRequestCompleteAction += on_send_item_callback;
        string text = "Gift";

        // Needs user data loaded, since get_user_info returns null until the plugin has userInfo
        // and Name is read from its result.
        string desc = string.Format("{0} sent you 200coins!", this.get_user_info().Name);

        SPFacebook.Instance.SendGift(text, desc, coin_item_id, data, to);
    }

    void on_send_item_callback(FB_AppRequestResult result)
    {
        if (result.IsSucceeded)
        {
            // 보낸 모든 사용자에 대해 쿨다운 시간을 24시간을 추가.
            foreach (string id in result.Recipients)
            {
                // Stores per recipient the tick count 24 hours from the local now, so a gift sent
                // at 10:00 gives 10:00 the next day.
                CUserManager.Instance.owner.facebook_data.set_send_time(id,
                    (System.DateTime.Now.AddTicks(this.send_cooldown_time.Ticks)).Ticks);
            }

            // Serializes the whole owner record and saves it so the cooldowns persist.
            string json_data = CUserManager.Instance.owner.ToString();
            CSaveFileManager.Instance.save(json_data);

            if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().gameObject.activeSelf)
            {
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().refresh();
            }
        }
        else
        {
        }

        SPFacebook.OnAppRequestCompleteAction -= on_send_item_callback;
    }

    public void retrive_app_requests()
    {
        SPFacebook.OnAppRequestsLoaded += on_retrive_app_requests_callback;
        SPFacebook.Instance.LoadPendingRequests();
    }

    void on_retrive_app_requests_callback(FB_Result result)
    {
        if(result.IsSucceeded)
        {
			// Both cache lists are rebuilt from scratch on success; on failure their previous
			// contents stay.
			CSingletonMonobehaviour<CFacebookAppRequestCache>.Instance.send_items.Clear();
            CSingletonMonobehaviour<CFacebookAppRequestCache>.Instance.invite_this_app.Clear();

            // set invited data
            List<string> invite_user_ids = CUserManager.Instance.owner.facebook_data.Invite_user_ids();
            foreach(string user_id in invite_user_ids)
            {
                // An invited user gets an entry only once appScores holds their id; the entry is
                // built locally as a Pending request with Data INVITE and the sender taken from
                // that score.
                if(SPFacebook.Instance.appScores.ContainsKey(user_id))
                {
                    FB_Score score = SPFacebook.Instance.GetScoreObjectByUserId(user_id);
                    FB_AppRequest req = new FB_AppRequest();
                    req.State = FB_AppRequestState.Pending;
                    req.FromId = score.UserId;
                    req.FromName = score.UserName;
                    req.Data = "INVITE";
                    CSingletonMonobehaviour<CFacebookAppRequestCache>.Instance.invite_this_app.Add(req);
                }
            }

            // Gift requests are kept for the UI, and every other request type is deleted without a
            // callback.
            foreach (FB_AppRequest req in SPFacebook.Instance.AppRequests)
            {
                // 아이템 보내기
                if (req.ActionType == FB_RequestType.SEND_GIFT)
                {
                    CSingletonMonobehaviour<CFacebookAppRequestCache>.Instance.send_items.Add(req);
                }
                else
                {
                    // 그 외 처리하지 못하는 데이터들은 삭제.
                    CSingletonMonobehaviour<CFacebookManager>.Instance.delete_item(req, null);

                }
            }
        }

        SPFacebook.OnAppRequestsLoaded -= on_retrive_app_requests_callback;
    }

    public void delete_item(FB_AppRequest data, System.Action<FB_Result> callback)
    {
        // A null callback leaves any handler already set on the request in place.
        if (callback != null)
        {
            data.OnDeleteRequestFinished = callback;
        }

        data.Delete();
    }

    public void load_invitable_friends_info(int limit)
    {
        // A cached invitable-friends list is shown directly, ignoring limit and skipping the
        // request.
        if (SPFacebook.Instance.InvitableFriendsList.Count != 0)
        {
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupInvite>().instance_scroll_list(SPFacebook.Instance.InvitableFriendsList);
            return;
        }

        SPFacebook.OnInvitableFriendsDataRequestCompleteAction += on_load_invitable_friends_info_callback;
        CLoading.show(0f);
        SPFacebook.Instance.LoadInvitableFrientdsInfo(limit);
    }

    void on_load_invitable_friends_info_callback(FB_Result result)
    {
        if (result.IsSucceeded)
        {
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupInvite>().instance_scroll_list(SPFacebook.Instance.InvitableFriendsList);
        }
        else
        {
        }

        SPFacebook.OnInvitableFriendsDataRequestCompleteAction -= on_load_invitable_friends_info_callback;
        CLoading.hide();
    }

    public void send_invite(string[] to)
    {
        SPFacebook.OnAppRequestCompleteAction += on_send_invite_callback;
        string text = "Invite";
        
        string desc = string.Format("{0} invited you to play Homerun King!", this.get_user_info().Name);
        
        // Invites carry an empty data string, unlike gifts, which pass the caller's data.
        SPFacebook.Instance.SendInvite(text, desc, string.Empty, to);
    }

    void on_send_invite_callback(FB_AppRequestResult result)
    {
        if (result.IsSucceeded)
        {
            // 보낸 모든 사용자에 대해 초대 이력 저장.
            foreach (string id in result.Recipients)
            {
                // Recorded ids feed the INVITE entries built in on_retrive_app_requests_callback.
                CUserManager.Instance.owner.facebook_data.add_invite_user(id);
            }

            string json_data = CUserManager.Instance.owner.ToString();
            CSaveFileManager.Instance.save(json_data);
        }
        else
        {

        }

        SPFacebook.OnAppRequestCompleteAction -= on_send_invite_callback;
    }

}
