/*
 * Drives the settings provider end to end through UserSettings and GUISettings. It covers registry
 * and file storage, encryption of passwords and policy, policy overrides, per-version storage with
 * upgrade, reset, and derived values such as catalog paths and the web proxy. All tests share
 * static provider state and the Default singletons, which the RegistryTest constructor resets
 * before each test. For that reason the assembly-wide attribute runs tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torritix.ClientSystemUpdate.Preferences.Tests
{
    public class SettingsTests : RegistryTest
    {
        [Fact]
        public void RegistryStorageKeepsValuesAndEncryptsPasswords()
        {
            Assert.True(PreferencesSettingsProvider.CanSaveSettings());
            UserSettings.Default.ProxyServer = "proxy.example.local";
            UserSettings.Default.ProxyPassword = "secret";
            UserSettings.Default.Save();
            // Saving encrypts only the stored copy, so the in-memory password stays plain; a
            // second save followed by a reload still yields it, which shows the value is not
            // encrypted twice.
            Assert.Equal("secret", UserSettings.Default.ProxyPassword);
            UserSettings.Default.Save();
            UserSettings.Default.Reload();

            Assert.Equal("proxy.example.local", UserSettings.Default.ProxyServer);
            Assert.Equal("secret", UserSettings.Default.ProxyPassword);
            // With no version set, values sit directly under the per-test key, and the stored
            // password differs from its plaintext.
            Assert.Equal("proxy.example.local", Reg.GetRegValue(Key + @"\proxyserver"));
            Assert.NotEqual("secret", Reg.GetRegValue(Key + @"\proxypassword"));
            Assert.Equal("proxy.example.local", PreferencesSettingsProvider.SavedSettingsCollection["ProxyServer"]);
        }

        [Fact]
        public void FileStorageKeepsValuesInTheSettingsFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            // The file is seeded with an empty exported collection because a path to a file that
            // does not exist is dropped, as the next test shows.
            File.WriteAllText(file, new SettingsCollection().ExportToXml());
            try
            {
                PreferencesSettingsProvider.Mode = PreferencesSettingsProviderModes.SettingFileStorage;
                PreferencesSettingsProvider.SettingsFilePath = file;
                Assert.True(PreferencesSettingsProvider.CanSaveSettings());

                UserSettings.Default.ProxyServer = "file.example.local";
                UserSettings.Default.DownloadRetries = 3;
                UserSettings.Default.Save();
                UserSettings.Default.Reload();

                Assert.Equal("file.example.local", UserSettings.Default.ProxyServer);
                Assert.Equal(3, UserSettings.Default.DownloadRetries);
                Assert.Contains("doctype=\"settings\"", File.ReadAllText(file));
                SettingsCollection saved = PreferencesSettingsProvider.SavedSettingsCollection;
                Assert.Equal("file.example.local", saved["ProxyServer"]);
                // The file keeps values as text, so the int 3 comes back from the saved collection
                // as the string "3", while UserSettings turns it back into an int.
                Assert.Equal("3", saved["DownloadRetries"]);

                UserSettings.Default.Reset();
                Assert.False(PreferencesSettingsProvider.SavedSettingsCollection.Contains("ProxyServer"));
                Assert.Equal("", UserSettings.Default.ProxyServer);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FileStorageRefusesOtherFilesAndMissingOnes()
        {
            PreferencesSettingsProvider.Mode = PreferencesSettingsProviderModes.SettingFileStorage;
            Assert.Throws<ArgumentException>(() => PreferencesSettingsProvider.SettingsFilePath = "/tmp/settings.txt");

            PreferencesSettingsProvider.SettingsFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            // A nonexistent .xml file is accepted without an exception but leaves the path null,
            // and with no file nothing can be saved; a non-.xml path throws.
            Assert.Null(PreferencesSettingsProvider.SettingsFilePath);
            Assert.False(PreferencesSettingsProvider.CanSaveSettings());
        }

        /// <summary>
        /// The user's value must be saved before the policy is set, because Save does not write a
        /// setting that the policy holds.
        /// </summary>
        private static void SaveProxyServerThenSetAPolicyOnIt()
        {
            UserSettings.Default.ProxyServer = "user.example.local";
            UserSettings.Default.Save();
            SettingsCollection policy = new SettingsCollection();
            policy.Add("ProxyServer", "admin.example.local");
            UserSettings.Default.SetPolicy(policy);
        }

        [Fact]
        public void PolicyOverridesTheUserAndIsStoredEncrypted()
        {
            SaveProxyServerThenSetAPolicyOnIt();
            UserSettings.Default.Reload();
            Assert.Equal("admin.example.local", UserSettings.Default.ProxyServer);

            // The policy is stored as one value named policy under the settings key, and its text
            // does not contain the plain policy value.
            Assert.DoesNotContain("admin.example.local", (string)Reg.GetRegValue(Key + @"\policy"));
            // A separately built policy provider reads the same static registry path and recovers
            // the decrypted policy.
            Assert.Equal("admin.example.local", new PolicySettingsProvider<RegistrySettingsProvider>().Policy["ProxyServer"]);

            UserSettings.Default.SetPolicy(null);
            Assert.Null(UserSettings.Default.GetPolicy());
            // Clearing the policy also deletes its stored value, so the default null comes back.
            Assert.Null(Reg.GetRegValue(Key + @"\policy", null));
        }

        [Fact]
        public void PolicyHeldSettingIsNotSavedAndTheStoredValueReturnsWithoutPolicy()
        {
            SaveProxyServerThenSetAPolicyOnIt();
            UserSettings.Default.ProxyServer = "changed.example.local";
            UserSettings.Default.Save();
            // The change to a setting held by the policy is dropped on save, so once the policy is
            // cleared, reload returns the user's earlier value.
            Assert.Equal("user.example.local", Reg.GetRegValue(Key + @"\proxyserver"));

            UserSettings.Default.SetPolicy(null);
            UserSettings.Default.Reload();
            Assert.Equal("user.example.local", UserSettings.Default.ProxyServer);
        }

        [Fact]
        public void UpgradeBringsThePreviousVersionsValuesOver()
        {
            PreferencesSettingsProvider.ApplicationVersion = "1.0";
            UserSettings.Default.ProxyServer = "old.example.local";
            UserSettings.Default.Save();
            // With a version set, values go into a subkey named after that version.
            Assert.Equal("old.example.local", Reg.GetRegValue(Key + @"\1.0\proxyserver"));

            PreferencesSettingsProvider.ApplicationVersion = "2.0";
            UserSettings.Default.Reload();
            Assert.Equal("", UserSettings.Default.ProxyServer);
            SettingsProperty property = UserSettings.Default.Properties["ProxyServer"];
            // GetPreviousVersion reads the older version's value without changing the current one.
            SettingsPropertyValue previous = ((PreferencesSettingsProvider)property.Provider).GetPreviousVersion(UserSettings.Default.Context, property);
            Assert.Equal("old.example.local", previous.PropertyValue);

            UserSettings.Default.Upgrade();
            Assert.Equal("old.example.local", UserSettings.Default.ProxyServer);
            // Upgrade both sets the property and saves it under the new version's subkey.
            Assert.Equal("old.example.local", Reg.GetRegValue(Key + @"\2.0\proxyserver"));
        }

        [Fact]
        public void UpgradePicksTheNewestLowerVersionAndMalformedValuesAreRefused()
        {
            Reg.SetRegValue(Key + @"\1.0\proxyserver", "one");
            Reg.SetRegValue(Key + @"\1.5\proxyserver", "one-five");
            Reg.SetRegValue(Key + @"\3.0\proxyserver", "three");
            PreferencesSettingsProvider.ApplicationVersion = "2.0";
            UserSettings.Default.Upgrade();
            // Of 1.0, 1.5 and 3.0, the upgrade to 2.0 skips 3.0 as newer and takes 1.5 as the
            // newest lower version, not the oldest one.
            Assert.Equal("one-five", UserSettings.Default.ProxyServer);

            Assert.Throws<ArgumentException>(() => PreferencesSettingsProvider.ApplicationVersion = "2.x");
            Assert.Throws<ArgumentException>(() => PreferencesSettingsProvider.SettingsRegistryPath = @"Software\PreferencesTests");
            // Rejected values leave both setters' earlier values in place.
            Assert.Equal("2.0", PreferencesSettingsProvider.ApplicationVersion);
            Assert.Equal(Key, PreferencesSettingsProvider.SettingsRegistryPath);
        }

        [Fact]
        public void ResetRemovesTheStoredValues()
        {
            UserSettings.Default.ProxyServer = "proxy.example.local";
            UserSettings.Default.Save();

            UserSettings.Default.Reset();
            Assert.Null(Reg.GetRegValue(Key + @"\proxyserver", null));
            Assert.Equal("", UserSettings.Default.ProxyServer);
        }

        [Fact]
        public void SearchSettingNamesMatchesIgnoringCase()
        {
            // An uppercase pattern still matches ProxyServer and ProxyPort, so the search ignores
            // case; sorting removes any dependence on the returned order.
            List<string> found = UserSettings.Default.SearchSettingNames("^PROXY(server|port)$");
            found.Sort();
            Assert.Equal(new[] { "ProxyPort", "ProxyServer" }, found);
        }

        [Fact]
        public void DerivedUserSettingsFollowTheStoredOnes()
        {
            UserSettings settings = UserSettings.Default;
            settings.Catalog = " a.cab, b.cab ;c.cab ";
            // The catalog text is split on commas and semicolons and each part is trimmed, so "
            // a.cab, b.cab ;c.cab " gives three clean names.
            Assert.Equal(new[] { "a.cab", "b.cab", "c.cab" }, settings.CatalogsPaths);
            settings.Catalog = "";
            // An empty catalog yields a single entry, the catalog symbol from InternalSettings.
            Assert.Equal(new[] { InternalSettings.Default.TorritixCatalogSymbol }, settings.CatalogsPaths);

            settings.ProxyServer = "proxy.example.local";
            settings.ProxyPort = "8080";
            settings.ProxyBypassForLocal = true;
            settings.ProxyAuthenticationEnabled = true;
            settings.ProxyUserName = @"DOMAIN\user";
            settings.ProxyPassword = "pw";
            WebProxy proxy = settings.Proxy;
            Assert.Equal(new Uri("http://proxy.example.local:8080/"), proxy.Address);
            Assert.True(proxy.BypassProxyOnLocal);
            NetworkCredential credential = (NetworkCredential)proxy.Credentials;
            Assert.Equal(new[] { "DOMAIN", "user", "pw" }, new[] { credential.Domain, credential.UserName, credential.Password });

            Assert.Equal(InternalSettings.Default.TempDataDirectory, settings.TempBaseDownloadDirectory);
            // The base download directory is TempDataDirectory itself, and the download directory
            // is a direct child of it.
            Assert.Equal(InternalSettings.Default.TempDataDirectory, Path.GetDirectoryName(settings.TempDownloadDirectory));
            Assert.Equal(InternalSettings.Default.AppProgramDataDirectory, settings.LoggingPath);
        }

        [Fact]
        public void GuiSettingsAreSavedAndReloaded()
        {
            GUISettings.Default.ExpandCriticality = true;
            GUISettings.Default.ShowSetupPopup = false;
            GUISettings.Default.Save();
            GUISettings.Default.Reload();

            Assert.True(GUISettings.Default.ExpandCriticality);
            Assert.False(GUISettings.Default.ShowSetupPopup);
        }
    }
}
