using UnityEngine;

/// <summary>
/// 커버플로우 : 스크롤 뷰 가운데에 온 슬롯이 현재 슬롯
/// </summary>
public class CCoverFlow : MonoBehaviour
{
	UIScrollView scroll_view;

	void Start()
	{
		// 드래그를 놓으면 가장 가까운 슬롯이 가운데로
		get_scroll_view().onDragFinished += recenter;
	}

	UIScrollView get_scroll_view()
	{
		if (scroll_view == null)
		{
			scroll_view = GetComponentInParent<UIScrollView>();
			if (scroll_view == null && transform.parent != null)
				scroll_view = transform.parent.GetComponentInChildren<UIScrollView>();
		}
		return scroll_view;
	}

	// 패널 가운데 (스크롤 뷰 기준 좌표)
	Vector2 get_center()
	{
		return get_scroll_view().GetComponent<UIPanel>().clipOffset;
	}

	public GameObject get_current_object()
	{
		if (get_scroll_view() == null)
			return null;

		Transform root = scroll_view.transform.parent != null ? scroll_view.transform.parent : scroll_view.transform;
		Vector2 center = get_center();

		GameObject current = null;
		float min_distance = float.MaxValue;
		foreach (CCoverFlowSlot slot in root.GetComponentsInChildren<CCoverFlowSlot>())
		{
			Vector3 pos = slot.transform.localPosition;
			float distance = (new Vector2(pos.x, pos.y) - center).magnitude;
			if (distance < min_distance)
			{
				min_distance = distance;
				current = slot.gameObject;
			}
		}

		return current;
	}

	/// <summary>
	/// 가장 가까운 슬롯을 가운데로 맞춘다
	/// </summary>
	public void recenter()
	{
		GameObject current = get_current_object();
		if (current == null)
			return;

		UIPanel panel = scroll_view.GetComponent<UIPanel>();
		Vector3 pos = current.transform.localPosition;
		Vector2 offset = new Vector2(pos.x, pos.y) - panel.clipOffset;

		panel.clipOffset += offset;
		scroll_view.transform.localPosition -= new Vector3(offset.x, offset.y, 0f);
	}
}
