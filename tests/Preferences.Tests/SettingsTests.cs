using System;
using Xunit;
using Torritix.ClientSystemUpdate.Preferences;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torritix.ClientSystemUpdate.Preferences.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void RegistryStorageKeepsValuesAndEncryptsPasswords()
        {
            string key = @"HKCU\Software\PreferencesTests_" + Guid.NewGuid().ToString("N");
            SystemRegistry reg = new SystemRegistry();
            PreferencesSettingsProvider.SettingsRegistryPath = key;
            try
            {
                UserSettings.Default.ProxyServer = "proxy.example.local";
                UserSettings.Default.ProxyPassword = "secret";
                UserSettings.Default.Save();
                UserSettings.Default.Reload();

                Assert.Equal("proxy.example.local", UserSettings.Default.ProxyServer);
                Assert.Equal("secret", UserSettings.Default.ProxyPassword);
                Assert.Equal("proxy.example.local", reg.GetRegValue(key + @"\proxyserver"));
                Assert.NotEqual("secret", reg.GetRegValue(key + @"\proxypassword"));
            }
            finally
            {
                reg.DeleteRegKey(key);
            }
        }
    }
}
