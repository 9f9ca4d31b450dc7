/*
 * Maps the LIEFERSCHEINKOPF table. A Lieferscheinkopf has a generated key, a DateTime Lieferdatum,
 * a Liefernr unique across the table, and two-way references to an Innung and a Kunde. Its
 * Lieferscheinposition objects are aggregated, so they are deleted with it. Bogen refers to this
 * class through its Lieferdatum property.
 */
using System;

using DevExpress.Xpo;
using DevExpress.ExpressApp;

namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    [Persistent("LIEFERSCHEINKOPF")]
    public class Lieferscheinkopf : SiegelBase
    {
        private int fID;
        private DateTime fLieferdatum;
        private string fLiefernr;
        private Innung fInnungsnr;
        private Kunde fKundennr;


        public Lieferscheinkopf(Session session)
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
        /// AfterConstruction assigns nothing, so a new object keeps the DateTime default until this
        /// is set.
        /// </summary>
        [Persistent("LIEFERDATUM")]
        public DateTime Lieferdatum
        {
            get { return fLieferdatum; }
            set { SetPropertyValue<DateTime>("Lieferdatum", ref fLieferdatum, value); }
        }

        [Persistent("LIEFERNR")]
        [Indexed(Name = "Lieferscheinkopf_Liefernr", Unique = true)]
        public string Liefernr
        {
            get { return fLiefernr; }
            set { SetPropertyValue<string>("Liefernr", ref fLiefernr, value); }
        }

        /// <summary>
        /// Stored independently of Kunde.Innung, so the Innung of a Lieferscheinkopf and the Innung
        /// of its Kunde can differ.
        /// </summary>
        [Persistent("INNUNGSNR")]
        [Association("LieferscheinkopfReferencesInnung")]
        public Innung Innungsnr
        {
            get { return fInnungsnr; }
            set { SetPropertyValue<Innung>("Innungsnr", ref fInnungsnr, value); }
        }

        [Persistent("KUNDENNR")]
        [Association("LieferscheinkopfReferencesKunde")]
        public Kunde Kundennr
        {
            get { return fKundennr; }
            set { SetPropertyValue<Kunde>("Kundennr", ref fKundennr, value); }
        }

        [Association("LieferscheinpositionReferencesLieferscheinkopf"), Aggregated]
        public XPCollection<Lieferscheinposition> Lieferscheinpositions
        {
            get { return GetCollection<Lieferscheinposition>("Lieferscheinpositions"); }
        }

    }
}
