using System;
using System.Collections.Generic;
using System.Text;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Diagnostics; 

namespace Torritix.ClientSystemUpdate.Preferences
{
    public class SettingsCollectionFileSettingsProvider : CustomSettingsProviderBase
    {

        /// <summary>
        /// Defaults to Settings.xml in the directory of the running executable.
        /// </summary>
        protected static string __settingsCollectionFilePath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "Settings.xml");

        /// <summary>
        /// Determines whether the SettingsProvider is capable of saving settings
        /// </summary>
        /// <returns></returns>
        public static bool CanSaveSettings()
        {
            bool ret = true;
            if (string.IsNullOrEmpty(__settingsCollectionFilePath))
            { ret = false; }
            else
            {
                // try reading or writing a dummy settings collection
                try
                {
                    if (!File.Exists(__settingsCollectionFilePath))
                    {
                        // try writing an empty settings collection to create the file
                        SettingsCollection dummy = new SettingsCollection();
                        SavedSettingsCollection = dummy;
                        //make sure the system flushes the file handle before trying to use it again!
                        Thread.Sleep(123);
                        File.SetAttributes(__settingsCollectionFilePath, FileAttributes.Normal);
                        // The probe file is removed again, so when no settings file existed
                        // beforehand, none exists afterwards. Only a successful create-and-delete
                        // counts as saveable.
                        File.Delete(__settingsCollectionFilePath);
                    }
                    else
                    {
                        FileAttributes attr = File.GetAttributes(__settingsCollectionFilePath);
                        //reset file attributes if read-only or archive
                        if ((attr & FileAttributes.ReadOnly) > 0 || (attr & FileAttributes.Archive) > 0)
                        {
                            File.SetAttributes(__settingsCollectionFilePath, FileAttributes.Normal);
                        }
                        //try reading our writing to the file
                        SettingsCollection dummy = SavedSettingsCollection;
                        // Reading and writing back the same collection rewrites an existing file
                        // through ExportToXml as UTF-16. A file that cannot be parsed or written
                        // therefore makes this return false.
                        SavedSettingsCollection = dummy;
                    }

                }
                catch (Exception)
                {
                    // Any I/O, access or parse failure from either branch is reported as "cannot
                    // save" rather than thrown.
                    ret = false;
                }
            }


            return ret;
        }
        /// <summary>
        /// Defines the path to the ApplicationSettings XML file to the SettingsCollectionFileSettingsProvider
        /// </summary>
        public static String SettingsFilePath
        {
            get
            {
                return __settingsCollectionFilePath;
            }
            set
            {
                // An empty value, or one naming a file that does not exist, leaves the path null.
                // In that case SavedSettingsCollection reads as empty and CanSaveSettings returns
                // false. The extension is compared case-insensitively, so ".XML" passes, while any
                // other extension or none throws.
                if (string.IsNullOrEmpty(value))
                { __settingsCollectionFilePath = null; }
                
                else if (!Path.HasExtension(value) 
                    || Path.GetExtension(value).ToLower() != @".xml")
                {
                    if (Path.GetExtension(value).ToLower() != @".xml")
                    {
                        throw new ArgumentException("Settings File Path must specify an XML file extension");
                    }
                }
                //if the specified preferences file can't be found, no settings file
                //path is used
                if (File.Exists(value))
                { __settingsCollectionFilePath = value; }
                else
                { __settingsCollectionFilePath = null; }
            }
        }
        /// <summary>
        /// Returns the current stored settings in the backing XML preferences file
        /// </summary>
        public static SettingsCollection SavedSettingsCollection
        {
            get
            {
                // Every read goes back to the file and returns a fresh collection. A missing file
                // gives an empty collection rather than an error.
                SettingsCollection col = new SettingsCollection();
                if (File.Exists(__settingsCollectionFilePath))
                {
                    string xml = File.ReadAllText(__settingsCollectionFilePath);
                    col.ImportFromXml(xml);
                }
                return col;
            }
            set
            {
                // Assigning null deletes the backing file instead of writing an empty collection.
                if (value == null)
                {
                    //To handle cases where the system may be locking the file in some way,
                    //try turning off any attributes we know would prevent us from deleting the file
                    File.SetAttributes(__settingsCollectionFilePath, FileAttributes.Normal);
                    File.Delete(__settingsCollectionFilePath);
                }
                else
                {
                    // The export and the file write use the same UTF-16 encoding.
                    File.WriteAllText(__settingsCollectionFilePath, value.ExportToXml(Encoding.Unicode), Encoding.Unicode);
                }
            }
        }

        #region Setting Store Implementation
        /// <summary>
        /// Stores a setting value to the settings provider's default store, which for this provider is a
        /// SettingsCollection (XML in a file)
        /// </summary>
        /// <param name="name">Name of the setting to store</param>
        /// <param name="value">Value of the setting to store</param>
        internal override void SaveSetting(string name, object value)
        {
            // Each save reloads the whole file and rewrites it. A null value removes the name.
            SettingsCollection col = SavedSettingsCollection;

            if (value == null)
            { col.Remove(name); }
            else
            { col[name] = value; }

            SavedSettingsCollection = col;
        }
        /// <summary>
        /// Loads an unparsed setting from the preferences store
        /// </summary>
        /// <param name="name">Name of the setting to load</param>
        /// <returns></returns>
        internal override object LoadSetting(string name, object defaultValue)
        {
            object val = null;
            if (File.Exists(__settingsCollectionFilePath))
            {
                SettingsCollection col = SavedSettingsCollection;
                if (col.Contains(name))
                {
                    // Stored values come back as strings. defaultValue is returned when the file
                    // is missing, the name is absent or the stored value is null.
                    val = col.ValueAs<string>(name);
                }
            }
            if (val == null)
            { return defaultValue; }
            return val;
        }

        #endregion //Setting Store Implementaiton
        #region Settings Management

        /// <summary>
        /// Resets the values of the specified group of property settings.
        /// </summary>
        /// <param name="context"></param>
        public override void Reset(SettingsContext context)
        {
            List<String> settingNames = new List<string>();
            // The context must hold the settings class Type under "SettingsClassType". Only
            // properties declared on that exact type with a public property type are cleared, and
            // inherited ones are kept.
            Type t = ((Type)context["SettingsClassType"]);
            PropertyInfo[] info = t.GetProperties();
            foreach (PropertyInfo p in info)
            {
                if (p.DeclaringType.FullName == t.FullName
                    && p.PropertyType.IsPublic)
                { settingNames.Add(p.Name); }
            }
            SettingsCollection preferences = SavedSettingsCollection;
            foreach (string s in settingNames)
            {
                if (preferences.Contains(s))
                {
                    preferences.Remove(s);
                }
            }
            // The file is rewritten even when none of the names were present.
            SavedSettingsCollection = preferences;
        }

        #endregion //Settings Management
    }
}
