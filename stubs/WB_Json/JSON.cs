// Replacement for the WB_Json library: a small JSON tree with the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace WB_Json
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            int i = 0;
            JSONNode node = ReadValue(text, ref i);
            return node;
        }

        private static void SkipWs(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        private static JSONNode ReadValue(string s, ref int i)
        {
            SkipWs(s, ref i);
            if (i >= s.Length) return null;
            char c = s[i];
            if (c == '{')
            {
                var obj = new JSONObject();
                i++;
                SkipWs(s, ref i);
                if (s[i] == '}') { i++; return obj; }
                while (true)
                {
                    SkipWs(s, ref i);
                    string key = ReadString(s, ref i);
                    SkipWs(s, ref i);
                    i++; // ':'
                    obj.Add(key, ReadValue(s, ref i));
                    SkipWs(s, ref i);
                    if (s[i++] == '}') return obj;
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                i++;
                SkipWs(s, ref i);
                if (s[i] == ']') { i++; return arr; }
                while (true)
                {
                    arr.Add(ReadValue(s, ref i));
                    SkipWs(s, ref i);
                    if (s[i++] == ']') return arr;
                }
            }
            if (c == '"') return new JSONString(ReadString(s, ref i));
            int start = i;
            while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
            string word = s.Substring(start, i - start);
            if (word == "true" || word == "false") return new JSONBool(word == "true");
            if (word == "null") return new JSONNull();
            return new JSONNumber(word);
        }

        private static string ReadString(string s, ref int i)
        {
            var sb = new StringBuilder();
            i++; // opening quote
            while (s[i] != '"')
            {
                char c = s[i++];
                if (c == '\\')
                {
                    char e = s[i++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 't': sb.Append('\t'); break;
                        case 'r': sb.Append('\r'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
                        default: sb.Append(e); break;
                    }
                }
                else sb.Append(c);
            }
            i++;
            return sb.ToString();
        }

        internal static string Quote(string v)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in v)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.Append('"').ToString();
        }
    }

    public abstract class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        public virtual JSONNode this[int index] { get { return new JSONLazy(); } set { } }
        public virtual JSONNode this[string key] { get { return new JSONLazy(); } set { } }
        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return ""; } set { } }

        public virtual double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }
        public int AsInt { get { return (int)AsDouble; } }
        public float AsFloat { get { return (float)AsDouble; } }
        public virtual long AsLong
        {
            get
            {
                long l;
                return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)AsDouble;
            }
        }
        public virtual bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b)) return b;
                return AsDouble != 0;
            }
        }

        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { yield break; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = a is null || a is JSONLazy || a is JSONNull;
            if (b is null) return aNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONObject : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public void Add(string key, JSONNode value)
        {
            int i = items.FindIndex(p => p.Key == key);
            if (i >= 0) items[i] = new KeyValuePair<string, JSONNode>(key, value);
            else items.Add(new KeyValuePair<string, JSONNode>(key, value));
        }

        public override JSONNode this[string key]
        {
            get { int i = items.FindIndex(p => p.Key == key); return i >= 0 ? items[i].Value : new JSONLazy(); }
            set { Add(key, value); }
        }
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index].Value : new JSONLazy(); }
            set { items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value); }
        }
        public override int Count { get { return items.Count; } }
        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return items.GetEnumerator(); }

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(JSON.Quote(items[i].Key)).Append(':').Append(items[i].Value == null ? "null" : items[i].Value.ToString());
            }
            return sb.Append('}').ToString();
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public void Add(JSONNode value) { items.Add(value); }
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONLazy(); }
            set { items[index] = value; }
        }
        public override int Count { get { return items.Count; } }
        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (var n in items) yield return new KeyValuePair<string, JSONNode>(string.Empty, n);
        }

        public override string ToString()
        {
            var sb = new StringBuilder("[");
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(items[i] == null ? "null" : items[i].ToString());
            }
            return sb.Append(']').ToString();
        }
    }

    public class JSONString : JSONNode
    {
        private string data;
        public JSONString(string value) { data = value; }
        public override string Value { get { return data; } set { data = value; } }
        public override string ToString() { return JSON.Quote(data); }
    }

    public class JSONNumber : JSONNode
    {
        private readonly string data;
        public JSONNumber(string value) { data = value; }
        public override string Value { get { return data; } }
        public override string ToString() { return data; }
    }

    public class JSONBool : JSONNode
    {
        private readonly bool data;
        public JSONBool(bool value) { data = value; }
        public override string Value { get { return data ? "true" : "false"; } }
        public override bool AsBool { get { return data; } }
        public override string ToString() { return Value; }
    }

    public class JSONNull : JSONNode
    {
        public override string ToString() { return "null"; }
    }

    /// <summary>What a missing key or index reads as: equal to null, "" and 0.</summary>
    public class JSONLazy : JSONNode
    {
        public override string ToString() { return ""; }
    }
}

namespace WB
{
    /// <summary>The WB namespace is empty; this marker lets `using WB;` resolve.</summary>
    internal static class NamespaceMarker { }
}
