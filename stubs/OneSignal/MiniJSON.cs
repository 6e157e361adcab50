// Stand-in for the MiniJSON serializer bundled with OneSignal (OneSignalPush.MiniJSON): dictionaries, lists and primitives to JSON.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// Only serializes; MiniJSON also parses JSON with Deserialize, which this stub lacks.
        /// </summary>
        public static string Serialize(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v)
        {
            if (v == null)
            {
                sb.Append("null");
            }
            else if (v is string || v is char || v is Enum)
            {
                WriteString(sb, v.ToString());
            }
            else if (v is bool b)
            {
                sb.Append(b ? "true" : "false");
            }
            else if (v is IDictionary dict)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in dict)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    WriteString(sb, e.Key.ToString());
                    sb.Append(':');
                    Write(sb, e.Value);
                }
                sb.Append('}');
            }
            else if (v is IEnumerable list)
            {
                sb.Append('[');
                bool first = true;
                foreach (var x in list)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(sb, x);
                }
                sb.Append(']');
            }
            else if (v is float f)
            {
                sb.Append(f.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (v is double || v is decimal || v is int || v is uint || v is long || v is ulong || v is short || v is ushort || v is byte || v is sbyte)
            {
                sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(sb, v.ToString());
            }
        }

        static void WriteString(StringBuilder sb, string s) => UnityEngine.JsonUtility.WriteString(sb, s);
    }
}
