/*
 * A BewegungBase stored with its own table LAGERBEWEGUNG. It adds a text Belegnr that must be
 * unique across all Lagerbewegung rows, and it inherits the unique pairing of Rollennr and
 * Artikelnr.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    [Persistent("LAGERBEWEGUNG")]
    public class Lagerbewegung : BewegungBase
    {
        private string fBelegnr;


        public Lagerbewegung(Session session)
         : base(session)
        {
        }
    
        public override void AfterConstruction() {
            base.AfterConstruction();
       }

        [Persistent("BELEGNR")]
        [Indexed(Name = "Lagerbewegung_Belegnr", Unique = true)]
        public string Belegnr
        {
            get { return fBelegnr; }
            set { SetPropertyValue<string>("Belegnr", ref fBelegnr, value); }
        }

    }
}
