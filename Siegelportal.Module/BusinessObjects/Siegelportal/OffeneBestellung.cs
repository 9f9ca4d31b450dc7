/*
 * Persists an open order for an Innung, with the audit fields from SiegelBase, its own generated
 * ID, an order number and the goods-receipt headers booked against it. Because those receipts are
 * aggregated, they count as part of the order, and deleting the order deletes them too.
 */
namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    using DevExpress.ExpressApp;
    using DevExpress.ExpressApp.DC;
    using DevExpress.Data.Filtering;
    using DevExpress.Persistent.Base;
    using DevExpress.Persistent.BaseImpl;
    using DevExpress.Persistent.Validation;
    using DevExpress.Xpo;
    
    [Persistent("OFFENEBESTELLUNG")]
    public class OffeneBestellung : SiegelBase {
        private int fID;
        
        private Innung fInnungsnr;
        
        private string fBestellnr;

        public OffeneBestellung(Session session) : base(session) {
        }
        
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        /// <summary>
        /// SiegelBase derives from XPBaseObject, which brings no key, so this class declares one;
        /// Key(true) lets XPO generate the value when the object is first saved.
        /// </summary>
        [Key(true)]
        public int ID {
            get {
                return fID;
            }
            set {
                SetPropertyValue<int>("ID", ref fID, value);
            }
        }
        
        [Persistent("INNUNGSNR")]
        [Association("OffeneBestellungReferencesInnung")]
        public Innung Innungsnr {
            get {
                return fInnungsnr;
            }
            set {
                SetPropertyValue<Innung>("Innungsnr", ref fInnungsnr, value);
            }
        }
        
        /// <summary>
        /// Without a Size attribute the column gets the library's default string length, and no
        /// uniqueness is enforced, unlike Retoure.Retournr.
        /// </summary>
        [Persistent("BESTELLNR")]
        public string Bestellnr {
            get {
                return fBestellnr;
            }
            set {
                SetPropertyValue<string>("Bestellnr", ref fBestellnr, value);
            }
        }
        
        [Association("WareneingangKopfReferencesOffeneBestellung")]
        [Aggregated]
        public XPCollection<WareneingangKopf> WareneingangKopfs {
            get {
                return GetCollection<WareneingangKopf>("WareneingangKopfs");
            }
        }
    }
}
