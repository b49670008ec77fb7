namespace Torritix.ClientSystemUpdate.Preferences {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    [global::System.Configuration.SettingsProvider(typeof(PreferencesSettingsProvider))]
    public sealed class UserSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static UserSettings defaultInstance = ((UserSettings)(global::System.Configuration.SettingsBase.Synchronized(new UserSettings())));
        
        public static UserSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$Torritix$")]
        public string Catalog {
            get {
                return ((string)(this["Catalog"]));
            }
            set {
                this["Catalog"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyServer {
            get {
                return ((string)(this["ProxyServer"]));
            }
            set {
                this["ProxyServer"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyUserName {
            get {
                return ((string)(this["ProxyUserName"]));
            }
            set {
                this["ProxyUserName"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyPassword {
            get {
                return ((string)(this["ProxyPassword"]));
            }
            set {
                this["ProxyPassword"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ShowOnlyForSystemConfig")]
        public FilterApplicableModes FilterApplicable {
            get {
                return ((FilterApplicableModes)(this["FilterApplicable"]));
            }
            set {
                this["FilterApplicable"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$Default$")]
        public string LogPath {
            get {
                return ((string)(this["LogPath"]));
            }
            set {
                this["LogPath"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Off")]
        public ScheduledExecutionModes ScheduledExecution {
            get {
                return ((ScheduledExecutionModes)(this["ScheduledExecution"]));
            }
            set {
                this["ScheduledExecution"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ScanNotify")]
        public AutomationModes AutomationMode {
            get {
                return ((AutomationModes)(this["AutomationMode"]));
            }
            set {
                this["AutomationMode"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int DownloadRetries {
            get {
                return ((int)(this["DownloadRetries"]));
            }
            set {
                this["DownloadRetries"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int ScanTimeout {
            get {
                return ((int)(this["ScanTimeout"]));
            }
            set {
                this["ScanTimeout"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public InterfaceModes InterfaceMode {
            get {
                return ((InterfaceModes)(this["InterfaceMode"]));
            }
            set {
                this["InterfaceMode"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Monthly")]
        public Frequency ScheduledFrequency {
            get {
                return ((Frequency)(this["ScheduledFrequency"]));
            }
            set {
                this["ScheduledFrequency"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public string ScheduledDays {
            get {
                return ((string)(this["ScheduledDays"]));
            }
            set {
                this["ScheduledDays"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public string ScheduledHour {
            get {
                return ((string)(this["ScheduledHour"]));
            }
            set {
                this["ScheduledHour"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string ScheduledMinute {
            get {
                return ((string)(this["ScheduledMinute"]));
            }
            set {
                this["ScheduledMinute"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$Default$")]
        public string DownloadPath {
            get {
                return ((string)(this["DownloadPath"]));
            }
            set {
                this["DownloadPath"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyPort {
            get {
                return ((string)(this["ProxyPort"]));
            }
            set {
                this["ProxyPort"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProxyEnabled {
            get {
                return ((bool)(this["ProxyEnabled"]));
            }
            set {
                this["ProxyEnabled"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProxyAuthenticationEnabled {
            get {
                return ((bool)(this["ProxyAuthenticationEnabled"]));
            }
            set {
                this["ProxyAuthenticationEnabled"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterCriticality_Urgent {
            get {
                return ((bool)(this["FilterCriticality_Urgent"]));
            }
            set {
                this["FilterCriticality_Urgent"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterCriticality_Recommended {
            get {
                return ((bool)(this["FilterCriticality_Recommended"]));
            }
            set {
                this["FilterCriticality_Recommended"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterCriticality_Optional {
            get {
                return ((bool)(this["FilterCriticality_Optional"]));
            }
            set {
                this["FilterCriticality_Optional"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterUpdateType_Driver {
            get {
                return ((bool)(this["FilterUpdateType_Driver"]));
            }
            set {
                this["FilterUpdateType_Driver"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterUpdateType_Firmware {
            get {
                return ((bool)(this["FilterUpdateType_Firmware"]));
            }
            set {
                this["FilterUpdateType_Firmware"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterUpdateType_Bios {
            get {
                return ((bool)(this["FilterUpdateType_Bios"]));
            }
            set {
                this["FilterUpdateType_Bios"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterUpdateType_Application {
            get {
                return ((bool)(this["FilterUpdateType_Application"]));
            }
            set {
                this["FilterUpdateType_Application"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterDeviceCategory_Audio {
            get {
                return ((bool)(this["FilterDeviceCategory_Audio"]));
            }
            set {
                this["FilterDeviceCategory_Audio"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterDeviceCategory_Chipset {
            get {
                return ((bool)(this["FilterDeviceCategory_Chipset"]));
            }
            set {
                this["FilterDeviceCategory_Chipset"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterDeviceCategory_Input {
            get {
                return ((bool)(this["FilterDeviceCategory_Input"]));
            }
            set {
                this["FilterDeviceCategory_Input"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterDeviceCategory_Network {
            get {
                return ((bool)(this["FilterDeviceCategory_Network"]));
            }
            set {
                this["FilterDeviceCategory_Network"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterDeviceCategory_Storage {
            get {
                return ((bool)(this["FilterDeviceCategory_Storage"]));
            }
            set {
                this["FilterDeviceCategory_Storage"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterDeviceCategory_Video {
            get {
                return ((bool)(this["FilterDeviceCategory_Video"]));
            }
            set {
                this["FilterDeviceCategory_Video"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterDeviceCategory_Other {
            get {
                return ((bool)(this["FilterDeviceCategory_Other"]));
            }
            set {
                this["FilterDeviceCategory_Other"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int LogViewLastDays {
            get {
                return ((int)(this["LogViewLastDays"]));
            }
            set {
                this["LogViewLastDays"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool WindowsUpdateLink {
            get {
                return ((bool)(this["WindowsUpdateLink"]));
            }
            set {
                this["WindowsUpdateLink"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ScheduledRebootWait {
            get {
                return ((int)(this["ScheduledRebootWait"]));
            }
            set {
                this["ScheduledRebootWait"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RebootSystem {
            get {
                return ((bool)(this["RebootSystem"]));
            }
            set {
                this["RebootSystem"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        public int RebootSystemWait {
            get {
                return ((int)(this["RebootSystemWait"]));
            }
            set {
                this["RebootSystemWait"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ProxyBypassForLocal {
            get {
                return ((bool)(this["ProxyBypassForLocal"]));
            }
            set {
                this["ProxyBypassForLocal"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RandomizeTime {
            get {
                return ((bool)(this["RandomizeTime"]));
            }
            set {
                this["RandomizeTime"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("241")]
        public int ComponentTimeout {
            get {
                return ((int)(this["ComponentTimeout"]));
            }
            set {
                this["ComponentTimeout"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Language {
            get {
                return ((string)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RequiredRebootPending {
            get {
                return ((string)(this["RequiredRebootPending"]));
            }
            set {
                this["RequiredRebootPending"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$Default$")]
        public string InventoryPath {
            get {
                return ((string)(this["InventoryPath"]));
            }
            set {
                this["InventoryPath"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ReportPath {
            get {
                return ((string)(this["ReportPath"]));
            }
            set {
                this["ReportPath"] = value;
            }
        }        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DownloadMultiThreaded {
            get {
                return ((bool)(this["DownloadMultiThreaded"]));
            }
            set {
                this["DownloadMultiThreaded"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterUpdateType_Utility {
            get {
                return ((bool)(this["FilterUpdateType_Utility"]));
            }
            set {
                this["FilterUpdateType_Utility"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FilterUpdateType_Patch {
            get {
                return ((bool)(this["FilterUpdateType_Patch"]));
            }
            set {
                this["FilterUpdateType_Patch"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FilterUpdateType_Other {
            get {
                return ((bool)(this["FilterUpdateType_Other"]));
            }
            set {
                this["FilterUpdateType_Other"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HiddenUpdatesList {
            get {
                return ((string)(this["HiddenUpdatesList"]));
            }
            set {
                this["HiddenUpdatesList"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int DownloadRequestTimeout {
            get {
                return ((int)(this["DownloadRequestTimeout"]));
            }
            set {
                this["DownloadRequestTimeout"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int DownloadReadTimeout {
            get {
                return ((int)(this["DownloadReadTimeout"]));
            }
            set {
                this["DownloadReadTimeout"] = value;
            }
        }

        public UserSettings()
        {
            SettingChanging += new global::System.Configuration.SettingChangingEventHandler(SettingChangingEventHandler);
            SettingsSaving += new global::System.Configuration.SettingsSavingEventHandler(SettingsSavingEventHandler);
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e)
        {
            string strName = e.SettingName.ToLower();

            if (strName.Contains("password"))
            {
                new string('*', e.NewValue.ToString().Length);
            }
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e)
        {
        }

        public string[] CatalogsPaths {
            get {
                if (string.IsNullOrEmpty(Default.Catalog))
                {
                    Default.Catalog = InternalSettings.Default.TorritixCatalogSymbol;
                }
                string[] separators = new string[] { ",", ";" };
                string[] catalogPaths = Default.Catalog.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < catalogPaths.Length; i++)
                {
                    catalogPaths[i] = catalogPaths[i].Trim();
                }
                return catalogPaths;
            }
            set 
            {
                if (value.Length > 0)
                {
                    for(int i = 0; i < value.Length; i++)
                    {
                        value[i] = value[i].Trim();
                    }
                    Default.Catalog = string.Join(";",value);
                }
                else 
                {
                    Default.Catalog = InternalSettings.Default.TorritixCatalogSymbol;
                }
            }
        }    
   
        public System.Net.WebProxy Proxy
        {
            get
            {
                System.Net.WebProxy wpWebProxy = new System.Net.WebProxy(Default.ProxyServer);
                if (!string.IsNullOrEmpty(Default.ProxyPort))
                {
                    int iPort;
                    int.TryParse(Default.ProxyPort, out iPort);
                    wpWebProxy = new System.Net.WebProxy(Default.ProxyServer, iPort);
                }

                wpWebProxy.BypassProxyOnLocal = Default.ProxyBypassForLocal;

                if (Default.ProxyAuthenticationEnabled && !string.IsNullOrEmpty(Default.ProxyUserName))
                {
                    if (Default.ProxyUserName.Contains("\\"))
                    {
                        string[] s = Default.ProxyUserName.Split(new char[] {'\\' }, 2);
                        wpWebProxy.Credentials = new System.Net.NetworkCredential(s[1], Default.ProxyPassword, s[0]);
                    }
                    else
                    {
                        wpWebProxy.Credentials = new System.Net.NetworkCredential(Default.ProxyUserName, Default.ProxyPassword);
                    }                    
                }
                return wpWebProxy;
            }
        }

        static string _downloadRandomFolderName = null;

        public string TempDownloadDirectory
        {
            get
            {
                if (_downloadRandomFolderName == null)
                {
                    _downloadRandomFolderName = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
                }

                return System.IO.Path.Combine(TempBaseDownloadDirectory, _downloadRandomFolderName);
            }
        }

        public string TempBaseDownloadDirectory
        {
            get
            {
                string strPath = UserSettings.Default.DownloadPath;

                if (strPath.Equals(InternalSettings.Default.DefaultPathSymbol,System.StringComparison.CurrentCultureIgnoreCase))
                {
                    strPath = InternalSettings.Default.TempDataDirectory;
                }
            
                return strPath;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Default.DownloadPath = InternalSettings.Default.DefaultPathSymbol;
                    _downloadRandomFolderName = null;
                }
                else
                {
                    Default.DownloadPath = value;
                }
            }
        }
            

        public string LoggingPath
        {
            get
            {
                string strPath = UserSettings.Default.LogPath;
                if (strPath.Equals(InternalSettings.Default.DefaultPathSymbol, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    if (System.Environment.OSVersion.Version.Major > 5)
                    {
                        //use C:\ProgramData on Vista and later
                        strPath = InternalSettings.Default.AppProgramDataDirectory;
                    }
                    else
                    {
                        //use C:\windows\Temp on OS versions XP and lower
                        string strSysPath = System.Environment.GetEnvironmentVariable("systemroot");
                        string winLogPath = System.IO.Path.Combine(strSysPath, "Temp");
                        strPath = System.IO.Path.Combine(winLogPath, InternalSettings.Default.AppDataSubDir);
                    }
                }
                return strPath;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Default.LogPath = InternalSettings.Default.DefaultPathSymbol;
                }
                else
                {
                    Default.LogPath = value;
                }
            }
        }
    }
}
