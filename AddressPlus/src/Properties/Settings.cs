/*
 * Holds the user-scoped InstallDate setting behind one shared, synchronized instance, read and
 * written by name through the ApplicationSettingsBase indexer.
 */
namespace AddressPlus.Properties {
    
    
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so its members can be used from more than one thread.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>Recorded by frmMain on the first start; the licence dialog shows it plus three months.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01")]
        public global::System.DateTime InstallDate {
            get {
                // The unboxing cast needs a stored DateTime; the default attribute parses to
                // DateTime.MinValue, which frmMain takes to mean no date has been recorded yet.
                return ((global::System.DateTime)(this["InstallDate"]));
            }
            set {
                this["InstallDate"] = value;
            }
        }
    }
}
