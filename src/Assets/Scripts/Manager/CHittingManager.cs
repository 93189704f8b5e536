/*
 * Converts the ball's z position at the moment of the swing into a timing sector, and uses that
 * sector to pick the launch's vertical angle, horizontal angle and power. check_hitting_timing
 * finds the sector; the other three methods draw random values from that sector's ranges in
 * sector_data. Sectors are nested windows around z = 0, each wider than the one before, and the
 * first window that contains the ball wins. get_horizon_angle reads sector_data[0] to [13], and
 * passing NONE to get_vertical_angle or get_power indexes entry 14, so the array length has to
 * cover those indexes.
 */
using UnityEngine;

public class CHittingManager : CSingletonMonobehaviour<CHittingManager>
{
	public enum HIT_TIMING : byte
	{
		SECTOR_A = 0, SECTOR_B, SECTOR_C, SECTOR_D,
		SECTOR_E, SECTOR_F, SECTOR_G, SECTOR_H,
		SECTOR_I, SECTOR_J, SECTOR_K, SECTOR_L,
		SECTOR_M, SECTOR_N, NONE
	}

	/// <summary>
	/// Entries are expected in increasing range order; each range is in hundredths of a z unit, so
	/// 5 means a window of -0.05 to 0.05.
	/// </summary>
	[SerializeField] [Header("구간 데이터 (~14)")] private SectorData[] sector_data;
	/// <summary>
	/// Scales the horizontal result: an offset of 7 range units with the default 0.03 gives 7 * 10
	/// * 0.03 = 2.1 before the hitter direction is applied.
	/// </summary>
	[SerializeField] [Header("기본 좌우 각도")] private float base_horizontal_angle = 0.03f;

	void Awake()
	{
	}

	public float get_vertical_angle(HIT_TIMING hit_timing)
	{
		var angle_min = sector_data[(byte)hit_timing].vertical_angle_min;
		var angle_max = sector_data[(byte)hit_timing].vertical_angle_max;
		// Random.Range for floats includes both ends; the value is then negated, so min 10 and max
		// 20 give a result from -10 to -20.
		var result = Random.Range(angle_min, angle_max);

		result *= -1f;
		
		return result;
	}

	public HIT_TIMING check_hitting_timing(Vector3 ball_position)
	{
		// Checked from the tightest window outward: with ranges 5 and 10, z = 0.03 is SECTOR_A, z
		// = 0.08 is SECTOR_B, and z = 0.2 falls through to NONE.
		for (int i = 0; i < sector_data.Length; ++i)
		{
			var range_min = -(sector_data[i].range * 0.01f);
			var range_max = (sector_data[i].range * 0.01f);

			if (range_min <= ball_position.z && ball_position.z <= range_max)
			{
				return (HIT_TIMING)i;
			}
		}

		// None 을 리턴하면 파울입니다.
		return HIT_TIMING.NONE;
	}

	public float get_horizon_angle(HIT_TIMING hit_timing, float hitter_direction, Vector3 ball_position)
    {
        // Brings z back into range units so it can be compared with the sector ranges.
        float z = ball_position.z * 100f;
        // The best timing sector always sends the ball straight, with zero horizontal offset.
        if (hit_timing == HIT_TIMING.SECTOR_A)
        {
            z = 0f;
        }
        else if (hit_timing == HIT_TIMING.SECTOR_B)
        {
            float a = sector_data[0].range;
            float b = sector_data[1].range;
            // The sign of the ball's z picks the side and the ring between the previous and
            // current sector ranges picks the offset; z = 0 counts as the positive side.
            if (z < 0f)
            {
                z = Random.Range(-b, -a);
            }
            else
            {
                z = Random.Range(a, b);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_C)
        {
            float c = sector_data[1].range;
            float d = sector_data[2].range;
            if (z < 0f)
            {
                z = Random.Range(-d, -c);
            }
            else
            {
                z = Random.Range(c, d);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_D)
        {
            float c = sector_data[2].range;
            float d = sector_data[3].range;
            if (z < 0f)
            {
                z = Random.Range(-d, -c);
            }
            else
            {
                z = Random.Range(c, d);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_E)
        {
            float e = sector_data[3].range;
            float f = sector_data[4].range;
            if (z < 0f)
            {
                z = Random.Range(-f, -e);
            }
            else
            {
                z = Random.Range(e, f);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_F)
        {
            float e = sector_data[4].range;
            float f = sector_data[5].range;
            if (z < 0f)
            {
                z = Random.Range(-f, -e);
            }
            else
            {
                z = Random.Range(e, f);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_G)
        {
            float g = sector_data[5].range;
            float h = sector_data[6].range;
            if (z < 0f)
            {
                z = Random.Range(-h, -g);
            }
            else
            {
                z = Random.Range(g, h);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_H)
        {
            float g = sector_data[6].range;
            float h = sector_data[7].range;
            if (z < 0f)
            {
                z = Random.Range(-h, -g);
            }
            else
            {
                z = Random.Range(g, h);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_I)
        {
            float i = sector_data[7].range;
            float j = sector_data[8].range;
            if (z < 0f)
            {
                z = Random.Range(-j, -i);
            }
            else
            {
                z = Random.Range(i, j);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_J)
        {
            float k = sector_data[8].range;
            float l = sector_data[9].range;
            if (z < 0f)
            {
                z = Random.Range(-l, -k);
            }
            else
            {
                z = Random.Range(k, l);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_K)
        {
            float m = sector_data[9].range;
            float n = sector_data[10].range;
            if (z < 0f)
            {
                z = Random.Range(-n, -m);
            }
            else
            {
                z = Random.Range(m, n);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_L)
        {
            float m = sector_data[10].range;
            float n = sector_data[11].range;
            if (z < 0f)
            {
                z = Random.Range(-n, -m);
            }
            else
            {
                z = Random.Range(m, n);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_M)
        {
            float o = sector_data[11].range;
            float p = sector_data[12].range;
            if (z < 0f)
            {
                z = Random.Range(-p, -o);
            }
            else
            {
                z = Random.Range(o, p);
            }
        }
        else if (hit_timing == HIT_TIMING.SECTOR_N)
        {
            float o = sector_data[12].range;
            float p = sector_data[13].range;
            if (z < 0f)
            {
                z = Random.Range(-p, -o);
            }
            else
            {
                z = Random.Range(o, p);
            }
        }
        // NONE matches no branch, so it keeps the raw scaled z. Example: z = -7, base 0.03 and
        // direction 1 give -2.1.
        return (z * 10f * this.base_horizontal_angle) * hitter_direction;
    }

	public float get_power(HIT_TIMING hit_timing)
	{
		var power_min = sector_data[(byte)hit_timing].power_min;
		var power_max = sector_data[(byte)hit_timing].power_max;
		var result = Random.Range(power_min, power_max);
		// Power bounds are in percent, so 80 to 120 gives a multiplier from 0.8 to 1.2.
		result = result / 100;
		
		return result;
	}
}

[System.Serializable]
public class SectorData
{
	/// <summary>
	/// Half-width of this sector's z window in hundredths of a unit, also used as the outer edge of
	/// its horizontal offset band.
	/// </summary>
	[Header("범위")]
	public float range;

	[Header("파워 배율")]
	public float power_min;
	public float power_max;

	[Header("상하 각도")]
	public float vertical_angle_min;
	public float vertical_angle_max;
}
