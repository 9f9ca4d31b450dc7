/*
 * Builds XPO data access from one connection string. The string is read from the
 * SIEGELPORTAL_CONNECTION environment variable, or from a fixed literal when that variable is
 * unset. Connect installs a process-wide XpoDefault.DataLayer: either a plain data layer, or a
 * ThreadSafeDataLayer whose metadata dictionary is filled up front from persistentTypes.
 * GetConnectionProvider and GetDataLayer return new objects built from the same string and leave
 * the XpoDefault settings untouched.
 */
using System;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.Security;
using DevExpress.Persistent.BaseImpl.PermissionPolicy;
using DevExpress.Persistent.BaseImpl;

namespace Siegelportal.Module.BusinessObjects.Siegelportal
{
    using Siegelportal = global::Siegelportal;
    public static class ConnectionHelper
    {
        public static string ConnectionString => Environment.GetEnvironmentVariable("SIEGELPORTAL_CONNECTION") ?? "XpoProvider=MSSqlServer;data source=dbserver.example;user id=sa;password=<PASSWORD>;initial catalog=Siegelportal;Persist Security Info=true";
        /// <summary>
        /// threadSafe selects a ThreadSafeDataLayer, which needs its persistent classes registered
        /// in its dictionary before use; the plain layer does not take that list. autoCreateOption
        /// decides whether missing database schema is created.
        /// </summary>
        public static void Connect(AutoCreateOption autoCreateOption, bool threadSafe = false)
        {
            if (threadSafe)
            {
                IDataStore connectionProvider = XpoDefault.GetConnectionProvider(ConnectionString, autoCreateOption);
                var dict = new DevExpress.Xpo.Metadata.ReflectionDictionary();
                // Registers the listed classes and their schema in the dictionary. A class missing
                // from persistentTypes is not part of the dictionary the thread-safe layer is
                // built with.
                dict.GetDataStoreSchema(persistentTypes);
                XpoDefault.DataLayer = new ThreadSafeDataLayer(dict, connectionProvider);
            }
            else
            {
                XpoDefault.DataLayer = XpoDefault.GetDataLayer(ConnectionString, autoCreateOption);
            }
            // Clears the default session so later code cannot fall back to one bound to an earlier
            // data layer and must create sessions on the current layer.
            XpoDefault.Session = null;
        }

        public static IDataStore GetConnectionProvider(AutoCreateOption autoCreateOption)
        {
            return XpoDefault.GetConnectionProvider(ConnectionString, autoCreateOption);
        }
        /// <summary>
        /// The out array receives objects created for the connection; the caller disposes them when
        /// disconnecting.
        /// </summary>
        public static IDataStore GetConnectionProvider(AutoCreateOption autoCreateOption, out System.IDisposable[] objectsToDisposeOnDisconnect)
        {
            return XpoDefault.GetConnectionProvider(ConnectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
        }
        public static IDataLayer GetDataLayer(AutoCreateOption autoCreateOption)
        {
            return XpoDefault.GetDataLayer(ConnectionString, autoCreateOption);
        }
        /// <summary>
        /// The persistent classes handed to the thread-safe layer; add every new persistent class
        /// here. The names resolve from the root namespace through the alias declared above.
        /// Without that alias, a bare Siegelportal here would bind to the Siegelportal namespace
        /// nested under BusinessObjects.
        /// </summary>
        private static Type[] persistentTypes = new Type[]
        {
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Innung),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.SiegelBase),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Kunde),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Artikel),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.ArtikelInnungBezug),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Verpackung),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.RolleBase),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Rolle),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Bogen),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Lieferscheinkopf),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Lieferscheinposition),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Rechnungskopf),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.BewegungBase),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Rechnungsposition),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Retoure),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Kolli),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Lagerbewegung),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.Fehlnummer),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.WareneingangKopf),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.WareneingangPosition),
            typeof(Siegelportal.Module.BusinessObjects.Siegelportal.OffeneBestellung)
        };
    }
}
