/*
 * Persists one delivery-note line in its own table, adding a link to its Lieferscheinkopf and the
 * Rechnungsposition rows that point back at it. Both links are XPO associations, so setting
 * Liefernr also places the line in the header's matching collection within the session.
 */
namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    using DevExpress.ExpressApp;
    using DevExpress.ExpressApp.DC;
    using DevExpress.Data.Filtering;
    using DevExpress.Persistent.Base;
    using DevExpress.Persistent.BaseImpl;
    using DevExpress.Persistent.Validation;
    using DevExpress.Xpo;
    
    [Persistent("LIEFERSCHEINPOSITION")]
    public class Lieferscheinposition : BewegungBase {
        private Lieferscheinkopf fLiefernr;

        public Lieferscheinposition(Session session) : base(session) {
        }
        
        /// <summary>
        /// XPO calls this only for newly created objects, not for objects loaded from the database,
        /// so defaults belong here; at present it only calls the base.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        [Persistent("LIEFERNR")]
        [Association("LieferscheinpositionReferencesLieferscheinkopf")]
        public Lieferscheinkopf Liefernr {
            get {
                return fLiefernr;
            }
            set {
                SetPropertyValue<Lieferscheinkopf>("Liefernr", ref fLiefernr, value);
            }
        }
        
        /// <summary>
        /// Filled from the LieferNummer reference of each Rechnungsposition; GetCollection creates
        /// it on first access and keeps it in step with that reference.
        /// </summary>
        [Association("RechnungspositionReferencesLieferscheinposition")]
        public XPCollection<Rechnungsposition> Rechnungspositions {
            get {
                return GetCollection<Rechnungsposition>("Rechnungspositions");
            }
        }
    }
}
