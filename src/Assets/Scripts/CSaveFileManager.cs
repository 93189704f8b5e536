/*
 * Keeps one string under a fixed PlayerPrefs key, writes it to disk straight away, and loads an
 * empty string when nothing is stored.
 */
using UnityEngine;

public class CSaveFileManager : CSingleton<CSaveFileManager> {
	public const string MAIN_SNAPSHOP_FILENAME = "hrk_userinfo_d1";
	
	public void save(string data)
	{
		PlayerPrefs.SetString (MAIN_SNAPSHOP_FILENAME, data);
		PlayerPrefs.Save ();
	}

	public string load()
	{
		if (!PlayerPrefs.HasKey (MAIN_SNAPSHOP_FILENAME))
		{
			return string.Empty;
		}

		return PlayerPrefs.GetString (MAIN_SNAPSHOP_FILENAME);
	}
}
