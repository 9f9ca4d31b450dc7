/*
 * Maps the KUNDE table. A Kunde belongs to one Innung and carries Kundennr, Name1 and Name2,
 * address and contact fields, the integer flags IstAktiv and IstMitglied, Rabatt, Info, and two
 * Buchungskonto fields. Innung is the reference end of the association whose collection is
 * Innung.Kundes. The Rechnungskopf, Lieferscheinkopf and Retoure collections are aggregated, so
 * deleting a Kunde deletes those objects too.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    [Persistent("KUNDE")]
    public class Kunde : SiegelBase
    {
        private int fID;
        private string fKundennr;
        private Innung fInnung;
        private string fName1;
        private string fName2;
        private string fStrasse;
        private string fPLZ;
        private string fOrt;
        private string fTelefon;
        private string fEmail;
        private int fIstAktiv;
        private string fInfo;
        private int fRabatt;
        private int fIstMitglied;
        private string fBuchungskonto1;
        private string fBuchungskonto2;


        public Kunde(Session session)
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

        /// <summary>
        /// The unique index spans Kundennr and Innung together. Number 100 may exist once in Innung
        /// X and once in Innung Y, but a second 100 in X fails on save. A lookup by Kundennr alone
        /// can therefore match several customers.
        /// </summary>
        [Persistent("KUNDENNR")]
        [Indexed("Innung", Name = "Kunde_Kundennr", Unique = true)]
        public string Kundennr
        {
            get { return fKundennr; }
            set { SetPropertyValue<string>("Kundennr", ref fKundennr, value); }
        }

        /// <summary>
        /// XPO keeps both ends of the association in step. Assigning a new Innung moves this Kunde
        /// from the old Innung's Kundes collection to the new one.
        /// </summary>
        [Persistent("INNUNG")]
        [Association("KundeReferencesInnung")]
        public Innung Innung
        {
            get { return fInnung; }
            set { SetPropertyValue<Innung>("Innung", ref fInnung, value); }
        }

        [Persistent("NAME1")]
        public string Name1
        {
            get { return fName1; }
            set { SetPropertyValue<string>("Name1", ref fName1, value); }
        }

        [Persistent("NAME2")]
        public string Name2
        {
            get { return fName2; }
            set { SetPropertyValue<string>("Name2", ref fName2, value); }
        }

        [Persistent("STRASSE")]
        public string Strasse
        {
            get { return fStrasse; }
            set { SetPropertyValue<string>("Strasse", ref fStrasse, value); }
        }

        /// <summary>
        /// PLZ and Rabatt have no Persistent attribute, so their columns are named after the
        /// properties.
        /// </summary>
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
        public string Email
        {
            get { return fEmail; }
            set { SetPropertyValue<string>("Email", ref fEmail, value); }
        }

        /// <summary>
        /// Stored as int, not bool; nothing here restricts the value to 0 or 1.
        /// </summary>
        [Persistent("ISTAKTIV")]
        public int IstAktiv
        {
            get { return fIstAktiv; }
            set { SetPropertyValue<int>("IstAktiv", ref fIstAktiv, value); }
        }

        [Persistent("INFO")]
        public string Info
        {
            get { return fInfo; }
            set { SetPropertyValue<string>("Info", ref fInfo, value); }
        }

        /// <summary>
        /// An integer; nothing here fixes its unit or range.
        /// </summary>
        public int Rabatt
        {
            get { return fRabatt; }
            set { SetPropertyValue<int>("Rabatt", ref fRabatt, value); }
        }

        [Persistent("ISTMITGLIED")]
        public int IstMitglied
        {
            get { return fIstMitglied; }
            set { SetPropertyValue<int>("IstMitglied", ref fIstMitglied, value); }
        }

        [Persistent("BUCHUNGSKONTO1")]
        public string Buchungskonto1
        {
            get { return fBuchungskonto1; }
            set { SetPropertyValue<string>("Buchungskonto1", ref fBuchungskonto1, value); }
        }

        [Persistent("BUCHUNGSKONTO2")]
        public string Buchungskonto2
        {
            get { return fBuchungskonto2; }
            set { SetPropertyValue<string>("Buchungskonto2", ref fBuchungskonto2, value); }
        }

        [Association("RechnungskopfReferencesKunde"), Aggregated]
        public XPCollection<Rechnungskopf> Rechnungskopfs
        {
            get { return GetCollection<Rechnungskopf>("Rechnungskopfs"); }
        }

        /// <summary>
        /// Aggregated, so these delivery heads are removed whenever this Kunde is deleted.
        /// </summary>
        [Association("LieferscheinkopfReferencesKunde"), Aggregated]
        public XPCollection<Lieferscheinkopf> Lieferscheinkopfs
        {
            get { return GetCollection<Lieferscheinkopf>("Lieferscheinkopfs"); }
        }

        [Association("RetoureReferencesKunde"), Aggregated]
        public XPCollection<Retoure> Retoures
        {
            get { return GetCollection<Retoure>("Retoures"); }
        }

    }
}
