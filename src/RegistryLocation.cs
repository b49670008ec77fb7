/*
 * Bundles a registry hive with root, key and value strings in one struct.
 */
using Microsoft.Win32;

namespace Torritix.ClientSystemUpdate.Preferences
{
    internal struct RegistryLocation
    {
        public RegistryHive hive;
        public string root;
        public string key;
        public string value;
    
    }
}
