// Stand-in for DevExpress XPO (not served here): the mapping attributes, the persistent base class,
// its collections, the criteria and the defaults. Session.cs holds the unit of work, DataStore.cs
// the in-memory store that stands in for the database server.
using System.Data.Common;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo {
    public sealed class PersistentAttribute(string mapTo) : Attribute {
        public string MapTo { get; } = mapTo;
    }
    public sealed class NonPersistentAttribute : Attribute { }
    public sealed class KeyAttribute(bool autoGenerate) : Attribute {
        public bool AutoGenerate { get; } = autoGenerate;
    }
    public sealed class IndexedAttribute(params string[] additionalFields) : Attribute {
        public string[] AdditionalFields { get; } = additionalFields;
        public string Name { get; set; }
        public bool Unique { get; set; }
    }
    public sealed class SizeAttribute(int size) : Attribute {
        public int Size { get; } = size;
    }
    public sealed class AssociationAttribute(string name) : Attribute {
        public string Name { get; } = name;
    }
    public sealed class AggregatedAttribute : Attribute { }

    public abstract class XPBaseObject {
        readonly Session session;
        protected XPBaseObject(Session session) {
            this.session = session;
            if (session.Loading) return;
            session.Add(this);
            AfterConstruction();
        }
        public virtual void AfterConstruction() { }
        protected internal virtual void OnSaving() { }
        /// <summary>
        /// Only marks the object as changed, so its row is written at the next CommitChanges,
        /// whereas XPO's Save on a Session outside a transaction writes at once.
        /// </summary>
        public void Save() => session.Changed(this);
        protected void SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue) {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return;
            propertyValueHolder = newValue;
            if (!session.Loading) session.Changed(this);
        }
        protected XPCollection<T> GetCollection<T>(string propertyName) =>
            new(session, this, XPClassInfo.Of(GetType()).Members.First(m => m.Name == propertyName));
    }

    /// <summary>All committed objects of T, or one end of an association, read anew on each enumeration.</summary>
    public class XPCollection<T> : IEnumerable<T> {
        readonly Session session;
        readonly XPBaseObject owner;
        readonly XPMemberInfo member;
        public XPCollection(Session session) => this.session = session;
        internal XPCollection(Session session, XPBaseObject owner, XPMemberInfo member) {
            this.session = session; this.owner = owner; this.member = member;
        }
        public void Add(T item) => session.Link(owner, member, item as XPBaseObject, true);
        public void Remove(T item) => session.Link(owner, member, item as XPBaseObject, false);
        public IEnumerator<T> GetEnumerator() =>
            (owner == null ? session.GetObjects(typeof(T), null) : session.GetCollection(owner, member)).Cast<T>().ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IDataLayer {
        IDataStore ConnectionProvider { get; }
    }
    public class ThreadSafeDataLayer : IDataLayer {
        public ThreadSafeDataLayer(ReflectionDictionary dictionary, IDataStore provider) {
            ConnectionProvider = provider;
            provider.UpdateSchema(dictionary.Classes.Where(c => c.Table != null).SelectMany(c => c.Tables));
        }
        public IDataStore ConnectionProvider { get; }
    }

    public static class XpoDefault {
        public static IDataLayer DataLayer { get; set; }
        public static Session Session { get; set; }
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption) {
            var parts = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var provider = parts.TryGetValue("XpoProvider", out var name) ? name as string : null;
            // Only the in-memory provider is built here, whereas XPO builds a provider for each
            // XpoProvider name it supports, such as MSSqlServer.
            if (provider != "InMemoryDataStore")
                throw new NotSupportedException($"XPO provider '{provider}' is not available here; only InMemoryDataStore is.");
            return new InMemoryDataStore(autoCreateOption);
        }
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
            // Always empty in this stub, whereas XPO hands back the objects the caller must
            // dispose on disconnect.
            objectsToDisposeOnDisconnect = [];
            return GetConnectionProvider(connectionString, autoCreateOption);
        }
        public static IDataLayer GetDataLayer(string connectionString, AutoCreateOption autoCreateOption) =>
            new ThreadSafeDataLayer(new ReflectionDictionary(), GetConnectionProvider(connectionString, autoCreateOption));
    }
}

namespace DevExpress.Data.Filtering {
    public abstract class CriteriaOperator { }
    /// <summary>An equality test of a property against a value.</summary>
    public class BinaryOperator(string propertyName, object value) : CriteriaOperator {
        internal string PropertyName { get; } = propertyName;
        internal object Value { get; } = value;
    }
}

namespace DevExpress.Xpo.Metadata {
    public class ReflectionDictionary {
        internal List<XPClassInfo> Classes { get; } = [];
        public void GetDataStoreSchema(params Type[] types) => Classes.AddRange(types.Select(XPClassInfo.Of));
    }

    /// <summary>How a class maps: its own table (null when [NonPersistent]) holds the members declared in
    /// it and in the non-persistent classes between it and its nearest persistent base.</summary>
    public sealed class XPClassInfo {
        static readonly Dictionary<Type, XPClassInfo> known = [];
        internal static XPClassInfo Of(Type type) {
            lock (known) {
                if (!known.TryGetValue(type, out var info)) known[type] = info = new XPClassInfo(type);
                return info;
            }
        }
        XPClassInfo(Type type) {
            Type = type;
            if (!type.IsDefined(typeof(NonPersistentAttribute), false))
                Table = type.GetCustomAttribute<PersistentAttribute>(false)?.MapTo ?? type.Name;
            var own = Declared(type);
            var baseType = type.BaseType;
            for (; baseType != typeof(XPBaseObject) && baseType.IsDefined(typeof(NonPersistentAttribute), false); baseType = baseType.BaseType)
                own.AddRange(Declared(baseType));
            Own = own;
            var parent = baseType == typeof(XPBaseObject) ? null : Of(baseType);
            Root = parent?.Root ?? this;
            Levels = [.. parent?.Levels ?? [], this];
            Members = [.. parent?.Members ?? [], .. own];
            Key = Members.FirstOrDefault(m => m.Key != null);
        }
        List<XPMemberInfo> Declared(Type type) => type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(p => !p.IsDefined(typeof(NonPersistentAttribute))).Select(p => new XPMemberInfo(this, p))
            .Where(m => m.Property.CanWrite || m.ElementType != null).ToList();
        internal Type Type { get; }
        internal string Table { get; }
        internal XPClassInfo Root { get; }
        internal XPClassInfo[] Levels { get; }
        internal List<XPMemberInfo> Own { get; }
        internal List<XPMemberInfo> Members { get; }
        internal XPMemberInfo Key { get; }
        /// <summary>The tables of its levels and of its many-to-many links.</summary>
        internal IEnumerable<string> Tables =>
            Levels.Select(l => l.Table).Concat(Members.Where(m => m.ManyToMany).Select(m => m.Association));
    }

    public sealed class XPMemberInfo {
        XPMemberInfo partner;
        internal XPMemberInfo(XPClassInfo owner, PropertyInfo property) {
            Owner = owner;
            Property = property;
            Name = property.Name;
            Column = property.GetCustomAttribute<PersistentAttribute>()?.MapTo ?? Name;
            Size = property.GetCustomAttribute<SizeAttribute>()?.Size ?? 100;
            Key = property.GetCustomAttribute<KeyAttribute>();
            Index = property.GetCustomAttribute<IndexedAttribute>();
            Association = property.GetCustomAttribute<AssociationAttribute>()?.Name;
            Aggregated = property.IsDefined(typeof(AggregatedAttribute));
            var type = property.PropertyType;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(XPCollection<>)) ElementType = type.GetGenericArguments()[0];
            else if (typeof(XPBaseObject).IsAssignableFrom(type)) ReferenceType = type;
        }
        internal XPClassInfo Owner { get; }
        internal PropertyInfo Property { get; }
        internal string Name { get; }
        internal string Column { get; }
        internal int Size { get; }
        internal KeyAttribute Key { get; }
        internal IndexedAttribute Index { get; }
        internal string Association { get; }
        internal bool Aggregated { get; }
        internal Type ElementType { get; }
        internal Type ReferenceType { get; }
        /// <summary>The other end of the association: the member of the same name on the other class.</summary>
        internal XPMemberInfo Partner => partner ??=
            XPClassInfo.Of(ElementType ?? ReferenceType).Members.First(m => m.Association == Association && m != this);
        internal bool ManyToMany => ElementType != null && Partner.ElementType != null;
    }
}
