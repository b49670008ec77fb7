/*
 * Checks that InternalSettings reads the installation path, the product version and the scale
 * factor from HKLM values it names, and derives its data and temp directories from the user and
 * machine application-data folders. Each test writes real HKLM values and removes them in finally
 * through RemoveHklmValues. That helper also deletes the vendor key when the constructor found it
 * missing.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Torritix.ClientSystemUpdate.Preferences.Tests
{
    /// <summary>
    /// Writes the HKLM values that InternalSettings names, and removes them, with the TORRITIX key when the test made it.
    /// (Mono's registry always shows HKLM\SOFTWARE, so that key stays.)
    /// </summary>
    public class InternalSettingsTests : RegistryTest
    {
        private const string VendorKey = @"HKLM\SOFTWARE\TORRITIX";
        /// <summary>
        /// This is recorded before the test touches HKLM, and xUnit builds a new instance for every
        /// test, so cleanup deletes the vendor key only if this test created it.
        /// </summary>
        private readonly bool _vendorKeyExisted;

        public InternalSettingsTests()
        {
            _vendorKeyExisted = Reg.RegKeyExists(VendorKey);
        }

        private void RemoveHklmValues(params string[] paths)
        {
            foreach (string path in paths)
            {
                Reg.DeleteRegValue(path);
            }
            if (!_vendorKeyExisted)
            {
                Reg.DeleteRegKey(VendorKey);
            }
        }

        [Fact]
        public void InstallPathAndProductVersionComeFromHklm()
        {
            InternalSettings settings = InternalSettings.Default;
            string installDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(installDir);
            File.WriteAllText(Path.Combine(installDir, settings.AppExeFile), "");
            try
            {
                Reg.SetRegValue(settings.RegistryInstallPath, installDir);
                Reg.SetRegValue(settings.RegistryProductVersion, "3.1.4");

                Assert.Equal(installDir, settings.AppInstallationPath);
                // The temporary directory is not the running process's directory, so the check is
                // false; pointing the value at the process's own directory below makes it true.
                Assert.False(settings.IsAppRunningFromInstallation);
                Assert.Equal("3.1.4", settings.AppInstalledProductVersion);
                Assert.Equal("3.1.4", settings.AppDisplayProductVersion);

                Reg.SetRegValue(settings.RegistryInstallPath, Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));
                Assert.True(settings.IsAppRunningFromInstallation);

                string appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), settings.AppDataSubDir);
                Assert.Equal(appData, settings.AppDataDirectory);
                Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), settings.AppDataSubDir), settings.AppProgramDataDirectory);
                // The temp directories nest under the per-user data directory: Temp, and then
                // Temp\VisualCache.
                Assert.Equal(Path.Combine(appData, "Temp"), settings.TempDataDirectory);
                Assert.Equal(Path.Combine(appData, "Temp", "VisualCache"), settings.TempVisualCacheDirectory);
            }
            finally
            {
                RemoveHklmValues(settings.RegistryInstallPath, settings.RegistryProductVersion);
                Directory.Delete(installDir, true);
            }
        }

        [Fact]
        public void ScaleFactorComesFromHklmAndIsZeroWhenAbsent()
        {
            string path = InternalSettings.Default.RegistryScaleFactor;
            // With no scale-factor value in HKLM the factor reads as 0.0; once the DWord 2 is
            // written, it reads as the double 2.0.
            Assert.Equal(0.0, GUISettings.Default.ScaleFactor);
            try
            {
                Reg.SetRegValue(path, 2, Microsoft.Win32.RegistryValueKind.DWord);
                Assert.Equal(2.0, GUISettings.Default.ScaleFactor);
            }
            finally
            {
                RemoveHklmValues(path);
            }
        }
    }
}
