using UnityEngine;

/// <summary>
/// 투수 마구 이펙트.
/// </summary>
public class CPitcherMagicBallEffect : MonoBehaviour
{
	private bool playing = false;

	void Awake()
	{
		gameObject.SetActive(false);
	}

	public bool is_play()
	{
		return playing;
	}

	public void play()
	{
		playing = true;
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	public void stop()
	{
		playing = false;
		gameObject.SetActive(false);
	}
}
