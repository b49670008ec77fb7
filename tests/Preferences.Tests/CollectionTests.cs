/*
 * Round-trips the settings collections: a SettingsCollection goes through XML into a fresh
 * instance, and a SerializableCollection goes through the per-test registry key that RegistryTest
 * supplies. Names are looked up in a different case from the one they were added with, since
 * lookups ignore case. Bad input is checked for the parameter name it reports.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Xunit;

namespace Torritix.ClientSystemUpdate.Preferences.Tests
{
    public class CollectionTests : RegistryTest
    {
        [Fact]
        public void XmlExportAndImportKeepValuesAndLists()
        {
            SettingsCollection col = new SettingsCollection();
            col.Add("Name", "value");
            col.Add("Items", new List<string> { "1", "2" });
            // Contains ignores case, so "Name" is found as "NAME".
            Assert.True(col.Contains("NAME"));

            string xml = col.ExportToXml();
            Assert.Contains("doctype=\"settings\"", xml);
            Assert.Contains("version=\"1.0\"", xml);

            SettingsCollection back = new SettingsCollection();
            back.ImportFromXml(xml);
            Assert.Equal("value", back["name"]);
            Assert.Equal(new List<string> { "1", "2" }, back.ValueAs<List<string>>("ITEMS"));
            // A List<int> is read back as int[], so ValueAs converts between list and array types
            // rather than requiring the stored type.
            col.Add("Numbers", new List<int> { 1, 2 });
            Assert.Equal(new[] { 1, 2 }, col.ValueAs<int[]>("numbers"));
            back.Remove("Name");
            Assert.False(back.Contains("name"));
        }

        [Fact]
        public void XmlImportReadsAnyCaseAndRefusesEmptyInput()
        {
            SettingsCollection col = new SettingsCollection();
            // Element and attribute names mix case, even between a start tag and its end tag, yet
            // the list entries "1" and "2" are read and converted to the ints 1 and 2.
            col.ImportFromXml("<DellClientSystemUpdate DocType='settings'><SETTING Name='Ids' TYPE='List'><Value>1</VALUE><value>2</Value></Setting></dellclientsystemupdate>");
            Assert.Equal(new[] { 1, 2 }, col.ValueAs<int[]>("ids"));

            // Assert.Throws requires the exact type: null gives ArgumentNullException, empty text
            // gives plain ArgumentException, and both report xml.
            Assert.Equal("xml", Assert.Throws<ArgumentNullException>(() => col.ImportFromXml(null)).ParamName);
            Assert.Equal("xml", Assert.Throws<ArgumentException>(() => col.ImportFromXml("")).ParamName);
            Assert.Equal("name", Assert.Throws<ArgumentException>(() => col.Add("", "value")).ParamName);
            Assert.Equal("value", Assert.Throws<ArgumentException>(() => col.Add("other", null)).ParamName);
            Assert.Equal("name", Assert.Throws<ArgumentException>(() => col.ValueAs<int>("missing")).ParamName);
        }

        [Fact]
        public void RegistryExportWritesKindsAndImportReadsThemBack()
        {
            SerializableCollection col = new SerializableCollection();
            col.Add("Text", "hello");
            col.Add("List", new List<string> { "a", "b" });
            col.Add("Number", 42);
            col.Add("Bytes", new byte[] { 1, 2, 3 });
            col.ExportToRegistry(Key);

            // Export picks the registry kind from the value's type: string to String, List<string>
            // to MultiString, int to DWord and byte[] to Binary; lowercase names still match
            // because registry names ignore case.
            Assert.Equal(RegistryValueKind.String, Reg.GetRegValueType(Key, "text"));
            Assert.Equal(RegistryValueKind.MultiString, Reg.GetRegValueType(Key, "list"));
            Assert.Equal(RegistryValueKind.DWord, Reg.GetRegValueType(Key, "number"));
            Assert.Equal(RegistryValueKind.Binary, Reg.GetRegValueType(Key, "bytes"));

            SerializableCollection back = new SerializableCollection();
            back.ImportFromRegistry(Key);
            Assert.Equal("hello", back["text"]);
            Assert.Equal(new[] { "a", "b" }, back["list"]);
            Assert.Equal(42, back["number"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, back["bytes"]);
            // A key that does not exist is an argument error, not an empty import.
            Assert.Throws<ArgumentException>(() => back.ImportFromRegistry(Key + @"\Missing"));
        }
    }
}
