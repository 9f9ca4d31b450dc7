/*
 * Persistent Bogen record in table BOGEN, derived from RolleBase. It adds a Kunde reference, a
 * Lieferscheinkopf reference, an integer Siegelmenge, and a Bogennr that must be unique across the
 * table.
 */
using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    [Persistent("BOGEN")]
    public class Bogen : RolleBase
    {
        private Kunde fKundennr;
        private Lieferscheinkopf fLieferdatum;
        private int fSiegelmenge;
        private string fBogennr;


        public Bogen(Session session)
         : base(session)
        {
        }
    
        public override void AfterConstruction() {
            base.AfterConstruction();
       }

        [Persistent("KUNDENNR")]
        public Kunde Kundennr
        {
            get { return fKundennr; }
            set { SetPropertyValue<Kunde>("Kundennr", ref fKundennr, value); }
        }

        /// <summary>
        /// Holds a Lieferscheinkopf object, not a date; the LIEFERDATUM column stores that object's
        /// key. There is no Association attribute here, so Lieferscheinkopf has no collection of
        /// its Bogen objects.
        /// </summary>
        [Persistent("LIEFERDATUM")]
        public Lieferscheinkopf Lieferdatum
        {
            get { return fLieferdatum; }
            set { SetPropertyValue<Lieferscheinkopf>("Lieferdatum", ref fLieferdatum, value); }
        }

        [Persistent("SIEGELMENGE")]
        public int Siegelmenge
        {
            get { return fSiegelmenge; }
            set { SetPropertyValue<int>("Siegelmenge", ref fSiegelmenge, value); }
        }

        [Persistent("BOGENNR")]
        [Indexed(Name = "Bogen_Bogennr", Unique = true)]
        public string Bogennr
        {
            get { return fBogennr; }
            set { SetPropertyValue<string>("Bogennr", ref fBogennr, value); }
        }

    }
}
