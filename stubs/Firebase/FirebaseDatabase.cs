// Stand-in for Firebase Realtime Database (Firebase.Database): one in-memory JSON tree for the run, with queries, listeners and transactions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class DatabaseException : Exception
    {
        public DatabaseException(string message) : base(message)
        {
        }
    }

    public sealed class DatabaseError
    {
        internal DatabaseError(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; private set; }
        public string Message { get; private set; }
        public string Details { get { return ""; } }
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public DataSnapshot Snapshot { get; private set; }

        /// <summary>
        /// Always null here: the tree is local, nothing can deny a read.
        /// </summary>
        public DatabaseError DatabaseError { get; private set; }
    }

    /// <summary>
    /// An unchanging copy of the data at one location when it was read.
    /// </summary>
    public sealed class DataSnapshot
    {
        private readonly JToken data;

        internal DataSnapshot(string key, JToken data)
        {
            Key = key;
            this.data = data;
        }

        public string Key { get; private set; }

        public bool Exists { get { return data != null; } }

        /// <summary>
        /// A Dictionary&lt;string, object&gt; for a node with children, else a long, double, string
        /// or bool; null where nothing is stored.
        /// </summary>
        public object Value { get { return DatabaseJson.ToPlain(data); } }

        public long ChildrenCount { get { return data is JObject o ? o.Count : 0; } }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                JObject o = data as JObject;
                if (o == null)
                    return new DataSnapshot[0];
                return o.Properties().Select(p => new DataSnapshot(p.Name, p.Value)).ToList();
            }
        }

        public DataSnapshot Child(string path)
        {
            string[] parts = DatabaseJson.Split(path);
            return new DataSnapshot(parts.Length > 0 ? parts[parts.Length - 1] : Key, DatabaseJson.Get(data, parts));
        }

        public bool HasChild(string path)
        {
            return DatabaseJson.Get(data, DatabaseJson.Split(path)) != null;
        }

        public object GetValue(bool useExportFormat)
        {
            return Value;
        }

        /// <summary>
        /// The data as JSON text; null where nothing is stored.
        /// </summary>
        public string GetRawJsonValue()
        {
            return data == null ? null : data.ToString(Formatting.None);
        }
    }

    /// <summary>
    /// The data at a location as a transaction handler sees and changes it.
    /// </summary>
    public sealed class MutableData
    {
        internal JToken data;

        internal MutableData(string key, JToken data)
        {
            Key = key;
            this.data = data;
        }

        public string Key { get; private set; }

        /// <summary>
        /// Read: a fresh Dictionary&lt;string, object&gt; (numbers as long or double), a value, or null.
        /// Set: a dictionary, list or value; null deletes.
        /// </summary>
        public object Value
        {
            get { return DatabaseJson.ToPlain(data); }
            set { data = DatabaseJson.ToToken(value); }
        }

        public bool HasChild(string path)
        {
            return DatabaseJson.Get(data, DatabaseJson.Split(path)) != null;
        }
    }

    public sealed class TransactionResult
    {
        internal MutableData data;

        private TransactionResult()
        {
        }

        public bool IsSuccess { get; private set; }

        public static TransactionResult Success(MutableData resultData)
        {
            return new TransactionResult { IsSuccess = true, data = resultData };
        }

        public static TransactionResult Abort()
        {
            return new TransactionResult { IsSuccess = false };
        }
    }

    public sealed class FirebaseDatabase
    {
        private static FirebaseDatabase defaultInstance;

        internal readonly DatabaseTree tree = new DatabaseTree();

        private FirebaseDatabase()
        {
        }

        public static FirebaseDatabase DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                    defaultInstance = new FirebaseDatabase();
                return defaultInstance;
            }
        }

        public DatabaseReference RootReference { get { return new DatabaseReference(tree, new string[0]); } }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(tree, DatabaseJson.Split(path));
        }
    }

    /// <summary>
    /// A read of a location: all its children by key, or ordered by a child's value and limited.
    /// </summary>
    public class Query
    {
        internal readonly DatabaseTree tree;
        internal readonly string[] path;
        internal readonly string orderByChild;
        internal readonly int limitToFirst;

        internal Query(DatabaseTree tree, string[] path, string orderByChild, int limitToFirst)
        {
            this.tree = tree;
            this.path = path;
            this.orderByChild = orderByChild;
            this.limitToFirst = limitToFirst;
        }

        internal string PathKey { get { return string.Join("/", path); } }

        /// <summary>
        /// The handler is called at once with the current data, then after every change of it.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { tree.AddListener(this, value); }
            remove { tree.RemoveListener(this, value); }
        }

        public Query OrderByChild(string path)
        {
            return new Query(tree, this.path, path, limitToFirst);
        }

        public Query LimitToFirst(int limit)
        {
            return new Query(tree, path, orderByChild, limit);
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.FromResult(tree.Read(this));
        }

        internal bool SameAs(Query other)
        {
            return PathKey == other.PathKey && orderByChild == other.orderByChild && limitToFirst == other.limitToFirst;
        }
    }

    public sealed class DatabaseReference : Query
    {
        internal DatabaseReference(DatabaseTree tree, string[] path) : base(tree, path, null, 0)
        {
        }

        /// <summary>
        /// The last part of the path; null for the root.
        /// </summary>
        public string Key { get { return path.Length > 0 ? path[path.Length - 1] : null; } }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(tree, path.Concat(DatabaseJson.Split(pathString)).ToArray());
        }

        /// <summary>
        /// A child under a new unique key that sorts after the keys pushed before it. Nothing is written.
        /// </summary>
        public DatabaseReference Push()
        {
            return Child(PushId.Next());
        }

        public Task SetValueAsync(object value)
        {
            tree.Write(new[] { new KeyValuePair<string[], JToken>(path, DatabaseJson.ToToken(value)) });
            return Task.CompletedTask;
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            JToken token;
            try
            {
                token = DatabaseJson.Parse(jsonValue);
            }
            catch (JsonException e)
            {
                return Task.FromException(new DatabaseException("Invalid JSON: " + e.Message));
            }
            tree.Write(new[] { new KeyValuePair<string[], JToken>(path, token) });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each key is a path below this location ("Score", "Events/-Key/Score"); all are written at once.
        /// </summary>
        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            List<KeyValuePair<string[], JToken>> writes = new List<KeyValuePair<string[], JToken>>();
            foreach (KeyValuePair<string, object> item in update)
                writes.Add(new KeyValuePair<string[], JToken>(path.Concat(DatabaseJson.Split(item.Key)).ToArray(), DatabaseJson.ToToken(item.Value)));
            tree.Write(writes);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs the handler once on the current data. Success writes its data and gives the new
        /// snapshot; Abort leaves the data and faults the task.
        /// </summary>
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            lock (tree)
            {
                MutableData current = new MutableData(Key, DatabaseJson.Sorted(tree.Get(path)));
                TransactionResult result = transaction(current);
                if (result == null || !result.IsSuccess)
                    return Task.FromException<DataSnapshot>(new DatabaseException("The transaction was aborted by the user."));
                JToken value = result.data != null ? result.data.data : null;
                tree.Write(new[] { new KeyValuePair<string[], JToken>(path, value) });
                return Task.FromResult(new DataSnapshot(Key, DatabaseJson.Sorted(tree.Get(path))));
            }
        }
    }

    /// <summary>
    /// The stored JSON and the listeners on it.
    /// </summary>
    internal sealed class DatabaseTree
    {
        private class Listener
        {
            public Query query;
            public EventHandler<ValueChangedEventArgs> handler;
        }

        private JToken root;
        private readonly List<Listener> listeners = new List<Listener>();

        public JToken Get(string[] path)
        {
            lock (this)
                return DatabaseJson.Get(root, path);
        }

        public DataSnapshot Read(Query query)
        {
            lock (this)
                return new DataSnapshot(query.path.Length > 0 ? query.path[query.path.Length - 1] : null, QueryData(query));
        }

        public void AddListener(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            if (handler == null)
                return;
            DataSnapshot snapshot;
            lock (this)
            {
                listeners.Add(new Listener { query = query, handler = handler });
                snapshot = Read(query);
            }
            handler(query, new ValueChangedEventArgs(snapshot));
        }

        public void RemoveListener(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            lock (this)
            {
                int i = listeners.FindIndex(l => l.handler == handler && l.query.SameAs(query));
                if (i >= 0)
                    listeners.RemoveAt(i);
            }
        }

        /// <summary>
        /// Applies the writes (null deletes), then tells each listener whose data changed.
        /// </summary>
        public void Write(IEnumerable<KeyValuePair<string[], JToken>> writes)
        {
            List<KeyValuePair<Listener, DataSnapshot>> changed = new List<KeyValuePair<Listener, DataSnapshot>>();
            lock (this)
            {
                List<KeyValuePair<string[], JToken>> list = writes.ToList();
                List<Listener> related = listeners.Where(l => list.Any(w => Related(l.query.path, w.Key))).ToList();
                List<JToken> before = related.Select(l => QueryData(l.query)).ToList();
                foreach (KeyValuePair<string[], JToken> w in list)
                    root = SetIn(root, w.Key, 0, w.Value);
                for (int i = 0; i < related.Count; i++)
                {
                    JToken after = QueryData(related[i].query);
                    if (!JToken.DeepEquals(before[i], after))
                        changed.Add(new KeyValuePair<Listener, DataSnapshot>(related[i], new DataSnapshot(related[i].query.path.LastOrDefault(), after)));
                }
            }
            foreach (KeyValuePair<Listener, DataSnapshot> c in changed)
                c.Key.handler(c.Key.query, new ValueChangedEventArgs(c.Value));
        }

        private static bool Related(string[] a, string[] b)
        {
            int n = Math.Min(a.Length, b.Length);
            for (int i = 0; i < n; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }

        private static JToken SetIn(JToken node, string[] path, int i, JToken value)
        {
            if (i == path.Length)
                return value;
            JObject obj = node as JObject ?? new JObject();
            JToken child = obj[path[i]];
            JToken newChild = SetIn(child, path, i + 1, value);
            if (newChild == null)
                obj.Remove(path[i]);
            else if (!ReferenceEquals(child, newChild))
                obj[path[i]] = newChild;
            return obj.Count == 0 ? null : obj;
        }

        /// <summary>
        /// A copy of the data the query sees, children in the query's order.
        /// </summary>
        private JToken QueryData(Query query)
        {
            JToken node = DatabaseJson.Sorted(DatabaseJson.Get(root, query.path));
            JObject obj = node as JObject;
            if (obj == null || (query.orderByChild == null && query.limitToFirst <= 0))
                return node;
            IEnumerable<JProperty> children = obj.Properties();
            if (query.orderByChild != null)
            {
                string[] childPath = DatabaseJson.Split(query.orderByChild);
                children = children.OrderBy(p => DatabaseJson.Get(p.Value, childPath), ValueComparer.Instance).ThenBy(p => p.Name, KeyComparer.Instance);
            }
            if (query.limitToFirst > 0)
                children = children.Take(query.limitToFirst);
            JObject result = new JObject();
            foreach (JProperty p in children.ToList())
                result.Add(p.Name, p.Value.DeepClone());
            return result.Count == 0 ? null : result;
        }
    }

    /// <summary>
    /// Keys in the database's order: whole-number keys first by value, then the rest by text.
    /// </summary>
    internal sealed class KeyComparer : IComparer<string>
    {
        public static readonly KeyComparer Instance = new KeyComparer();

        public int Compare(string a, string b)
        {
            int x, y;
            bool ax = int.TryParse(a, out x) && x.ToString() == a;
            bool by = int.TryParse(b, out y) && y.ToString() == b;
            if (ax && by)
                return x.CompareTo(y);
            if (ax != by)
                return ax ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }
    }

    /// <summary>
    /// Child values in the database's order: missing, false, true, numbers, strings, objects.
    /// </summary>
    internal sealed class ValueComparer : IComparer<JToken>
    {
        public static readonly ValueComparer Instance = new ValueComparer();

        private static int Rank(JToken t)
        {
            if (t == null)
                return 0;
            switch (t.Type)
            {
                case JTokenType.Boolean: return (bool)t ? 2 : 1;
                case JTokenType.Integer:
                case JTokenType.Float: return 3;
                case JTokenType.String: return 4;
                default: return 5;
            }
        }

        public int Compare(JToken a, JToken b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb)
                return ra.CompareTo(rb);
            if (ra == 3)
                return ((double)a).CompareTo((double)b);
            if (ra == 4)
                return string.CompareOrdinal((string)a, (string)b);
            return 0;
        }
    }

    /// <summary>
    /// Unique keys that sort by the time they were made: 8 characters of milliseconds, 12 of counter.
    /// </summary>
    internal static class PushId
    {
        private const string Chars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        private static readonly System.Random random = new System.Random();
        private static long lastTime;
        private static readonly int[] lastRandom = new int[12];

        public static string Next()
        {
            lock (lastRandom)
            {
                long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                if (now <= lastTime)
                {
                    // Same millisecond (or the clock went back): count up so the key still sorts last.
                    now = lastTime;
                    int i = 11;
                    while (i >= 0 && lastRandom[i] == 63)
                    {
                        lastRandom[i] = 0;
                        i--;
                    }
                    if (i >= 0)
                        lastRandom[i]++;
                }
                else
                {
                    for (int i = 0; i < 12; i++)
                        lastRandom[i] = random.Next(64);
                }
                lastTime = now;
                char[] id = new char[20];
                long t = now;
                for (int i = 7; i >= 0; i--)
                {
                    id[i] = Chars[(int)(t % 64)];
                    t /= 64;
                }
                for (int i = 0; i < 12; i++)
                    id[8 + i] = Chars[lastRandom[i]];
                return new string(id);
            }
        }
    }

    /// <summary>
    /// Turning values into the stored JSON and back, as the database keeps them: no empty nodes,
    /// no arrays (lists become children "0", "1", ...), whole numbers as long.
    /// </summary>
    internal static class DatabaseJson
    {
        public static string[] Split(string path)
        {
            return (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static JToken Get(JToken node, string[] path)
        {
            foreach (string part in path)
            {
                JObject obj = node as JObject;
                if (obj == null)
                    return null;
                node = obj[part];
            }
            return node;
        }

        public static JToken Parse(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return Normalize(JToken.ReadFrom(reader));
        }

        public static JToken ToToken(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case JToken t:
                    return Normalize(t);
                case string s:
                    return new JValue(s);
                case bool b:
                    return new JValue(b);
                case char c:
                    return new JValue(c.ToString());
                case float f:
                    return Number(f);
                case double d:
                    return Number(d);
                case decimal m:
                    return Number((double)m);
                case sbyte _:
                case byte _:
                case short _:
                case ushort _:
                case int _:
                case uint _:
                case long _:
                    return new JValue(Convert.ToInt64(value));
                case ulong u:
                    return Number(u);
                case IDictionary dictionary:
                    JObject obj = new JObject();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        JToken child = ToToken(entry.Value);
                        if (child != null)
                            obj[entry.Key.ToString()] = child;
                    }
                    return obj.Count == 0 ? null : obj;
                case IEnumerable list:
                    JObject items = new JObject();
                    int index = 0;
                    foreach (object item in list)
                    {
                        JToken child = ToToken(item);
                        if (child != null)
                            items[index.ToString()] = child;
                        index++;
                    }
                    return items.Count == 0 ? null : items;
                default:
                    return Normalize(JToken.FromObject(value));
            }
        }

        private static JToken Number(double d)
        {
            if (Math.Floor(d) == d && Math.Abs(d) < 9007199254740992d)
                return new JValue((long)d);
            return new JValue(d);
        }

        private static JToken Normalize(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    JObject obj = new JObject();
                    foreach (JProperty p in ((JObject)token).Properties())
                    {
                        JToken child = Normalize(p.Value);
                        if (child != null)
                            obj[p.Name] = child;
                    }
                    return obj.Count == 0 ? null : obj;
                case JTokenType.Array:
                    JObject items = new JObject();
                    int index = 0;
                    foreach (JToken item in (JArray)token)
                    {
                        JToken child = Normalize(item);
                        if (child != null)
                            items[index.ToString()] = child;
                        index++;
                    }
                    return items.Count == 0 ? null : items;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.Integer:
                    return new JValue((long)token);
                case JTokenType.Float:
                    return Number((double)token);
                case JTokenType.Boolean:
                    return new JValue((bool)token);
                default:
                    return new JValue(token.ToString());
            }
        }

        /// <summary>
        /// A deep copy with every node's children in key order.
        /// </summary>
        public static JToken Sorted(JToken token)
        {
            JObject obj = token as JObject;
            if (obj == null)
                return token == null ? null : token.DeepClone();
            JObject result = new JObject();
            foreach (JProperty p in obj.Properties().OrderBy(p => p.Name, KeyComparer.Instance))
                result.Add(p.Name, Sorted(p.Value));
            return result;
        }

        public static object ToPlain(JToken token)
        {
            if (token == null)
                return null;
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties())
                        dictionary[p.Name] = ToPlain(p.Value);
                    return dictionary;
                case JTokenType.Integer:
                    return (long)token;
                case JTokenType.Float:
                    return (double)token;
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                    return null;
                default:
                    return (string)token;
            }
        }
    }
}
