/*
 * Persists a customer return, adding to the BewegungBase fields a return number and the Kunde it
 * belongs to. The RetoureReferencesKunde association places the return in that customer's matching
 * collection.
 */
namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    using DevExpress.ExpressApp;
    using DevExpress.ExpressApp.DC;
    using DevExpress.Data.Filtering;
    using DevExpress.Persistent.Base;
    using DevExpress.Persistent.BaseImpl;
    using DevExpress.Persistent.Validation;
    using DevExpress.Xpo;
    
    [Persistent("RETOURE")]
    public class Retoure : BewegungBase {
        private string fRetournr;
        
        private Kunde fKundennr;

        public Retoure(Session session) : base(session) {
        }
        
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        /// <summary>
        /// The unique index makes the database reject a commit that would give two returns the same
        /// number. The check happens on save, not when the property is set.
        /// </summary>
        [Persistent("RETOURNR")]
        [Indexed(Name = "Retoure_Retournr", Unique = true)]
        public string Retournr {
            get {
                return fRetournr;
            }
            set {
                SetPropertyValue<string>("Retournr", ref fRetournr, value);
            }
        }
        
        [Persistent("KUNDENNR")]
        [Association("RetoureReferencesKunde")]
        public Kunde Kundennr {
            get {
                return fKundennr;
            }
            set {
                SetPropertyValue<Kunde>("Kundennr", ref fKundennr, value);
            }
        }
    }
}
