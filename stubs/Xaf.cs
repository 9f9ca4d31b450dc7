// Stand-in for DevExpress XAF (not served here): a plain host that loads modules with the modules they
// require, sets them up and runs their updaters in an object space over an XPO stand-in Session, and
// the security classes that the seal portal seeds, persistent through the XPO stand-in.
using System.ComponentModel;
using System.Security.Cryptography;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Updating;
using DevExpress.ExpressApp.Xpo;
using DevExpress.Persistent.Base;
using DevExpress.Xpo;

namespace DevExpress.ExpressApp {
    public class ModuleBase : Component {
        public List<Type> RequiredModuleTypes { get; } = [];
        public virtual IEnumerable<ModuleUpdater> GetModuleUpdaters(IObjectSpace objectSpace, Version versionFromDB) => ModuleUpdater.EmptyModuleUpdaters;
        public virtual void Setup(XafApplication application) { }
        public virtual void CustomizeTypesInfo(ITypesInfo typesInfo) { }
    }

    /// <summary>
    /// A concrete class in this stub, whereas XAF's XafApplication is abstract and is used through
    /// a platform-specific subclass.
    /// </summary>
    public class XafApplication {
        public List<ModuleBase> Modules { get; } = [];
        /// <summary>Adds the modules that each module requires, each type once, then sets all of them up.</summary>
        public void Setup() {
            foreach (var module in Modules.ToList()) AddRequired(module);
            var typesInfo = new TypesInfo();
            foreach (var module in Modules) {
                module.Setup(this);
                module.CustomizeTypesInfo(typesInfo);
            }
        }
        void AddRequired(ModuleBase module) {
            foreach (var type in module.RequiredModuleTypes.Where(t => !Modules.Exists(m => m.GetType() == t))) {
                var required = (ModuleBase)Activator.CreateInstance(type);
                Modules.Add(required);
                AddRequired(required);
            }
        }
        /// <summary>Runs every module's updaters in one object space on XpoDefault.DataLayer and commits.</summary>
        public void UpdateDatabase() {
            var objectSpace = new XPObjectSpace(new Session());
            // The stub always passes 0.0 as the database version, whereas XAF passes the module
            // version it reads from the database.
            var updaters = Modules.SelectMany(m => m.GetModuleUpdaters(objectSpace, new Version(0, 0))).ToList();
            foreach (var updater in updaters) updater.UpdateDatabaseBeforeUpdateSchema();
            foreach (var updater in updaters) updater.UpdateDatabaseAfterUpdateSchema();
            objectSpace.CommitChanges();
        }
    }

    public interface IObjectSpace {
        T CreateObject<T>();
        T FindObject<T>(CriteriaOperator criteria);
        IList<T> GetObjects<T>();
        void CommitChanges();
    }
}

namespace DevExpress.ExpressApp.Xpo {
    public class XPObjectSpace(Session session) : IObjectSpace {
        public T CreateObject<T>() => (T)Activator.CreateInstance(typeof(T), session);
        public T FindObject<T>(CriteriaOperator criteria) => session.FindObject<T>(criteria);
        public IList<T> GetObjects<T>() => new XPCollection<T>(session).ToList();
        public void CommitChanges() => session.CommitChanges();
    }
    public static class CalculatedPersistentAliasHelper {
        /// <summary>The seal portal's model declares no calculated persistent alias, so nothing is registered.</summary>
        public static void CustomizeTypesInfo(ITypesInfo typesInfo) { }
    }
}

namespace DevExpress.ExpressApp.Updating {
    public class ModuleUpdater(IObjectSpace objectSpace, Version currentDBVersion) {
        public static readonly ModuleUpdater[] EmptyModuleUpdaters = [];
        protected IObjectSpace ObjectSpace { get; } = objectSpace;
        public virtual void UpdateDatabaseBeforeUpdateSchema() { }
        public virtual void UpdateDatabaseAfterUpdateSchema() { }
    }
}

namespace DevExpress.ExpressApp.DC {
    public interface ITypesInfo { }
    class TypesInfo : ITypesInfo { }
}

namespace DevExpress.ExpressApp.SystemModule {
    public sealed class SystemModule : ModuleBase { }
}

namespace DevExpress.ExpressApp.Web.SystemModule {
    public sealed class SystemAspNetModule : ModuleBase { }
}

namespace DevExpress.ExpressApp.Security {
    public static class SecurityStrategy {
        public const string AdministratorRoleName = "Administrators";
    }
}

namespace DevExpress.Persistent.Base {
    public enum SecurityPermissionPolicy { DenyAllByDefault, AllowAllByDefault }
}

namespace DevExpress.Persistent.BaseImpl {
    public enum OidInitializationMode { OnSaving, AfterConstruction }

    /// <summary>A Guid Oid key, given in AfterConstruction or else when the object is first saved.</summary>
    [NonPersistent]
    public abstract class BaseObject(Session session) : XPBaseObject(session) {
        Guid oid;
        public static OidInitializationMode OidInitializationMode { get; set; }
        [Key(false)]
        public Guid Oid { get => oid; set => SetPropertyValue(nameof(Oid), ref oid, value); }
        public override void AfterConstruction() {
            base.AfterConstruction();
            if (OidInitializationMode == OidInitializationMode.AfterConstruction) Oid = Guid.NewGuid();
        }
        protected internal override void OnSaving() {
            if (Oid == Guid.Empty) Oid = Guid.NewGuid();
        }
    }
    public class Role(Session session) : BaseObject(session) { }
}

namespace DevExpress.Persistent.BaseImpl.PermissionPolicy {
    public class PermissionPolicyRole(Session session) : BaseObject(session) {
        string name;
        SecurityPermissionPolicy permissionPolicy;
        bool isAdministrative, canEditModel;
        public string Name { get => name; set => SetPropertyValue(nameof(Name), ref name, value); }
        public SecurityPermissionPolicy PermissionPolicy { get => permissionPolicy; set => SetPropertyValue(nameof(PermissionPolicy), ref permissionPolicy, value); }
        public bool IsAdministrative { get => isAdministrative; set => SetPropertyValue(nameof(IsAdministrative), ref isAdministrative, value); }
        public bool CanEditModel { get => canEditModel; set => SetPropertyValue(nameof(CanEditModel), ref canEditModel, value); }
        [Association("PermissionPolicyUsers-PermissionPolicyRoles")]
        public XPCollection<PermissionPolicyUser> Users => GetCollection<PermissionPolicyUser>(nameof(Users));
    }
    public class PermissionPolicyUser(Session session) : BaseObject(session) {
        string userName, storedPassword;
        bool isActive;
        public string UserName { get => userName; set => SetPropertyValue(nameof(UserName), ref userName, value); }
        /// <summary>A random salt and the PBKDF2 hash of the password under it, both in Base64; null, a user without a password.</summary>
        public string StoredPassword { get => storedPassword; set => SetPropertyValue(nameof(StoredPassword), ref storedPassword, value); }
        public void SetPassword(string password) {
            var salt = RandomNumberGenerator.GetBytes(16);
            StoredPassword = Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Hash(password, salt));
        }
        public bool ComparePassword(string password) {
            if (StoredPassword is not { } stored) return string.IsNullOrEmpty(password);
            var parts = stored.Split(':');
            return CryptographicOperations.FixedTimeEquals(Hash(password, Convert.FromBase64String(parts[0])), Convert.FromBase64String(parts[1]));
        }
        static byte[] Hash(string password, byte[] salt) => Rfc2898DeriveBytes.Pbkdf2(password, salt, 100_000, HashAlgorithmName.SHA256, 32);
        public bool IsActive { get => isActive; set => SetPropertyValue(nameof(IsActive), ref isActive, value); }
        [Association("PermissionPolicyUsers-PermissionPolicyRoles")]
        public XPCollection<PermissionPolicyRole> Roles => GetCollection<PermissionPolicyRole>(nameof(Roles));
    }
}

// The seal portal's files import these namespaces but call nothing in them.
namespace DevExpress.ExpressApp.Model { class Imported { } }
namespace DevExpress.Persistent.Validation { class Imported { } }
