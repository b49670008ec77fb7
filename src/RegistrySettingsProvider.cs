/*
 * Keeps settings as registry values under a configurable key, inside a subkey named after the
 * application version when one is set, for example HKCU\Software\App\1.2\setting. The key path and
 * version are static and shared by all instances, and both must be set before loads and saves
 * reach the intended location. An upgrade finds the highest version subkey below the current
 * version. It clears the current version's values for the settings class's property names, then
 * copies the old values across with their registry kinds. Static members also offer a write test
 * and a bulk read or write of the current version's values.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Configuration.Provider;
using System.Threading;
using Microsoft.Win32;
using System.Reflection;



namespace Torritix.ClientSystemUpdate.Preferences
{
    public class RegistrySettingsProvider : CustomSettingsProviderBase
    {
 
        #region Public Methods
 
        #endregion
        #region Implementation
        /// <summary>
        /// Instance helper for the provider's own reads and writes; the static members create their
        /// own SystemRegistry.
        /// </summary>
        private SystemRegistry _registry = new SystemRegistry();
        
        #region Public API for SettingsRegistryPath
        /// <summary>
        /// Stays empty until set; while it is empty, LoadSetting returns defaults and
        /// CanSaveSettings reports false.
        /// </summary>
        protected static string __settingsRegistryPath = string.Empty;
        /// <summary>
        /// Null means no version subkey: paths go directly under the settings key, and upgrades
        /// find nothing to copy.
        /// </summary>
        protected static string __applicationVersion = null;

        /// <summary>
        /// Builds a path under the current application version.
        /// </summary>
        protected static string GetSettingRegistryPath(string name)
        {
            return GetSettingRegistryPath(name, __applicationVersion);
        }

        protected static string GetSettingRegistryPath(string name, string version)
        {
            // The version becomes a path segment with a trailing backslash, or nothing when null.
            // Example: key HKCU\Software\App, version 1.2 and name Foo give
            // HKCU\Software\App\1.2\foo; a null version gives HKCU\Software\App\foo.
            version = version == null ? string.Empty : version + "\\";

            // Avoids a doubled separator when the stored key already ends in a backslash. An empty
            // name yields the version key itself, which callers use to enumerate its values.
            if ((__settingsRegistryPath.EndsWith(@"\") == true))
            {
                return string.Format("{0}{1}{2}", __settingsRegistryPath, version, name.ToLower());
            }
            else
            {
                return string.Format(@"{0}\{1}{2}", __settingsRegistryPath, version, name.ToLower());
            }
        }

        public static string SettingsRegistryPath
        {
            get { return __settingsRegistryPath; }
            set
            {
                // Requires a hive prefix followed by at least one backslash segment, such as
                // HKCU\Software\App. A value that does not match makes Validate throw, and the
                // current path is left unchanged.
                RegexStringValidator regValidator = new RegexStringValidator("^(?:HKEY_LOCAL_MACHINE|HKLM|HKEY_CURRENT_USER|HKCU)(?:\\\\.*)+");
                regValidator.Validate(value);

                SystemRegistry reg = new SystemRegistry();
                // Creates the key if needed and stores the path only once the key is confirmed to
                // exist, so a failed creation also keeps the old path.
                if (reg.RegKeyExists(value) == false)
                {
                    reg.CreateRegKey(value);
                }

                if (reg.RegKeyExists(value) == true)
                {
                    __settingsRegistryPath = value;
                }
            }
        }
        #endregion

        /// <summary> This provider can store multiple versions of data, and will retrieve the next lower version format for upgrades.
        /// </summary>
        /// <remarks>
        /// A higher level function should call upon this class to ensure the directory is updated (if necessary) and the proper, corresponding local collection is deleted.
        /// </remarks>
        public static string ApplicationVersion
        {
            get { return __applicationVersion; }
            set
            {
                RegexStringValidator regValidator = new RegexStringValidator(@"^(?:\d+\.){1,3}\d+$");
                regValidator.Validate(value);
                __applicationVersion = value;
            }
        }
        #endregion
        #region Public Static API for Reading/Writing Settings

        /// <summary>
        /// Probes writability by writing and then deleting a value named with a fresh GUID, so no
        /// real setting is touched. Any exception, such as denied access, yields false.
        /// </summary>
        public static bool CanSaveSettings()
        {
            bool retVal = true;
            if (string.IsNullOrEmpty(__settingsRegistryPath))
            {
                retVal = false;
            }
            else
            {
                try
                {
                    SystemRegistry reg = new SystemRegistry();
                    string path = GetSettingRegistryPath(Guid.NewGuid().ToString());
                    reg.SetRegValue(path, "test", RegistryValueKind.String);
                    Thread.Sleep(123);     // pause very briefly...
                    reg.DeleteRegValue(path);
                }
                catch (Exception)
                {
                    retVal = false;
                }
            }

            return retVal;
        }

        public static SettingsCollection SavedSettingsCollection
        {
            get
            {
                // Reads the current version's key; a missing key yields an empty collection rather
                // than an error.
                SettingsCollection sC = new SettingsCollection();
                SystemRegistry reg = new SystemRegistry();

                if (reg.RegKeyExists(GetSettingRegistryPath(string.Empty)) == true)
                {
                    foreach (string valueName in reg.GetRegKeyValues(GetSettingRegistryPath(string.Empty)))
                    {
                        // An empty name is the key's default value and is skipped.
                        if (!string.IsNullOrEmpty(valueName))
                        {
                            string path = GetSettingRegistryPath(valueName);
                            object val = reg.GetRegValue(path);
                            sC.Add(valueName, val);
                        }
                    }
                }

                return sC;
            }
            // Writes every entry as a string value under the current version; registry values that
            // are not in the collection are left as they are.
            set
            {
                SystemRegistry reg = new SystemRegistry();
                foreach (string name in value.Keys)
                {
                    reg.SetRegValue(GetSettingRegistryPath(name), value[name], RegistryValueKind.String);
                }
            }
        }

        #endregion
        #region Public API

        #endregion
        #region Implementation
        internal override void SaveSetting(string name, object value)
        {
            // A null value deletes the registry value, which is how a setting such as the policy
            // is cleared.
            if (value == null)
            {
                _registry.DeleteRegValue(GetSettingRegistryPath(name));
                return;
            }

            _registry.SetRegValue(GetSettingRegistryPath(name), value, RegistryValueKind.String);
        }

        internal override object LoadSetting(string name, object defaultValue)
        {
            object value = null;

            // With no configured key nothing is read, and the default is returned; a missing value
            // also returns the default.
            if (!string.IsNullOrEmpty(__settingsRegistryPath))
            {
                value = _registry.GetRegValue(GetSettingRegistryPath(name), null);
            }

            if (value == null)
                return defaultValue;
            else
                return value;
        }

        /// <summary>
        /// Example: current version 2.0 with subkeys 1.0, 1.5, 2.0, 3.0 and Logs returns 1.5.
        /// Versions compare numerically, so 1.10 ranks above 1.9.
        /// </summary>
        protected virtual string GetPreviousVersionNumber()
        {
            if (__applicationVersion == null)
                return null;

            Version currentVersion = new Version(__applicationVersion);
            Version prevVersion = null;
            string prevVersionAsString = null;

            foreach (string versionString in _registry.GetRegSubKeys(__settingsRegistryPath))
            {
                // Subkey names that do not parse as versions throw and are ignored by the empty
                // catch.
                try
                {
                    Version lookupVersion = new Version(versionString);
                    // Equal or newer versions are never a source for migration.
                    if (lookupVersion >= currentVersion)
                    {
                        continue;
                    }

                    if ((prevVersion == null) || (lookupVersion > prevVersion))
                    {
                        prevVersionAsString = versionString;
                        prevVersion = lookupVersion;
                    }
                }
                catch
                {
                }
            }

            return prevVersionAsString;
        }

        public override SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty prop)
        {
            string oldVersion = GetPreviousVersionNumber();

            // With no older version, the returned value has a null PropertyValue, meaning there is
            // nothing to migrate.
            if (string.IsNullOrEmpty(oldVersion))
            {
                SettingsPropertyValue val = new SettingsPropertyValue(prop);
                val.PropertyValue = null;

                return val;
            }

            SettingsPropertyValue propVal = new SettingsPropertyValue(prop);

            // The old raw string becomes SerializedValue, so the settings system deserializes it
            // into the property's type; IsDirty false keeps it from counting as a user change.
            propVal.SerializedValue = (string)_registry.GetRegValue(GetSettingRegistryPath(prop.Name, oldVersion), null);
            propVal.IsDirty = false;

            return propVal;
        }

        ///<summary>
        /// Wipes the settings of the settings class from the current version of the registry key.
        /// </summary>
        public override void Reset(SettingsContext context)
        {
            List<string> settingNames = new List<string>();

            // The settings class type comes from the context that ApplicationSettingsBase
            // supplies.
            Type settingsClass = (Type)context["SettingsClassType"];
            PropertyInfo[] props = settingsClass.GetProperties();

            foreach (PropertyInfo prop in props)
            {
                // ignore inherited properties
                if ((prop.DeclaringType.FullName == settingsClass.FullName) && (prop.PropertyType.IsPublic))
                {
                    // Collects every property declared by the settings class itself whose type is
                    // public, not only those marked as settings, so some deleted names may not
                    // exist in the registry.
                    settingNames.Add(prop.Name);
                }
            }

            foreach (string name in settingNames)
            {
                // Deletes from the current version only; older version subkeys stay intact for
                // later upgrades.
                _registry.DeleteRegValue(GetSettingRegistryPath(name));
            }
        }

        public override void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
            // Without an older version there is nothing to copy, and the current values are left
            // untouched.
            string oldVersion = GetPreviousVersionNumber();

            if (string.IsNullOrEmpty(oldVersion))
            {
                return;
            }

            // 1 - Reset the current version
            Reset(context);

            // 2 - Load the old version and save the data using the orig type
            foreach (string origName in _registry.GetRegKeyValues(GetSettingRegistryPath(string.Empty, oldVersion)))
            {
                // Each value keeps its original registry kind when copied, so it is not rewritten
                // as a string.
                string fullPath = GetSettingRegistryPath(origName, oldVersion);
                RegistryValueKind propType = _registry.GetRegValueType(fullPath);
                object origValue = _registry.GetRegValue(fullPath);
                _registry.SetRegValue(GetSettingRegistryPath(origName), origValue, propType);
            }
        }
        #endregion
    }
}
