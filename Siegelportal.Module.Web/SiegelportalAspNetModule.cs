namespace Siegelportal.Module.Web {
    using System;
    using System.ComponentModel;

    [ToolboxItemFilter("Xaf.Platform.Web")]
    public sealed class SiegelportalAspNetModule : DevExpress.ExpressApp.ModuleBase {
        private IContainer components = null;
        public SiegelportalAspNetModule()
            : base() {
            InitializeComponent();
        }
        public override System.Collections.Generic.IEnumerable<DevExpress.ExpressApp.Updating.ModuleUpdater> GetModuleUpdaters(DevExpress.ExpressApp.IObjectSpace objectSpace, Version versionFromDB) {
            return DevExpress.ExpressApp.Updating.ModuleUpdater.EmptyModuleUpdaters;
        }
        public override void Setup(DevExpress.ExpressApp.XafApplication application) {
            base.Setup(application);
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.RequiredModuleTypes.Add(typeof(Siegelportal.Module.SiegelportalModule));
            this.RequiredModuleTypes.Add(typeof(DevExpress.ExpressApp.Web.SystemModule.SystemAspNetModule));
        }
    }
}
