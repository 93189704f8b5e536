// Stand-in for Prime31's global MiniJsonExtensions (used by the Photon code): hashtableFromJson(this string)
// and toJson(this Hashtable), real parsing and writing with System.Text.Json. Objects read as Hashtable, arrays
// as ArrayList, numbers as long when integral else double, plus strings, bools and null; what is not JSON reads as null.
// jsonDecode / jsonEncode are the same conversion for any value: the game's XUtil.MiniJSON hands on to them.
// No namespace `MiniJSON` here on purpose: a global one would hide the game's XUtil.MiniJSON where it is named plain `MiniJSON`.
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json)
	{
		return jsonDecode(json) as Hashtable;
	}

	public static string toJson(this Hashtable obj)
	{
		return jsonEncode(obj);
	}

	public static object jsonDecode(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json ?? ""))
			{
				return read(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string jsonEncode(object obj)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
			{
				write(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private static object read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					table[p.Name] = read(p.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
				{
					list.Add(read(item));
				}
				return list;
			case JsonValueKind.Number:
				return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	private static void write(Utf8JsonWriter w, object value)
	{
		switch (value)
		{
			case null: w.WriteNullValue(); break;
			case string s: w.WriteStringValue(s); break;
			case bool b: w.WriteBooleanValue(b); break;
			case float f: w.WriteNumberValue(f); break;
			case double d: w.WriteNumberValue(d); break;
			case decimal m: w.WriteNumberValue(m); break;
			case ulong u: w.WriteNumberValue(u); break;
			case sbyte or byte or short or ushort or int or uint or long: w.WriteNumberValue(System.Convert.ToInt64(value)); break;
			case IDictionary dict:
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(entry.Key.ToString());
					write(w, entry.Value);
				}
				w.WriteEndObject();
				break;
			case IEnumerable items:
				w.WriteStartArray();
				foreach (object item in items)
				{
					write(w, item);
				}
				w.WriteEndArray();
				break;
			default: w.WriteStringValue(value.ToString()); break;
		}
	}
}
