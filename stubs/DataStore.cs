// Stand-in for DevExpress XPO's data store: an in-memory database ("XpoProvider=InMemoryDataStore")
// that stands in for the database server. A commit works on copies of the tables it touches and
// puts them in place only when it succeeds, under one lock.
using DevExpress.Xpo.DB.Helpers;

namespace DevExpress.Xpo.DB {
    public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }

    public interface IDataStore {
        string[] GetStorageTablesList();
        void UpdateSchema(IEnumerable<string> tables);
        IReadOnlyDictionary<object, Dictionary<string, object>> SelectData(string table);
        void ModifyData(Action<Func<string, InMemoryTable>> change);
    }

    public class InMemoryDataStore(AutoCreateOption autoCreateOption) : IDataStore {
        readonly Dictionary<string, InMemoryTable> tables = [];
        bool CanCreate => autoCreateOption is AutoCreateOption.DatabaseAndSchema or AutoCreateOption.SchemaOnly;
        InMemoryTable Table(string name) {
            if (tables.TryGetValue(name, out var table)) return table;
            if (!CanCreate) throw new InvalidOperationException($"Table '{name}' does not exist (AutoCreateOption.{autoCreateOption}).");
            return tables[name] = new InMemoryTable();
        }
        public string[] GetStorageTablesList() { lock (tables) return [.. tables.Keys]; }
        public void UpdateSchema(IEnumerable<string> names) {
            lock (tables) if (CanCreate) foreach (var name in names) Table(name);
        }
        public IReadOnlyDictionary<object, Dictionary<string, object>> SelectData(string table) { lock (tables) return Table(table).Rows; }
        public void ModifyData(Action<Func<string, InMemoryTable>> change) {
            lock (tables) {
                var copies = new Dictionary<string, InMemoryTable>();
                change(name => copies.TryGetValue(name, out var copy) ? copy : copies[name] = Table(name).Copy());
                foreach (var (name, copy) in copies) tables[name] = copy;
            }
        }
    }
}

namespace DevExpress.Xpo.DB.Helpers {
    /// <summary>Rows by key, each a map of column to value; a row is replaced, never changed in place.</summary>
    public class InMemoryTable {
        public Dictionary<object, Dictionary<string, object>> Rows { get; private init; } = [];
        public int LastKey { get; set; }
        internal InMemoryTable Copy() => new() { Rows = new(Rows), LastKey = LastKey };
    }
}
