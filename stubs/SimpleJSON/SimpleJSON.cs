// Stand-in for SimpleJSON: JSON.Parse and read-only JSONNode access, over Newtonsoft's JSON reader.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    /// <summary>
    /// A parsed JSON value. A missing key or index gives a node that equals null, whose Value is "".
    /// </summary>
    public class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly JToken token;

        private JSONNode(JToken token)
        {
            this.token = token;
        }

        /// <summary>
        /// Null or empty text gives a null node.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return new JSONNode(null);
            using (JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
                return new JSONNode(JToken.ReadFrom(reader));
        }

        private bool IsMissing { get { return token == null || token.Type == JTokenType.Null; } }

        public bool IsObject { get { return token is JObject; } }
        public bool IsArray { get { return token is JArray; } }
        public bool IsNull { get { return IsMissing; } }

        public int Count { get { return token is JContainer c && !(token is JProperty) ? c.Count : 0; } }

        public JSONNode this[string aKey]
        {
            get { return new JSONNode(token is JObject o ? o[aKey] : null); }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (token is JArray a)
                    return new JSONNode(aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null);
                if (token is JObject o)
                {
                    JProperty p = o.Properties().ElementAtOrDefault(aIndex);
                    return new JSONNode(p != null ? p.Value : null);
                }
                return new JSONNode(null);
            }
        }

        /// <summary>
        /// The text of a string, number or bool; "" for a missing or null node; JSON for the rest.
        /// </summary>
        public string Value
        {
            get
            {
                if (IsMissing)
                    return "";
                switch (token.Type)
                {
                    case JTokenType.String:
                        return (string)token;
                    case JTokenType.Integer:
                    case JTokenType.Float:
                        return ((double)token).ToString("R", CultureInfo.InvariantCulture);
                    case JTokenType.Boolean:
                        return (bool)token ? "true" : "false";
                    default:
                        return token.ToString(Formatting.None);
                }
            }
        }

        public int AsInt { get { return (int)AsDouble; } }

        public float AsFloat { get { return (float)AsDouble; } }

        public double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0d;
            }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                    return b;
                return !string.IsNullOrEmpty(Value) && Value != "0";
            }
        }

        /// <summary>
        /// Each entry of an object (by key) or array (key "").
        /// </summary>
        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            if (token is JObject o)
            {
                foreach (JProperty p in o.Properties().ToList())
                    yield return new KeyValuePair<string, JSONNode>(p.Name, new JSONNode(p.Value));
            }
            else if (token is JArray a)
            {
                foreach (JToken item in a.ToList())
                    yield return new KeyValuePair<string, JSONNode>("", new JSONNode(item));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The node as JSON text ("null" for a missing one).
        /// </summary>
        public override string ToString()
        {
            return IsMissing ? "null" : token.ToString(Formatting.None);
        }

        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = ReferenceEquals(a, null) || a.IsMissing;
            if (b == null)
                return aNull;
            if (b is JSONNode other)
                return aNull ? other.IsMissing : !other.IsMissing && JToken.DeepEquals(a.token, other.token);
            return false;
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
            return IsMissing ? 0 : token.ToString(Formatting.None).GetHashCode();
        }
    }
}
