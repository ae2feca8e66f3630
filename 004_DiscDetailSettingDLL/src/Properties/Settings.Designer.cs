namespace DiscDetailSettingDLL.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    public class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static object m_SyncObject = new object();
        private static Settings m_Value;
        
        
        #region GetInstance
        public static Settings Value
        {
            get
            {
                if (m_Value == null)
                {
                    // ensure that the instance is initialised only once
                    global::System.Threading.Monitor.Enter(m_SyncObject);
                    if (m_Value == null)
                    {
                        try
                        {
                            m_Value = new Settings();
                        }
                        finally
                        {
                            global::System.Threading.Monitor.Exit(m_SyncObject);
                        }
                    }
                }
                
                return m_Value;
            }
        }
        #endregion
        
    }
}
