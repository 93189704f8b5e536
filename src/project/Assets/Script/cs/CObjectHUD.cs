using UnityEngine;

/// <summary>
/// 3D 오브젝트 위치를 따라다니는 HUD.
/// </summary>
public class CObjectHUD : MonoBehaviour
{
	private Transform target;

	public void set_transform(Transform target)
	{
		this.target = target;
		follow();
	}

	void LateUpdate()
	{
		follow();
	}

	private void follow()
	{
		if (target != null)
		{
			transform.position = target.position;
		}
	}
}
