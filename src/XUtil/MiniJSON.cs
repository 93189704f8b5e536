namespace XUtil
{
	/// <summary>
	/// 작은 JSON 파서/작성기 (변환은 MiniJsonExtensions 에 넘긴다).
	/// object → Hashtable, array → ArrayList, 정수 → long, 실수 → double, string, bool, null.
	/// 잘못된 JSON 이면 null 을 돌려준다.
	/// </summary>
	public class MiniJSON
	{
		public static object jsonDecode(string json)
		{
			return MiniJsonExtensions.jsonDecode(json);
		}

		public static string jsonEncode(object json)
		{
			return MiniJsonExtensions.jsonEncode(json);
		}
	}

	/// <summary>
	/// string.jsonDecode() 확장.
	/// </summary>
	public static class MiniJSONStringExtension
	{
		public static object jsonDecode(this string json)
		{
			return MiniJSON.jsonDecode(json);
		}
	}
}
