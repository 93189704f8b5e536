using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class  CSoundManager : CSingletonMonobehaviour<CSoundManager> {

	// EffectSound
	[System.Serializable]
	class EffectSound
	{
		public EffectSound(AudioClip clip, bool is_loop)
		{
			// Register information for EffectSound.
			this.clip = clip;

			// Creation AudioSource to GameObject.
			GameObject go = new GameObject ("effect_sound");
			AudioSource as_temp = go.AddComponent<AudioSource>();
			
			as_temp.clip = clip;
			as_temp.playOnAwake = false;
			as_temp.loop = is_loop;

            // Parenting under the manager ties each source's lifetime to the manager object.
            go.transform.parent = CSoundManager.Instance.transform;

			source = as_temp;
		}
		
		public AudioClip		clip			{ get; private set; }
		public AudioSource		source			{ get; private set; }
	}

	Dictionary<string, EffectSound>		effect_sound;
	List<EffectSound> 					fx_sound_list;
	List<EffectSound> 					bgm_sound_list;
	/// <summary>
	/// Entries are overwritten but never removed, so a finished routine's handle stays here.
	/// </summary>
	Dictionary<string, Coroutine>		range_routines = new Dictionary<string, Coroutine>();	// play_range 중인 sound


	// Volume of each sound group.
	float 					effect_volume;
	float					bgm_volume;

    // Getter 
    public float EffectVolume  { get { return effect_volume; }  }
    public float BgmVolume     { get { return bgm_volume; }     }

	void Awake()
	{
		// Inintialize
		this.effect_sound = new Dictionary<string, EffectSound> ();
		this.fx_sound_list = new List<EffectSound>();
		this.bgm_sound_list = new List<EffectSound>();
		this.effect_volume = 1.0f;
		this.bgm_volume  = 1.0f;
	}

	// Initialize SoundManager.
	public void initialize(List<RefSound> data)
	{
		initialize (data, true);
	}

	// Initialize SoundManager with sound on/off option
	public void initialize(List<RefSound> data, bool sound_on)
	{
		// Load sounds from file.
		foreach (var p in data)
		{
			load_sound(p.sound_type, p.clip_name, p.loop);
		}

		// Update volume.
        set_effect_volume(sound_on ? 1.0f : 0.0f);
		// Turning sound off still loads every clip; it only sets both groups to volume 0.
		set_bgm_volume(sound_on ? 1.0f : 0.0f);
	}

	// SoundManager에서 sound file을 resources directory에서 불어옴.
	void load_sound(SOUND_TYPE sound_type, string clip_name, bool is_loop) 
	{
        // The folder comes from the sound type, but the dictionary key below is the clip name
        // alone.
        string sound_path = string.Format("sound/{0}/{1}", sound_type.ToString(), clip_name);

        UnityEngine.Object asset = Resources.Load(sound_path);
        // A missing asset is skipped silently, so is_exist stays false for that name.
        if (asset == null)
            return;

        AudioClip audio = asset as AudioClip;
        // Add throws on a duplicate clip name, even when the duplicates sit under different sound
        // types. If the asset is not an AudioClip, the entry is still registered with a null clip.
        effect_sound.Add(clip_name, new EffectSound(audio, is_loop));

		// Types other than FX and BGM are registered but ignored by both volume setters.
		if (sound_type == SOUND_TYPE.FX)
		{
			fx_sound_list.Add(effect_sound[clip_name]);
		}
		else if (sound_type == SOUND_TYPE.BGM)
		{
			bgm_sound_list.Add(effect_sound[clip_name]);
		}
	}
	
	// Controls volume.
	public void set_effect_volume(float vol)
	{
		// Update volume.
		effect_volume = vol;

		// Update all audio source volume.
		fx_sound_list.ForEach((sound) => { sound.source.volume = vol; } );
	}

	// Controls bgm volume.
	public void set_bgm_volume(float vol)
	{
		bgm_volume = vol;

		// Update all audio source bgm volume.
		bgm_sound_list.ForEach((sound) => { sound.source.volume = vol; } );
	}

	// Plays sound.
	public void play(string id) 
	{
		// If the sound doesn't exist yet, it is loaded before playing.
		if (!is_exist(id)) 
		{
            // Unknown ids are loaded on demand from the "new" folder as non-looping FX.
            string sound_path = string.Format("sound/new/{0}", id);
            UnityEngine.Object asset = Resources.Load(sound_path);
            if (asset == null)
                return;

            AudioClip audio = asset as AudioClip;
            effect_sound.Add(id, new EffectSound(audio, false));
			fx_sound_list.Add(effect_sound[id]);
			// A clip loaded here missed earlier set_effect_volume calls, so the current volume is
			// applied by hand.
			effect_sound[id].source.volume = effect_volume;
			effect_sound[id].source.Play();
		}
		else 
		{
			// Play.
			effect_sound[id].source.Play();
		}
	}

	// Normally, sound stops at the end of the audio clip.
	// Sometimes, it's necessary to do stop at a time.
	public void play_range(string id, float play_length)
	{
		// Restarting the same id cancels the pending stop, so an older timer cannot cut the new
		// playback short.
		if (range_routines.ContainsKey(id)) this.StopCoroutine (range_routines[id]);
		range_routines[id] = this.StartCoroutine (routine_play_range (id, play_length));
	}

	// Does player sound for on time.
	IEnumerator routine_play_range(string id, float play_length)
	{
		play (id);
		yield return new WaitForSeconds (play_length);
		stop (id);
	}


	// Plays the sound with a time delay.
	public void play_delayed(string id, float delay_sec) 
	{
		// Unlike play, this never loads on demand, so an id not yet loaded is ignored.
		if (!is_exist(id)) return;
		effect_sound[id].source.PlayDelayed(delay_sec);
	}

	// 잠시 멈추기.
	public void pause_bgm()
	{
		// Only BGM sources are paused; FX sources keep playing.
		for(int i = 0; i < bgm_sound_list.Count; i++)
		{
			bgm_sound_list[i].source.Pause();
		}
	}

	// Stops sound.
	public void stop(string id) 
	{
		if (!is_exist(id)) return;
		effect_sound[id].source.Stop();
	}

	// Stop all sound.
	public void stop_all()
	{
		foreach (KeyValuePair<string, EffectSound> item in effect_sound)
		{
			stop(item.Key);
		}
	}

	// Makes sure that sound is playing.
	public bool is_playing(string id)
	{
		if (!is_exist(id)) return false;
		return effect_sound[id].source.isPlaying;
	}

	// Find sound AudioSource from its id.
	public AudioSource get_source(string id)
	{
		if (!is_exist(id)) return null;
		return effect_sound[id].source;
	}

	// id를 가진 sound가 있는지 체크합니다.
	public bool is_exist(string id) 
	{
		return effect_sound.ContainsKey (id);
	}
}
