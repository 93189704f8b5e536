/*
 * One leaderboard row for a Facebook score, showing rank, picture, name and score. It also shows
 * either the player's own panel or a friend's gift button. refresh takes the rank from the entry's
 * position in CFacebookManager.score_list and loads the picture asynchronously. It then shows the
 * "mine" panel with a post button, or the "user" panel with a gift button. on_post opens the post
 * box, and on_gift sends a "GIFT" request to that friend.
 */
using UnityEngine;

public class CFacebookScoreSlot : MonoBehaviour
{
	FB_Score fb_score;

	UILabel rank;
	UITexture picture;
	UILabel name;
	UILabel score;

	Transform mine;
	Transform user;

	void Awake()
	{
		rank = transform.FindChild("rank").GetComponent<UILabel>();
		picture = transform.FindChild("picture").GetComponent<UITexture>();
		name = transform.FindChild("name").GetComponent<UILabel>();
		score = transform.FindChild("score").GetComponent<UILabel>();
	
		mine = transform.FindChild("mine");
		user = transform.FindChild("user");
		
		mine.gameObject.SetActive(false);
		user.gameObject.SetActive(false);
	}

	public void refresh(FB_Score info)
	{
		// When the row is reused, the old entry's image event is dropped so that its picture
		// cannot replace the new one.
		if(fb_score != null)
			fb_score.OnProfileImageLoaded -= OnProfileImageLoadedComplete;
		fb_score = info;

		// IndexOf is zero-based, so the first entry shows rank 1; an entry missing from the list
		// shows 0.
		rank.text = (CSingletonMonobehaviour<CFacebookManager>.Instance.score_list.IndexOf(fb_score) + 1).ToString();

		picture.mainTexture = null;
		fb_score.OnProfileImageLoaded += OnProfileImageLoadedComplete;
		fb_score.LoadProfileImage(FB_ProfileImageSize.square);

		name.text = fb_score.UserName;
 		score.text = fb_score.value.ToString("N0");
		
		mine.gameObject.SetActive(false);
		user.gameObject.SetActive(false);

		// Both optional buttons start hidden and are shown below only when their condition holds.
		mine.FindChild("button_post").gameObject.SetActive(false);
		user.FindChild("button_gift").gameObject.SetActive(false);

		if(CSingletonMonobehaviour<CFacebookManager>.Instance.is_mine(fb_score.UserId))
		{
			mine.gameObject.SetActive(true);
			CUIManager.add_button_event(mine.FindChild("button_post").gameObject, gameObject, "on_post");	

			// The post button appears only while the app-request cache holds sent items or invites
			// this app.
			if(0 < CSingletonMonobehaviour<CFacebookAppRequestCache>.Instance.send_items.Count || 0 < CSingletonMonobehaviour<CFacebookAppRequestCache>.Instance.invite_this_app.Count)
			{
				mine.FindChild("button_post").gameObject.SetActive(true);
			}
		}
		else
		{
			user.gameObject.SetActive(true);
			CUIManager.add_button_event(transform.FindChild("user").FindChild("button_gift").gameObject, gameObject, "on_gift");
			// The stored send time is compared in ticks with the current local time; the gift
			// button appears only once that time has passed.
			if(CSingleton<CUserManager>.Instance.owner.facebook_data.get_send_time(fb_score.UserId) <System.DateTime.Now.Ticks)
			{
				user.FindChild("button_gift").gameObject.SetActive(true);
			}
		}
	}

	void on_post()
	{
		CPopupPostBox.show();
	}

	void on_gift()
	{
		// The one friend id is wrapped in an array to form the recipient list.
		CSingletonMonobehaviour<CFacebookManager>.Instance.send_item(new string[]{fb_score.UserId}, "GIFT");
	}

	void OnProfileImageLoadedComplete(FB_Score user)
	{
		picture.mainTexture = user.GetProfileImage(FB_ProfileImageSize.square);
		fb_score.OnProfileImageLoaded -= OnProfileImageLoadedComplete;
	}
}
