/*
 * Settings-specific collection that reuses its base's item storage and XML import but uses its own
 * root and item element names. On export, the root also carries version and doctype attributes.
 * The doctype classifies documents, for example policy for the policy collection. Import does not
 * check either attribute.
 */
using System.Text;
using System.Xml;

namespace Torritix.ClientSystemUpdate.Preferences
{
    /// <summary>
    /// This is a SerializableCollection with extra meta information like version and type (to classify the destination/source of the various collections).
    /// </summary>
    public class SettingsCollection : SerializableCollection
    {
        protected string _rootTypeAttribute = "doctype";
        protected string _rootTypeValue = "settings";

        protected string _rootVersionAttribute = "version";
        protected string _rootVersionsValue = "1.0";

        public SettingsCollection()
            : base()
        {
            // These names replace the base defaults both for export and for the case scrubbing on
            // import.
            _rootElement = "dellclientsystemupdate";
            _itemElement = "setting";
        }

        public SettingsCollection(string docTypeValue)
            : this()
        {
            // Sets the doctype written on export; a null or empty value omits the attribute.
            _rootTypeValue = docTypeValue;
        }


        public virtual string DocType
        {
            get
            {
                return _rootTypeValue;
            }

            set
            {
                _rootTypeValue = value;
            }
        }

        public virtual string DocVersion
        {
            get
            {
                return _rootVersionsValue;
            }

        }

        /// <summary>
        /// Routes through the encoding overload so the root attributes are added; the base
        /// parameterless version would skip them.
        /// </summary>
        public override string ExportToXml()
        {
            return ExportToXml(null);
        }

        public override string ExportToXml(Encoding textEncoding)
        {
            XmlDocument doc = DataToXml(textEncoding);

            //
            // Set the root element specific content
            //
            XmlElement root = doc.DocumentElement;
            // The version comes from a fixed field and is always written.
            root.SetAttribute(_rootVersionAttribute, _rootVersionsValue);
            if (!string.IsNullOrEmpty(_rootTypeValue))
            {
                root.SetAttribute(_rootTypeAttribute, _rootTypeValue);
            }

            return doc.OuterXml;
        }

        /// <summary>
        /// Adds the root's doctype and version attributes to the case normalization.
        /// </summary>
        protected override string ScrubXml(string xml)
        {
            xml = base.ScrubXml(xml);
            xml = FixAttribute(xml, _rootTypeAttribute);
            xml = FixAttribute(xml, _rootVersionAttribute);

            return xml;
        }


    }
}
