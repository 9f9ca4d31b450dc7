/*
 * Persistent base class for movements, stored in BEWEGUNGBASE and extended by Lagerbewegung. A
 * movement references two RolleBase objects (Rollennr and Startnr), an Artikel, a Bogen and an
 * Innung. It also carries Pos, a text Endnr and an integer Menge. Innungsnr is the reference end
 * of an aggregated association on Innung, so deleting an Innung deletes its movements.
 * ArtikelInnungBezugs is the many-to-many end paired with ArtikelInnungBezug.BewegungBases.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    [Persistent("BEWEGUNGBASE")]
    public class BewegungBase : SiegelBase
    {
        private int fID;
        private RolleBase fRollennr;
        private Artikel fArtikelnr;
        private int fPos;
        private RolleBase fStartnr;
        private string fEndnr;
        private Bogen fBogennr;
        private int fMenge;
        private Innung fInnungsnr;


        public BewegungBase(Session session)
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
        /// The unique index covers Rollennr together with Artikelnr. One RolleBase can appear with
        /// a given Artikel in only one movement row, while the same RolleBase with a different
        /// Artikel is allowed.
        /// </summary>
        [Persistent("ROLLENNR")]
        [Association("BewegungBaseReferencesRolleBase")]
        [Indexed("Artikelnr", Name = "Bewegungbase_RolleArtikel", Unique = true)]
        public RolleBase Rollennr
        {
            get { return fRollennr; }
            set { SetPropertyValue<RolleBase>("Rollennr", ref fRollennr, value); }
        }

        /// <summary>
        /// Despite its name, this holds an Artikel object. The ARTIKELNR column stores that
        /// object's key, not the article's Artikelnr text.
        /// </summary>
        [Persistent("ARTIKELNR")]
        public Artikel Artikelnr
        {
            get { return fArtikelnr; }
            set { SetPropertyValue<Artikel>("Artikelnr", ref fArtikelnr, value); }
        }

        [Persistent("POS")]
        public int Pos
        {
            get { return fPos; }
            set { SetPropertyValue<int>("Pos", ref fPos, value); }
        }

        [Persistent("STARTNR")]
        public RolleBase Startnr
        {
            get { return fStartnr; }
            set { SetPropertyValue<RolleBase>("Startnr", ref fStartnr, value); }
        }

        /// <summary>
        /// Stored as plain text, unlike Startnr, which is a reference to a RolleBase object.
        /// </summary>
        [Persistent("ENDNR")]
        public string Endnr
        {
            get { return fEndnr; }
            set { SetPropertyValue<string>("Endnr", ref fEndnr, value); }
        }

        [Persistent("BOGENNR")]
        public Bogen Bogennr
        {
            get { return fBogennr; }
            set { SetPropertyValue<Bogen>("Bogennr", ref fBogennr, value); }
        }

        [Persistent("MENGE")]
        public int Menge
        {
            get { return fMenge; }
            set { SetPropertyValue<int>("Menge", ref fMenge, value); }
        }

        [Persistent("INNUNGSNR")]
        [Association("BewegungBaseReferencesInnung")]
        public Innung Innungsnr
        {
            get { return fInnungsnr; }
            set { SetPropertyValue<Innung>("Innungsnr", ref fInnungsnr, value); }
        }

        [Association("ArtikelInnungBezugReferencesBewegungBase")]
        public XPCollection<ArtikelInnungBezug> ArtikelInnungBezugs
        {
            get { return GetCollection<ArtikelInnungBezug>("ArtikelInnungBezugs"); }
        }

    }
}
