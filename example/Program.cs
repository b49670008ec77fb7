/*
 * Picks registry or XML file storage for PreferencesSettingsProvider before UserSettings.Default
 * is first read, then applies the Name=Value arguments, saves, and prints the settings sorted by
 * name. Mode and paths are static provider state, so they are set before any setting is loaded or
 * saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;

namespace Torritix.ClientSystemUpdate.Preferences.Example
{
    /// <summary>
    /// Sets UserSettings from Name=Value arguments, saves them and prints every setting,
    /// in the registry or, with --file PATH.xml, in an XML settings file.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            int first = 0;
            if (args.Length > 1 && args[0] == "--file")
            {
                PreferencesSettingsProvider.Mode = PreferencesSettingsProviderModes.SettingFileStorage;
                // SettingsFilePath keeps only a path whose file exists
                if (!File.Exists(args[1]))
                {
                    File.WriteAllText(args[1], new SettingsCollection().ExportToXml());
                }
                PreferencesSettingsProvider.SettingsFilePath = args[1];
                // Skips "--file" and its path so the loop starts at the first Name=Value pair.
                first = 2;
            }
            else
            {
                PreferencesSettingsProvider.SettingsRegistryPath = InternalSettings.Default.RegistryPreferences;
            }

            UserSettings settings = UserSettings.Default;
            for (int i = first; i < args.Length; i++)
            {
                // Limiting the split to 2 keeps later '=' in the value: "Title=a=b" gives name
                // "Title" and value "a=b".
                string[] pair = args[i].Split(new char[] { '=' }, 2);
                SettingsProperty property = settings.Properties[pair[0]];
                if (pair.Length < 2 || property == null)
                {
                    Console.WriteLine("{0} is not a UserSettings setting, skipped", pair[0]);
                    continue;
                }
                // Conversion uses the invariant culture, so "1.5" parses the same under any
                // locale; an unconvertible value throws before Save runs.
                settings[property.Name] = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(pair[1]);
            }
            settings.Save();

            List<string> names = new List<string>();
            foreach (SettingsProperty property in settings.Properties)
            {
                names.Add(property.Name);
            }
            // Sorting the copied names gives an alphabetical listing.
            names.Sort();
            foreach (string name in names)
            {
                Console.WriteLine("{0} = {1}", name, settings[name]);
            }
        }
    }
}
