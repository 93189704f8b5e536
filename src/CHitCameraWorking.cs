using UnityEngine;

/// <summary>
/// 홈런 때 메인 카메라가 공을 따라 본다.
/// </summary>
public class CHitCameraWorking : MonoBehaviour
{
	private Transform target;
	private Quaternion origin_rotation;

	public void start_camera_working(Transform target)
	{
		if (this.target == null)
		{
			origin_rotation = transform.rotation;
		}
		this.target = target;
	}

	public void stop()
	{
		if (target == null)
		{
			return;
		}
		target = null;
		transform.rotation = origin_rotation;
	}

	void LateUpdate()
	{
		if (target != null)
		{
			transform.LookAt(target);
		}
	}
}
