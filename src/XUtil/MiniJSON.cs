using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace XUtil
{
	/// <summary>
	/// 작은 JSON 파서/작성기.
	/// object → Hashtable, array → ArrayList, 정수 → long, 실수 → double, string, bool, null.
	/// 잘못된 JSON 이면 null 을 돌려준다.
	/// </summary>
	public class MiniJSON
	{
		public static object jsonDecode(string json)
		{
			if (json == null)
				return null;

			int index = (json.Length > 0 && json[0] == '\uFEFF') ? 1 : 0;	// BOM
			bool success = true;
			object value = parse_value(json, ref index, ref success);
			skip_white(json, ref index);
			if (!success || index != json.Length)
				return null;

			return value;
		}

		public static string jsonEncode(object json)
		{
			StringBuilder builder = new StringBuilder();
			write_value(json, builder);
			return builder.ToString();
		}

		//-- decode
		static void skip_white(string json, ref int index)
		{
			while (index < json.Length && char.IsWhiteSpace(json[index]))
				index++;
		}

		static object parse_value(string json, ref int index, ref bool success)
		{
			skip_white(json, ref index);
			if (index >= json.Length)
			{
				success = false;
				return null;
			}

			char c = json[index];
			if (c == '{')
				return parse_object(json, ref index, ref success);
			if (c == '[')
				return parse_array(json, ref index, ref success);
			if (c == '"')
				return parse_string(json, ref index, ref success);
			if (c == '-' || char.IsDigit(c))
				return parse_number(json, ref index, ref success);
			if (string.CompareOrdinal(json, index, "true", 0, 4) == 0)
			{
				index += 4;
				return true;
			}
			if (string.CompareOrdinal(json, index, "false", 0, 5) == 0)
			{
				index += 5;
				return false;
			}
			if (string.CompareOrdinal(json, index, "null", 0, 4) == 0)
			{
				index += 4;
				return null;
			}

			success = false;
			return null;
		}

		static Hashtable parse_object(string json, ref int index, ref bool success)
		{
			Hashtable table = new Hashtable();
			index++;	// {
			skip_white(json, ref index);
			if (index < json.Length && json[index] == '}')
			{
				index++;
				return table;
			}

			while (success)
			{
				skip_white(json, ref index);
				if (index >= json.Length || json[index] != '"')
					break;
				string name = parse_string(json, ref index, ref success);
				skip_white(json, ref index);
				if (!success || index >= json.Length || json[index] != ':')
					break;
				index++;
				object value = parse_value(json, ref index, ref success);
				if (!success)
					break;
				table[name] = value;

				skip_white(json, ref index);
				if (index < json.Length && json[index] == ',')
				{
					index++;
					continue;
				}
				if (index < json.Length && json[index] == '}')
				{
					index++;
					return table;
				}
				break;
			}

			success = false;
			return null;
		}

		static ArrayList parse_array(string json, ref int index, ref bool success)
		{
			ArrayList array = new ArrayList();
			index++;	// [
			skip_white(json, ref index);
			if (index < json.Length && json[index] == ']')
			{
				index++;
				return array;
			}

			while (success)
			{
				object value = parse_value(json, ref index, ref success);
				if (!success)
					break;
				array.Add(value);

				skip_white(json, ref index);
				if (index < json.Length && json[index] == ',')
				{
					index++;
					continue;
				}
				if (index < json.Length && json[index] == ']')
				{
					index++;
					return array;
				}
				break;
			}

			success = false;
			return null;
		}

		static string parse_string(string json, ref int index, ref bool success)
		{
			StringBuilder builder = new StringBuilder();
			index++;	// "
			while (index < json.Length)
			{
				char c = json[index++];
				if (c == '"')
					return builder.ToString();
				if (c != '\\')
				{
					builder.Append(c);
					continue;
				}
				if (index >= json.Length)
					break;

				c = json[index++];
				switch (c)
				{
				case 'b': builder.Append('\b'); break;
				case 'f': builder.Append('\f'); break;
				case 'n': builder.Append('\n'); break;
				case 'r': builder.Append('\r'); break;
				case 't': builder.Append('\t'); break;
				case 'u':
					int code;
					if (index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
					{
						success = false;
						return null;
					}
					builder.Append((char)code);
					index += 4;
					break;
				default: builder.Append(c); break;	// \" \\ \/
				}
			}

			success = false;
			return null;
		}

		static object parse_number(string json, ref int index, ref bool success)
		{
			int start = index;
			while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) >= 0)
				index++;
			string text = json.Substring(start, index - start);

			// 정수는 long, 소수/지수나 long 을 넘는 값은 double.
			long integer;
			if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
				return integer;

			double number;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number;

			success = false;
			return null;
		}

		//-- encode
		static void write_value(object value, StringBuilder builder)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string || value is char || value is Enum)
			{
				write_string(value.ToString(), builder);
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				bool first = true;
				builder.Append('{');
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					if (!first)
						builder.Append(',');
					write_string(entry.Key.ToString(), builder);
					builder.Append(':');
					write_value(entry.Value, builder);
					first = false;
				}
				builder.Append('}');
			}
			else if (value is IEnumerable)
			{
				bool first = true;
				builder.Append('[');
				foreach (object item in (IEnumerable)value)
				{
					if (!first)
						builder.Append(',');
					write_value(item, builder);
					first = false;
				}
				builder.Append(']');
			}
			else if (is_number(value))
			{
				builder.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
			}
			else
			{
				write_string(value.ToString(), builder);
			}
		}

		static bool is_number(object value)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.SByte: case TypeCode.Byte:
			case TypeCode.Int16: case TypeCode.UInt16:
			case TypeCode.Int32: case TypeCode.UInt32:
			case TypeCode.Int64: case TypeCode.UInt64:
			case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
				return true;
			}
			return false;
		}

		static void write_string(string text, StringBuilder builder)
		{
			builder.Append('"');
			foreach (char c in text)
			{
				switch (c)
				{
				case '"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\b': builder.Append("\\b"); break;
				case '\f': builder.Append("\\f"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				default:
					if (c < ' ')
						builder.Append("\\u").Append(((int)c).ToString("x4"));
					else
						builder.Append(c);
					break;
				}
			}
			builder.Append('"');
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
