using UnityEngine;

/// <summary>
/// 스피드 모드의 피칭 머신.
/// </summary>
public class CPitchingMachine : MonoBehaviour
{
	public void play_animation()
	{
		Animation anim = GetComponentInChildren<Animation>();
		if (anim != null)
		{
			anim.Play();
		}
	}

	public void destroy()
	{
		Destroy(gameObject);
	}
}
