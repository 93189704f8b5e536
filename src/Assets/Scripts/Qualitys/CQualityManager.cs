/*
 * Switches the scene's optional visuals: low quality deactivates every object in objects and
 * disables every Behaviour in components, and high quality turns them all back on. clean_up
 * returns early when the owner's low-quality option is set.
 */
using UnityEngine;

public class CQualityManager : CSingletonMonobehaviour<CQualityManager> {

	[SerializeField]
	private Transform[] 	objects;
	
	[SerializeField]
	private Behaviour[] 	components;

    enum QUALITY_TYPE : byte
    {
        LOW     = 0,
        HIGH    = 1,
    };

	// 초기화
	public void initialize(bool low_quality) 
	{
		if (low_quality)
			set_quality(QUALITY_TYPE.LOW);
		else
			set_quality(QUALITY_TYPE.HIGH);
	}

	// 정리
	public void clean_up() 
	{
		if (CSingleton<CUserManager>.Instance.owner.option_low_quality)
			return;

		// Disabling and then re-enabling each Behaviour makes Unity run its OnDisable and
		// OnEnable, leaving it enabled at the end.
		foreach (var p in components)
		{
			p.enabled = false;
		}

		foreach (var p in components)
		{
			p.enabled = true;
		}
	}

	// Updates the screen quality depending on the type.
	private void set_quality(QUALITY_TYPE type) 
	{
		if (type == QUALITY_TYPE.LOW) 
		{
			foreach (var p in objects)
			{
				p.gameObject.SetActive(false);
			}

			foreach (var p in components)
			{
				p.enabled = false;
			}
		} 
		else 
		{
			foreach (var p in objects)
			{
				p.gameObject.SetActive(true);
			}

			foreach (var p in components)
			{
				p.enabled = true;
			}
		}
	}
}
