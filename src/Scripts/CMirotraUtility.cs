using System.Globalization;
using UnityEngine;

/// <summary>
/// 공용 유틸리티.
/// </summary>
public static class CMirotraUtility
{
	public const string ZERO = "0";

	// "RRGGBB" 또는 "RRGGBBAA" ('#' 허용)
	public static Color hexToColor(string hex)
	{
		hex = hex.TrimStart('#');
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a = (hex.Length >= 8) ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	// 1,000 단위 콤마
	public static string convert_to_comma(long value)
	{
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// 모든 자손에서 이름으로 찾는다 (깊이 우선).
	public static GameObject find_about_all_children(GameObject root, string name)
	{
		Transform found = find_child(root.transform, name);
		return (found != null) ? found.gameObject : null;
	}

	private static Transform find_child(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = find_child(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static void quit()
	{
		Application.Quit();
	}
}
