namespace AddressPlus {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class AddressSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static AddressSettings defaultInstance = ((AddressSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AddressSettings())));
        
        public static AddressSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool bTownCaps {
            get {
                return ((bool)(this["bTownCaps"]));
            }
            set {
                this["bTownCaps"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int nFormCounty {
            get {
                return ((int)(this["nFormCounty"]));
            }
            set {
                this["nFormCounty"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bOnTop {
            get {
                return ((bool)(this["bOnTop"]));
            }
            set {
                this["bOnTop"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int nInjectChars {
            get {
                return ((int)(this["nInjectChars"]));
            }
            set {
                this["nInjectChars"] = value;
            }
        }
    }
}
