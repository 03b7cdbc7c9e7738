// Stands in for the SimpleJSON library (namespace SimpleJSON): a JSON parser and read-only node
// tree with only the members src/ calls (GameManager, Localizer, PropertyTable).
// A missing key or out-of-range index gives a "missing" node that compares equal to null.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        /// <summary>
        /// In this stub, indexing a node that is not an object or array gives the missing node.
        /// SimpleJSON's base node returns null instead. Both compare equal to null. This tree is
        /// also read-only: it has no indexer setters, unlike SimpleJSON, where a key or index can
        /// be assigned.
        /// </summary>
        public virtual JSONNode this[string key] { get { return JSONMissing.Instance; } }
        public virtual JSONNode this[int index] { get { return JSONMissing.Instance; } }

        // Text of a string, number or bool ("true"/"false"); "" for arrays and objects.
        public virtual string Value { get { return ""; } }

        public bool AsBool
        {
            get
            {
                bool b;
                if (IsNull) return false;
                if (bool.TryParse(Value, out b)) return b;
                return !string.IsNullOrEmpty(Value);
            }
        }
        public int AsInt { get { return (int)AsDouble; } }
        public float AsFloat { get { return (float)AsDouble; } }
        private double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
            }
        }

        // As in SimpleJSON: a node of another kind gives null, a missing node an empty container.
        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONObject AsObject { get { return this as JSONObject; } }

        internal virtual bool IsNull { get { return false; } }

        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONString(s); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = ReferenceEquals(a, null) || a.IsNull;
            JSONNode bn = b as JSONNode;
            bool bNull = b == null || (bn != null && bn.IsNull);
            if (aNull || bNull) return aNull && bNull;
            string s = b as string;
            if (s != null) return a is JSONString && a.Value == s;
            return false;
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONString : JSONNode
    {
        private readonly string value;
        public JSONString(string value) { this.value = value; }
        public override string Value { get { return value; } }
    }

    public class JSONNumber : JSONNode
    {
        private readonly string text; // the number as written in the source
        public JSONNumber(string text) { this.text = text; }
        /// <summary>
        /// Value gives the number exactly as written, so "1.50" reads "1.50". SimpleJSON stores a
        /// double and prints it back, which turns "1.50" into "1.5".
        /// </summary>
        public override string Value { get { return text; } }
    }

    public class JSONBool : JSONNode
    {
        private readonly bool value;
        public JSONBool(bool value) { this.value = value; }
        public override string Value { get { return value ? "true" : "false"; } }
    }

    // The literal null: compares equal to null, so (string) gives null; Value is "null" as in SimpleJSON.
    public class JSONNull : JSONNode
    {
        public override string Value { get { return "null"; } }
        internal override bool IsNull { get { return true; } }
    }

    // What a missing key or index gives: equal to null, Value null, indexable again.
    internal class JSONMissing : JSONNode
    {
        internal static readonly JSONMissing Instance = new JSONMissing();
        public override string Value { get { return null; } }
        public override JSONArray AsArray { get { return new JSONArray(); } }
        public override JSONObject AsObject { get { return new JSONObject(); } }
        internal override bool IsNull { get { return true; } }
    }

    public class JSONArray : JSONNode, IEnumerable
    {
        private readonly List<JSONNode> items = new List<JSONNode>();
        public int Count { get { return items.Count; } }
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : JSONMissing.Instance; }
        }
        internal void Add(JSONNode node) { items.Add(node); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class JSONObject : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        // In source order; a repeated key replaces the earlier value in place.
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();
        private readonly Dictionary<string, int> index = new Dictionary<string, int>();
        public override JSONNode this[string key]
        {
            get
            {
                int i;
                return key != null && index.TryGetValue(key, out i) ? items[i].Value : JSONMissing.Instance;
            }
        }
        internal void Add(string key, JSONNode node)
        {
            int i;
            var kv = new KeyValuePair<string, JSONNode>(key, node);
            if (index.TryGetValue(key, out i)) items[i] = kv;
            else { index[key] = items.Count; items.Add(kv); }
        }
        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class JSON
    {
        // Parses one JSON value; throws FormatException on malformed text.
        public static JSONNode Parse(string text)
        {
            if (text == null) throw new System.ArgumentNullException("text");
            var p = new Parser(text);
            p.SkipWs();
            if (p.pos < text.Length && text[p.pos] == '\uFEFF') { p.pos++; p.SkipWs(); }
            JSONNode node = p.ParseValue();
            p.SkipWs();
            if (p.pos != text.Length) throw p.Error("unexpected text after the value");
            return node;
        }

        private class Parser
        {
            private readonly string s;
            internal int pos;
            internal Parser(string s) { this.s = s; }

            internal System.FormatException Error(string what)
            {
                return new System.FormatException("JSON: " + what + " at position " + pos);
            }

            internal void SkipWs()
            {
                while (pos < s.Length && (s[pos] == ' ' || s[pos] == '\t' || s[pos] == '\n' || s[pos] == '\r')) pos++;
            }

            private void Expect(char c)
            {
                SkipWs();
                if (pos >= s.Length || s[pos] != c) throw Error("expected '" + c + "'");
                pos++;
            }

            internal JSONNode ParseValue()
            {
                SkipWs();
                if (pos >= s.Length) throw Error("unexpected end");
                char c = s[pos];
                if (c == '{') return ParseObject();
                if (c == '[') return ParseArray();
                if (c == '"') return new JSONString(ParseString());
                if (c == '-' || (c >= '0' && c <= '9')) return ParseNumber();
                if (Word("true")) return new JSONBool(true);
                if (Word("false")) return new JSONBool(false);
                if (Word("null")) return new JSONNull();
                throw Error("unexpected character '" + c + "'");
            }

            private bool Word(string w)
            {
                if (string.CompareOrdinal(s, pos, w, 0, w.Length) != 0) return false;
                pos += w.Length;
                return true;
            }

            private JSONObject ParseObject()
            {
                var obj = new JSONObject();
                pos++;
                SkipWs();
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipWs();
                    if (pos >= s.Length || s[pos] != '"') throw Error("expected a key");
                    string key = ParseString();
                    Expect(':');
                    obj.Add(key, ParseValue());
                    SkipWs();
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect('}');
                    return obj;
                }
            }

            private JSONArray ParseArray()
            {
                var arr = new JSONArray();
                pos++;
                SkipWs();
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true)
                {
                    arr.Add(ParseValue());
                    SkipWs();
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(']');
                    return arr;
                }
            }

            private string ParseString()
            {
                var sb = new StringBuilder();
                pos++; // opening quote
                while (true)
                {
                    if (pos >= s.Length) throw Error("unterminated string");
                    char c = s[pos++];
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    if (pos >= s.Length) throw Error("unterminated escape");
                    char e = s[pos++];
                    switch (e)
                    {
                        case '"': sb.Append('"'); break;
                        case '\\': sb.Append('\\'); break;
                        case '/': sb.Append('/'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u': sb.Append(Hex4()); break; // surrogate pairs arrive as two escapes
                        default: throw Error("bad escape '\\" + e + "'");
                    }
                }
            }

            private char Hex4()
            {
                if (pos + 4 > s.Length) throw Error("short \\u escape");
                int v;
                if (!int.TryParse(s.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v))
                    throw Error("bad \\u escape");
                pos += 4;
                return (char)v;
            }

            private JSONNumber ParseNumber()
            {
                int start = pos;
                if (s[pos] == '-') pos++;
                while (pos < s.Length && "0123456789.eE+-".IndexOf(s[pos]) >= 0) pos++;
                string t = s.Substring(start, pos - start);
                double d;
                if (!double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw Error("bad number '" + t + "'");
                return new JSONNumber(t);
            }
        }
    }
}
