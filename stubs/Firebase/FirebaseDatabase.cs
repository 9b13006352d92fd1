// Stand-in for Firebase Realtime Database (Firebase.Database): one in-memory JSON tree for the run, with ordered queries, listeners and transactions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public sealed class DatabaseError
    {
        public string Message { get; internal set; }
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        public DataSnapshot Snapshot { get; internal set; }

        /// <summary>
        /// Always null here: the tree is local, nothing can deny a read.
        /// </summary>
        public DatabaseError DatabaseError => null;
    }

    /// <summary>
    /// An unchanging copy of the data at one location when it was read, its children in the
    /// read's order.
    /// </summary>
    public sealed class DataSnapshot
    {
        private readonly JToken data;

        internal DataSnapshot(string key, JToken data)
        {
            Key = key;
            this.data = data;
        }

        public string Key { get; }

        public IEnumerable<DataSnapshot> Children => (data as JObject)?.Properties().Select(p => new DataSnapshot(p.Name, p.Value)) ?? Enumerable.Empty<DataSnapshot>();

        public DataSnapshot Child(string path) => new DataSnapshot(Tree.Split(path).LastOrDefault(), Tree.Get(data, Tree.Split(path)));

        /// <summary>
        /// A Dictionary&lt;string, object&gt; for a node with children, else a long, double, string or
        /// bool; null where nothing is stored.
        /// </summary>
        public object GetValue(bool useExportFormat) => Tree.Plain(data);

        public string GetRawJsonValue() => data?.ToString(Formatting.None);
    }

    /// <summary>
    /// The data at a location as a transaction handler sees and changes it.
    /// </summary>
    public sealed class MutableData
    {
        internal JToken data;

        /// <summary>
        /// Read as GetValue gives it; set to a dictionary or a value, null deletes.
        /// </summary>
        public object Value
        {
            get => Tree.Plain(data);
            set => data = Tree.Token(value);
        }

        public bool HasChild(string path) => Tree.Get(data, Tree.Split(path)) != null;
    }

    public sealed class TransactionResult
    {
        internal MutableData data;

        public static TransactionResult Success(MutableData resultData) => new TransactionResult { data = resultData };

        public static TransactionResult Abort() => new TransactionResult();
    }

    public sealed class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference RootReference => new DatabaseReference(new string[0]);
    }

    /// <summary>
    /// A read of a location: its children by key, or ordered by a child's value, and limited.
    /// </summary>
    public class Query
    {
        internal readonly string[] path;
        internal readonly string orderBy;
        internal readonly int limit;

        internal Query(string[] path, string orderBy, int limit)
        {
            this.path = path;
            this.orderBy = orderBy;
            this.limit = limit;
        }

        /// <summary>
        /// The handler is called at once with the current data, then after every change of it.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                Tree.listeners.Add((this, value));
                value(this, new ValueChangedEventArgs { Snapshot = Snapshot() });
            }
            remove => Tree.listeners.RemoveAll(l => l.handler == value && l.query.Spec == Spec);
        }

        private string Spec => string.Join("/", path) + "?" + orderBy + limit;

        public Query OrderByChild(string path) => new Query(this.path, path, limit);

        public Query LimitToFirst(int limit) => new Query(path, orderBy, limit);

        public Task<DataSnapshot> GetValueAsync() => Task.FromResult(Snapshot());

        internal DataSnapshot Snapshot() => new DataSnapshot(path.LastOrDefault(), Tree.Read(this));
    }

    public sealed class DatabaseReference : Query
    {
        private static int pushed;

        internal DatabaseReference(string[] path) : base(path, null, 0)
        {
        }

        public string Key => path.LastOrDefault();

        public DatabaseReference Child(string pathString) => new DatabaseReference(path.Concat(Tree.Split(pathString)).ToArray());

        /// <summary>
        /// A child under a new unique key that sorts after the keys pushed before it. Nothing is written.
        /// </summary>
        public DatabaseReference Push() => Child("-K" + (++pushed).ToString("D8"));

        public Task SetValueAsync(object value) => Tree.Write((path, Tree.Token(value)));

        public Task SetRawJsonValueAsync(string jsonValue) => Tree.Write((path, JToken.Parse(jsonValue)));

        /// <summary>
        /// Each key is a path below this location ("Score", "Events/-Key/Score"); all are written at once.
        /// </summary>
        public Task UpdateChildrenAsync(IDictionary<string, object> update) => Tree.Write(update.Select(u => (path.Concat(Tree.Split(u.Key)).ToArray(), Tree.Token(u.Value))).ToArray());

        /// <summary>
        /// Runs the handler once on the current data. Success writes its data and gives the new
        /// snapshot; Abort leaves the data and faults the task.
        /// </summary>
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            TransactionResult result = transaction(new MutableData { data = Tree.Read(this) });
            if (result.data == null)
                return Task.FromException<DataSnapshot>(new FirebaseException("The transaction was aborted by the user."));
            Tree.Write((path, result.data.data));
            return GetValueAsync();
        }
    }

    /// <summary>
    /// The stored JSON and the listeners on it. Keys are kept in text order.
    /// </summary>
    internal static class Tree
    {
        private static JObject root = new JObject();
        internal static readonly List<(Query query, EventHandler<ValueChangedEventArgs> handler)> listeners = new List<(Query, EventHandler<ValueChangedEventArgs>)>();

        public static string[] Split(string path) => path.Split('/', StringSplitOptions.RemoveEmptyEntries);

        public static JToken Get(JToken node, IEnumerable<string> path)
        {
            foreach (string part in path)
                node = (node as JObject)?[part];
            return node;
        }

        /// <summary>
        /// The value as stored JSON: whole numbers as long, other numbers as double.
        /// </summary>
        public static JToken Token(object value) => value == null ? null : JToken.Parse(JsonConvert.SerializeObject(value));

        public static object Plain(JToken token) => token is JObject o ? o.ToObject<Dictionary<string, object>>() : (token as JValue)?.Value;

        /// <summary>
        /// A copy of the data the query sees, children in the query's order.
        /// </summary>
        public static JToken Read(Query query)
        {
            JToken node = Get(root, query.path);
            if (!(node is JObject obj))
                return node?.DeepClone();
            IEnumerable<JProperty> children = obj.Properties().OrderBy(p => p.Name, StringComparer.Ordinal);
            if (query.orderBy != null)
                children = children.OrderBy(p => Get(p.Value, Split(query.orderBy)), Comparer<JToken>.Create(Compare));
            if (query.limit > 0)
                children = children.Take(query.limit);
            return new JObject(children.ToList());
        }

        /// <summary>
        /// Child values in the database's order: missing, booleans, numbers, strings, objects.
        /// </summary>
        private static int Compare(JToken a, JToken b)
        {
            int rank = Rank(a).CompareTo(Rank(b));
            return rank != 0 ? rank : Rank(a) switch
            {
                1 => ((bool)a).CompareTo((bool)b),
                2 => ((double)a).CompareTo((double)b),
                3 => string.CompareOrdinal((string)a, (string)b),
                _ => 0
            };
        }

        private static int Rank(JToken t) => t?.Type switch
        {
            null => 0,
            JTokenType.Boolean => 1,
            JTokenType.Integer or JTokenType.Float => 2,
            JTokenType.String => 3,
            _ => 4
        };

        /// <summary>
        /// Applies the writes (null deletes), then tells each listener whose data changed.
        /// </summary>
        public static Task Write(params (string[] path, JToken value)[] writes)
        {
            var before = listeners.Select(l => (l.query, l.handler, data: Read(l.query))).ToList();
            foreach (var (path, value) in writes)
            {
                JObject node = root;
                foreach (string part in path.SkipLast(1))
                    node = (JObject)(node[part] as JObject ?? (node[part] = new JObject()));
                if (path.Length == 0)
                    root = value as JObject ?? new JObject();
                else if (value == null)
                    node.Remove(path[^1]);
                else
                    node[path[^1]] = value;
            }
            foreach (var l in before.Where(l => !JToken.DeepEquals(l.data, Read(l.query))))
                l.handler(l.query, new ValueChangedEventArgs { Snapshot = l.query.Snapshot() });
            return Task.CompletedTask;
        }
    }
}
