/*
 * Supplies creation and last-update audit fields for the portal's persistent classes.
 * NonPersistent keeps XPO from creating a table for this class, so its properties become columns
 * in each derived class's table. XPBaseObject has no key, so each derived class chain must declare
 * one, as OffeneBestellung does.
 */
namespace Siegelportal.Module.BusinessObjects.Siegelportal {
    using DevExpress.ExpressApp;
    using DevExpress.ExpressApp.DC;
    using DevExpress.Data.Filtering;
    using DevExpress.Persistent.Base;
    using DevExpress.Persistent.BaseImpl;
    using DevExpress.Persistent.Validation;
    using DevExpress.Xpo;
    
    [NonPersistent()]
    public class SiegelBase : XPBaseObject {
        
        private string fAnlageBenutzer;
        
        private string fUpdateBenutzer;
        
        /// <summary>
        /// Nothing in this class sets the user names or dates; unless other code does, a new object
        /// keeps null and DateTime.MinValue here.
        /// </summary>
        private System.DateTime fUpdateDatum;
        
        private System.DateTime fAnlageDatum;
        
        public SiegelBase(Session session) : base(session) {
        }
        
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        /// <summary>
        /// Only AnlageBenutzer is capped at 50 characters; UpdateBenutzer gets the default string
        /// length, so a name that fits UpdateBenutzer can be too long for AnlageBenutzer.
        /// </summary>
        [Size(50)]
        public string AnlageBenutzer {
            get {
                return fAnlageBenutzer;
            }
            set {
                SetPropertyValue<string>("AnlageBenutzer", ref fAnlageBenutzer, value);
            }
        }
        
        public string UpdateBenutzer {
            get {
                return fUpdateBenutzer;
            }
            set {
                SetPropertyValue<string>("UpdateBenutzer", ref fUpdateBenutzer, value);
            }
        }
        
        public System.DateTime UpdateDatum {
            get {
                return fUpdateDatum;
            }
            set {
                SetPropertyValue<System.DateTime>("UpdateDatum", ref fUpdateDatum, value);
            }
        }
        
        public System.DateTime AnlageDatum {
            get {
                return fAnlageDatum;
            }
            set {
                SetPropertyValue<System.DateTime>("AnlageDatum", ref fAnlageDatum, value);
            }
        }
    }
}
