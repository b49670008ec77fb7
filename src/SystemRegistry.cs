using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Torritix.ClientSystemUpdate.Preferences
{
    /// <summary>
    /// Provides helper functions for accessing Windows registry
    /// </summary>
    public class SystemRegistry
    {
        #region Registry Get Functions

        /// <summary>
        /// Retrieves the value for the named registry key/value
        /// </summary>
        /// <param name="pathWithVal">
        /// <para>Full registry path to the name/value pair</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <param name="retIfNotFound">Object to return if key name/value does not exist</param>
        /// <returns>Object containing the registry value data</returns>
        public object GetRegValue(string pathWithVal, object retIfNotFound)
        {
            RegistryLocation rl = ParseRegPath(pathWithVal);
            // Registry.GetValue returns null when the key itself does not exist, and retIfNotFound
            // when only the value is missing. The null check folds both cases into retIfNotFound.
            // With a null key, the concatenation yields the root name followed by a backslash,
            // which addresses the hive itself.
            object o = Registry.GetValue(rl.root + @"\" + rl.key, rl.value, retIfNotFound);
            if (o == null)
            { return retIfNotFound; }
            return o;
        }

        /// <summary>
        /// Retrieves the value for the named registry key/value
        /// </summary>
        /// <param name="pathWithVal">
        /// <para>Full registry path to the name/value pair</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <returns>Object containing the registry value data, or
        /// an empty string if the specified key name/value does not exist</returns>
        public object GetRegValue(string pathWithVal)
        {
            return GetRegValue(pathWithVal, string.Empty);
        }

        /// <summary>
        /// Retrieves the value for the named registry key/value
        /// </summary>
        /// <param name="keyPath">
        /// <para>Registry path to the key containing the value</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <param name="value">Name of the registry value</param>
        /// <param name="retIfNotFound">
        /// <para>Object to return if key name/value does not exist</para>
        /// <para>For example, to retrieve (Default) value in a key use 
        /// Registry.GetValue(key,null)</para>
        /// <para>See MSDN documentation for Microsoft.Win32.RegistryKey
        /// class for more information</para>
        /// </param>
        /// <returns>Object containing the registry value data</returns>
        public object GetRegValue(string keyPath, string value, object retIfNotFound)
        {
            /* Locate the end of the 'root' section of the reg path, which ends with the
             * first path separator.  All following path elements should be included as 
             * part of the key path to be searched.
            */
            RegistryLocation rl = ParseRegPath(keyPath, false);

            // As above, a missing key comes back as null and is mapped to retIfNotFound.
            object o = Registry.GetValue(rl.root + @"\" + rl.key, value, retIfNotFound);
            if (o == null)
            { return retIfNotFound; }
            return o;
        }
        #endregion //Registry Get Functions

        #region Registry Set Functions

        /// <summary>
        /// Sets the value for the named registry key/value.
        /// </summary>
        /// <param name="pathWithVal">
        /// <para>Full registry path to the name/value pair</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <param name="data">Data to set as the key name/value</param>
        /// <param name="dataType">Data Type for the registry value</param>
        /// <remarks>
        /// This method will create the specified registry key and value if they do not
        /// already exist.  The Registry does not store null values.  NULL will be set
        /// as an Empty String for REG_SZ or 0 for REG_DWORD.
        /// </remarks>
        public void SetRegValue(string pathWithVal, object data, RegistryValueKind dataType)
        {
            RegistryLocation rl = ParseRegPath(pathWithVal);
            /* The RegistryHive for this type of call to Set Value must be
             * expressed as a full string with the RegistryHive Included, so
             * that RegistryHive is handled properly.  Because Unloaded RegistryHives
             * throw an error when you try to reference it as a root, we need to formulate
             * the Root+Key path manually as a string and not use the RegistryHive with root
             * included as the "Key"
             */
            Registry.SetValue(rl.root + @"\" + rl.key, rl.value, data, dataType);
        }

        /// <summary>
        /// Sets the value for the named registry key/value.
        /// </summary>
        /// <param name="pathWithVal">
        /// <para>Full registry path to the name/value pair</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <param name="data">Data to set as the key name/value</param>
        /// <remarks>
        /// This method will create the specified registry key and value if they do not
        /// already exist.  The Registry does not store null values.  NULL will be set
        /// as an Empty String (RegistryValueKind.String).
        /// </remarks>
        public void SetRegValue(string pathWithVal, object data)
        {
            SetRegValue(pathWithVal, data, RegistryValueKind.String);
        }

        /// <summary>
        /// Sets the value for a Registry Key.
        /// </summary>
        /// <param name="keyPath">
        /// <para>Registry path to the key containing the value</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <param name="value">Name of the registry value</param>
        /// <param name="data">Data to set as the key name/value</param>
        /// <param name="dataType">Data Type for the registry value</param>
        /// <remarks>
        /// This method will create the specified registry key and value if they do not
        /// already exist.  The Registry does not store null values.  NULL will be set
        /// as an Empty String or 0.
        /// </remarks>
        public void SetRegValue(string keyPath, string value, object data, RegistryValueKind dataType)
        {
            /* Locate the end of the 'root' section of the reg path, which ends with the
             * first path separator.  All following path elements should be included as 
             * part of the key path to be searched.
            */
            RegistryLocation rl = ParseRegPath(keyPath, false);

            // Unknown selects the overload without a kind, so Registry infers the kind from the
            // runtime type of data.
            if (dataType == RegistryValueKind.Unknown)
            { Registry.SetValue(rl.root + @"\" + rl.key, value, data); return; }
            Registry.SetValue(rl.root + @"\" + rl.key, value, data, dataType);
        }
        #endregion //Registry Set Functions

        #region Registry Key Functions
        
        /// <summary>
        /// Creates a new RegKey in the specified root.  If the root key already
        /// exists, this function has no effect
        /// </summary>
        /// <param name="keyPath">
        /// <para>Registry path to the key to create</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        public void CreateRegKey(string keyPath)
        {
            RegistryLocation rl = ParseRegPath(keyPath, false);
            using (RegistryKey root = GetRootKey(rl.hive))
            {
                // CreateSubKey opens the key when it already exists, so repeated calls have no
                // further effect. The returned handle is only opened to be disposed.
                using (RegistryKey subkey = root.CreateSubKey(rl.key))
                {
                }
            }
        }

        /// <summary>
        /// Deletes the specified RegKey subkey
        /// </summary>
        /// <param name="keyPath">
        /// <para>Registry path to the key to delete</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        public void DeleteRegKey(string keyPath)
        {
            RegistryLocation rl = ParseRegPath(keyPath, false);
            // DeleteSubKeyTree throws when the subkey is missing, so this existence check turns a
            // missing key into a no-op.
            if (!RegKeyExists(keyPath))
            { return; }
            using (RegistryKey root = GetRootKey(rl.hive))
            {
                // Removes the key together with all its subkeys and values.
                root.DeleteSubKeyTree(rl.key);
            }
        }

        /// <summary>
        /// Deletes the specified RegKey Value
        /// </summary>
        /// <param name="pathWithVal">
        /// <para>Full registry path to the value to delete</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        public void DeleteRegValue(string pathWithVal)
        {
            RegistryLocation rl = ParseRegPath(pathWithVal);
            using (RegistryKey root = GetRootKey(rl.hive))
            {
                // A null key means the value sits directly under the hive.
                if (rl.key == null)
                { root.DeleteValue(rl.value); return; }
                // The key is opened writable because DeleteValue needs write access. A missing key
                // or value is skipped silently in this branch, while the hive-level branch above
                // calls DeleteValue directly.
                using (RegistryKey subkey = root.OpenSubKey(rl.key, true))
                {
                    // check existence of the Key prior to attempting delete of the value
                    if (subkey != null && subkey.GetValue(rl.value, null) != null)
                    { subkey.DeleteValue(rl.value); }
                }
            }
        }
        #endregion //Registry Key Functions

        #region Registry Query Functions

        /// <summary>
        /// Retrieves a List&lt;string&gt; of all member Subkeys (keys in a particular key)
        /// </summary>
        /// <param name="keyPath">
        /// <para>Registry path to the key to list member subkeys</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <returns></returns>
        public List<string> GetRegSubKeys(string keyPath)
        {
            RegistryLocation rl = ParseRegPath(keyPath, false);
            using (RegistryKey baseKey = GetRootKey(rl.hive))
            {

                if (rl.key == null)
                { return new List<string>(baseKey.GetSubKeyNames()); }
                using (RegistryKey subkey = baseKey.OpenSubKey(rl.key, false))
                {
                    // A missing key throws rather than returning an empty list.
                    if (subkey == null)
                    { throw new SystemException("Registry Key Path Invalid"); }
                    return new List<string>(subkey.GetSubKeyNames());
                }
            }
        }

        /// <summary>
        /// Retrieves a List&lt;string&gt; of all Value Names in a specified Key
        /// </summary>
        /// <param name="keyPath">
        /// <para>Registry path to the key to enumerate value names</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <returns></returns>
        public List<string> GetRegKeyValues(string keyPath)
        {
            RegistryLocation rl = ParseRegPath(keyPath, false);
            using (RegistryKey baseKey = GetRootKey(rl.hive))
            {

                if (rl.key == null)
                { return new List<string>(baseKey.GetValueNames()); }
                using (RegistryKey subkey = baseKey.OpenSubKey(rl.key, false))
                {
                    if (subkey == null)
                    { throw new SystemException("Registry Key Path Invalid"); }
                    return new List<string>(subkey.GetValueNames());
                }
            }
        }

        /// <summary>
        /// Retrieves the enumeration RegistryValueKind of the specified value
        /// </summary>
        /// <param name="pathWithVal">
        /// <para>Full registry path to the key value</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <returns>Enumeration RegistryValueKind</returns>
        public RegistryValueKind GetRegValueType(string pathWithVal)
        {
            RegistryLocation rl = ParseRegPath(pathWithVal);
            using (RegistryKey root = GetRootKey(rl.hive))
            {

                // For a value directly under the hive, the kind is read from the root key itself.
                if (rl.key == null)
                { return root.GetValueKind(rl.value); }
                using (RegistryKey subkey = root.OpenSubKey(rl.key, false))
                {
                    if (subkey == null)
                    { throw new SystemException("Registry Key Path Invalid"); }
                    return subkey.GetValueKind(rl.value);
                }
            }
        }
        /// <summary>
        /// Retrieves the enumeration RegistryValueKind of the specified value
        /// </summary>
        /// <param name="keyPath">
        /// <para>Registry path to the key to enumerate value names</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <param name="value">Name of the registry value</param>
        /// <returns></returns>
        public RegistryValueKind GetRegValueType(string keyPath, string value)
        {
            RegistryLocation rl = ParseRegPath(keyPath, false);
            // The path is parsed without a value name, so the separately passed name replaces the
            // empty value set by ParseRegPath.
            rl.value = value;
            using (RegistryKey root = GetRootKey(rl.hive))
            {
                if (rl.key == null)
                { return root.GetValueKind(rl.value); }
                using (RegistryKey subkey = root.OpenSubKey(rl.key, false))
                {
                    if (subkey == null)
                    { throw new SystemException("Registry Key Path Invalid"); }
                    return subkey.GetValueKind(rl.value);
                }
            }
        }

        /// <summary>
        /// Returns true if the specified key exists, false if it does not
        /// </summary>
        /// <param name="keyPath">
        /// <para>Registry path to the key to query for existence in the registry</para>
        /// <para>Key path supports any of the following root names: 
        /// HKEY_LOCAL_MACHINE, HKLM, HKEY_USERS, HKU, HKEY_CURRENT_USER, HKCU, 
        /// HKEY_CLASSES_ROOT, HKCR, HKEY_CURRENT_CONFIG, HKCC, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, and HKDD</para>
        /// </param>
        /// <returns></returns>
        public bool RegKeyExists(string keyPath)
        {
            RegistryLocation rl = ParseRegPath(keyPath, false);
            return RegKeyExists(rl);
        }
        private bool RegKeyExists(RegistryLocation regLoc)
        {
            using (RegistryKey root = GetRootKey(regLoc.hive))
            {
                // With no subkey this only confirms that the hive is supported. GetRootKey throws
                // rather than returning null, so this branch either returns true or throws.
                if (regLoc.key == null)
                { return root != null; }
                using (RegistryKey subkey = root.OpenSubKey(regLoc.key, false))
                {
                    return subkey != null;
                }
            }
        }
        #endregion //Registry Query Functions

        #region Private Functions

        /// <summary>
        /// Maps a parsed hive to the matching static Registry root key. DynData and any other hive
        /// without a case fall through to the ArgumentException.
        /// </summary>
        private RegistryKey GetRootKey(RegistryHive hive)
        {
            switch (hive)
            {
                case RegistryHive.LocalMachine:
                    return Registry.LocalMachine;
                case RegistryHive.ClassesRoot:
                    return Registry.ClassesRoot;
                case RegistryHive.CurrentUser:
                    return Registry.CurrentUser;
                case RegistryHive.CurrentConfig:
                    return Registry.CurrentConfig;
                case RegistryHive.Users:
                    return Registry.Users;
                case RegistryHive.PerformanceData:
                    return Registry.PerformanceData;
                default:
                    throw new ArgumentException("Unrecognized/Unsupported Registry Hive",
                        "hive");

            }            
        }

        private RegistryLocation ParseRegPath(string path)
        {
            return ParseRegPath(path, true);
        }
        /// <summary>
        /// Splits a path into root name, hive, key and, when pathIncludesValue is true, a trailing
        /// value name. Otherwise every element after the hive forms the key.
        /// </summary>
        private RegistryLocation ParseRegPath(string path, bool pathIncludesValue)
        {
            path = path.Trim();

            // This is checked after trimming, so whitespace-only input or a lone separator throws
            // ArgumentException.
            if (string.IsNullOrEmpty(path ) || path == @"/" || path == @"\")
            { throw new ArgumentException("Undefined Registry Path.", "path"); }

            char[] trimChars = new char[] { '\\' };

            /* replace all forward slashes with backslashes in the registry path */
            path = path.Replace('/', '\\');
            /* clean up any repeated separators to ensure we get analyze the string correctly */
            path = path.TrimStart(trimChars );
            // Leading and trailing separators are removed so that words[0] is the hive name and
            // the last word is not empty. For example, "/HKLM/Software/" becomes "HKLM\Software".
            path = path.TrimEnd(trimChars);
            /* break the arguemnts into words using the backwards slashes as the separator between them */
            string[] words = path.Split(trimChars );

            /* find the last element in word array and record its location */
            int count = words.GetUpperBound(0);

            RegistryLocation rl = new RegistryLocation();

            /* find out what root we have as our first word and set the Hive accordingly to this */
            TranslateHive(words[0], ref rl);

            /* find out the location of the end of the 'root' string in the path, which
             * is to say our registry hive identifier ends with the first backslash whether it
             * is HKEY_LOCAL_MACHINE or HKLM
            */
            int rootlen = words[0].Length;

            // count is the upper-bound index, one less than the number of words. A bare root
            // leaves key and value null. "HKCU\Name" with a value sets only value and leaves key
            // null, which callers read as a value lying directly under the hive.
            if (pathIncludesValue)
            {
                /* assume the last word in the path is the value name */
                if (count > 1)
                {
                    rl.value = words[count];
                    /* key path is everything between the initial backlash and the teriminal backslash and 
                    * name of the value. The key path cannot be presumed, since the name of the value may also
                    * appear in the key path, being identical to the name of a sub key.
                    */
                    rl.key = path.Substring(rootlen + 1, path.Length - rootlen - rl.value.Length - 2);
                }
                else if (count > 0)
                {
                    /* the value lies directly under the root registry hive */
                    rl.value = words[count];
                }
            }
            else
            {
                if (count > 0)
                {
                    rl.value = string.Empty;
                    // Worked example: "HKCU\Software\Foo" (17 chars) gives the key
                    // path.Substring(5, 17 - 4 - 1 = 12), which is "Software\Foo". Methods that
                    // take a separate value name supply it themselves.
                    rl.key = path.Substring(rootlen + 1, path.Length - rootlen - 1);
                }
            }

            return rl;
        }

        private void TranslateHive(string name, ref RegistryLocation loc)
        {
            // The full hive name and its abbreviation map to the same root string and hive. Any
            // other first word throws, so every path must begin with a hive.
            switch (name.ToUpperInvariant()) // ensure we can handle lower case, mixed, upper case equally in conditional comparisons
            {
                // check for windows long name or abbreviation to find regkey root element
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    loc.root = "HKEY_LOCAL_MACHINE";
                    loc.hive = RegistryHive.LocalMachine;
                    break;
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    loc.root = "HKEY_CLASSES_ROOT";
                    loc.hive = RegistryHive.ClassesRoot;
                    break;
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    loc.root = "HKEY_CURRENT_USER";
                    loc.hive = RegistryHive.CurrentUser;
                    break;
                case "HKEY_CURRENT_CONFIG":
                case "HKCC":
                    loc.root = "HKEY_CURRENT_CONFIG";
                    loc.hive = RegistryHive.CurrentConfig;
                    break;
                case "HKEY_USERS":
                case "HKU":
                    loc.root = "HKEY_USERS";
                    loc.hive = RegistryHive.Users;
                    break;
                // HKDD parses here, but GetRootKey has no DynData case. Methods that open the root
                // key throw for it, and only the string-based Registry.GetValue/SetValue calls can
                // use this root name.
                case "HKEY_DYN_DATA":
                case "HKDD":
                    loc.root = "HKEY_DYN_DATA";
                    loc.hive = RegistryHive.DynData;
                    break;
                case "HKEY_PERFORMANCE_DATA":
                case "HKPD":
                    loc.root = "HKEY_PERFORMANCE_DATA";
                    loc.hive = RegistryHive.PerformanceData;
                    break;
                default:
                    throw new ArgumentException("Unrecognized Registry Hive Identifier");

            }
        }

        #endregion //Private Functions

    }
}
