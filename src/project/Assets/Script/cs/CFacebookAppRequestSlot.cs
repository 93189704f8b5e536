/*
 * Shows one incoming Facebook app request as a list row. The row holds the sender's name, the
 * sender's profile picture if SPFacebook's score table has the sender, and a gift or invite marker
 * with a fixed amount. The caller sets fb_apprequest and then calls refresh; the picture arrives
 * later through the OnProfileImageLoaded event.
 */
using UnityEngine;

public class CFacebookAppRequestSlot : MonoBehaviour
{
	public FB_AppRequest fb_apprequest;
	/// <summary>
	/// The sender's score entry, kept so that its image event can be unsubscribed when the row is
	/// reused.
	/// </summary>
	FB_Score fb_userinfo;
	
	UITexture picture;
	UILabel name;
	UILabel no;

	GameObject object_type_gift;
	GameObject object_type_invite;


	void Awake()
	{
		picture = transform.FindChild("picture").GetComponent<UITexture>();
		name = transform.FindChild("name").GetComponent<UILabel>();
		no = transform.FindChild("no").GetComponent<UILabel>();

		object_type_gift = transform.FindChild("gift").gameObject;
		object_type_invite = transform.FindChild("iinvite").gameObject;

		object_type_gift.SetActive(false);
		object_type_invite.SetActive(false);
	}

	public void refresh()
	{
		// A deleted request leaves the row showing whatever it showed before.
		if(fb_apprequest.State == FB_AppRequestState.Deleted)
			return;

		picture.mainTexture = null;

		// Detaching from the previous sender first keeps a late image from an old request off this
		// row.
		if(fb_userinfo != null)
			fb_userinfo.OnProfileImageLoaded -= OnProfileImageLoadedComplete;
		fb_userinfo = null;
		if(SA_Singleton<SPFacebook>.Instance.appScores.ContainsKey(fb_apprequest.FromId))
			fb_userinfo = SA_Singleton<SPFacebook>.Instance.appScores[fb_apprequest.FromId];
	
		if(fb_userinfo != null)
		{
			fb_userinfo.OnProfileImageLoaded += OnProfileImageLoadedComplete;
			fb_userinfo.LoadProfileImage(FB_ProfileImageSize.square);
		}

		name.text = fb_apprequest.FromName;
		
		object_type_gift.SetActive(false);
		object_type_invite.SetActive(false);
		
		// Data other than "GIFT" or "INVITE" leaves both markers hidden and the count label
		// unchanged.
		if(fb_apprequest.Data == "GIFT")
		{
			// "N0" adds group separators, so 5000 below shows as "5,000" in an English culture.
			no.text = 200.ToString("N0");
			object_type_gift.SetActive(true);
		}
		else if(fb_apprequest.Data == "INVITE")
		{
			no.text = 5000.ToString("N0");
			object_type_invite.SetActive(true);
		}
	}

	void OnProfileImageLoadedComplete(FB_Score user)
	{
		picture.mainTexture = user.GetProfileImage(FB_ProfileImageSize.square);
		// The handler removes itself after the first image arrives.
		fb_userinfo.OnProfileImageLoaded -= OnProfileImageLoadedComplete;
	}
}
