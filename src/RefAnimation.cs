/*
 * Stores clip names for one animation type, with one name each for female, male and animal. The
 * constructor seeds the list with the row's clip, and set_clips appends further variants. female
 * and male return the first clip, or a uniformly random one when random is true. get_clips returns
 * a clip by index without a range check.
 */
using System;
using System.Collections.Generic;
using System.Collections; // Hashtable

public class RefAnimation {

	public class AnimClip
	{
		public string female;
		public string male;
		public string animal;

		public AnimClip(string female, string male, string animal)
		{
			this.female = female;
			this.male = male;
			this.animal = animal;
		}
	}


	public RefAnimation(Hashtable row) {
		anim_type = (ANIMATION_TYPE)CTableManager.find_matched_type(row, "animation_type", ANIMATION_TYPE.NONE);
		clips = new List<AnimClip>();
		clips.Add(new AnimClip(CTableManager.get_data(row, "female").ToString(), CTableManager.get_data(row, "male").ToString(), CTableManager.get_data(row, "animal").ToString()));
	}
	public ANIMATION_TYPE anim_type { get; private set; }
	public List<AnimClip> clips { get; private set; }
	public AnimClip get_clips(int index=0)
	{
		// An index outside 0 to clips.Count - 1 throws ArgumentOutOfRangeException.
		return clips[index];
	}

	public void set_clips(string female, string male, string animal)
	{
		clips.Add(new AnimClip(female, male, animal));
	}

	public string female(bool random = false)
	{
		if (random)
		{
			// The integer Range excludes its upper bound, so with 3 clips this yields 0, 1 or 2.
			int rand = UnityEngine.Random.Range(0, clips.Count);
			return clips[rand].female;
		}
		else
			return clips[0].female;
	}
	

	public string male(bool random = false)
	{
		if (random)
		{
			int rand = UnityEngine.Random.Range(0, clips.Count);
			return clips[rand].male;
		}
		else
			return clips[0].male;
	}
}
