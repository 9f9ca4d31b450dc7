// The start: plays the XAF host's part. Connects, loads the seal portal's web module with the modules
// it requires, updates the database and prints the modules and each user with its roles.
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Xpo;
using DevExpress.Persistent.BaseImpl.PermissionPolicy;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Siegelportal.Module.BusinessObjects.Siegelportal;
using Siegelportal.Module.Web;

ConnectionHelper.Connect(AutoCreateOption.DatabaseAndSchema, true);
var application = new XafApplication();
application.Modules.Add(new SiegelportalAspNetModule());
application.Setup();
application.UpdateDatabase();
foreach (var module in application.Modules)
    Console.WriteLine($"Module: {module.GetType().Name}");
foreach (var user in new XPObjectSpace(new Session()).GetObjects<PermissionPolicyUser>())
    Console.WriteLine($"User: {user.UserName}, roles: {string.Join(", ", user.Roles.Select(r => r.Name))}");
