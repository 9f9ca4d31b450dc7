/*
 * Links one Artikel to one Innung and stores an integer Bestand and Preis for that pair, so stock
 * and price are kept separately per Innung. Both references are two-way associations, paired with
 * the ArtikelInnungBezugs collections on Artikel and Innung. BewegungBases pairs with a collection
 * on BewegungBase under the same association name. Because both ends are collections, XPO maps
 * this as many-to-many through an intermediate table.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    [Persistent("ARTIKELINNUNGBEZUG")]
    public class ArtikelInnungBezug : SiegelBase
    {
        private int fID;
        private Artikel fArtikel;
        private Innung fInnung;
        private int fBestand;
        private int fPreis;


        public ArtikelInnungBezug(Session session)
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
        /// The unique index spans Artikel and Innung together. Article A may be linked once to
        /// Innung X and once to Innung Y, but a second A–X row fails on save.
        /// </summary>
        [Persistent("ARTIKEL")]
        [Association("ArtikelInnungBezugReferencesArtikel")]
        [Indexed("Innung", Name = "InnungArtikel", Unique = true)]
        public Artikel Artikel
        {
            get { return fArtikel; }
            set { SetPropertyValue<Artikel>("Artikel", ref fArtikel, value); }
        }

        [Persistent("INNUNG")]
        [Association("ArtikelInnungBezugReferencesInnung")]
        public Innung Innung
        {
            get { return fInnung; }
            set { SetPropertyValue<Innung>("Innung", ref fInnung, value); }
        }

        [Persistent("BESTAND")]
        public int Bestand
        {
            get { return fBestand; }
            set { SetPropertyValue<int>("Bestand", ref fBestand, value); }
        }

        [Persistent("PREIS")]
        public int Preis
        {
            get { return fPreis; }
            set { SetPropertyValue<int>("Preis", ref fPreis, value); }
        }

        [Association("ArtikelInnungBezugReferencesBewegungBase")]
        public XPCollection<BewegungBase> BewegungBases
        {
            get { return GetCollection<BewegungBase>("BewegungBases"); }
        }

    }
}
