// Stand-in for the MiniJSON plug-in: objects decode to Hashtable, arrays to ArrayList, numbers to
// double. The framework's JSON reader and writer do the parsing and the writing.
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJSON
{
	/// <summary>Null for text that is not JSON.</summary>
	public static object jsonDecode(string json)
	{
		if (json == null) return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Convert(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	/// <summary>Writes dictionaries as objects, other collections as arrays, numbers, strings, booleans and null.</summary>
	public static string jsonEncode(object value)
	{
		var stream = new MemoryStream();
		using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			Write(writer, value);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	static void Write(Utf8JsonWriter w, object value)
	{
		if (value == null) w.WriteNullValue();
		else if (value is string) w.WriteStringValue((string)value);
		else if (value is bool) w.WriteBooleanValue((bool)value);
		else if (value is IDictionary)
		{
			w.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				w.WritePropertyName(entry.Key.ToString());
				Write(w, entry.Value);
			}
			w.WriteEndObject();
		}
		else if (value is IEnumerable)
		{
			w.WriteStartArray();
			foreach (object item in (IEnumerable)value) Write(w, item);
			w.WriteEndArray();
		}
		else if (value is System.IConvertible && !(value is char) && !(value is System.Enum))
			w.WriteNumberValue(System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
		else w.WriteStringValue(value.ToString());
	}
}
