/*
 * Persists an invoice line. Because it derives from Lieferscheinposition, every invoice line also
 * carries the delivery-note header link and its own Rechnungspositions collection. On top of that
 * it adds the invoice header, a reference to a delivery-note line and a price record from
 * ArtikelInnungBezug.
 */
namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    using DevExpress.ExpressApp;
    using DevExpress.ExpressApp.DC;
    using DevExpress.Data.Filtering;
    using DevExpress.Persistent.Base;
    using DevExpress.Persistent.BaseImpl;
    using DevExpress.Persistent.Validation;
    using DevExpress.Xpo;
    
    [Persistent("RECHNUNGSPOSITION")]
    public class Rechnungsposition : Lieferscheinposition {
        private Rechnungskopf fRechnungsnr;
        
        private Lieferscheinposition fLieferNummer;
        
        private ArtikelInnungBezug fPreis;

        public Rechnungsposition(Session session) : base(session) {
        }
        
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        [Persistent("RECHNUNGSNR")]
        [Association("RechnungspositionReferencesRechnungskopf")]
        public Rechnungskopf Rechnungsnr {
            get {
                return fRechnungsnr;
            }
            set {
                SetPropertyValue<Rechnungskopf>("Rechnungsnr", ref fRechnungsnr, value);
            }
        }
        
        /// <summary>
        /// This is the other end of Lieferscheinposition.Rechnungspositions. Assigning a new line
        /// moves this row out of the old line's collection and into the new one.
        /// </summary>
        [Persistent("LIEFERNUMMER")]
        [Association("RechnungspositionReferencesLieferscheinposition")]
        public Lieferscheinposition LieferNummer {
            get {
                return fLieferNummer;
            }
            set {
                SetPropertyValue<Lieferscheinposition>("LieferNummer", ref fLieferNummer, value);
            }
        }
        
        /// <summary>
        /// Stored in column PREIS as a reference to an ArtikelInnungBezug row rather than as a
        /// number, so the amount is read through that object and follows changes made to it.
        /// </summary>
        [Persistent("PREIS")]
        public ArtikelInnungBezug Preis {
            get {
                return fPreis;
            }
            set {
                SetPropertyValue<ArtikelInnungBezug>("Preis", ref fPreis, value);
            }
        }
    }
}
