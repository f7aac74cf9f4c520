// Replaces the SimpleJSON library (outside code, not served by any registry): a small JSON tree with
// SimpleJSON's API and behaviour as the game uses it. Parsing is lenient like SimpleJSON's (unquoted keys
// and values are accepted: "{a : 1, b : x|y}"); ToString writes compact JSON, object keys in order.
// A missing key or index reads as a "lazy" node that == null; assigning into it creates it in its parent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}

	public abstract class JSONNode
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(null, null); } set { } }
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(null, null); } set { } }
		public virtual string Value { get { return ""; } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<string> Keys { get { return Enumerable.Empty<string>(); } }
		public virtual IEnumerable<JSONNode> Childs { get { return Enumerable.Empty<JSONNode>(); } }
		public virtual JSONNode Remove(string aKey) { return null; }

		// true for a missing (not yet created) node and for JSON null: such a node == null
		internal virtual bool IsNullish { get { return false; } }
		// the node to store when this one is put into a container
		internal virtual JSONNode Stored { get { return this; } }
		// sets the value of a number/bool/string node (a missing node creates itself first)
		internal virtual void SetData(string text, JSONData.Kind kind) { }

		public virtual int AsInt
		{
			get
			{
				int i; double d;
				if (int.TryParse(Value, NumberStyles.Integer, Inv, out i)) return i;
				if (double.TryParse(Value, NumberStyles.Float, Inv, out d) && d > int.MinValue - 1.0 && d < int.MaxValue + 1.0) return (int)d;
				return 0;
			}
			set { SetData(value.ToString(Inv), JSONData.Kind.Number); }
		}
		public virtual double AsDouble
		{
			get { double d; return double.TryParse(Value, NumberStyles.Float, Inv, out d) ? d : 0.0; }
			set { SetData(value.ToString(Inv), double.IsFinite(value) ? JSONData.Kind.Number : JSONData.Kind.String); }
		}
		public virtual float AsFloat
		{
			get { float f; return float.TryParse(Value, NumberStyles.Float, Inv, out f) ? f : 0f; }
			set { SetData(value.ToString(Inv), float.IsFinite(value) ? JSONData.Kind.Number : JSONData.Kind.String); }
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
		internal abstract void Write(StringBuilder sb);

		public static implicit operator JSONNode(string s) { return s == null ? JSONData.Null() : new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (b == null) return ReferenceEquals(a, null) || a.IsNullish;
			if (ReferenceEquals(a, null)) return b is JSONNode n && n.IsNullish;
			return false;
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		internal static void WriteString(StringBuilder sb, string s)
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
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		/// <summary>Parses JSON text (leniently, as SimpleJSON does). Empty text gives null; broken text throws.</summary>
		public static JSONNode Parse(string aJSON)
		{
			var p = new Parser(aJSON ?? "");
			p.SkipWs();
			if (p.AtEnd) return null;
			JSONNode result = p.ParseValue();
			p.SkipWs();
			if (!p.AtEnd) throw p.Error("unexpected text after the value");
			return result;
		}

		sealed class Parser
		{
			static readonly Regex Number = new Regex(@"^-?(0|[1-9][0-9]*)(\.[0-9]+)?([eE][+-]?[0-9]+)?$");
			readonly string s;
			int i;
			public Parser(string text) { s = text; }
			public bool AtEnd { get { return i >= s.Length; } }
			public Exception Error(string what) { return new FormatException("JSON Parse: " + what + " at " + i); }

			public void SkipWs()
			{
				while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == '\uFEFF')) i++;
			}

			char Next()
			{
				SkipWs();
				if (AtEnd) throw Error("unexpected end");
				return s[i];
			}

			public JSONNode ParseValue()
			{
				char c = Next();
				if (c == '{')
				{
					var obj = new JSONClass();
					i++;
					while (Next() != '}')
					{
						string key = Next() == '"' ? ReadString() : ReadBare(":,{}[]");
						if (Next() != ':') throw Error("':' expected");
						i++;
						obj[key] = ParseValue();
						if (Next() == ',') i++;
						else if (s[i] != '}') throw Error("',' or '}' expected");
					}
					i++;
					return obj;
				}
				if (c == '[')
				{
					var arr = new JSONArray();
					i++;
					while (Next() != ']')
					{
						arr[-1] = ParseValue();
						if (Next() == ',') i++;
						else if (s[i] != ']') throw Error("',' or ']' expected");
					}
					i++;
					return arr;
				}
				if (c == '"') return new JSONData(ReadString());
				if (c == ',' || c == ':' || c == '}' || c == ']') throw Error("value expected");
				string bare = ReadBare(",}]");
				if (bare == "null") return JSONData.Null();
				if (bare == "true" || bare == "false") return new JSONData(bare, JSONData.Kind.Bool);
				return new JSONData(bare, Number.IsMatch(bare) ? JSONData.Kind.Number : JSONData.Kind.String);
			}

			// an unquoted token (SimpleJSON accepts these): up to a stop character, trimmed
			string ReadBare(string stops)
			{
				int start = i;
				while (i < s.Length && stops.IndexOf(s[i]) < 0 && s[i] != '"') i++;
				string token = s.Substring(start, i - start).Trim();
				if (token.Length == 0) throw Error("token expected");
				return token;
			}

			string ReadString()
			{
				var sb = new StringBuilder();
				i++;
				while (true)
				{
					if (AtEnd) throw Error("unterminated string");
					char c = s[i++];
					if (c == '"') return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					if (AtEnd) throw Error("unterminated string");
					c = s[i++];
					switch (c)
					{
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'u':
							int code;
							if (i + 4 > s.Length || !int.TryParse(s.AsSpan(i, 4), NumberStyles.HexNumber, Inv, out code))
								throw Error("bad \\u escape");
							sb.Append((char)code);
							i += 4;
							break;
						default: sb.Append(c); break; // \" \\ \/ and anything else: the character itself
					}
				}
			}
		}
	}

	/// <summary>A JSON object; keys keep their order.</summary>
	public class JSONClass : JSONNode
	{
		readonly OrderedDictionary<string, JSONNode> dict = new OrderedDictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get { JSONNode n; return dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey); }
			set { dict[aKey] = Store(value); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < dict.Count ? dict.GetAt(aIndex).Value : new JSONLazyCreator(null, null); }
		}
		public override int Count { get { return dict.Count; } }
		public override IEnumerable<string> Keys { get { return dict.Keys.ToList(); } }
		public override IEnumerable<JSONNode> Childs { get { return dict.Values.ToList(); } }
		public override JSONNode Remove(string aKey)
		{
			JSONNode n;
			return dict.Remove(aKey, out n) ? n : null;
		}

		internal static JSONNode Store(JSONNode value)
		{
			value = ReferenceEquals(value, null) ? null : value.Stored;
			return ReferenceEquals(value, null) ? JSONData.Null() : value;
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (var kv in dict)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, kv.Key);
				sb.Append(':');
				kv.Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	/// <summary>A JSON array. Setting index -1 or an index past the end appends.</summary>
	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONLazyCreator(this, null); }
			set
			{
				if (aIndex >= 0 && aIndex < list.Count) list[aIndex] = JSONClass.Store(value);
				else list.Add(JSONClass.Store(value));
			}
		}
		public override int Count { get { return list.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return list.ToList(); } }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int k = 0; k < list.Count; k++)
			{
				if (k > 0) sb.Append(',');
				list[k].Write(sb);
			}
			sb.Append(']');
		}
	}

	/// <summary>A string, number, bool (or JSON null) value. Numbers keep their text.</summary>
	public class JSONData : JSONNode
	{
		public enum Kind { String, Number, Bool, Null }
		string text;
		Kind kind;

		public JSONData(string aData) { text = aData ?? ""; kind = aData == null ? Kind.Null : Kind.String; }
		internal JSONData(string aText, Kind aKind) { SetData(aText, aKind); }
		internal static JSONData Null() { return new JSONData(null); }

		public override string Value { get { return text; } }
		internal override bool IsNullish { get { return kind == Kind.Null; } }
		internal override void SetData(string aText, Kind aKind) { text = aText ?? ""; kind = aText == null ? Kind.Null : aKind; }

		internal override void Write(StringBuilder sb)
		{
			if (kind == Kind.String) WriteString(sb, text);
			else sb.Append(kind == Kind.Null ? "null" : text);
		}
	}

	/// <summary>
	/// What reading a missing key or index gives: == null, Value "", ToString "" (as in SimpleJSON).
	/// Assigning into it creates it in its parent: an int index makes an array, a string key an object,
	/// AsInt/AsFloat/AsDouble/Value a value. After that it stands for the created node.
	/// </summary>
	internal class JSONLazyCreator : JSONNode
	{
		readonly JSONNode parent; // null: detached (nothing to create it in)
		readonly string key;      // null: append to the parent array
		JSONNode made;

		public JSONLazyCreator(JSONNode aParent, string aKey) { parent = aParent; key = aKey; }

		JSONNode Make(JSONNode fresh)
		{
			if (made is not null) return made;
			made = fresh;
			if (parent is not null)
			{
				if (key != null) parent[key] = fresh;
				else parent[-1] = fresh;
			}
			return made;
		}

		public override JSONNode this[string aKey]
		{
			get { return made is not null ? made[aKey] : new JSONLazyCreator(this, aKey); }
			set { Make(new JSONClass())[aKey] = value; }
		}
		public override JSONNode this[int aIndex]
		{
			get { return made is not null ? made[aIndex] : new JSONLazyCreator(this, null); }
			set { Make(new JSONArray())[aIndex] = value; }
		}
		public override string Value { get { return made is not null ? made.Value : ""; } }
		public override int Count { get { return made is not null ? made.Count : 0; } }
		public override IEnumerable<string> Keys { get { return made is not null ? made.Keys : base.Keys; } }
		public override IEnumerable<JSONNode> Childs { get { return made is not null ? made.Childs : base.Childs; } }
		public override JSONNode Remove(string aKey) { return made is not null ? made.Remove(aKey) : null; }

		internal override bool IsNullish { get { return made is null || made.IsNullish; } }
		internal override JSONNode Stored { get { return made; } }
		internal override void SetData(string text, JSONData.Kind kind) { Make(new JSONData("")).SetData(text, kind); }
		internal override void Write(StringBuilder sb) { if (made is not null) made.Write(sb); }
	}
}
