using System;
using System.Configuration;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

namespace Torritix.ClientSystemUpdate.Preferences
{
    /// <summary>
    /// The Internal settings
    /// Is a way for the application to be able to store and read ac-hoc setting types that aren't available in the generted setting (Generated from ApplicationSettings.settings)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    [SettingsProvider(typeof(PreferencesSettingsProvider))] // PreferencesSettingsProvider handles policy support for the application settings
    public sealed class InternalSettings : ApplicationSettingsBase
    {
        public InternalSettings()
        {
        }

        #region Macros

        /// <summary>
        /// Get the Application Data Directory (.../AppData/Local/Torritix/ClientSystemUpdate/ )
        /// </summary>
        public string AppDataDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppDataSubDir); }
        }

        /// <summary>
        /// Get the App Data Directory for the application that is shared amongst all users of this installation
        /// </summary>
        public string AppProgramDataDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppDataSubDir); }
        }

        /// <summary>
        /// Get the Application's Installation Drive ('c:\Program Files\...' returns 'c:\')
        /// </summary>
        public string AppInstallationDrive
        {
            get { return Path.GetPathRoot(this.AppInstallationPath); }
        }

        /// <summary>
        /// Check if the Client System Update is running from the installed directory
        /// This happens when ClientSystemUpdate is launched from its UI or from Remediation mode
        /// </summary>
        public bool IsAppRunningFromInstallation
        {
            get
            {
                bool isRunningFromInstallation = false;

                // Easiest check will be to check if the executable is attached to the debugger when checking if the app is locally installed
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    isRunningFromInstallation = true;
                }
                else
                {
                    // Launching in 'release mode', check if actually running from the installation directory (registry value matches the current runtime directory)
                    try
                    {
                        string runningDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName).ToLower();

                        // Retrieve the path from the registry- if it's equal then it's exactly where we installed the application
                        SystemRegistry reg = new SystemRegistry();
                        string envInstallPath = reg.GetRegValue(this.RegistryInstallPath, string.Empty) as string;

                        // Compare the running dir w/ the installation path
                        if (string.IsNullOrEmpty(envInstallPath) == false)
                        {
                            // Check if they're equal...
                            isRunningFromInstallation = envInstallPath.ToLower() == runningDir;

                            // If not, compare the running dir w/ the parent directory of the installation path
                            if (isRunningFromInstallation == false)
                            {
                                envInstallPath = Path.GetDirectoryName(envInstallPath).ToLower();
                                isRunningFromInstallation = envInstallPath == runningDir;
                            }
                        }
                    }
                    catch { } // Return false for any specific installation check-up failures
                }
                
                return isRunningFromInstallation;
            }
        }

        /// <summary>
        /// Get the Application's Installation Path ('c:\Program Files\Torritix\ClientSystemUpdate\' )
        /// Use this app setting to determine where to store pesky Application settings
        /// </summary>
        public string AppInstallationPath
        {
            get 
            {
                // First set the installation path to self.
                string path = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

                // Try to look to the registry for your installation path.  This is only necessary if the process
                // is running it's dirt (no pun indendet) somewhere else, like in Local User Temp or Network Share or wherever.
                // But is absolutely adherent when running in RemediationMode and installation is running from Local Temp Directory
                try
                {
                    SystemRegistry reg = new SystemRegistry();
                    string installPath = reg.GetRegValue(this.RegistryInstallPath, string.Empty) as string;
                    
                    // If the file exists we've found our install path, use it
                    if(installPath.Length > 0 && File.Exists(Path.Combine(installPath, AppExeFile)))
                    {
                        path = installPath;
                    }
                }
                catch { } // Keep the process directory if retrieving the install path fails

                // Return the final path
                return path;
            }
        }

        /// <summary>
        /// Application Display Version that's displayed to the user (NOT the actual product version- applies to the test buidls)
        /// </summary>
        public string AppDisplayProductVersion
        {
            get
            {
                string version = this.AppDisplayVersion;

                // Use the installed product version, make sure that's not null or empty first- if from the registry
                if (string.IsNullOrEmpty(version))
                {
                    version = this.AppInstalledProductVersion;
                }

                // If still by some chance version is empty then use your current product version
                // that the version on the executing assembly
                if (string.IsNullOrEmpty(version))
                {
                    version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }

                return version;
            }
        }

        /// <summary>
        /// Get the Application's Product Version (Internal version of the product)
        /// </summary>
        public string AppInstalledProductVersion
        {
            get
            {
                // Get local resource string first, if set then don't bother querying the registry for whatever odd reason
                // The main reason will be for beta builds that test features- in that case we display something special 'Evaluation', 'Beta Whatever', etc.
                string productVersion = this.AppDisplayVersion;

                // Not defined, go for the real thing (registry)
                if (string.IsNullOrEmpty(productVersion))
                {
                    SystemRegistry reg = new SystemRegistry();
                    productVersion = reg.GetRegValue(this.RegistryProductVersion, null) as string;
                }

                return productVersion;
            }
        }

        /// <summary>
        /// Get the directory for temporary data ( %AppDataDirectory%/Temp/ )
        /// This Temp dir is for temporary small stuff, Temporary Visual cache is the same directory
        /// </summary>
        public string TempDataDirectory
        {
            get { return Path.Combine(this.AppDataDirectory, "Temp"); }
        }

        /// <summary>
        /// Get the directory for larger Visual Cache ( '%AppDataDirecotry%/Temp/VisualCache/' )
        /// Using this dir of Larger (Images, binaries, etc...)
        /// </summary>
        public string TempVisualCacheDirectory
        {
            get { return Path.Combine(this.TempDataDirectory, "VisualCache"); }
        }

        #endregion Macros

        /// <summary>
        /// Settings Singleton
        /// </summary>
        public static InternalSettings Default
        {
            get { return InternalSettings.defaultInstance; }
        }

        #region Settings

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Off")]
        public DebugModes DebugMode
        {
            get { return ((DebugModes)(this["DebugMode"])); }
            set { this["DebugMode"] = value; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("12")]
        public int LogMaxSize
        {
            get { return ((int)(this["LogMaxSize"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("250")]
        public int LogPreserveEntries
        {
            get { return ((int)(this["LogPreserveEntries"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("TorritixClientSystemUpdate.exe")]
        public string AppExeFile
        {
            get { return ((string)(this["AppExeFile"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("inventory.xml")]
        public string ScanInventoryFile
        {
            get { return ((string)(this["ScanInventoryFile"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("scanerrs.xml")]
        public string ScanErrorFile
        {
            get { return ((string)(this["ScanErrorFile"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("downloads.vendor.example/catalog/CatalogPC.cab;ftp.vendor.example/catalog/CatalogPC.cab")]
        public string TorritixClientRepository
        {
            get { return ((string)(this["TorritixClientRepository"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("downloads.vendor.example/catalog/Catalog.cab;ftp.vendor.example/catalog/Catalog.cab")]
        public string TorritixServerRepository
        {
            get { return ((string)(this["TorritixServerRepository"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("http://update.microsoft.com")]
        public string MsftWindowsUpdateUrl
        {
            get { return ((string)(this["MsftWindowsUpdateUrl"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("torritix")]
        public string RegexIsTorritix
        {
            get { return ((string)(this["RegexIsTorritix"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("(latitude)|(precision m)")]
        public string RegexIsNotebook
        {
            get { return ((string)(this["RegexIsNotebook"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("poweredge")]
        public string RegexIsServer
        {
            get { return ((string)(this["RegexIsServer"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("$TORRITIX$")]
        public string TorritixCatalogSymbol
        {
            get { return ((string)(this["TorritixCatalogSymbol"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("^(([a-zA-Z]:\\\\)|(\\\\\\\\))")]
        public string RegexLocalCatalogPath
        {
            get { return ((string)(this["RegexLocalCatalogPath"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("^[0-6]$")]
        public string RegexScheduleDayOfWeek
        {
            get { return ((string)(this["RegexScheduleDayOfWeek"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("^\\d+$")]
        public string RegexScheduleDayOfMonth
        {
            get { return ((string)(this["RegexScheduleDayOfMonth"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("1")]
        public string ScheduleDefaultDayOfWeek
        {
            get { return ((string)(this["ScheduleDefaultDayOfWeek"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("1")]
        public string ScheduleDefaultDayOfMonth
        {
            get { return ((string)(this["ScheduleDefaultDayOfMonth"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("0")]
        public string ScheduleDefaultMinute
        {
            get { return ((string)(this["ScheduleDefaultMinute"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("ActivityLog.xml")]
        public string LogFileName
        {
            get { return ((string)(this["LogFileName"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("TorritixClientSystemUpdatePath")]
        public string EnvVarInstallPath
        {
            get { return ((string)(this["EnvVarInstallPath"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("-auto")]
        public string ScheduleCmdArgs
        {
            get { return ((string)(this["ScheduleCmdArgs"])); }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string DemoMode
        {
            get { return ((string)(this["DemoMode"])); }
            set { this["DemoMode"] = value; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("policy.xml")]
        public string PolicyFile
        {
            get { return ((string)(this["PolicyFile"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("HKLM\\SOFTWARE\\TORRITIX\\ClientSystemUpdate\\InstallPath")]
        public string RegistryInstallPath
        {
            get { return ((string)(this["RegistryInstallPath"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("InvColPC.exe")]
        public string InvColExeFileClient
        {
            get { return ((string)(this["InvColExeFileClient"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("InvCol.exe")]
        public string InvColExeFileServer
        {
            get { return ((string)(this["InvColExeFileServer"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("UpdatesCatalog.xml")]
        public string DownloadsCatalogFile
        {
            get { return ((string)(this["DownloadsCatalogFile"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Torritix\\ClientSystemUpdate")]
        public string AppDataSubDir
        {
            get { return ((string)(this["AppDataSubDir"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("HKLM\\SOFTWARE\\TORRITIX\\ClientSystemUpdate\\RebootPending")]
        public string RegistryRebootPending
        {
            get { return ((string)(this["RegistryRebootPending"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("HKLM\\SOFTWARE\\TORRITIX\\ClientSystemUpdate\\ProductVersion")]
        public string RegistryProductVersion
        {
            get { return ((string)(this["RegistryProductVersion"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("$Default$")]
        public string DefaultPathSymbol
        {
            get { return ((string)(this["DefaultPathSymbol"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Update_{0}.log")]
        public string ApplyDupLogFile
        {
            get { return ((string)(this["ApplyDupLogFile"])); }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool SystemRestorePointCreate
        {
            get { return ((bool)(this["SystemRestorePointCreate"])); }
            set { this["SystemRestorePointCreate"] = value; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Torritix Updates")]
        public string SystemRestorePointName
        {
            get { return ((string)(this["SystemRestorePointName"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Global\\TorritixClientSystemUpdate")]
        public string AppMutexName
        {
            get { return ((string)(this["AppMutexName"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("http://support.vendor.example/support/downloads/format.aspx?releaseid={0}&c={2}&l={1}&s=gen&cs")]
        public string TorritixSupportInfoUrl
        {
            get { return ((string)(this["TorritixSupportInfoUrl"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("InvColUpdate.exe")]
        public string InvColTempName
        {
            get { return ((string)(this["InvColTempName"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue(".backup")]
        public string FileBackupExtension
        {
            get { return ((string)(this["FileBackupExtension"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"UTF-16\"?>\r\n<Task version=\"1.2\" xmlns=\"http://schemas.microsoft.com/windows/2004/02/mit/task\">\r\n  <RegistrationInfo />\r\n  <Triggers>\r\n    <CalendarTrigger>\r\n      <StartBoundary>$START_DATE_TIME$</StartBoundary>\r\n      <Enabled>true</Enabled>\r\n      <RandomDelay>PT30M</RandomDelay>\r\n      $SCHEDULE_BY_XML$\r\n    </CalendarTrigger>\r\n  </Triggers>\r\n  <Principals>\r\n    <Principal id=\"Author\">\r\n      <UserId>$USER_ID$</UserId>\r\n      <LogonType>InteractiveToken</LogonType>\r\n      <RunLevel>HighestAvailable</RunLevel>\r\n    </Principal>\r\n  </Principals>\r\n  <Settings>\r\n    <IdleSettings>\r\n      <Duration>PT10M</Duration>\r\n      <WaitTimeout>PT1H</WaitTimeout>\r\n      <StopOnIdleEnd>false</StopOnIdleEnd>\r\n      <RestartOnIdle>false</RestartOnIdle>\r\n    </IdleSettings>\r\n    <MultipleInstancesPolicy>IgnoreNew</MultipleInstancesPolicy>\r\n    <DisallowStartIfOnBatteries>false</DisallowStartIfOnBatteries>\r\n    <StopIfGoingOnBatteries>false</StopIfGoingOnBatteries>\r\n    <AllowHardTerminate>true</AllowHardTerminate>\r\n    <StartWhenAvailable>true</StartWhenAvailable>\r\n    <RunOnlyIfNetworkAvailable>true</RunOnlyIfNetworkAvailable>\r\n    <AllowStartOnDemand>true</AllowStartOnDemand>\r\n    <Enabled>true</Enabled>\r\n    <Hidden>false</Hidden>\r\n    <RunOnlyIfIdle>false</RunOnlyIfIdle>\r\n    <WakeToRun>false</WakeToRun>\r\n    <ExecutionTimeLimit>PT2H</ExecutionTimeLimit>\r\n    <Priority>7</Priority>\r\n  </Settings>\r\n  <Actions Context=\"Author\">\r\n    <Exec>\r\n      <Command>$TASK_CMD$</Command>\r\n      <Arguments>$TASK_ARGS$</Arguments>\r\n    </Exec>\r\n  </Actions>\r\n</Task>")]
        public string ScheduleTaskXmlTemplate
        {
            get { return ((string)(this["ScheduleTaskXmlTemplate"])); }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool ApplyDupSilent
        {
            get { return ((bool)(this["ApplyDupSilent"])); }
            set { this["ApplyDupSilent"] = value; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("logRM.txt")]
        public string LogFileNameRM
        {
            get { return ((string)(this["LogFileNameRM"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("HKLM\\SOFTWARE\\TORRITIX\\ClientSystemUpdate\\Preferences")]
        public string RegistryPreferences
        {
            get { return ((string)(this["RegistryPreferences"])); }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool ExternalLocalizationData
        {
            get { return ((bool)(this["ExternalLocalizationData"])); }
            set { this["ExternalLocalizationData"] = value; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("LLXP")]
        public string LinuxPackageTypeCodes
        {
            get { return ((string)(this["LinuxPackageTypeCodes"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("WIN")]
        public string WindowsOSCodes
        {
            get { return ((string)(this["WindowsOSCodes"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string AppDisplayVersion
        {
            get { return ((string)(this["AppDisplayVersion"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("AppDisplayVersion RequiredRebootPending ScaleFactor")]
        public string ExportImportRemoveSettings
        {
            get { return ((string)(this["ExportImportRemoveSettings"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool AllowInvColDowngrade
        {
            get { return ((bool)(this["AllowInvColDowngrade"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Torritix\\Client System Update")]
        public string ScheduleTaskName
        {
            get { return ((string)(this["ScheduleTaskName"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("HKLM\\SOFTWARE\\TORRITIX\\ClientSystemUpdate\\Preferences\\ScaleFactor")]
        public string RegistryScaleFactor
        {
            get { return ((string)(this["RegistryScaleFactor"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Torritix Client System Update")]
        public string LogAppName
        {
            get { return ((string)(this["LogAppName"])); }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("1.0")]
        public string LogVersion
        {
            get { return ((string)(this["LogVersion"])); }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("control.exe")]
        public string MsftWindowsUpdateCmdFileName
        {
            get { return ((string)(this["MsftWindowsUpdateCmdFileName"])); }
            set { this["MsftWindowsUpdateCmdFileName"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("/name Microsoft.WindowsUpdate")]
        public string MsftWindowsUpdateCmdArgs
        {
            get { return ((string)(this["MsftWindowsUpdateCmdArgs"])); }
            set { this["MsftWindowsUpdateCmdArgs"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("^(ftp|downloads)\\.vendor\\.example$")]
        public string RegexTorritixCatalogBaseLocation
        {
            get { return ((string)(this["RegexTorritixCatalogBaseLocation"])); }
            set { this["RegexTorritixCatalogBaseLocation"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool ApplyEnablePurge
        {
            get { return ((bool)(this["ApplyEnablePurge"])); }
            set { this["ApplyEnablePurge"] = value; }
        }

        #endregion Settings

        private static InternalSettings defaultInstance = ((InternalSettings)(SettingsBase.Synchronized(new InternalSettings())));
    }    
}
