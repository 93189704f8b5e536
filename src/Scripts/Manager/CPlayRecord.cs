using System;

/// <summary>
/// 한 게임의 기록.
/// </summary>
public class CPlayRecord
{
	public long score;					// 비거리 누적 점수
	public int distance;				// 이번 게임 최장 비거리
	public int homerun;
	public int combo;
	public int best_combo;				// 이번 게임 최대 콤보
	public int strike_count;

	public int pitch_count;
	public int bonus_pitch_count;
	public int pitch_critical_count;
	public int pitch_magic_count;

	public int hit_count;
	public int bonus_hit_count;
	public int hit_perfect_count;
	public int hit_great_count;
	public int hit_nice_count;
	public int hit_critical_count;
	public int hit_magic_count;

	// 신기록 표시 여부
	public bool new_score;
	public bool new_homerun;
	public bool new_distance;
	public bool new_combo;

	// 이번 게임에서 이미 신기록으로 표시한 값
	private int shown_best_distance;
	private int shown_best_combo;

	public CPlayRecord()
	{
		reset();
	}

	public void reset()
	{
		score = 0L;
		distance = 0;
		homerun = 0;
		combo = 0;
		best_combo = 0;
		strike_count = 0;
		pitch_count = 0;
		bonus_pitch_count = 0;
		pitch_critical_count = 0;
		pitch_magic_count = 0;
		hit_count = 0;
		bonus_hit_count = 0;
		hit_perfect_count = 0;
		hit_great_count = 0;
		hit_nice_count = 0;
		hit_critical_count = 0;
		hit_magic_count = 0;
		new_score = false;
		new_homerun = false;
		new_distance = false;
		new_combo = false;
		shown_best_distance = 0;
		shown_best_combo = 0;
	}

	public void update_score(long add_score)
	{
		score += add_score;
	}

	public void update_strike_count(int add_count)
	{
		strike_count += add_count;
	}

	public bool is_best_distance(int value)
	{
		return shown_best_distance < value;
	}

	public void update_best_distance(int value)
	{
		shown_best_distance = Math.Max(shown_best_distance, value);
	}

	public bool is_best_combo(int value)
	{
		return shown_best_combo < value;
	}

	public void update_best_combo(int value)
	{
		shown_best_combo = Math.Max(shown_best_combo, value);
	}
}
