/*
 * Persistent Kolli record in table KOLLI, derived from RolleBase. It adds a text Kollinr without a
 * unique index and an aggregated collection of Rolle objects, so deleting a Kolli deletes the
 * Rolle objects it holds.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    [Persistent("KOLLI")]
    public class Kolli : RolleBase
    {
        private string fKollinr;


        public Kolli(Session session)
         : base(session)
        {
        }
    
        public override void AfterConstruction() {
            base.AfterConstruction();
       }

        [Persistent("KOLLINR")]
        public string Kollinr
        {
            get { return fKollinr; }
            set { SetPropertyValue<string>("Kollinr", ref fKollinr, value); }
        }

        [Association("RolleReferencesKolli"), Aggregated]
        public XPCollection<Rolle> Rolles
        {
            get { return GetCollection<Rolle>("Rolles"); }
        }

    }
}
