/*
 * Tests start an XAF application over an in-memory XPO store and check its module list, its
 * database seeding and the module's updaters. The constructor sets process environment variables,
 * connects, registers the ASP.NET module and calls Setup. xUnit builds a new instance for each
 * test, so every test repeats these steps. Parallel runs are off because environment variables are
 * shared by the whole process.
 */
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.ExpressApp.Xpo;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Persistent.BaseImpl.PermissionPolicy;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Siegelportal.Module;
using Siegelportal.Module.BusinessObjects.Siegelportal;
using Siegelportal.Module.Web;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Start and database update, joined as the example joins them.
public class ModuleTests {
    readonly XafApplication application = new();

    public ModuleTests() {
        // These are set before Connect and Setup so that code run by those calls can read them.
        Environment.SetEnvironmentVariable("SIEGELPORTAL_CONNECTION", "XpoProvider=InMemoryDataStore");
        Environment.SetEnvironmentVariable("SIEGELPORTAL_ADMIN_PASSWORD", "Siegel-2026");
        ConnectionHelper.Connect(AutoCreateOption.DatabaseAndSchema, true);
        application.Modules.Add(new SiegelportalAspNetModule());
        application.Setup();
    }

    [Fact]
    public void Setup_loads_each_required_module_once() {
        // Assert.Equal compares the sequences in order, so this fixes the count, forbids
        // duplicates and pins the load order.
        Assert.Equal([typeof(SiegelportalAspNetModule), typeof(SiegelportalModule), typeof(SystemModule), typeof(SystemAspNetModule)],
            application.Modules.Select(m => m.GetType()));
    }

    [Fact]
    public void Database_update_seeds_the_administrator_once() {
        application.UpdateDatabase();
        // The second update must add nothing, and the Single checks below fail on any duplicate.
        application.UpdateDatabase();

        var objectSpace = new XPObjectSpace(new Session());
        var role = Assert.Single(objectSpace.GetObjects<PermissionPolicyRole>());
        Assert.Equal(("Administrators", SecurityPermissionPolicy.AllowAllByDefault, true, true),
            (role.Name, role.PermissionPolicy, role.IsAdministrative, role.CanEditModel));
        var user = Assert.Single(objectSpace.GetObjects<PermissionPolicyUser>());
        Assert.Equal(("Admin", true), (user.UserName, user.IsActive));
        Assert.True(user.ComparePassword("Siegel-2026"));
        Assert.False(user.ComparePassword(""));
        // Both directions of the user–role link are checked.
        Assert.Same(role, Assert.Single(user.Roles));
        Assert.Same(user, Assert.Single(role.Users));
        Assert.Single(objectSpace.GetObjects<Role>());
    }

    [Fact]
    public void Collecting_the_updaters_seeds_nothing() {
        var objectSpace = new XPObjectSpace(new Session());
        Assert.IsType<Siegelportal.Module.DatabaseUpdate.Updater>(Assert.Single(new SiegelportalModule().GetModuleUpdaters(objectSpace, new Version(0, 0))));
        // Committing here shows that collecting the updaters writes no user by itself.
        objectSpace.CommitChanges();

        Assert.Empty(new XPObjectSpace(new Session()).GetObjects<PermissionPolicyUser>());
    }
}
