/*
 * Persistent Fehlnummer record in table FEHLNUMMER, derived from RolleBase and adding only a text
 * Fehlnr. Fehlnr has no unique index, so repeated values are accepted.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    [Persistent("FEHLNUMMER")]
    public class Fehlnummer : RolleBase
    {
        private string fFehlnr;


        public Fehlnummer(Session session)
         : base(session)
        {
        }
    
        public override void AfterConstruction() {
            base.AfterConstruction();
       }

        [Persistent("FEHLNR")]
        public string Fehlnr
        {
            get { return fFehlnr; }
            set { SetPropertyValue<string>("Fehlnr", ref fFehlnr, value); }
        }

    }
}
