using UnityEngine;

/// <summary>
/// 부팅 로딩 화면 (진행률 표시)
/// </summary>
public class CLoadingScreen : CSingletonMonobehaviour<CLoadingScreen>
{
	UILabel label_progress;
	float progress;

	public static void create_ui()
	{
		GameObject loading_screen = new GameObject("loading_screen");
		loading_screen.AddComponent<CLoadingScreen>();
	}

	void Awake()
	{
		GameObject label = new GameObject("progress");
		label.transform.parent = transform;
		label_progress = label.AddComponent<UILabel>();
		update_progress(0f);
	}

	public void update_progress(float value)
	{
		progress = Mathf.Clamp01(value);

		if (label_progress != null)
			label_progress.text = string.Format("{0}%", (int)(progress * 100f));
	}

	public void destroy()
	{
		Destroy(gameObject);
	}
}
