using UnityEngine;

/// <summary>
/// 이벤트 표시 (남은 시간)
/// </summary>
public class EventView
{
	public GameObject obj;
	public UILabel time;

	public EventView(Transform root)
	{
		obj = root.gameObject;
		time = root.FindChild("time").GetComponent<UILabel>();
	}
}
