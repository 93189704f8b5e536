// Stand-in for Stan's Assets common library (SA_Singleton<T> in both spellings the game uses, SA_StatusBar).
// The game's copy of the plug-in mixed versions: the global SA_Singleton<T> and SA.Common.Pattern.SA_Singleton<T>
// are both used, often for the same T; here they share one instance.
using System;
using System.Collections;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	// The existing component, else a new one on a hidden object that outlives scene loads.
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					go.hideFlags = HideFlags.HideInHierarchy;
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
			}
			return instance;
		}
	}

	// Runs a result callback on the next frame, as the plug-ins' native answers arrive.
	internal static void NextFrame(Action action)
	{
		Instance.StartCoroutine(NextFrameRoutine(action));
	}

	static IEnumerator NextFrameRoutine(Action action)
	{
		yield return null;
		action();
	}
}

namespace SA.Common.Pattern
{
	public abstract class SA_Singleton<T> : global::SA_Singleton<T> where T : MonoBehaviour { }
}

// Status line of the plug-ins' demo UI: keeps the text, shows nothing.
public static class SA_StatusBar
{
	public static string text { get; set; }
}
