// Small working replacement for the Firebase Firestore client (namespace Firebase.Firestore).
// Documents come from a JSON file named by the setting FIRESTORE_DATA: an object whose keys are
// collection names and whose values are arrays of documents. With no setting or no file the
// query's task faults, as it would with no connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Firestore
{
    public class FirebaseFirestore
    {
        public static FirebaseFirestore DefaultInstance { get; } = new FirebaseFirestore();

        public CollectionReference Collection(string path) => new CollectionReference(path);
    }

    public class Query
    {
        readonly string collection;
        readonly Func<JsonElement, bool> keep;

        internal Query(string collection, Func<JsonElement, bool> keep)
        {
            this.collection = collection;
            this.keep = keep;
        }

        public Query WhereGreaterThan(string fieldPath, object value) =>
            new Query(collection, doc => keep(doc) && doc.TryGetProperty(fieldPath, out JsonElement field) &&
                field.ValueKind == JsonValueKind.Number && field.GetDouble() > Convert.ToDouble(value));

        public Task<QuerySnapshot> GetSnapshotAsync() => Task.Run(() =>
        {
            string file = Environment.GetEnvironmentVariable("FIRESTORE_DATA");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                throw new InvalidOperationException("Firestore is unavailable: no data file");
            using JsonDocument data = JsonDocument.Parse(File.ReadAllText(file));
            var documents = new List<DocumentSnapshot>();
            if (data.RootElement.TryGetProperty(collection, out JsonElement docs))
                documents.AddRange(docs.EnumerateArray().Where(keep).Select(d => new DocumentSnapshot(d.Clone())));
            return new QuerySnapshot(documents);
        });
    }

    public class CollectionReference : Query
    {
        internal CollectionReference(string path) : base(path, doc => true) { }
    }

    public class QuerySnapshot
    {
        readonly List<DocumentSnapshot> documents;

        internal QuerySnapshot(List<DocumentSnapshot> documents) => this.documents = documents;

        public int Count => documents.Count;

        public IEnumerable<DocumentSnapshot> Documents => documents;
    }

    public class DocumentSnapshot
    {
        readonly JsonElement data;

        internal DocumentSnapshot(JsonElement data) => this.data = data;

        public bool ContainsField(string field) => data.TryGetProperty(field, out _);

        /// <summary>int and List&lt;object&gt; (a JSON array); a field the document lacks throws.</summary>
        public T GetValue<T>(string field)
        {
            if (!data.TryGetProperty(field, out JsonElement value))
                throw new InvalidOperationException("Field not found: " + field);
            return (T)Convert(value, typeof(T));
        }

        static object Convert(JsonElement value, Type type)
        {
            if (type == typeof(int)) return value.GetInt32();
            if (value.ValueKind == JsonValueKind.Array) return value.EnumerateArray().Select(e => Convert(e, typeof(object))).ToList();
            if (value.ValueKind == JsonValueKind.Number) return value.TryGetInt64(out long whole) ? whole : value.GetDouble();
            if (value.ValueKind == JsonValueKind.String) return value.GetString();
            // Maps, booleans and nulls throw here, while the Firestore client reads them as a
            // dictionary, a bool and null.
            throw new InvalidCastException("Field cannot be read as " + type.Name);
        }
    }
}
