using UnityEngine;

/// <summary>
/// 커버플로우 슬롯 크기 (선택된 슬롯은 크게)
/// </summary>
public class CCoverFlowScale : MonoBehaviour
{
	const float SELECTED_SCALE = 1.2f;

	public void change_scale(bool selected)
	{
		transform.localScale = Vector3.one * (selected ? SELECTED_SCALE : 1f);
	}
}
