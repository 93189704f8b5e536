// Stand-in for NGUI 3.x (Tasharen): Localization (the game's CSV: keys in column 0, one column per language)
// and UILocalize (puts Localization.Get(key) on the UILabel of its object).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Localization
{
	static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static string[] mLanguages = new string[0];
	static int mLanguageIndex = -1;
	static string mLanguage;

	// Unset: the one saved in PlayerPrefs "Language", else the CSV's first language.
	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage)) Select(PlayerPrefs.GetString("Language", mLanguages.Length > 0 ? mLanguages[0] : "English"));
			return mLanguage;
		}
		set { if (mLanguage != value) Select(value); }
	}

	// A language the CSV has becomes the saved one and every UILocalize in the scene follows it;
	// any other leaves Get answering the keys themselves, as NGUI does.
	static void Select(string value)
	{
		mLanguage = value;
		mLanguageIndex = System.Array.IndexOf(mLanguages, value);
		if (mLanguageIndex < 0) return;
		PlayerPrefs.SetString("Language", value);
		foreach (var loc in Object.FindObjectsOfType<UILocalize>()) loc.localize();
	}

	public static bool LoadCSV(TextAsset asset)
	{
		if (asset == null) return false;
		List<string[]> rows = ReadCSV(asset.text);
		if (rows.Count == 0 || rows[0].Length < 2) return false;
		mLanguages = rows[0].Skip(1).ToArray();
		mDictionary.Clear();
		foreach (var row in rows.Skip(1))
			if (row[0].Length > 0) mDictionary[row[0]] = row.Skip(1).ToArray();
		Select(string.IsNullOrEmpty(mLanguage) ? PlayerPrefs.GetString("Language", mLanguages[0]) : mLanguage);
		return true;
	}

	// Text of the key in the current language (the first language's when that cell is empty); a missing key gives the key.
	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(mLanguage)) _ = language;
		string[] vals;
		if (key != null && mLanguageIndex >= 0 && mDictionary.TryGetValue(key, out vals) && mLanguageIndex < vals.Length)
			return string.IsNullOrEmpty(vals[mLanguageIndex]) ? vals[0] : vals[mLanguageIndex];
		return key;
	}

	// Rows of comma-separated fields; a quoted field may hold commas, line breaks and "" for a quote. Blank lines are skipped,
	// and a written \n becomes a line break (as NGUI's ByteReader does).
	static List<string[]> ReadCSV(string text)
	{
		var rows = new List<string[]>();
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false;
		void end_field() { row.Add(field.ToString().Replace("\\n", "\n")); field.Clear(); }
		void end_row()
		{
			end_field();
			if (row.Count > 1 || row[0].Length > 0) rows.Add(row.ToArray());
			row = new List<string>();
		}
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') end_field();
			else if (c == '\r' || c == '\n') { if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i; end_row(); }
			else field.Append(c);
		}
		end_row();
		return rows;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	void OnEnable() { if (mStarted) OnLocalize(); }
	void Start() { mStarted = true; OnLocalize(); }

	// Also sent by the game after it changes `key`. An empty key takes the label's text as the key.
	void OnLocalize()
	{
		UILabel lbl = GetComponent<UILabel>();
		if (lbl == null) return;
		if (string.IsNullOrEmpty(key)) key = lbl.text;
		if (!string.IsNullOrEmpty(key)) lbl.text = Localization.Get(key);
	}
	internal void localize() { OnLocalize(); }
}
