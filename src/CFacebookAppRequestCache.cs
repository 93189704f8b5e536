/*
 * Holds two lists of Facebook app requests filled by CFacebookManager; get_requests returns a new
 * list of those in a given state, with invite entries first, then gift entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class CFacebookAppRequestCache : CSingletonMonobehaviour<CFacebookAppRequestCache>
{
	public List<FB_AppRequest> send_items;
	public List<FB_AppRequest> invite_this_app;

	void Awake()
	{
		this.send_items = new List<FB_AppRequest>();
		this.invite_this_app = new List<FB_AppRequest>();
	}

	public List<FB_AppRequest> get_requests(FB_AppRequestState state)
	{
		List<FB_AppRequest> list = new List<FB_AppRequest>();
		list.Clear();
		
		foreach (FB_AppRequest req in this.invite_this_app)
		{
			if(req.State == state)
			{
				list.Add(req);
			}
		}

		foreach (FB_AppRequest req in this.send_items)
		{
			if (req.State == state)
			{
				list.Add(req);
			}
		}

		return list;
	}
}
