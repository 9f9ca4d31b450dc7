// Stand-in for DevExpress XPO's Session: a unit of work over the data store of XpoDefault.DataLayer.
// It keeps one instance per key, sees only what was committed, and writes its changes at CommitChanges.
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo {
    public class Session {
        const string ObjectType = "ObjectType";
        readonly DB.IDataStore store = XpoDefault.DataLayer.ConnectionProvider;
        readonly List<XPBaseObject> objects = [];
        readonly Dictionary<(Type, object), XPBaseObject> byKey = [];
        readonly HashSet<XPBaseObject> fresh = [], dirty = [], deleted = [];
        readonly HashSet<(XPBaseObject, XPMemberInfo)> loaded = [];
        readonly Dictionary<(XPBaseObject, XPMemberInfo), List<XPBaseObject>> links = [];
        readonly HashSet<(XPMemberInfo, XPBaseObject, XPBaseObject)> added = [], removed = [];
        internal bool Loading { get; private set; }

        internal void Add(XPBaseObject o) { objects.Add(o); fresh.Add(o); dirty.Add(o); }
        internal void Changed(XPBaseObject o) => dirty.Add(o);
        static XPClassInfo Of(object o) => XPClassInfo.Of(o.GetType());
        static object KeyOf(XPBaseObject o) => Of(o).Key.Property.GetValue(o);
        static object ToStore(object value) => value is XPBaseObject o ? KeyOf(o) : value;

        XPBaseObject Load(XPClassInfo info, object key) {
            if (key == null) return null;
            if (byKey.TryGetValue((info.Root.Type, key), out var o)) return o;
            if (!store.SelectData(info.Root.Table).TryGetValue(key, out var row)) return null;
            var type = Type.GetType((string)row[ObjectType]);
            var wasLoading = Loading;
            Loading = true;
            try {
                o = (XPBaseObject)Activator.CreateInstance(type, this);
                objects.Add(o);
                byKey[(info.Root.Type, key)] = o;
                foreach (var level in XPClassInfo.Of(type).Levels) {
                    var values = store.SelectData(level.Table)[key];
                    foreach (var m in level.Own.Where(m => m.ElementType == null))
                        m.Property.SetValue(o, m.ReferenceType == null ? values[m.Column] : Load(XPClassInfo.Of(m.ReferenceType), values[m.Column]));
                }
            } finally {
                Loading = wasLoading;
            }
            return o;
        }

        /// <summary>The committed objects of a class and its subclasses, those that fit the criterion.</summary>
        internal List<object> GetObjects(Type type, BinaryOperator criterion) {
            var info = XPClassInfo.Of(type);
            var keys = store.SelectData(info.Table).Keys;
            if (criterion != null) {
                var m = info.Members.First(m => m.Name == criterion.PropertyName);
                var rows = store.SelectData(m.Owner.Table);
                keys = keys.Where(k => Equals(rows[k][m.Column], ToStore(criterion.Value)));
            }
            return keys.Select(k => Load(info, k)).Where(o => o != null && !deleted.Contains(o)).ToList<object>();
        }
        /// <summary>
        /// Only a single BinaryOperator, or null for all objects, is handled here, and any other
        /// criteria type fails the cast, whereas XPO's FindObject evaluates any CriteriaOperator.
        /// </summary>
        public T FindObject<T>(CriteriaOperator criteria) => (T)GetObjects(typeof(T), (BinaryOperator)criteria).FirstOrDefault();
        public T GetObjectByKey<T>(object key) where T : class =>
            Load(XPClassInfo.Of(typeof(T)), key) is T o && !deleted.Contains(o as XPBaseObject) ? o : null;

        internal IEnumerable<object> GetCollection(XPBaseObject owner, XPMemberInfo m) {
            var reference = m.Partner;
            if (m.ManyToMany) return LinkList(owner, m);
            if (!fresh.Contains(owner) && loaded.Add((owner, m)))
                GetObjects(reference.Owner.Type, new BinaryOperator(reference.Name, owner));
            return objects.Where(o => !deleted.Contains(o) && m.ElementType.IsInstanceOfType(o) && reference.Property.GetValue(o) == owner);
        }
        List<XPBaseObject> LinkList(XPBaseObject owner, XPMemberInfo m) {
            if (links.TryGetValue((owner, m), out var list)) return list;
            list = links[(owner, m)] = [];
            if (fresh.Contains(owner)) return list;
            var key = KeyOf(owner);
            foreach (var row in store.SelectData(m.Association).Values.Where(r => Equals(r[m.Name], key)))
                list.Add(Load(XPClassInfo.Of(m.ElementType), row[m.Partner.Name]));
            list.RemoveAll(o => o == null || deleted.Contains(o));
            return list;
        }
        internal void Link(XPBaseObject owner, XPMemberInfo m, XPBaseObject item, bool add) {
            var partner = m.Partner;
            if (!m.ManyToMany) {
                partner.Property.SetValue(item, add ? owner : null);
                return;
            }
            var list = LinkList(owner, m);
            if (list.Contains(item) == add) return;
            var other = LinkList(item, partner);
            if (add) { list.Add(item); other.Add(owner); } else { list.Remove(item); other.Remove(owner); }
            foreach (var op in new[] { (m, owner, item), (partner, item, owner) })
                if (!(add ? removed : added).Remove(op)) (add ? added : removed).Add(op);
        }

        /// <summary>Deletes the object with what its aggregated collections hold; clears the references and
        /// drops the links of its other associations.</summary>
        public void Delete(object theObject) {
            var o = (XPBaseObject)theObject;
            // In this stub a delete only marks the object and reaches the store at CommitChanges,
            // whereas an XPO Session outside an explicit transaction writes the deletion at once.
            if (!deleted.Add(o)) return;
            foreach (var m in Of(o).Members.Where(m => m.ElementType != null))
                foreach (XPBaseObject item in GetCollection(o, m).ToList())
                    if (m.Aggregated) Delete(item); else Link(o, m, item, false);
        }

        public void CommitChanges() {
            var save = dirty.Where(o => !deleted.Contains(o)).ToList();
            foreach (var o in save) o.OnSaving();
            foreach (var o in save)
                foreach (var m in Of(o).Members.Where(m => m.Property.GetValue(o) is string s && s.Length > m.Size))
                    throw new InvalidOperationException($"{m.Owner.Type.Name}.{m.Name} is longer than its size {m.Size}.");
            var keyed = new List<XPBaseObject>();
            try {
                store.ModifyData(table => {
                    foreach (var o in save.Where(o => fresh.Contains(o) && Of(o).Key.Key.AutoGenerate)) {
                        Of(o).Key.Property.SetValue(o, ++table(Of(o).Root.Table).LastKey);
                        keyed.Add(o);
                    }
                    foreach (var o in deleted.Where(o => !fresh.Contains(o)))
                        foreach (var level in Of(o).Levels) table(level.Table).Rows.Remove(KeyOf(o));
                    foreach (var o in save)
                        foreach (var level in Of(o).Levels) {
                            var row = level.Own.Where(m => m.ElementType == null).ToDictionary(m => m.Column, m => ToStore(m.Property.GetValue(o)));
                            if (level == level.Root) row[ObjectType] = o.GetType().AssemblyQualifiedName;
                            table(level.Table).Rows[KeyOf(o)] = row;
                        }
                    foreach (var (m, a, b) in removed) table(m.Association).Rows.Remove(LinkKey(m, a, b));
                    foreach (var (m, a, b) in added)
                        table(m.Association).Rows[LinkKey(m, a, b)] = new() { [m.Name] = KeyOf(a), [m.Partner.Name] = KeyOf(b) };
                    foreach (var level in save.SelectMany(o => Of(o).Levels).Distinct())
                        foreach (var m in level.Own.Where(m => m.Index?.Unique == true)) {
                            var columns = m.Index.AdditionalFields.Select(n => level.Members.First(x => x.Name == n)).Prepend(m).ToList();
                            var seen = new HashSet<string>();
                            foreach (var key in table(level.Table).Rows.Keys) {
                                var values = columns.Select(c => table(c.Owner.Table).Rows[key][c.Column]).ToList();
                                if (!values.Contains(null) && !seen.Add(string.Join("\u0001", values)))
                                    throw new InvalidOperationException($"Unique index {m.Index.Name} of {level.Table}: {string.Join(", ", values)} repeats.");
                            }
                        }
                });
            } catch {
                foreach (var o in keyed) Of(o).Key.Property.SetValue(o, 0);
                throw;
            }
            foreach (var o in save) byKey[(Of(o).Root.Type, KeyOf(o))] = o;
            foreach (var o in deleted) { objects.Remove(o); byKey.Remove((Of(o).Root.Type, KeyOf(o))); }
            fresh.Clear(); dirty.Clear(); deleted.Clear(); added.Clear(); removed.Clear(); links.Clear();
        }
        static object LinkKey(XPMemberInfo m, XPBaseObject a, XPBaseObject b) =>
            string.CompareOrdinal(m.Name, m.Partner.Name) < 0 ? (KeyOf(a), KeyOf(b)) : (KeyOf(b), KeyOf(a));
    }
}
