using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Xunit;

namespace Torritix.ClientSystemUpdate.Preferences.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void RegistryExportWritesKindsAndImportReadsThemBack()
        {
            string key = @"HKCU\Software\PreferencesTests_" + Guid.NewGuid().ToString("N");
            SystemRegistry reg = new SystemRegistry();
            try
            {
                SerializableCollection col = new SerializableCollection();
                col.Add("Text", "hello");
                col.Add("List", new List<string> { "a", "b" });
                col.Add("Number", 42);
                col.ExportToRegistry(key);

                Assert.Equal(RegistryValueKind.String, reg.GetRegValueType(key, "text"));
                Assert.Equal(RegistryValueKind.MultiString, reg.GetRegValueType(key, "list"));
                Assert.Equal(RegistryValueKind.DWord, reg.GetRegValueType(key, "number"));

                SerializableCollection back = new SerializableCollection();
                back.ImportFromRegistry(key);
                Assert.Equal("hello", back["text"]);
                Assert.Equal(new[] { "a", "b" }, back["list"]);
                Assert.Equal(42, back["number"]);
            }
            finally
            {
                reg.DeleteRegKey(key);
            }
        }
    }
}
