namespace Torritix.ClientSystemUpdate.Preferences
{
    public enum Frequency { Weekly = 0, Monthly = 1 }
    
    public enum DebugModes { Off = 0, On = 1 }
    
    public enum InterfaceModes { Normal = 0, Silent = 1 }
    
    /// <summary>
    /// No member is 0, so a default-initialized value matches none of the named modes.
    /// </summary>
    public enum AutomationModes { ScanNotify = 1, ScanDownloadNotify = 2, ScanDownloadApplyNotify = 3, ScanDownloadApplyReboot = 4 }
    
    public enum FilterApplicableModes { ShowAllForPlatform = 0 , ShowOnlyForSystemConfig = 1 }
}
