using UnityEngine;

/// <summary>
/// 드래그로 대상(캐릭터)을 좌우로 돌린다. NGUI 가 OnDrag 를 보낸다.
/// </summary>
public class CObjectRotator : MonoBehaviour
{
	[SerializeField][Header("회전 속도")] private float speed = 0.5f;

	private Transform target;

	public void initialize(Transform target)
	{
		this.target = target;
	}

	void OnDrag(Vector2 delta)
	{
		if (target != null)
		{
			target.Rotate(Vector3.up, -delta.x * speed);
		}
	}
}
