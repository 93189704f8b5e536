/*
 * Shrinks the aim marker from scale 10 to 0.5 as the ball travels from z = 20 to z = 0, and stops
 * once the ball reaches 0.
 */
using UnityEngine;
using System.Collections;

public class CHitPointArea : MonoBehaviour
{
	[SerializeField] private Transform aim_transform;
	private Transform ball;

	private float from;
	private float to;
	
	void Awake()
	{
		from = 10f;
		to = 0.5f;
		aim_transform.localScale = new Vector3(to, to, 1f);
	}

	public void start_aim_motion(Transform ball)
	{
		this.ball = ball;
		StartCoroutine(routine_update());
	}

	IEnumerator routine_update()
	{
		var distance = 20f;

		while (true)
		{
			// z = 20 gives 0 (scale 10), z = 10 gives 0.5 (scale 5.25), and z ≤ 0 gives at least 1
			// and ends the loop.
			var progress = 1f - ball.position.z / distance;

			update_aim_scale(progress);

			if (progress >= 1f)
			{
				break;
			}
			
			yield return null;
		}
	}

	void update_aim_scale(float progress)
	{
		var scale = Mathf.Lerp(from, to, progress);

		aim_transform.localScale = new Vector3(scale, scale, 1f);
	}

	public void stop()
	{
		StopAllCoroutines();
	}
}
