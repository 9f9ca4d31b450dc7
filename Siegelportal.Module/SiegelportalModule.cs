/*
 * Defines the XAF module. It requires the system module, has BaseObject descendants get their Oid
 * in AfterConstruction, registers CalculatedPersistentAlias support, and supplies the Updater that
 * calls AddAdminDefault after each schema update. AddAdminDefault finds or creates the role named
 * by SecurityStrategy.AdministratorRoleName with full permissions, does the same for the user
 * Admin, and then links that user to the role.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Xpo;
using DevExpress.ExpressApp.Updating;
using Siegelportal.Module.DatabaseUpdate;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;
using DevExpress.Persistent.BaseImpl.PermissionPolicy;
using DevExpress.ExpressApp.Security;

namespace Siegelportal.Module
{
    // For more typical usage scenarios, be sure to check out https://documentation.devexpress.com/eXpressAppFramework/clsDevExpressExpressAppModuleBasetopic.aspx.
    public sealed class SiegelportalModule : ModuleBase
    {
        private IContainer components = null;

        public SiegelportalModule()
        {
            InitializeComponent();
            // AfterConstruction runs only for newly created objects, so Oids are generated for new
            // objects and not for ones loaded from the database.
            BaseObject.OidInitializationMode = OidInitializationMode.AfterConstruction;
        }
        public override IEnumerable<ModuleUpdater> GetModuleUpdaters(IObjectSpace objectSpace, Version versionFromDB)
        {
            return new ModuleUpdater[] { new Updater(objectSpace, versionFromDB) };
        }
        public override void Setup(XafApplication application)
        {
            base.Setup(application);
            // Manage various aspects of the application UI and behavior at the module level.
        }
        public override void CustomizeTypesInfo(ITypesInfo typesInfo)
        {
            base.CustomizeTypesInfo(typesInfo);
            // Registers handling for CalculatedPersistentAlias attributes in the types info.
            CalculatedPersistentAliasHelper.CustomizeTypesInfo(typesInfo);
        }
        /// <summary>
        /// The role and the user are each looked up first and created only when missing. The
        /// password is read from SIEGELPORTAL_ADMIN_PASSWORD only when the user has to be created.
        /// If an Admin user already exists and the variable is unset, nothing throws.
        /// </summary>
        public static void AddAdminDefault(IObjectSpace objectspace)
        {
            //Hinzufügen eines Users
            PermissionPolicyRole Admin = objectspace.FindObject<PermissionPolicyRole>(new DevExpress.Data.Filtering.BinaryOperator("Name", SecurityStrategy.AdministratorRoleName));

            if (Admin == null)
            {
                Admin = objectspace.CreateObject<PermissionPolicyRole>();

                Admin.Name = SecurityStrategy.AdministratorRoleName;
                // AllowAllByDefault together with IsAdministrative gives this role full access;
                // CanEditModel lets its users change the application model.
                Admin.PermissionPolicy = SecurityPermissionPolicy.AllowAllByDefault;
                Admin.IsAdministrative = true;
                Admin.CanEditModel = true;
                Admin.Save();
                var adminRole = objectspace.CreateObject<Role>();
                adminRole.Save();
                Admin.Save();
            }


            PermissionPolicyUser AdminUser = objectspace.FindObject<PermissionPolicyUser>(new DevExpress.Data.Filtering.BinaryOperator("UserName", "Admin"));

            if (AdminUser == null)
            {
                AdminUser = objectspace.CreateObject<PermissionPolicyUser>();
                AdminUser.UserName = "Admin";
                // Throws InvalidOperationException when the variable is unset, before the new user
                // object is saved.
                AdminUser.SetPassword(Environment.GetEnvironmentVariable("SIEGELPORTAL_ADMIN_PASSWORD") ?? throw new InvalidOperationException("Set SIEGELPORTAL_ADMIN_PASSWORD to the password of the administrator \"Admin\"."));
                AdminUser.Roles.Add(Admin);
                AdminUser.IsActive = true;
                AdminUser.Save();
                
            }


            // Runs for a found user as well as a newly created one, so an existing Admin user is
            // linked to the role here too.
            AdminUser.Roles.Add(Admin);
            AdminUser.Save();

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.RequiredModuleTypes.Add(typeof(DevExpress.ExpressApp.SystemModule.SystemModule));
        }
    }
}
