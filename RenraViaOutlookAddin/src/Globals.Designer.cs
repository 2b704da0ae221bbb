namespace RenraViaOutlookAddin {
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class Globals {
        
        private static RenraViaOutlookApplication _RenraViaOutlookApplication;
        
        internal static RenraViaOutlookApplication RenraViaOutlookApplication {
            get {
                return _RenraViaOutlookApplication;
            }
            set {
                if ((_RenraViaOutlookApplication == null)) {
                    _RenraViaOutlookApplication = value;
                }
                else {
                    throw new System.NotSupportedException();
                }
            }
        }
    }
}
