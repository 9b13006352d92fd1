// Stand-in for SimpleJSON: JSONNode.Parse and read-only JSONNode access, over Newtonsoft's JSON reader.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// A parsed JSON value. A missing key gives a node that shows as "null".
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

        public JSONNode this[string aKey]
        {
            get { return new JSONNode(token is JObject o ? o[aKey] : null); }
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
    }
}
