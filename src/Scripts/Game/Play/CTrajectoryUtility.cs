using UnityEngine;

/// <summary>
/// 타구 궤적 계산 (중력만, 공기저항 없음).
/// </summary>
public static class CTrajectoryUtility
{
	public const float GRAVITY = 9.81f;										// Physics.gravity 기본값 (m/s^2)
	public static readonly Vector3 HIT_POSITION = new Vector3(0.0f, 0.7056656f, 0.1701736f);	// 타격 위치 (CBall.reset_position)

	// 시점 t 의 공 위치
	public static Vector3 get_position(Vector3 from, Vector3 velocity, float t)
	{
		return new Vector3(from.x + velocity.x * t, from.y + velocity.y * t - 0.5f * GRAVITY * t * t, from.z + velocity.z * t);
	}

	// from 에서 velocity 로 날아간 공이 땅(y=0)에 닿는 시간
	public static float get_time_to_ground(Vector3 from, Vector3 velocity)
	{
		float height = Mathf.Max(from.y, 0f);
		return (velocity.y + Mathf.Sqrt(velocity.y * velocity.y + 2f * GRAVITY * height)) / GRAVITY;
	}

	/// <summary>
	/// 타격 위치에서 velocity 로 맞은 공이 떨어지는 위치 (y=0). 크기가 홈플레이트(원점)부터의 비거리.
	/// </summary>
	public static Vector3 calculate_position_to_arrive(Vector3 velocity)
	{
		Vector3 target = get_position(HIT_POSITION, velocity, get_time_to_ground(HIT_POSITION, velocity));
		target.y = 0f;
		return target;
	}
}
