using UnityEngine;

public static class CSoundUtility
{
	/*!
	 * @brief Play sound with a time delay.
	 * @param id
	 * @param delay_sec 
	 */
	public static void play_delayed(string id, float delay_sec)
	{
        CSoundManager.Instance.play_delayed(id, delay_sec);
	}

	/*!
	 * @brief Play sound once.
	 * @param id
	 */
	public static void play(string id)
	{
        CSoundManager.Instance.play(id);
	}

	/*!
	 * @brief Stop sound.
	 * @param id
	 */
	public static void stop(string id)
	{
        CSoundManager.Instance.stop(id);
	}

	/*!
	 * @brief Stop all sound.
	 */
	public static void stop_all()
    {
        CSoundManager.Instance.stop_all();
	}

	/*!
	 * @brief Play the main bgm.
	 */
	public static void play_all()
	{
		// This goes through play, so a "MAIN_BGM" id that is not yet loaded is looked up in the
		// "new" folder as non-looping FX.
		play ("MAIN_BGM");
	}

	/*!
	 * @brief Play sound unless it is already playing.
	 * @param id
	 */
	public static void play_keep(string id)
	{
		// Skipping when already playing keeps a looping sound from restarting at its start.
		if (CSoundManager.Instance.is_playing (id))
			return;

        CSoundManager.Instance.play(id);
	}
	
	/*!
	 * @brief Get audio source.
	 * @param id
	 */
	public static AudioSource get_source(string id)
	{
        return CSoundManager.Instance.get_source(id);
	}

	/*!
	 * @brief Set all effect sound's volume level.
	 */
	public static void set_effect_volume(float vol)
	{
        CSoundManager.Instance.set_effect_volume(vol);
	}

	/*!
	 * @brief Set all bgm sound's volume level.
	 */
	public static void set_bgm_volume(float vol)
	{
        CSoundManager.Instance.set_bgm_volume(vol);
	}

	/*!
	 * @brief sound's volume level.
	 */
	public static float get_effect_volume()
	{
        return CSoundManager.Instance.EffectVolume;
	}

    /*!
     * @brief change sound speed
     */
	public static void set_speed(string id, float speed)
	{
		AudioSource source = get_source (id);

		// Unknown ids are ignored. Pitch changes the tone along with the speed, e.g. 2.0 plays
		// twice as fast and an octave higher.
		if (source != null)
			source.pitch = speed;
	}

	/*!
	 * @brief sound 잠시 멈추기.
	 */
	public static void pause_bgm()
	{
        CSoundManager.Instance.pause_bgm();
	}
}
