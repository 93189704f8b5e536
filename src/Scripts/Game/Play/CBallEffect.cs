using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 공에 붙은 이펙트(꼬리, 궤적, 마구) 켜고 끄기. 이펙트는 공 아래 같은 이름의 자식.
/// </summary>
public class CBallEffect : MonoBehaviour
{
	private List<GameObject> active_list = new List<GameObject>();

	public void set_visible_tail(string name, bool flag)
	{
		set_visible(name, flag);
	}

	public void set_visible_trajectory(string name, bool flag)
	{
		set_visible(name, flag);
	}

	public void set_visible_magic_ball(string name, bool flag)
	{
		set_visible(name, flag);
	}

	public void hide_active_list()
	{
		for (int i = 0; i < active_list.Count; ++i)
		{
			if (active_list[i] != null)
			{
				active_list[i].SetActive(false);
			}
		}
		active_list.Clear();
	}

	private void set_visible(string name, bool flag)
	{
		GameObject effect = CMirotraUtility.find_about_all_children(gameObject, name);
		if (effect == null)
		{
			return;
		}

		effect.SetActive(flag);
		if (flag && !active_list.Contains(effect))
		{
			active_list.Add(effect);
		}
		else if (!flag)
		{
			active_list.Remove(effect);
		}
	}
}
