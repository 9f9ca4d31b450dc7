/*
 * Maps the ARTIKEL table as an XPO persistent object. Each article has a generated integer key, an
 * Artikelnr, and an optional Verpackung reference. Its ArtikelInnungBezugs collection holds the
 * ArtikelInnungBezug rows that link the article to an Innung.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    [Persistent("ARTIKEL")]
    public class Artikel : SiegelBase
    {
        private int fID;
        private string fArtikelnr;
        private Verpackung fVP_ID;


        public Artikel(Session session)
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
        /// The unique index makes the database reject a second article with the same Artikelnr when
        /// changes are saved. The rule holds across the whole table, not per Innung.
        /// </summary>
        [Persistent("ARTIKELNR")]
        [Indexed(Name = "Artikel_Artikelnr", Unique = true)]
        public string Artikelnr
        {
            get { return fArtikelnr; }
            set { SetPropertyValue<string>("Artikelnr", ref fArtikelnr, value); }
        }

        [Association("ArtikelReferencesVerpackung")]
        public Verpackung VP_ID
        {
            get { return fVP_ID; }
            set { SetPropertyValue<Verpackung>("VP_ID", ref fVP_ID, value); }
        }

        [Association("ArtikelInnungBezugReferencesArtikel")]
        public XPCollection<ArtikelInnungBezug> ArtikelInnungBezugs
        {
            get { return GetCollection<ArtikelInnungBezug>("ArtikelInnungBezugs"); }
        }

    }
}
