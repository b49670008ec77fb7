using System;

namespace Torritix.ClientSystemUpdate.Preferences.Tests
{
    /// <summary>
    /// Gives each test its own key under HKCU\Software, in registry storage with no version and no policy,
    /// and deletes the key after the test.
    /// </summary>
    public abstract class RegistryTest : IDisposable
    {
        protected readonly SystemRegistry Reg = new SystemRegistry();
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so each test instance gets its own
        /// key name.
        /// </summary>
        protected readonly string Key = @"HKCU\Software\PreferencesTests_" + Guid.NewGuid().ToString("N");

        protected RegistryTest()
        {
            // Version, mode and path must all be set before the Reload calls, or the Default
            // singletons would read from elsewhere.
            VersionlessProvider.ClearVersion();
            PreferencesSettingsProvider.Mode = PreferencesSettingsProviderModes.RegistryStorage;
            PreferencesSettingsProvider.SettingsRegistryPath = Key;
            UserSettings.Default.Reload();
            GUISettings.Default.Reload();
        }

        public void Dispose()
        {
            // A test may have switched to file storage, so registry mode is restored before the
            // policy is cleared.
            PreferencesSettingsProvider.Mode = PreferencesSettingsProviderModes.RegistryStorage;
            UserSettings.Default.SetPolicy(null);
            // Deleting the key removes everything the test wrote, version subkeys included.
            Reg.DeleteRegKey(Key);
        }

        // ApplicationVersion refuses null, so the tests clear it the way a derived provider can
        private class VersionlessProvider : RegistrySettingsProvider
        {
            public static void ClearVersion()
            {
                __applicationVersion = null;
            }
        }
    }
}
