// Stand-in for the PlayFab SDK's JSON layer: JsonWrapper, PlayFabSimpleJson and the JSON objects they hand out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace PlayFab.Json
{
	/// <summary>A parsed JSON object; ToString() gives its JSON text, as the game reads nested values that way.</summary>
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString() { return PlayFabSimpleJson.SerializeObject(this); }
	}

	/// <summary>A parsed JSON array; ToString() gives its JSON text.</summary>
	public class JsonArray : List<object>
	{
		public override string ToString() { return PlayFabSimpleJson.SerializeObject(this); }
	}

	/// <summary>The SDK's JSON entry point.</summary>
	public static class JsonWrapper
	{
		public static T DeserializeObject<T>(string json) { return PlayFabSimpleJson.DeserializeObject<T>(json); }
		public static string SerializeObject(object obj) { return PlayFabSimpleJson.SerializeObject(obj); }
	}

	/// <summary>Reads JSON into the game's classes (public fields and properties, lists, dictionaries, arrays, enums, nullables) and writes objects as JSON.</summary>
	public static class PlayFabSimpleJson
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		/// <summary>
		/// Malformed text throws FormatException from Parse, whereas the SDK's SimpleJson throws
		/// SerializationException for it, so a catch written for one misses the other.
		/// </summary>
		public static T DeserializeObject<T>(string json) { return (T)ToObject(Parse(json), typeof(T)); }

		public static object DeserializeObject(string json, Type type) { return ToObject(Parse(json), type); }

		public static string SerializeObject(object obj) { var sb = new StringBuilder(); Write(sb, obj); return sb.ToString(); }

		// ---- parsing: objects become JsonObject, arrays JsonArray, numbers long or double ----
		public static object Parse(string json)
		{
			if (json == null) return null;
			int i = 0;
			object value = ParseValue(json, ref i);
			SkipSpace(json, ref i);
			if (i < json.Length) throw new FormatException("JSON: unexpected text at " + i);
			return value;
		}

		static void SkipSpace(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

		static object ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length) throw new FormatException("JSON: unexpected end");
			char c = s[i];
			if (c == '{')
			{
				var obj = new JsonObject();
				i++; SkipSpace(s, ref i);
				if (s[i] == '}') { i++; return obj; }
				while (true)
				{
					SkipSpace(s, ref i);
					string key = ParseString(s, ref i);
					SkipSpace(s, ref i);
					if (s[i++] != ':') throw new FormatException("JSON: ':' expected at " + (i - 1));
					obj[key] = ParseValue(s, ref i);
					SkipSpace(s, ref i);
					if (s[i] == ',') { i++; continue; }
					if (s[i++] == '}') return obj;
					throw new FormatException("JSON: ',' or '}' expected at " + (i - 1));
				}
			}
			if (c == '[')
			{
				var arr = new JsonArray();
				i++; SkipSpace(s, ref i);
				if (s[i] == ']') { i++; return arr; }
				while (true)
				{
					arr.Add(ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (s[i] == ',') { i++; continue; }
					if (s[i++] == ']') return arr;
					throw new FormatException("JSON: ',' or ']' expected at " + (i - 1));
				}
			}
			if (c == '"') return ParseString(s, ref i);
			if (string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
			if (string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
			if (string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
			string num = s.Substring(start, i - start);
			long l;
			if (long.TryParse(num, NumberStyles.Integer, Inv, out l)) return l;
			double d;
			if (num.Length > 0 && double.TryParse(num, NumberStyles.Float, Inv, out d)) return d;
			throw new FormatException("JSON: unexpected character at " + start);
		}

		static string ParseString(string s, ref int i)
		{
			if (s[i] != '"') throw new FormatException("JSON: string expected at " + i);
			var sb = new StringBuilder();
			i++;
			while (s[i] != '"')
			{
				char c = s[i++];
				if (c != '\\') { sb.Append(c); continue; }
				c = s[i++];
				switch (c)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
					default: sb.Append(c); break;
				}
			}
			i++;
			return sb.ToString();
		}

		// ---- writing ----
		static void Write(StringBuilder sb, object o)
		{
			if (o == null) { sb.Append("null"); return; }
			if (o is string || o is char || o is Enum) { WriteString(sb, o.ToString()); return; }
			if (o is bool) { sb.Append((bool)o ? "true" : "false"); return; }
			if (o is UnityEngine.Object) { WriteString(sb, ((UnityEngine.Object)o).name); return; }
			if (o is DateTime) { WriteString(sb, ((DateTime)o).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", Inv)); return; }
			if (o is IConvertible) { sb.Append(Convert.ToString(o, Inv)); return; }
			var dict = o as IDictionary;
			if (dict != null)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in dict)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
				return;
			}
			var list = o as IEnumerable;
			if (list != null)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in list)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
				return;
			}
			sb.Append('{');
			bool firstMember = true;
			foreach (MemberInfo m in o.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				object v;
				if (m is FieldInfo) v = ((FieldInfo)m).GetValue(o);
				else if (m is PropertyInfo && ((PropertyInfo)m).CanRead && ((PropertyInfo)m).GetIndexParameters().Length == 0) v = ((PropertyInfo)m).GetValue(o);
				else continue;
				if (v == null) continue;
				if (!firstMember) sb.Append(',');
				firstMember = false;
				WriteString(sb, m.Name);
				sb.Append(':');
				Write(sb, v);
			}
			sb.Append('}');
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		// ---- mapping parsed values onto types; a value that does not fit its member leaves the default ----
		public static object ToObject(object value, Type t)
		{
			if (t == typeof(object)) return value;
			Type under = Nullable.GetUnderlyingType(t);
			if (value == null) return (t.IsValueType && under == null) ? Activator.CreateInstance(t) : null;
			if (under != null) t = under;
			if (t.IsInstanceOfType(value) && !(value is JsonObject) && !(value is JsonArray)) return value;
			try
			{
				if (t == typeof(string)) return (value is JsonObject || value is JsonArray) ? value.ToString() : Convert.ToString(value, Inv);
				if (t.IsEnum) return value is string ? Enum.Parse(t, (string)value, true) : Enum.ToObject(t, Convert.ToInt64(value, Inv));
				if (t == typeof(DateTime)) return DateTime.Parse(value.ToString(), Inv, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
				if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(value, t, Inv);
				if (t.IsAssignableFrom(value.GetType())) return value;
				var arr = value as JsonArray;
				if (arr != null)
				{
					if (t.IsArray)
					{
						Array a = Array.CreateInstance(t.GetElementType(), arr.Count);
						for (int i = 0; i < arr.Count; i++) a.SetValue(ToObject(arr[i], t.GetElementType()), i);
						return a;
					}
					Type elem = GenericArg(t, typeof(List<>), 0);
					if (elem == null) return null;
					var list = (IList)Activator.CreateInstance(t, true);
					foreach (object item in arr) list.Add(ToObject(item, elem));
					return list;
				}
				var obj = value as JsonObject;
				if (obj == null) return null;
				Type valueType = GenericArg(t, typeof(Dictionary<,>), 1);
				if (valueType != null)
				{
					Type keyType = GenericArg(t, typeof(Dictionary<,>), 0);
					var dict = (IDictionary)Activator.CreateInstance(t, true);
					foreach (var pair in obj) dict[ToObject(pair.Key, keyType)] = ToObject(pair.Value, valueType);
					return dict;
				}
				object inst = Activator.CreateInstance(t, true);
				foreach (var pair in obj)
				{
					MemberInfo m = FindMember(t, pair.Key);
					if (m is FieldInfo) ((FieldInfo)m).SetValue(inst, ToObject(pair.Value, ((FieldInfo)m).FieldType));
					else if (m is PropertyInfo) ((PropertyInfo)m).SetValue(inst, ToObject(pair.Value, ((PropertyInfo)m).PropertyType));
				}
				return inst;
			}
			catch (Exception e) when (!(e is TargetInvocationException))
			{
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
		}

		static MemberInfo FindMember(Type t, string name)
		{
			MemberInfo found = null;
			foreach (MemberInfo m in t.GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				bool writable = (m is FieldInfo && !((FieldInfo)m).IsInitOnly) || (m is PropertyInfo && ((PropertyInfo)m).CanWrite && ((PropertyInfo)m).GetIndexParameters().Length == 0);
				if (!writable) continue;
				if (m.Name == name) return m;
				if (found == null && string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)) found = m;
			}
			return found;
		}

		static Type GenericArg(Type t, Type generic, int index)
		{
			for (Type b = t; b != null; b = b.BaseType)
			{
				if (b.IsGenericType && b.GetGenericTypeDefinition() == generic) return b.GetGenericArguments()[index];
			}
			return null;
		}
	}
}
