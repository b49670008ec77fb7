namespace Torritix.ClientSystemUpdate.Preferences {

    [global::System.Configuration.SettingsProviderAttribute(typeof(PreferencesSettingsProvider))]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    public sealed class GUISettings : global::System.Configuration.ApplicationSettingsBase {

        private static GUISettings defaultInstance = ((GUISettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new GUISettings())));

        public static GUISettings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ExpandCriticality {
            get {
                return ((bool)(this["ExpandCriticality"]));
            }
            set {
                this["ExpandCriticality"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ExpandUpdateType {
            get {
                return ((bool)(this["ExpandUpdateType"]));
            }
            set {
                this["ExpandUpdateType"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ExpandDeviceCategory {
            get {
                return ((bool)(this["ExpandDeviceCategory"]));
            }
            set {
                this["ExpandDeviceCategory"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowSetupPopup {
            get {
                return ((bool)(this["ShowSetupPopup"]));
            }
            set {
                this["ShowSetupPopup"] = value;
            }
        }

        public GUISettings() {
            this.SettingChanging += new global::System.Configuration.SettingChangingEventHandler(this.SettingChangingEventHandler);
            this.SettingsSaving += new global::System.Configuration.SettingsSavingEventHandler(this.SettingsSavingEventHandler);
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }

        public double ScaleFactor
        {
            get
            {
                SystemRegistry reg = new SystemRegistry();
                double scaleFactor = global::System.Convert.ToDouble(reg.GetRegValue(InternalSettings.Default.RegistryScaleFactor, 0.00));
                return scaleFactor;
            }
        }
    }
}
