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
		photo = find<UITexture>("photo");
		profile = find<UILabel>("profile");
		longest = find<UILabel>("longest");
	}

	T find<T>(string child_name) where T : Component
	{
		Transform child = transform.FindChild(child_name);
		return child != null ? child.GetComponent<T>() : null;
	}

	public void set_user_photo(Texture2D tex)
	{
		if (photo != null)
			photo.mainTexture = tex;
	}

	public void set_user_profile(string user_name)
	{
		if (profile != null)
			profile.text = string.IsNullOrEmpty(user_name) ? string.Empty : user_name;
	}

	public void set_user_logest(int distance)
	{
		if (longest != null)
			longest.text = string.Format("{0}m", distance.ToString("N0"));
	}
}
