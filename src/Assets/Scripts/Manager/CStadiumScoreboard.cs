using UnityEngine;

/// <summary>
/// 경기장 전광판 (사진, 이름, 최장 거리)
/// </summary>
public class CStadiumScoreboard : MonoBehaviour
{
	UITexture photo;
	UILabel profile;
	UILabel longest;

	void Awake()
	{
		photo = transform.FindChild("photo").GetComponent<UITexture>();
		profile = transform.FindChild("profile").GetComponent<UILabel>();
		longest = transform.FindChild("longest").GetComponent<UILabel>();
	}

	public void set_user_photo(Texture2D tex)
	{
		photo.mainTexture = tex;
	}

	public void set_user_profile(string user_name)
	{
		profile.text = user_name;
	}

	public void set_user_logest(int distance)
	{
		longest.text = string.Format("{0}m", distance.ToString("N0"));
	}
}
