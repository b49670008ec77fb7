/*
 * A case-insensitive name/value collection that can convert itself to and from XML and to and from
 * registry keys. Every key is lowercased on entry and on lookup, so Foo and FOO are one item. XML
 * import produces strings and string arrays, and ValueAs converts a stored value to a string, an
 * int, or list and array forms on request. Import first rewrites tag and attribute case with
 * regular expressions, then merges items, overwriting names that already exist. Element and
 * attribute names live in protected fields, so subclasses can change the XML shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Torritix.ClientSystemUpdate.Preferences
{
    /// <summary>
    /// A collection that can serialize itself from/to xml
    /// </summary>
    public class SerializableCollection : DictionaryBase
    {
        // Controls the root element description
        protected string _rootElement = "collection";
        /// <summary>
        /// Element written for each entry, as a direct child of the root.
        /// </summary>
        protected string _itemElement = "item";
        protected string _itemNameAttribute = "name";
        protected string _itemTypeAttribute = "type";
        /// <summary>
        /// Type attribute value for a plain text item; a missing type attribute is treated the same
        /// way.
        /// </summary>
        protected string _basicTypeValue = "value";
        protected string _arrayTypeValue = "list";          // this controls the internal array data

        /// <summary>
        /// Element for each entry inside a list item; it happens to share its text with the plain
        /// type value but serves a different role.
        /// </summary>
        protected string _arrayItemElement = "value";
            
        #region Public Methods
        /// <summary>
        /// Access an item by its (case insensitive) name
        /// </summary>
        public virtual object this[string name]
        {
            get
            {
                // A missing name returns null, as the underlying Hashtable does, instead of
                // throwing; a null name throws on ToLower.
                return this.Dictionary[name.ToLower()];
            }
            set
            {
                // Null is refused here and in Add, so a null lookup result from this class means
                // the name is missing.
                if (value == null)
                {
                    throw new ArgumentNullException("value", string.Format("Cannot set item {0} as null value.", name));
                }

                this.Dictionary[name.ToLower()] = value;
            }
        }

        /// <summary>
        /// Keys are the lowercased names, not the spelling used when adding.
        /// </summary>
        public virtual ICollection Keys
        {
            get { return this.Dictionary.Keys; }
        }

        public virtual ICollection Values
        {
            get { return this.Dictionary.Values; }
        }

        public virtual void Add(string name, object value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Name cannot be null or empty string.", "name");
            }

            if (value == null)
            {
                throw new ArgumentException(string.Format("Cannot add item {0} as null value.", name), "value");
            }

            // Adding a name that already exists, in any case, throws from the underlying
            // dictionary; the importers check Contains first and use the indexer instead.
            this.Dictionary.Add(name.ToLower(), value);
        }

        public virtual bool Contains(string name)
        {
            return this.Dictionary.Contains(name.ToLower());
        }

        public virtual void Remove(string name)
        {
            this.Dictionary.Remove(name.ToLower());
        }

        /// <summary>
        /// Return the named item converted to the requested type
        /// </summary>
        /// <typeparam name="T">string, int, string[], List&lt;string&gt;, int[] or List&lt;int&gt;</typeparam>
        /// <param name="name">item name</param>
        /// <returns>the converted value</returns>
        public virtual T ValueAs<T>(string name)
        {
            object value = this.Dictionary[name.ToLower()];
            object result;

            // A missing item is an error only for value types such as int, which cannot be null;
            // reference types get null.
            if (value == null)
            {
                if (typeof(T).IsValueType)
                {
                    throw new ArgumentException(string.Format("Item {0} not found.", name), "name");
                }
                result = null;
            }
            else if (typeof(T) == typeof(string))
            {
                // Any stored value can be requested as a string, via ToString.
                result = value.ToString();
            }
            else if (typeof(T) == typeof(int))
            {
                // Convert.ToInt32 parses strings and converts numeric values; non-numeric text
                // throws FormatException.
                result = Convert.ToInt32(value);
            }
            else if (typeof(T) == typeof(string[]))
            {
                if (value.GetType() == typeof(string[]))
                {
                    result = value;
                }
                else
                {
                    // Goes through the List<string> branch, so any other stored IList is converted
                    // element by element.
                    result = ValueAs<List<string>>(name).ToArray();
                }
            }
            else if (typeof(T) == typeof(List<string>))
            {
                if (value.GetType() == typeof(List<string>))
                {
                    result = value;
                }
                else if (value.GetType() == typeof(string[]))
                {
                    result = new List<string>((string[])value);
                }
                else
                {
                    List<string> lstValues = new List<string>();
                    // Any other stored value must be an IList, otherwise the cast throws; each
                    // element is reduced to its string form.
                    foreach (object item in (IList)value)
                    {
                        lstValues.Add(item.ToString());
                    }
                    result = lstValues;
                }
            }
            else if ((typeof(T) == typeof(int[])) || (typeof(T) == typeof(List<int>)))
            {
                // An exact type match returns the stored object itself, so changing the result
                // changes the collection's item.
                if (value.GetType() == typeof(T))
                {
                    result = value;
                }
                else
                {
                    List<int> lstNumbers = new List<int>();
                    // Example: a stored string array of "1", "2", "3" requested as int[] becomes a
                    // List<string>, then the ints 1, 2, 3, then an array.
                    foreach (string item in ValueAs<List<string>>(name))
                    {
                        lstNumbers.Add(Convert.ToInt32(item));
                    }

                    if (typeof(T) == typeof(int[]))
                    {
                        result = lstNumbers.ToArray();
                    }
                    else
                    {
                        result = lstNumbers;
                    }
                }
            }
            else
            {
                // Types not handled above throw NotImplementedException.
                throw new NotImplementedException(string.Format("Datatype {0} not supported", typeof(T)));
            }

            return (T)result;
        }

        /// <summary>
        /// Serialize the data into a xml document and return it as string
        /// </summary>
        /// <returns>xml document as string</returns>
        public virtual string ExportToXml()
        {
            // Without an encoding, the declaration carries no encoding attribute.
            XmlDocument doc = DataToXml(null);

            return doc.OuterXml;
        }

        /// <summary>
        /// Serialize the data into a xml document with specified encoding and return it as string
        /// </summary>
        /// <returns>xml document as string</returns>
        public virtual string ExportToXml(Encoding textEncoding)
        {
            XmlDocument doc = DataToXml(textEncoding);

            return doc.OuterXml;
        }

        protected virtual XmlDocument DataToXml(Encoding textEncoding)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(_rootElement);

            // Items appear in Hashtable enumeration order, not insertion order.
            foreach (string name in this.Dictionary.Keys)
            {
                XmlElement item = doc.CreateElement(_itemElement);
                item.SetAttribute(_itemNameAttribute, name);

                // Arrays and lists, including string arrays, are IList and become a list item with
                // one child per element; a plain string is not an IList and is written as text.
                if (this.Dictionary[name] is IList)
                {
                    item.SetAttribute(_itemTypeAttribute, _arrayTypeValue);

                    IList list = (IList)this.Dictionary[name];
                    for (int i = 0; i < list.Count; i++)
                    {
                        XmlElement n = doc.CreateElement(_arrayItemElement);
                        // Example: item b holding 1 and 2 becomes <item name="b"
                        // type="list"><value>1</value><value>2</value></item>.
                        n.InnerText = list[i].ToString();
                        item.AppendChild(n);
                    }

                    root.AppendChild(item);
                }
                else
                {
                    item.InnerText = this.Dictionary[name].ToString();
                    root.AppendChild(item);
                }
            }

            doc.AppendChild(root);
            // Only the encoding name goes into the declaration; OuterXml is still a .NET string,
            // so the actual bytes depend on how the caller writes it out.
            string enc = (textEncoding == null ? null : textEncoding.WebName);
            XmlDeclaration decl = doc.CreateXmlDeclaration("1.0", enc, null);
            doc.InsertBefore(decl, root);

            return doc;
        }


        /// <summary>
        /// Deserialization the xml into the local collection
        /// </summary>
        /// <param name="xml">xml to load</param>
        public virtual void ImportFromXml(string xml)
        {
            // Null and empty input are told apart by exception type: ArgumentNullException for
            // null, ArgumentException for empty.
            if (string.IsNullOrEmpty(xml))
            {
                if (xml == null)
                {
                    throw new ArgumentNullException("xml", "Null XML String.");
                }
                else
                {
                    throw new ArgumentException("XML String Empty.", "xml");
                }
            }

            // Case is normalized first, so a document with, for example, <SETTING NAME="x"> still
            // matches the lowercase names used below.
            xml = ScrubXml(xml);

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            XmlNode root = doc.DocumentElement;
            // Only direct children of the root are read, whatever their element name; each child
            // needs a name attribute, or the lookup throws.
            foreach (XmlNode node in root.ChildNodes)
            {
                string name = node.Attributes[_itemNameAttribute].Value;
                // The type value is lowercased, so type="LIST" is treated like list.
                string typeAsString = (node.Attributes[_itemTypeAttribute] == null) ? null : node.Attributes[_itemTypeAttribute].Value.ToLower();
                // Untyped items and items of the plain type become strings; an existing name is
                // overwritten instead of throwing.
                if ((string.IsNullOrEmpty(typeAsString)) || (typeAsString == _basicTypeValue))
                {
                    string value = node.InnerText;

                    if (Contains(name))
                    {
                        this[name] = value;
                    }
                    else
                    {
                        this.Add(name, value);
                    }
                }
                else if (typeAsString == _arrayTypeValue)         // store it as a basic array of string
                {
                    // List items become string arrays with one entry per child node's text; items
                    // with any other type value are skipped entirely.
                    List<string> lstValues = new List<string>();
                    foreach (XmlNode n in node.ChildNodes)
                    {
                        lstValues.Add(n.InnerText);
                    }
                    if (Contains(name))
                    {
                        this[name] = lstValues.ToArray();
                    }
                    else
                    {
                        this.Add(name, lstValues.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Load the values of the registry key into the local collection
        /// </summary>
        /// <param name="keyPath">registry key to load</param>
        public virtual void ImportFromRegistry(string keyPath)
        {
            SystemRegistry reg = new SystemRegistry();
            if (reg.RegKeyExists(keyPath) == false)
            {
                // A missing key is an error here, unlike ExportToRegistry, which creates it.
                throw new ArgumentException(string.Format("The registry key {0} was not found", keyPath));
            }

            foreach (string name in reg.GetRegKeyValues(keyPath))
            {
                // An empty name is the key's default value and is skipped.
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                object value;
                // Each supported registry kind is read as its matching .NET type; DWord and QWord
                // arrive as boxed int and long.
                switch (reg.GetRegValueType(keyPath, name))
                {
                    case RegistryValueKind.MultiString:
                        value = reg.GetRegValue(keyPath, name, null) as string[];
                        break;

                    case RegistryValueKind.String:
                    case RegistryValueKind.ExpandString:
                        value = reg.GetRegValue(keyPath, name, null) as string;
                        break;

                    case RegistryValueKind.DWord:
                        value = reg.GetRegValue(keyPath, name, null) as int?;
                        break;

                    case RegistryValueKind.QWord:
                        value = reg.GetRegValue(keyPath, name, null) as long?;
                        break;

                    case RegistryValueKind.Binary:
                        value = reg.GetRegValue(keyPath, name, null) as byte[];
                        break;

                    // Kinds not listed, such as None, produce null, and the value is skipped
                    // below.
                    default:
                        value = null;
                        break;
                }

                if (value == null)
                {
                    continue;
                }

                if (Contains(name))
                {
                    this[name] = value;
                }
                else
                {
                    this.Add(name, value);
                }
            }
        }

        /// <summary>
        /// Write the local collection as values of the registry key
        /// </summary>
        /// <param name="keyPath">registry key to write to</param>
        public virtual void ExportToRegistry(string keyPath)
        {
            SystemRegistry reg = new SystemRegistry();
            if (reg.RegKeyExists(keyPath) == false)
            {
                reg.CreateRegKey(keyPath);
            }

            foreach (string name in this.Dictionary.Keys)
            {
                object value = this.Dictionary[name];

                // List<string> and other lists are flattened to string arrays, while string and
                // byte arrays pass through unchanged, so only plain values or arrays of strings or
                // bytes reach the registry write.
                if (value is List<string>)
                {
                    value = ((List<string>)value).ToArray();
                }
                else if ((value is IList) && !(value is string[]) && !(value is byte[]))
                {
                    List<string> lstValues = new List<string>();
                    foreach (object item in (IList)value)
                    {
                        lstValues.Add(item.ToString());
                    }
                    value = lstValues.ToArray();
                }

                reg.SetRegValue(keyPath, name, value, RegistryValueKind.Unknown);
            }
        }
        
        #endregion

        #region implementation
        /// <summary>
        /// Lowercases only the known tag and attribute names so the case-sensitive XML parser
        /// matches them; other tags and attributes keep their case.
        /// </summary>
        protected virtual string ScrubXml(string xml)
        {
            xml = FixTagCase(xml, _rootElement);
            xml = FixTagCase(xml, _itemElement);
            xml = FixTagCase(xml, _arrayItemElement);
            xml = FixAttribute(xml, _itemNameAttribute);
            xml = FixAttribute(xml, _itemTypeAttribute);

            return xml;
        }

        protected virtual string FixTagCase(string xml, string tagName)
        {
            // Opening tags: \b stops a longer name from matching. With tag setting, <SETTING name=
            // becomes <setting name=, but <settings is left untouched.
            xml = Regex.Replace(xml, "<" + tagName + @"\b", "<" + tagName, RegexOptions.Multiline | RegexOptions.IgnoreCase);
            // Closing and self-closing forms also lose inner spaces: </ Setting > becomes
            // </setting>.
            xml = Regex.Replace(xml, "</\\s*" + tagName + @"\s*>", "</" + tagName + ">", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            xml = Regex.Replace(xml, "<\\s*" + tagName + @"\s*/>", "<" + tagName + "/>", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            return xml;
        }

        /// <summary>
        /// Matches whitespace, the attribute name in any case, the equals sign and the opening
        /// quote; the evaluator rebuilds that text with the name lowercased.
        /// </summary>
        protected virtual string FixAttribute(string xml, string attributeName)
        {
            //
            // Convert attributes on document elements to lower case.  This is crude.
            //
            xml = Regex.Replace(xml, @"\s+(?<attribute>" + attributeName + @")\s*=\s*(?<quote>""|')", FixAttributeEvaluator, RegexOptions.Multiline | RegexOptions.IgnoreCase);

            return xml;
        }

        protected virtual string FixAttributeEvaluator(Match match)
        {
            string quote = match.Groups["quote"].Value;
            string attribute = match.Groups["attribute"].Value;
            // Example: '  NAME = "x"' becomes ' name="x"'; the leading whitespace collapses to one
            // space, spaces around the equals sign go, and the quote style is kept.
            string replaceWith = string.Format(" {0}={1}", attribute.ToLower(), quote);

            return replaceWith;
        }

        #endregion
    }
}
