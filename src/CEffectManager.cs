/*
 * Picks visual and sound effects for a hit ball by its flight distance and for a pitched ball by
 * its BALL_TYPE, then hands them to the ball's ball_effect or to the sound manager. Each
 * DistanceEffect covers one distance range and each MagicBallEffect one ball type, both set in the
 * inspector. initialize must run first, since it turns their assets into the names and the single
 * hit-effect instance the getters return; until then those lookups yield null. Lookups scan the
 * lists in order and use the first match, and common effects are a separate keyed array searched
 * by find_common_effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class CEffectManager : CSingletonMonobehaviour<CEffectManager>
{
    [System.Serializable]
	public class DistanceEffect
	{
		[Header("거리")]
		[SerializeField] private int distance_min;
		[SerializeField] private int distance_max;

		[Header("이펙트")]
		[SerializeField] private GameObject hit_effect;
		[SerializeField] private GameObject tail_effect;
        [SerializeField] private GameObject trajectory_line;

        [Header("사운드")]
		[SerializeField] private AudioClip ball_hitting_sound;
        [SerializeField] private AudioClip ball_flying_sound;

        /// <summary>
        /// The one scene instance of hit_effect, made by initialize and reused for every hit in
        /// this range; the other ref_ fields keep only asset names, which ball_effect and the sound
        /// manager look up by name.
        /// </summary>
        private GameObject ref_hit_effect;
        private string ref_tail_effect;
        private string ref_trajectory_line;
        private string ref_ball_hitting_sound;
        private string ref_ball_flying_sound;

		public void initialize()
		{
			// Calling initialize again instantiates another copy and drops the reference to the
			// earlier one.
			if(null != this.hit_effect)
			{
				this.ref_hit_effect = GameObject.Instantiate(hit_effect) as GameObject;
				this.ref_hit_effect.name = this.hit_effect.name;
				this.ref_hit_effect.SetActive(false);
			}

			if(null != this.tail_effect){
				this.ref_tail_effect = this.tail_effect.name;
			}

            if (null != this.trajectory_line)
            {
                this.ref_trajectory_line = this.trajectory_line.name;
            }


            if (null != this.ball_hitting_sound)
			{
				this.ref_ball_hitting_sound = this.ball_hitting_sound.name;
			}

            if (null != this.ball_flying_sound)
            {
                this.ref_ball_flying_sound = this.ball_flying_sound.name;
            }
		}

		public bool is_sector(float distance)
		{
			// The float is truncated toward zero and both bounds are inclusive: with min 100 and
			// max 120, 120.9 becomes 120 and matches, while 121.0 does not.
			int d = (int)distance;

			return (this.distance_min <= d && d <= this.distance_max) ? true : false;
		}

		public GameObject get_hit_instance()
		{
			if(null == this.ref_hit_effect)
				return null;

			return this.ref_hit_effect;
		}

		public string get_tail_instance()
		{
			if(string.IsNullOrEmpty(this.ref_tail_effect))
				return null;

			return this.ref_tail_effect;
		}

        public string get_trajectory_instance()
        {
            if (string.IsNullOrEmpty(this.ref_trajectory_line))
                return null;

            return this.ref_trajectory_line;
        }


        public string get_ball_hitting_sound_name()
		{
			if(string.IsNullOrEmpty(this.ref_ball_hitting_sound))
				return null;

			return this.ref_ball_hitting_sound;
		}

        public string get_ball_flying_sound_name()
        {
            if (string.IsNullOrEmpty(this.ref_ball_flying_sound))
                return null;

            return this.ref_ball_flying_sound;
        }
    }

	[System.Serializable]
	public class MagicBallEffect
	{
		[SerializeField] private CPlayManager.BALL_TYPE type;

		[Header("이펙트")]
		[SerializeField] private GameObject tail_effect;

		[Header("사운드")]
		[SerializeField] private AudioClip magic_ball_flying_sound;
        
        private string ref_tail_effect;
		private string ref_magic_ball_flying_sound;

		public void initialize()
		{
			if(null != this.tail_effect){
				this.ref_tail_effect = this.tail_effect.name;
			}

			if(null != this.magic_ball_flying_sound) 
			{
				this.ref_magic_ball_flying_sound = this.magic_ball_flying_sound.name;
			}
		}

        public bool is_matched(CPlayManager.BALL_TYPE type)
        {
            return (this.type == type) ? true : false;
        }

		public string get_tail_instance()
		{
			if(string.IsNullOrEmpty(this.ref_tail_effect))
				return null;

			return this.ref_tail_effect;
		}

		public string get_magic_ball_flying_sound_name()
		{
			if(string.IsNullOrEmpty(this.ref_magic_ball_flying_sound))
				return null;

			return this.ref_magic_ball_flying_sound;
		}
    }

    [SerializeField] [Header("이펙트 배열")]
    private EffectData[] common_effects;

    [SerializeField] [Header("투수 마구 이펙트")]
    private GameObject pitcher_magic_ball_effect;

    public EffectData[] CommonEffects { get { return common_effects; } }


	[SerializeField] [Header("거리별 이펙트")]
	private List<DistanceEffect> distance_effect = new List<DistanceEffect>();

    [SerializeField] [Header("마구 이펙트")]
	private List<MagicBallEffect> magic_ball_effect = new List<MagicBallEffect>();


    public CPitcherMagicBallEffect ref_pitcher_magic_ball_effect { get; private set; }

	void Awake()
	{
	}

	public void initialize()
	{
		foreach(DistanceEffect effect in this.distance_effect)
		{
			effect.initialize();
		}

		foreach(MagicBallEffect effect in this.magic_ball_effect)
		{
			effect.initialize();
		}

        // Instantiate throws if pitcher_magic_ball_effect is unassigned, so that inspector field
        // must be set before initialize runs.
        ref_pitcher_magic_ball_effect = GameObject.Instantiate(this.pitcher_magic_ball_effect).AddComponent<CPitcherMagicBallEffect>();
	}


	private DistanceEffect get_effect_by_distance(float distance)
	{
		// Linear scan in list order: where ranges overlap the earlier entry wins, and a distance
		// outside every range gives null, after which each caller does nothing or returns null.
		for(int i=0, icount=this.distance_effect.Count; i<icount; i++)
		{
			if(this.distance_effect[i].is_sector(distance))
			{
				return this.distance_effect[i];
			}
		}

		return null;
	}


	private GameObject get_hit_effect(float distance)
	{
		DistanceEffect effect = this.get_effect_by_distance(distance);
		if(null == effect)
			return null;
		
		return effect.get_hit_instance();
	}


	private string get_tail_effect(float distance)
	{
		DistanceEffect effect = this.get_effect_by_distance(distance);
		if(null == effect)
			return null;
		
		return effect.get_tail_instance();
	}

    private string get_trajectory_line(float distance)
    {
        DistanceEffect effect = this.get_effect_by_distance(distance);
        if (null == effect)
            return null;

        return effect.get_trajectory_instance();
    }

    private string get_ball_hitting_sound_name(float distance)
	{
		DistanceEffect effect = this.get_effect_by_distance(distance);
		if(null == effect)
			return null;
		
		return effect.get_ball_hitting_sound_name();
	}

    private string get_ball_flying_sound_name(float distance)
    {
        DistanceEffect effect = this.get_effect_by_distance(distance);
        if (null == effect)
            return null;

        return effect.get_ball_flying_sound_name();
    }


    public void show_hit_effect(float distance)
	{
		GameObject hit = this.get_hit_effect(distance);
		if(null == hit)
			return;

		// Turning the shared instance off before on re-enables it even when it is still active
		// from the previous hit, so its enable-time behavior runs again.
		hit.SetActive(false);
		hit.SetActive(true);
	}



	public void show_tail_effect(float distance, CBall ball)
	{
		string tail = this.get_tail_effect(distance);
		if(string.IsNullOrEmpty(tail))
			return;

		ball.ball_effect.set_visible_tail(tail, true);
	}

	public void hide_tail_effect(CBall ball)
	{
		ball.ball_effect.hide_active_list();
	}

    public void show_trajectory_line(float distance, CBall ball)
    {
        string line = this.get_trajectory_line(distance);
        if (string.IsNullOrEmpty(line))
            return;

        ball.ball_effect.set_visible_trajectory(line, true);
    }

    /// <summary>
    /// Same call as hide_tail_effect and hide_magic_ball_effect: it clears whatever ball_effect
    /// holds in its active list, not only the trajectory line.
    /// </summary>
    public void hide_trajectory_line(CBall ball)
    {
        ball.ball_effect.hide_active_list();
    }

    /// <summary>
    /// Returns the clip name for the matching range, or null when no range matches or that range
    /// has no hitting sound.
    /// </summary>
    public string get_ball_hitting_sound(float distance)
	{
		return this.get_ball_hitting_sound_name(distance);
	}

    public string get_ball_flying_sound(float distance)
    {
        return this.get_ball_flying_sound_name(distance);
    }

    private MagicBallEffect get_magic_ball_effect_by_type(CPlayManager.BALL_TYPE type)
	{
		// The first entry whose type equals the given type wins; a type with no entry yields null.
		for(int i=0, icount=this.magic_ball_effect.Count; i<icount; i++)
		{
			if(this.magic_ball_effect[i].is_matched(type))
			{
				return this.magic_ball_effect[i];
			}
		}

		return null;
	}



	private string get_magic_ball_effect(CPlayManager.BALL_TYPE type)
	{
        MagicBallEffect effect = this.get_magic_ball_effect_by_type(type);
		if(null == effect)
			return null;

		return effect.get_tail_instance();
	}

	private string get_magic_ball_flying_sound_name(CPlayManager.BALL_TYPE type)
	{
		MagicBallEffect effect = this.get_magic_ball_effect_by_type(type);
		if(null == effect)
			return null;

		return effect.get_magic_ball_flying_sound_name();
	}

    public void show_magic_ball_effect(CPlayManager.BALL_TYPE type, CBall ball)
    {
        string effect = this.get_magic_ball_effect(type);
        // Without a tail effect for this type the method returns here, so the flying sound is not
        // played either.
        if (string.IsNullOrEmpty(effect))
            return;

        ball.ball_effect.set_visible_magic_ball(effect, true);

        string magic_ball_flying_sound = this.get_magic_ball_flying_sound_name(type);
        if (!string.IsNullOrEmpty(magic_ball_flying_sound))
        {
            CSingletonMonobehaviour<CSoundManager>.Instance.play(magic_ball_flying_sound);
        }
    }

    public void hide_magic_ball_effect(CBall ball)
	{
        ball.ball_effect.hide_active_list();
    }


    public EffectData find_common_effect(string key)
    {
        // Keys are compared with ordinal equality and the first match returned, so duplicate keys
        // hide later entries; an entry with a null key throws before later entries are checked.
        for (int i = 0; i < this.common_effects.Length; ++i)
        {
            if (this.common_effects[i].key.Equals(key))
                return this.common_effects[i];
        }

        // A missing key is logged as an error and null is returned, so callers must check the
        // result before using it.
        Debug.LogError("Cannot find effect. " + key);
        return null;
    }

    /// <summary>
    /// One keyed entry of common_effects: an effect prefab and up to two clips, read by callers of
    /// find_common_effect or CommonEffects.
    /// </summary>
    [System.Serializable]
    public class EffectData
    {
        [SerializeField]
        public string key;
        [SerializeField]
        public GameObject effect;

        [SerializeField]
        public AudioClip sound_clip;

        [SerializeField]
        public AudioClip sound_clip_2;
    }
}
