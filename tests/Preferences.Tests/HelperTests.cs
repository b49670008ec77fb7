/*
 * Exercises SystemRegistry's path handling and the Cryptor's round trips in hex and Base64 form. A
 * registry path may use backslashes or forward slashes, and its last segment may name a value.
 * Every registry write goes under the per-test key from RegistryTest.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using Microsoft.Win32;
using Xunit;

namespace Torritix.ClientSystemUpdate.Preferences.Tests
{
    public class HelperTests : RegistryTest
    {
        [Fact]
        public void SystemRegistryWritesReadsListsAndDeletes()
        {
            // Forward slashes also work as separators, so the per-test key is rewritten with them.
            string sub = Key.Replace('\\', '/') + "/Sub";
            Reg.CreateRegKey(sub);
            // With no separate name argument, the last path segment is taken as the value name, so
            // this writes Number in key Sub; the next call passes the key and the name apart.
            Reg.SetRegValue(sub + "/Number", 7, RegistryValueKind.DWord);
            Reg.SetRegValue(sub, "Text", "t", RegistryValueKind.String);

            Assert.Equal(7, Reg.GetRegValue(sub + "/Number"));
            Assert.Equal("t", Reg.GetRegValue(sub, "Text", null));
            Assert.Equal(RegistryValueKind.DWord, Reg.GetRegValueType(sub + "/Number"));
            List<string> values = Reg.GetRegKeyValues(sub);
            values.Sort();
            Assert.Equal(new[] { "Number", "Text" }, values);
            Assert.Equal("Sub", Assert.Single(Reg.GetRegSubKeys(Key)), ignoreCase: true);

            Reg.DeleteRegValue(sub + "/Number");
            Assert.Equal("gone", Reg.GetRegValue(sub + "/Number", "gone"));
            Reg.DeleteRegKey(sub);
            Assert.False(Reg.RegKeyExists(sub));
            // Once the key is deleted, asking for a value's kind throws exactly SystemException,
            // in both the split form and the single-path form.
            Assert.Throws<SystemException>(() => Reg.GetRegValueType(sub, "Text"));
            Assert.Throws<SystemException>(() => Reg.GetRegValueType(sub + "/Text"));
        }

        [Fact]
        public void SystemRegistryTakesLongAndShortHiveNamesAndRefusesUnknownOnes()
        {
            // Hive names are accepted in long or short form and in any case: the value written
            // through HKEY_CURRENT_USER is read through hkcu.
            Reg.SetRegValue(Key.Replace("HKCU", "HKEY_CURRENT_USER") + @"\Value", "long");
            Assert.Equal("long", Reg.GetRegValue(Key.Replace("HKCU", "hkcu") + @"\Value"));
            Assert.Throws<ArgumentException>(() => Reg.RegKeyExists(@"HKXX\Software"));

            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // Under the Turkish culture, upper-casing i gives a dotted capital I, so a
                // culture-sensitive comparison would not recognise hkey_local_machine; the key
                // must come back as missing instead of throwing as the unknown hive above does.
                CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
                Assert.False(Reg.RegKeyExists(@"hkey_local_machine\Software\PreferencesTests_Missing"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CryptorRoundTripsOnlyWithItsKey()
        {
            Cryptor cryptor = new Cryptor("first key");
            string cipher = cryptor.EncryptText("secret text");
            Assert.Matches("^[0-9A-F]+$", cipher);
            Assert.Equal("secret text", cryptor.DecryptText(cipher));
            byte[] data = { 1, 2, 0, 3 };
            Assert.Equal(data, cryptor.DecryptBytes(cryptor.EncryptBytes(data)));

            string other;
            // A wrong key may either throw CryptographicException or yield other text; both count
            // as failing to recover the plaintext.
            try { other = new Cryptor("second key").DecryptText(cipher); }
            catch (CryptographicException) { other = null; }
            Assert.NotEqual("secret text", other);
        }

        [Fact]
        public void CryptorBase64ModeRoundTripsAndEmptyTextIsRefused()
        {
            // Passing false as the second argument makes the ciphertext Base64 instead of hex.
            Cryptor cryptor = new Cryptor("first key", false);
            string cipher = cryptor.EncryptText("secret text");
            Assert.NotEmpty(Convert.FromBase64String(cipher));
            Assert.Equal("secret text", cryptor.DecryptText(cipher));

            Assert.Throws<ArgumentException>(() => cryptor.EncryptText(""));
            Assert.Throws<ArgumentException>(() => cryptor.DecryptText(""));
            // The null check sits in the EncryptionKey setter, so the reported parameter is the
            // setter's implicit value.
            Assert.Equal("value", Assert.Throws<ArgumentNullException>(() => cryptor.EncryptionKey = null).ParamName);
        }
    }
}
