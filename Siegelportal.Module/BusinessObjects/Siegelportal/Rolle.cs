/*
 * Persists a roll on top of RolleBase, linking it to a Verpackung and a Kolli through associations
 * and recording whether it is open. With no Persistent attribute on the class or on VP_ID, XPO
 * derives the table name and that column's name from the class and property names.
 */
namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    using DevExpress.ExpressApp;
    using DevExpress.ExpressApp.DC;
    using DevExpress.Data.Filtering;
    using DevExpress.Persistent.Base;
    using DevExpress.Persistent.BaseImpl;
    using DevExpress.Persistent.Validation;
    using DevExpress.Xpo;

    public class Rolle : RolleBase {
        private Verpackung fVP_ID;
        private int fIstGeoeffnet;
        private Kolli fKollinr;

        public Rolle(Session session) : base(session) {
        }

        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        [Association("RolleReferencesVerpackung")]
        public Verpackung VP_ID {
            get {
                return fVP_ID;
            }
            set {
                SetPropertyValue<Verpackung>("VP_ID", ref fVP_ID, value);
            }
        }

        /// <summary>
        /// Stored as an integer rather than a bool, so nothing here limits it to 0 and 1; code that
        /// reads it must decide how other values count.
        /// </summary>
        [Persistent("ISTGEOEFFNET")]
        public int IstGeoeffnet {
            get {
                return fIstGeoeffnet;
            }
            set {
                SetPropertyValue<int>("IstGeoeffnet", ref fIstGeoeffnet, value);
            }
        }

        [Persistent("KOLLINR")]
        [Association("RolleReferencesKolli")]
        public Kolli Kollinr {
            get {
                return fKollinr;
            }
            set {
                SetPropertyValue<Kolli>("Kollinr", ref fKollinr, value);
            }
        }
    }
}
