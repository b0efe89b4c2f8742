// Stand-in of the Prime31 plugin's JSON helper: dictionaries, lists and strings, written with ", " between members
// and items and no space after ':'.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Prime31
{
	public static class Json
	{
		public static string jsonEncode(object obj)
		{
			var sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object o)
		{
			switch (o)
			{
				case null: sb.Append("null"); break;
				case string s: sb.Append(JsonSerializer.Serialize(s)); break;
				case bool b: sb.Append(b ? "true" : "false"); break;
				case IDictionary d:
					sb.Append('{');
					var first = true;
					foreach (DictionaryEntry e in d)
					{
						if (!first) sb.Append(", ");
						first = false;
						Write(sb, e.Key.ToString());
						sb.Append(':');
						Write(sb, e.Value);
					}
					sb.Append('}');
					break;
				case IEnumerable list:
					sb.Append('[');
					var firstItem = true;
					foreach (var item in list)
					{
						if (!firstItem) sb.Append(", ");
						firstItem = false;
						Write(sb, item);
					}
					sb.Append(']');
					break;
				default: sb.Append(System.Convert.ToString(o, CultureInfo.InvariantCulture)); break;
			}
		}

		internal static object Decode(string json) => Read(JsonDocument.Parse(json).RootElement);

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) d[p.Name] = Read(p.Value);
					return d;
				case JsonValueKind.Array:
					var l = new List<object>();
					foreach (var i in e.EnumerateArray()) l.Add(Read(i));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out var n) ? n : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
