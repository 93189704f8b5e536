/*
 * A side button that grants a reward for watching a video ad once a cooldown has passed.
 * initialize sets which RefFreeGift action the button stands for. refresh sets the clock and the
 * reward amount, and hides the button while no video ad is ready. Update switches the caption
 * between a countdown and a ready text every frame. A touch while ready shows the ad, and its
 * finish callback asks CFreeGiftManager for the reward; a touch during cooldown only replays the
 * position tweens.
 */
using UnityEngine;

public class CFreeGiftButton : MonoBehaviour
{
	RefFreeGift.ACTION_TYPE action_type;

	UISprite gift_clock;
	UILabel gift_txt;
	UILabel label_reward;

	void Awake()
	{
		gift_clock = transform.FindChild("clock").GetComponent<UISprite>();
		gift_txt = transform.FindChild("txt").GetComponent<UILabel>();
		label_reward = transform.FindChild("no").GetComponent<UILabel>();

		CUIManager.add_button_event(gameObject, gameObject, "on_touch");
	}

	public void initialize(RefFreeGift.ACTION_TYPE action_type)
	{
		// Must be called before refresh or Update read action_type; until then the field holds the
		// enum's default value.
		this.action_type = action_type;
	}

	void Update()
	{
		// The caption is only updated while the text label is active.
		if(gift_txt.gameObject.activeSelf)
		{
			if(is_ready())
			{
				// On the first frame after becoming ready the clock is still visible, so the
				// tweens replay once and the clock is hidden just below.
				if(gift_clock.gameObject.activeSelf)
				{
					TweenPosition[] tweens = GetComponentsInChildren<TweenPosition>();

					foreach(TweenPosition t in tweens)
					{
						// Stops at the first tween still running, so an animation in progress is
						// not restarted; this also skips the rest of this frame's caption update.
						if(t.isActiveAndEnabled == true)
							return;

						t.ResetToBeginning();
						t.Play(true);
					}
				}

				gift_clock.gameObject.SetActive(false);
				
				if(action_type == RefFreeGift.ACTION_TYPE.AD)
				{
					gift_txt.text = Localization.Get("main_side_bonus_txt");
				}
				else
				{
					gift_txt.text = Localization.Get("main_side_gift_txt");
				}
			}
			else
			{
				// Formatted as "HH:mm:ss"; for example, one and a half hours left reads 01:30:00.
				gift_txt.text = CSingletonMonobehaviour<CFreeGiftManager>.Instance.get_remain_cooldown_time(action_type).ToString("HH:mm:ss");
			}
		}
	}

	public void refresh()
	{
		tween_reset_and_play(gameObject);

		if(is_ready() == true)
		{
			gift_clock.gameObject.SetActive(false);
		}
		else
		{
			gift_clock.gameObject.SetActive(true);
		}

		switch(action_type) 
		{
			case RefFreeGift.ACTION_TYPE.AD:
			case RefFreeGift.ACTION_TYPE.FREE_GIFT:
			{
				// Both action types depend on a video ad, so the button hides itself while no ad
				// is ready.
				if(CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready())
				{
					gameObject.SetActive(true);
				}
				else
				{
					gameObject.SetActive(false);
				}
				break;
			}
		}

		label_reward.text = CMirotraUtility.convert_to_comma(CSingletonMonobehaviour<CFreeGiftManager>.Instance.get_reward_quantity(action_type));
	}

	void tween_reset(GameObject button)
	{
		TweenPosition[] tweens = button.GetComponentsInChildren<TweenPosition>();
		
		foreach(TweenPosition t in tweens)
		{
			t.ResetToBeginning();
		}
	}
	
	void tween_reset_and_play(GameObject button)
	{
		TweenPosition[] tweens = button.GetComponentsInChildren<TweenPosition>();
		
		foreach(TweenPosition t in tweens)
		{
			t.ResetToBeginning();
			t.Play(true);
		}
	}

	bool is_ready()
	{
		return CSingletonMonobehaviour<CFreeGiftManager>.Instance.is_ready(action_type);
	}

	void on_touch()
	{
		Debug.Log("on_gift");
		
		if(is_ready() == false)
		{
			TweenPosition[] tweens = GetComponentsInChildren<TweenPosition>();

			foreach(TweenPosition t in tweens)
			{
				if(t.isActiveAndEnabled == true)
					return;

				t.ResetToBeginning();
				t.Play(true);
			}
		}
		else
		{
			switch(action_type) 
			{
				case RefFreeGift.ACTION_TYPE.AD:
				{
					on_video();
					break;
				}

				case RefFreeGift.ACTION_TYPE.FREE_GIFT:
				{
					on_video();
					break;
				}

			}
		}
	}

	void on_video()
	{
		Debug.Log("on_video");

		// The callback is a static field, so only the button touched most recently receives the
		// finish notice.
		CVideoAdManager.OnRewardedVideoFinished = on_video_callback;
		CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
	}

	void on_video_callback()
	{
		Debug.Log("on_bonus_finished");

		// The reward is granted only here, after the ad finishes, not when it starts.
		CSingletonMonobehaviour<CFreeGiftManager>.Instance.receive_reward(action_type);
	}

}
