// Stand-in for the publisher's AMUtils JSON classes (JSON, JSONNode, JSONArray, JSONObject), written over
// System.Text.Json from their callers in src/ (GCCconfigsHandler, GCCStaticData, GccParser): only the members
// the game calls. A missing key gives a node that compares equal to null, so `node["x"] == null` works and
// chains (`node["a"]["b"]`) stay safe.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace AMUtils
{
	public static class JSON
	{
		/// <summary>Parses JSON text; null or blank text gives null. Malformed text throws.</summary>
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return null;
			}
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				return JSONNode.FromElement(doc.RootElement);
			}
		}
	}

	public class JSONNode
	{
		internal enum Kind { Missing, Null, String, Number, Bool, Container }

		internal Kind kind;
		internal string text; // string content, raw number text, or "true"/"false"

		internal JSONNode()
		{
			kind = Kind.Container;
		}

		internal JSONNode(Kind kind, string text)
		{
			this.kind = kind;
			this.text = text;
		}

		internal static readonly JSONNode MissingNode = new JSONNode(Kind.Missing, null);

		internal static JSONNode FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONObject obj = new JSONObject();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj.Add(p.Name, FromElement(p.Value));
					}
					return obj;
				case JsonValueKind.Array:
					JSONArray arr = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
					{
						arr.Add(FromElement(item));
					}
					return arr;
				case JsonValueKind.String:
					return new JSONNode(Kind.String, e.GetString());
				case JsonValueKind.Number:
					return new JSONNode(Kind.Number, e.GetRawText());
				case JsonValueKind.True:
					return new JSONNode(Kind.Bool, "true");
				case JsonValueKind.False:
					return new JSONNode(Kind.Bool, "false");
				default:
					return new JSONNode(Kind.Null, null);
			}
		}

		internal virtual bool IsNullLike
		{
			get { return kind == Kind.Missing || kind == Kind.Null; }
		}

		/// <summary>The value under a key of an object; any other node, or a missing key, gives a missing node.</summary>
		public virtual JSONNode this[string key]
		{
			get { return MissingNode; }
		}

		/// <summary>The i-th item of an array or the i-th value of an object (in file order); otherwise a missing node.</summary>
		public virtual JSONNode this[int index]
		{
			get { return MissingNode; }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		/// <summary>The plain value as text: a string's content, a number's digits, "true"/"false"; "" for a missing node.</summary>
		public virtual string Value
		{
			get
			{
				switch (kind)
				{
					case Kind.String:
					case Kind.Number:
					case Kind.Bool:
						return text;
					case Kind.Null:
						return "null";
					default:
						return string.Empty;
				}
			}
		}

		public virtual int AsInt
		{
			get
			{
				double d = AsDouble;
				return (int)d;
			}
		}

		public virtual float AsFloat
		{
			get { return (float)AsDouble; }
		}

		private double AsDouble
		{
			get
			{
				if (kind == Kind.Bool)
				{
					return text == "true" ? 1 : 0;
				}
				double d;
				if ((kind == Kind.Number || kind == Kind.String)
					&& double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					return d;
				}
				return 0;
			}
		}

		public virtual bool AsBool
		{
			get
			{
				switch (kind)
				{
					case Kind.Bool:
						return text == "true";
					case Kind.Number:
						return AsDouble != 0;
					case Kind.String:
						bool b;
						return bool.TryParse(text, out b) ? b : text.Length > 0;
					default:
						return false;
				}
			}
		}

		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public virtual JSONObject AsObject
		{
			get { return this as JSONObject; }
		}

		/// <summary>JSON text of the node; "" for a missing node.</summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			WriteTo(sb);
			return sb.ToString();
		}

		internal virtual void WriteTo(StringBuilder sb)
		{
			switch (kind)
			{
				case Kind.String:
					WriteString(sb, text);
					break;
				case Kind.Number:
				case Kind.Bool:
					sb.Append(text);
					break;
				case Kind.Null:
					sb.Append("null");
					break;
			}
		}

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
						if (c < 0x20)
						{
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}

		/// <summary>A missing key or a JSON null converts to a null string; anything else to its Value.</summary>
		public static implicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}

		public static implicit operator int(JSONNode node)
		{
			return node == null ? 0 : node.AsInt;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			bool aNull = ReferenceEquals(a, null) || a.IsNullLike;
			JSONNode bn = b as JSONNode;
			bool bNull = ReferenceEquals(b, null) || (!ReferenceEquals(bn, null) && bn.IsNullLike);
			return aNull && bNull;
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> items = new List<JSONNode>();

		internal override bool IsNullLike
		{
			get { return false; }
		}

		internal void Add(JSONNode item)
		{
			items.Add(item);
		}

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : MissingNode; }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override string Value
		{
			get { return string.Empty; }
		}

		internal override void WriteTo(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				items[i].WriteTo(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONObject : JSONNode
	{
		private readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

		internal override bool IsNullLike
		{
			get { return false; }
		}

		internal void Add(string key, JSONNode value)
		{
			members.Add(new KeyValuePair<string, JSONNode>(key, value));
		}

		public override JSONNode this[string key]
		{
			get
			{
				for (int i = 0; i < members.Count; i++)
				{
					if (members[i].Key == key)
					{
						return members[i].Value;
					}
				}
				return MissingNode;
			}
		}

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < members.Count ? members[index].Value : MissingNode; }
		}

		public override int Count
		{
			get { return members.Count; }
		}

		public override string Value
		{
			get { return string.Empty; }
		}

		internal override void WriteTo(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < members.Count; i++)
			{
				if (i > 0) sb.Append(',');
				WriteString(sb, members[i].Key);
				sb.Append(':');
				members[i].Value.WriteTo(sb);
			}
			sb.Append('}');
		}
	}
}
