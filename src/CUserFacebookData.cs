/*
 * Keeps invited user ids without duplicates and a per-user item send time in ticks, which CUser
 * saves in seconds.
 */
using System.Collections.Generic;

public class CUserFacebookData
{
	private List<string> invite_user_ids;

	private Dictionary<string, long> item_send_time;

	public CUserFacebookData()
	{
		invite_user_ids = new List<string>();
		item_send_time = new Dictionary<string, long>();
	}

	/// <summary>
	/// Returns the list object itself, so a caller's changes affect this object and the next save.
	/// </summary>
	public List<string> Invite_user_ids()
	{
		return invite_user_ids;
	}

	public Dictionary<string, long> Item_send_time()
	{
		return item_send_time;
	}

	public void clear()
	{
		invite_user_ids.Clear();
		item_send_time.Clear();
	}

	public void add_invite_user(string user_id)
	{
		if (!invite_user_ids.Contains(user_id))
		{
			invite_user_ids.Add(user_id);
		}
	}

	public void remove_invite_user(string user_id)
	{
		if (invite_user_ids.Contains(user_id))
		{
			invite_user_ids.Remove(user_id);
		}
	}

	/// <summary>
	/// Adds a new id or overwrites its existing time.
	/// </summary>
	public void set_send_time(string user_id, long send_time)
	{
		if (!item_send_time.ContainsKey(user_id))
		{
			item_send_time.Add(user_id, send_time);
		}
		else
		{
			item_send_time[user_id] = send_time;
		}
	}

	/// <summary>
	/// An id with no entry returns 0L.
	/// </summary>
	public long get_send_time(string user_id)
	{
		if (!item_send_time.ContainsKey(user_id))
		{
			return 0L;
		}
		return item_send_time[user_id];
	}
}
