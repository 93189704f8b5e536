/*
 * One row in the invite popup, showing a Facebook friend's picture, name and a check mark. refresh
 * binds the row to a user and loads the picture from that user's URL. Tapping the row toggles the
 * user's id in CPopupInvite.invite_users_token, which holds the selection shared by all rows. The
 * check shows whether the id is currently in that collection.
 */
using UnityEngine;

public class CFacebookInviteSlot : MonoBehaviour
{
	FB_UserInfo fb_userinfo;

	UITexture picture;
	UILabel name;
	UISprite check;

	void Awake()
	{
		picture = transform.FindChild("picture").GetComponent<UITexture>();
		name = transform.FindChild("name").GetComponent<UILabel>();
		check = transform.FindChild("check").GetComponent<UISprite>();

		// The whole row acts as the button; taps call on_select on this object.
		CUIManager.add_button_event(gameObject, gameObject, "on_select");
	}

	public void refresh(FB_UserInfo info)
	{
		// When a row is reused, the old user's event is dropped so that its image cannot replace
		// the new picture.
		if(fb_userinfo != null)
			fb_userinfo.OnProfileImageLoaded -= OnProfileImageLoadedComplete;
		fb_userinfo = info;
		picture.mainTexture = null;

		// info must not be null, since it is subscribed to and read right away.
		fb_userinfo.OnProfileImageLoaded += OnProfileImageLoadedComplete;
		fb_userinfo.LoadProfileImage(FB_ProfileImageSize.square, info.PictureUrl);

		name.text = info.Name;

		// The check comes from the popup's shared collection, so a user chosen earlier stays
		// checked when the row is redrawn.
		refresh_check(CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupInvite>().invite_users_token.Contains(info.Id));
	}

	void on_select()
	{
		// A selected id is removed and an unselected one added; the check is then redrawn from the
		// updated collection.
		if(CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupInvite>().invite_users_token.Contains(fb_userinfo.Id))
		{
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupInvite>().invite_users_token.Remove(fb_userinfo.Id);
		}
		else
		{
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupInvite>().invite_users_token.Add(fb_userinfo.Id);
		}
	
		refresh_check(CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupInvite>().invite_users_token.Contains(fb_userinfo.Id));
	}

	void refresh_check(bool is_check)
	{
		check.gameObject.SetActive(is_check);
	}

	void OnProfileImageLoadedComplete(FB_UserInfo user)
	{
		picture.mainTexture = user.GetProfileImage(FB_ProfileImageSize.square);
		fb_userinfo.OnProfileImageLoaded -= OnProfileImageLoadedComplete;
	}
}
