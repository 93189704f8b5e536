using UnityEngine;

/// <summary>
/// 타구 궤적과 경기장(펜스, 관중석), 태그 오브젝트(애드벌룬)의 충돌을 계산한다.
/// 홈플레이트(원점)부터 수평거리로 펜스와 관중석을 잰다.
/// </summary>
public class CTrajectoryLine : MonoBehaviour
{
	[SerializeField][Header("펜스 거리")] private float fence_distance = 120f;		// CPlayManager 홈런 거리
	[SerializeField][Header("펜스 높이")] private float fence_height = 4f;
	[SerializeField][Header("관중석 끝 거리")] private float stand_distance = 170f;
	[SerializeField][Header("관중석 끝 높이")] private float stand_height = 35f;
	[SerializeField][Header("오브젝트 충돌 반경")] private float hit_radius = 3f;

	private const float STEP_TIME = 0.02f;
	private const float MAX_TIME = 120f;

	public Vector3 hit_point { get; private set; }
	public GameObject hit_object { get; private set; }
	public float collision_distance { get; private set; }		// 충돌 지점의 수평 비거리

	/// <summary>
	/// 궤적(segment_count 개 구간)이 tag 오브젝트에 닿는지.
	/// </summary>
	public bool get_hit(Vector3 velocity, Vector3 from, int segment_count, string tag)
	{
		hit_object = null;
		GameObject[] objects = GameObject.FindGameObjectsWithTag(tag);
		if (objects.Length == 0 || segment_count <= 0)
		{
			return false;
		}

		float total_time = CTrajectoryUtility.get_time_to_ground(from, velocity);
		Vector3 p0 = from;
		for (int i = 1; i <= segment_count; ++i)
		{
			Vector3 p1 = CTrajectoryUtility.get_position(from, velocity, total_time * i / segment_count);
			for (int k = 0; k < objects.Length; ++k)
			{
				Vector3 target = objects[k].transform.position;
				Vector3 closest = closest_point(p0, p1, target);
				if ((target - closest).magnitude <= hit_radius)
				{
					hit_object = objects[k];
					hit_point = closest;
					collision_distance = horizontal(closest);
					return true;
				}
			}
			p0 = p1;
		}
		return false;
	}

	/// <summary>
	/// 펜스에 맞으면 COLLIDE_ON_FENSE, 관중석에 떨어지면 HOMERUN_INNER, 경기장을 넘어가면 HOMERUN, 아니면 NONE.
	/// </summary>
	public HIT_RESULT_TYPE get_hit_result_type(Vector3 velocity, Vector3 from)
	{
		Vector3 p0 = from;
		for (float t = STEP_TIME; t < MAX_TIME; t += STEP_TIME)
		{
			Vector3 p1 = CTrajectoryUtility.get_position(from, velocity, t);
			float r0 = horizontal(p0);
			float r1 = horizontal(p1);

			// 펜스 통과
			if (r0 < fence_distance && fence_distance <= r1)
			{
				Vector3 cross = Vector3.Lerp(p0, p1, (fence_distance - r0) / (r1 - r0));
				if (cross.y < 0f)
				{
					return HIT_RESULT_TYPE.NONE;		// 펜스 앞에 떨어짐
				}
				if (cross.y < fence_height)
				{
					set_collision(cross);
					return HIT_RESULT_TYPE.COLLIDE_ON_FENSE;
				}
			}

			if (r1 < fence_distance)
			{
				if (p1.y < 0f)
				{
					return HIT_RESULT_TYPE.NONE;
				}
			}
			else if (r1 <= stand_distance)
			{
				// 관중석 면 아래로 내려옴
				float f1 = p1.y - get_stand_height(r1);
				if (f1 <= 0f)
				{
					float f0 = p0.y - get_stand_height(Mathf.Max(r0, fence_distance));
					set_collision(Vector3.Lerp(p0, p1, f0 / (f0 - f1)));
					return HIT_RESULT_TYPE.HOMERUN_INNER;
				}
			}
			else
			{
				return HIT_RESULT_TYPE.HOMERUN;
			}

			p0 = p1;
		}
		return HIT_RESULT_TYPE.HOMERUN;
	}

	private float get_stand_height(float distance)
	{
		return fence_height + (distance - fence_distance) * (stand_height - fence_height) / (stand_distance - fence_distance);
	}

	private void set_collision(Vector3 point)
	{
		hit_point = point;
		collision_distance = horizontal(point);
	}

	private static float horizontal(Vector3 p)
	{
		return Mathf.Sqrt(p.x * p.x + p.z * p.z);
	}

	private static Vector3 closest_point(Vector3 a, Vector3 b, Vector3 p)
	{
		Vector3 ab = b - a;
		float length_sq = Vector3.Dot(ab, ab);
		float t = (length_sq > 0f) ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / length_sq) : 0f;
		return a + ab * t;
	}
}
