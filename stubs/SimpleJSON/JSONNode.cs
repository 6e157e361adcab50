// Stand-in for the SimpleJSON library's node types (written from the game's calls: parse, index, patch, serialise).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            // Here a key asked of a string, number, bool or null node gives a placeholder whose
            // Value is "" and which equals null, whereas SimpleJSON's base node returns null
            // itself, so reading Value from it there throws.
            get { return new JSONLazyCreator(); }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(); }
        }

        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<string> Keys { get { return Array.Empty<string>(); } }
        public virtual string Value { get { return ""; } }
        public JSONObject AsObject { get { return this as JSONObject; } }
        public JSONArray AsArray { get { return this as JSONArray; } }

        internal abstract void Write(StringBuilder sb, int indent, int level);

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb, 0, 0);
            return sb.ToString();
        }

        public string ToString(int aIndent)
        {
            var sb = new StringBuilder();
            Write(sb, aIndent, 0);
            return sb.ToString();
        }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? new JSONNull() : new JSONString(s);
        }

        static bool IsNullLike(object o)
        {
            return ReferenceEquals(o, null) || o is JSONNull || o is JSONLazyCreator;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            bool aNull = IsNullLike(a), bNull = IsNullLike(b);
            return aNull || bNull ? aNull && bNull : a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Only reference equality here, so a JSONString compared with the same text, or a number
        /// or bool node compared with an equal value, is not equal; SimpleJSON's value nodes
        /// compare by value.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static void Quote(StringBuilder sb, string s) => UnityEngine.JsonUtility.WriteString(sb, s);

        internal static void NewLine(StringBuilder sb, int indent, int level)
        {
            if (indent > 0)
            {
                sb.Append('\n').Append(' ', indent * level);
            }
        }

        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null)
            {
                throw new ArgumentNullException(nameof(aJSON));
            }
            int pos = 0;
            JSONNode node = ParseValue(aJSON, ref pos);
            SkipSpace(aJSON, ref pos);
            // Text left after the value is an error here; SimpleJSON's parser does not reject it.
            if (pos != aJSON.Length)
            {
                throw Fail(aJSON, pos, "unexpected text after the value");
            }
            return node;
        }

        static Exception Fail(string s, int pos, string what)
        {
            return new FormatException("JSON parse error at " + pos + ": " + what);
        }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
            {
                pos++;
            }
        }

        static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c)
            {
                throw Fail(s, pos, "expected '" + c + "'");
            }
            pos++;
        }

        static JSONNode ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length)
            {
                throw Fail(s, pos, "unexpected end");
            }
            char c = s[pos];
            if (c == '{')
            {
                var obj = new JSONObject();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != '"')
                    {
                        throw Fail(s, pos, "expected a key");
                    }
                    string key = ParseString(s, ref pos);
                    Expect(s, ref pos, ':');
                    obj[key] = ParseValue(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']')
                {
                    pos++;
                    return arr;
                }
                while (true)
                {
                    arr.list.Add(ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(s, ref pos, ']');
                    return arr;
                }
            }
            if (c == '"')
            {
                return new JSONString(ParseString(s, ref pos));
            }
            foreach (var word in new[] { "true", "false", "null" })
            {
                if (string.CompareOrdinal(s, pos, word, 0, word.Length) == 0)
                {
                    pos += word.Length;
                    return word == "null" ? new JSONNull() : new JSONBool(word == "true");
                }
            }
            int start = pos;
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
            {
                pos++;
            }
            double d;
            if (pos == start || !double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                throw Fail(s, start, "unexpected character '" + c + "'");
            }
            return new JSONNumber(d);
        }

        static string ParseString(string s, ref int pos)
        {
            var sb = new StringBuilder();
            pos++;
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '"')
                {
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (pos >= s.Length)
                {
                    break;
                }
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > s.Length)
                        {
                            throw Fail(s, pos, "short \\u escape");
                        }
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw Fail(s, pos, "unterminated string");
        }
    }

    public class JSONObject : JSONNode
    {
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                return dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator();
            }
            set { dict[aKey] = value ?? new JSONNull(); }
        }

        public override int Count { get { return dict.Count; } }
        public override IEnumerable<string> Keys { get { return new List<string>(dict.Keys); } }

        internal override void Write(StringBuilder sb, int indent, int level)
        {
            sb.Append('{');
            bool first = true;
            foreach (var kv in dict)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                NewLine(sb, indent, level + 1);
                Quote(sb, kv.Key);
                sb.Append(indent > 0 ? ": " : ":");
                kv.Value.Write(sb, indent, level + 1);
            }
            if (!first)
            {
                NewLine(sb, indent, level);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= list.Count ? new JSONLazyCreator() : list[aIndex]; }
        }

        public override int Count { get { return list.Count; } }

        internal override void Write(StringBuilder sb, int indent, int level)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                NewLine(sb, indent, level + 1);
                list[i].Write(sb, indent, level + 1);
            }
            if (list.Count > 0)
            {
                NewLine(sb, indent, level);
            }
            sb.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        readonly string data;

        public JSONString(string aData)
        {
            data = aData;
        }

        public override string Value { get { return data; } }

        internal override void Write(StringBuilder sb, int indent, int level)
        {
            Quote(sb, data);
        }
    }

    public class JSONNumber : JSONNode
    {
        readonly double data;

        public JSONNumber(double aData)
        {
            data = aData;
        }

        public override string Value { get { return data.ToString("R", CultureInfo.InvariantCulture); } }

        internal override void Write(StringBuilder sb, int indent, int level)
        {
            sb.Append(Value);
        }
    }

    public class JSONBool : JSONNode
    {
        readonly bool data;

        public JSONBool(bool aData)
        {
            data = aData;
        }

        public override string Value { get { return data ? "true" : "false"; } }

        internal override void Write(StringBuilder sb, int indent, int level)
        {
            sb.Append(Value);
        }
    }

    public class JSONNull : JSONNode
    {
        public override string Value { get { return "null"; } }

        internal override void Write(StringBuilder sb, int indent, int level)
        {
            sb.Append("null");
        }
    }

    /// <summary>
    /// This placeholder keeps no parent or key here, so assigning through it, as in node["a"]["b"]
    /// = x for a missing "a", changes nothing; in SimpleJSON the lazy creator adds the new object
    /// to its parent on such a write.
    /// </summary>
    internal class JSONLazyCreator : JSONNode
    {
        internal override void Write(StringBuilder sb, int indent, int level)
        {
            sb.Append("null");
        }
    }
}
