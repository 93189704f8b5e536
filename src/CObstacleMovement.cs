using UnityEngine;

/// <summary>
/// 맞히면 코인을 주는 보너스 오브젝트(애드벌룬 등).
/// </summary>
public class CObstacleMovement : MonoBehaviour
{
	[SerializeField] private BONUS_OBJECT_TYPE object_type = BONUS_OBJECT_TYPE.COIN;
	[SerializeField][Header("코인")] private int coin = 10;
	[SerializeField][Header("이동 범위")] private float move_range = 5f;
	[SerializeField][Header("획득 사운드")] private string sound_clip_name = "FX_UI_SHOP_GET_COIN";

	private Vector3 origin;
	private float speed;
	private float phase;

	public BONUS_OBJECT_TYPE ObjectType { get { return object_type; } }

	void Awake()
	{
		origin = transform.localPosition;
	}

	// 움직임 값을 새로 정한다.
	public void apply_random_value()
	{
		origin = transform.localPosition;
		speed = Random.Range(0.5f, 1.5f);
		phase = Random.Range(0f, Mathf.PI * 2f);
	}

	void Update()
	{
		if (speed > 0f)
		{
			transform.localPosition = origin + new Vector3(Mathf.Sin(Time.time * speed + phase) * move_range, 0f, 0f);
		}
	}

	// 공에 맞음: 코인 획득 표시 후 사라진다.
	public void on_broken(Vector3 point)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		CSingletonMonobehaviour<CPlayManager>.Instance.bonus_object_manager.on_broken(coin);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CGame>().show_adpoint_effect(coin, Color.yellow, transform, sound_clip_name);
		gameObject.SetActive(false);
	}
}
