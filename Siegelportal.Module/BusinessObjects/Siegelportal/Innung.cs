/*
 * Maps the INNUNG table. An Innung has a generated key, an Innungsnr unique across the table,
 * name, address and contact fields, and collections of the objects that reference it. XPO fills
 * each collection from the reference property that carries the same association name. The
 * Aggregated collections are owned by the Innung, so deleting it also deletes its RolleBase,
 * BewegungBase, OffeneBestellung, Lieferscheinkopf, WareneingangKopf and Rechnungskopf objects.
 * The Kunde and ArtikelInnungBezug collections are not aggregated.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    [Persistent("INNUNG")]
    public class Innung : SiegelBase
    {
        private int fID;
        private string fInnungsnr;
        private string fName;
        private string fName2;
        private string fStraße;
        private string fPLZ;
        private string fOrt;
        private string fTelefon;
        private string fEMail;


        public Innung(Session session)
         : base(session)
        {
        }
    
        public override void AfterConstruction() {
            base.AfterConstruction();
       }

        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }

        [Persistent("INNUNGSNR")]
        [Indexed(Name = "Innung_Innungsnr", Unique = true)]
        public string Innungsnr
        {
            get { return fInnungsnr; }
            set { SetPropertyValue<string>("Innungsnr", ref fInnungsnr, value); }
        }

        /// <summary>
        /// Size(50) caps this column at 50 characters; the other string columns here keep XPO's
        /// default length. Name, Straße and PLZ have no Persistent attribute, so their columns take
        /// the property names.
        /// </summary>
        [Size(50)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>("Name", ref fName, value); }
        }

        [Persistent("NAME2")]
        public string Name2
        {
            get { return fName2; }
            set { SetPropertyValue<string>("Name2", ref fName2, value); }
        }

        public string Straße
        {
            get { return fStraße; }
            set { SetPropertyValue<string>("Straße", ref fStraße, value); }
        }

        public string PLZ
        {
            get { return fPLZ; }
            set { SetPropertyValue<string>("PLZ", ref fPLZ, value); }
        }

        [Persistent("ORT")]
        public string Ort
        {
            get { return fOrt; }
            set { SetPropertyValue<string>("Ort", ref fOrt, value); }
        }

        [Persistent("TELEFON")]
        public string Telefon
        {
            get { return fTelefon; }
            set { SetPropertyValue<string>("Telefon", ref fTelefon, value); }
        }

        [Persistent("EMAIL")]
        public string EMail
        {
            get { return fEMail; }
            set { SetPropertyValue<string>("EMail", ref fEMail, value); }
        }

        /// <summary>
        /// Loaded from Kunde.Innung. Kunde's unique index spans Kundennr and Innung, so Kundennr
        /// values are unique only within one Innung's list.
        /// </summary>
        [Association("KundeReferencesInnung")]
        public XPCollection<Kunde> Kundes
        {
            get { return GetCollection<Kunde>("Kundes"); }
        }

        /// <summary>
        /// Per-Innung stock and price rows. Each Artikel appears here at most once because of the
        /// unique index on ArtikelInnungBezug.
        /// </summary>
        [Association("ArtikelInnungBezugReferencesInnung")]
        public XPCollection<ArtikelInnungBezug> ArtikelInnungBezugs
        {
            get { return GetCollection<ArtikelInnungBezug>("ArtikelInnungBezugs"); }
        }

        [Association("RolleBaseReferencesInnung"), Aggregated]
        public XPCollection<RolleBase> RolleBases
        {
            get { return GetCollection<RolleBase>("RolleBases"); }
        }

        /// <summary>
        /// Filled from BewegungBase.Innungsnr. Lagerbewegung objects are BewegungBase objects, so
        /// they appear here and are deleted with the Innung as well.
        /// </summary>
        [Association("BewegungBaseReferencesInnung"), Aggregated]
        public XPCollection<BewegungBase> BewegungBases
        {
            get { return GetCollection<BewegungBase>("BewegungBases"); }
        }

        [Association("OffeneBestellungReferencesInnung"), Aggregated]
        public XPCollection<OffeneBestellung> OffeneBestellungs
        {
            get { return GetCollection<OffeneBestellung>("OffeneBestellungs"); }
        }

        [Association("LieferscheinkopfReferencesInnung"), Aggregated]
        public XPCollection<Lieferscheinkopf> Lieferscheinkopfs
        {
            get { return GetCollection<Lieferscheinkopf>("Lieferscheinkopfs"); }
        }

        [Association("WareneingangKopfReferencesInnung"), Aggregated]
        public XPCollection<WareneingangKopf> WareneingangKopfs
        {
            get { return GetCollection<WareneingangKopf>("WareneingangKopfs"); }
        }

        [Association("RechnungskopfReferencesInnung"), Aggregated]
        public XPCollection<Rechnungskopf> Rechnungskopfs
        {
            get { return GetCollection<Rechnungskopf>("Rechnungskopfs"); }
        }

    }
}
