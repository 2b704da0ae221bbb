namespace renraVia.org.calleLio.Properties {
    /// <summary>
    /// The analyser settings. Their defaults live in the attributes, so they also hold when the
    /// library runs inside another program that has no config section for it.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Tokenizer_biGram {
            get {
                return ((bool)(this["Tokenizer_biGram"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool TokenizerTokeType_BNR {
            get {
                return ((bool)(this["TokenizerTokeType_BNR"]));
            }
        }
    }
}
