/*
 * Routes settings loads and saves to either a registry-backed store or a file-backed store. Each
 * store sits inside a PolicySettingsProvider<T> wrapper that may hold a policy collection, kept in
 * the inner store under the name Policy after passing through TryEncrypt. When a policy is
 * present, its entries override loaded values and block saves of the same names. Names are
 * compared lowercased. PreferencesSettingsProvider creates one wrapper per store and forwards
 * every call to the wrapper picked by the static Mode. Because Mode is static, it is shared by all
 * instances and should be set before settings are read.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Provider;


namespace Torritix.ClientSystemUpdate.Preferences
{
    /// <summary>This interface adds a policy support to the supplied preference providers
    /// </summary>
    public interface IHasPolicySupport
    {
        /// <summary>
        /// Null means no policy is in force, and PolicySettingsProvider then passes every load and
        /// save straight to its inner store.
        /// </summary>
        SettingsCollection Policy { get; set; }

    }

    /// <summary>
    /// This class implements the policy checks on top of the base preference provider
    /// </summary>
    /// <typeparam name="T">the provider that stores the settings</typeparam>
    public class PolicySettingsProvider<T> : CustomSettingsProviderBase, IHasPolicySupport
        where T : CustomSettingsProviderBase, new()
    {
        /// <summary>
        /// Name under which the serialized policy is kept in the inner store; lowercased, it also
        /// becomes the policy's document type.
        /// </summary>
        private const string POLICY_ITEM_NAME = "Policy";

        /// <summary>
        /// The real store: every read and write ends up here, including the policy blob itself,
        /// which bypasses the policy check.
        /// </summary>
        protected T _customSettingProvider = new T();
        protected SettingsCollection __policy;

        public SettingsCollection Policy
        {
            get
            {
                // Lazy load: the stored policy is read and parsed once and then cached in
                // __policy. If nothing is stored, the field stays null, so the lookup repeats on
                // each access until a policy is set.
                if (__policy == null)      // try and retrieve it from our stored version
                {
                    string policyAsCrypted = (string)_customSettingProvider.LoadSetting(POLICY_ITEM_NAME, null);
                    if (policyAsCrypted != null)
                    {
                        // we want to decrypt the policy
                        __policy = new SettingsCollection(POLICY_ITEM_NAME.ToLower());

                        // The stored text went through TryEncrypt in the setter, so it goes
                        // through TryDecrypt before parsing. ImportFromXml throws on null, empty
                        // or malformed text, and that exception reaches whoever read Policy.
                        __policy.ImportFromXml(TryDecrypt(policyAsCrypted));
                    }
                }

                return __policy;
            }
            set
            {
                // The cache is replaced before anything is persisted, so Policy already returns
                // the new value even if the save below throws.
                __policy = value;
                if (__policy == null)
                {
                    // Null is passed through to the inner store's SaveSetting; for the registry
                    // store, that deletes the stored value.
                    _customSettingProvider.SaveSetting(POLICY_ITEM_NAME, null);
                }
                else
                {
                    //set this so that reloaded XML will create a proper type
                    __policy.DocType = POLICY_ITEM_NAME.ToLower();
                    // Unicode only labels the XML declaration; ExportToXml returns a .NET string
                    // either way.
                    string flattenedPolicy = TryEncrypt(__policy.ExportToXml(Encoding.Unicode));

                    _customSettingProvider.SaveSetting(POLICY_ITEM_NAME, flattenedPolicy);
                }
            }
        }


        public override string ApplicationName
        {
            get
            {
                return base.ApplicationName;
            }
            set
            {
                base.ApplicationName = value;
                // Keeps the inner provider's name in step, since the inner provider is the one
                // doing the reads and writes.
                _customSettingProvider.ApplicationName = value;
            }
        }

        public override void Initialize(string name, NameValueCollection col)
        {
            base.Initialize(name, col);
            // Both the wrapper and the inner store must be initialized, because the inner one does
            // the storage work.
            _customSettingProvider.Initialize(name, col);

        }

        internal override void SaveSetting(string name, object value)
        {
            // Policy is read through the property, so the first save may trigger loading the
            // stored policy. A name that the policy contains is silently not saved, and no error
            // is raised.
            if (Policy == null)
            {
                _customSettingProvider.SaveSetting(name, value);
            }
            // don't save if we are constrained by policy
            else if (Policy.Contains(name) == false)
            {
                _customSettingProvider.SaveSetting(name, value);
            }
        }

        internal override object LoadSetting(string name, object defaultValue)
        {
            if (Policy == null)
            {
                return _customSettingProvider.LoadSetting(name, defaultValue);
            }
            else
            {
                // Policy values win over stored ones. For example, with a policy entry
                // autoupdate=off, LoadSetting("AutoUpdate", x) returns "off" whatever the store
                // holds, because Contains and the indexer lowercase the name.
                if (Policy.Contains(name) == true)
                {
                    return Policy[name];
                }
                else
                {
                    return _customSettingProvider.LoadSetting(name, defaultValue);
                }
            }
        }

        /// <summary>
        /// Previous-version lookup, reset and upgrade ignore the policy and act on the inner store
        /// directly.
        /// </summary>
        public override SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty prop)
        {
            return _customSettingProvider.GetPreviousVersion(context, prop);
        }

        public override void Reset(SettingsContext context)
        {
            _customSettingProvider.Reset(context);
        }

        public override void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
            _customSettingProvider.Upgrade(context, properties);
        }

    }

    /// <summary>
    /// Selects which wrapped store PreferencesSettingsProvider forwards to; the static mode field
    /// starts as RegistryStorage.
    /// </summary>
    public enum PreferencesSettingsProviderModes
    {
        RegistryStorage,
        SettingFileStorage
    }

    /// <summary>
    /// This class replaces the local settings provider and is used by the settings system to store/retrieve settings.
    /// </summary>
    public class PreferencesSettingsProvider : CustomSettingsProviderBase, IHasPolicySupport
    {
        //  I could inherid from SettingsProvider and simply implement the methods
        // but I wanted to esnure the other methods were defaulted to what they should be

        protected static PreferencesSettingsProviderModes __mode = PreferencesSettingsProviderModes.RegistryStorage;

        /// <summary>
        /// Both wrappers are created and initialized for every instance whatever the mode, so
        /// switching Mode needs no re-initialization.
        /// </summary>
        PolicySettingsProvider<RegistrySettingsProvider> _registrySettingProvider =
            new PolicySettingsProvider<RegistrySettingsProvider>();

        PolicySettingsProvider<SettingsCollectionFileSettingsProvider> _fileSettingProvider =
            new PolicySettingsProvider<SettingsCollectionFileSettingsProvider>();

        #region Public API
        public static string ApplicationVersion
        {
            get { return RegistrySettingsProvider.ApplicationVersion; }
            set { RegistrySettingsProvider.ApplicationVersion = value; }
        }

        /// <summary>
        /// Static, so a change redirects every PreferencesSettingsProvider instance on its next
        /// call; each wrapper keeps its own cached policy.
        /// </summary>
        public static PreferencesSettingsProviderModes Mode
        {
            get { return __mode; }
            set { __mode = value; }
        }

        /// <summary>
        /// Checks only the store selected by the current mode; the registry check reports false
        /// until SettingsRegistryPath has been set.
        /// </summary>
        public static bool CanSaveSettings()
        {
            if (__mode == PreferencesSettingsProviderModes.SettingFileStorage)
                return SettingsCollectionFileSettingsProvider.CanSaveSettings();
            else
                return RegistrySettingsProvider.CanSaveSettings();
        }

        /// <summary>
        /// Snapshot of all saved values, read and written through the selected store's static
        /// members rather than through this instance, so the policy is not applied.
        /// </summary>
        public static SettingsCollection SavedSettingsCollection
        {
            get
            {
                if (__mode == PreferencesSettingsProviderModes.SettingFileStorage)
                    return SettingsCollectionFileSettingsProvider.SavedSettingsCollection;
                else
                    return RegistrySettingsProvider.SavedSettingsCollection;
            }
            set
            {
                if (__mode == PreferencesSettingsProviderModes.SettingFileStorage)
                    SettingsCollectionFileSettingsProvider.SavedSettingsCollection = value;
                else
                    RegistrySettingsProvider.SavedSettingsCollection = value;
            }
        }

        public static string SettingsFilePath
        {
            get { return SettingsCollectionFileSettingsProvider.SettingsFilePath; }
            set { SettingsCollectionFileSettingsProvider.SettingsFilePath = value; }
        }

        public static string SettingsRegistryPath
        {
            get { return RegistrySettingsProvider.SettingsRegistryPath; }
            set { RegistrySettingsProvider.SettingsRegistryPath = value; }
        }

        /// <summary>
        /// Propagates the name to both wrappers, which in turn pass it to their inner stores.
        /// </summary>
        public override string ApplicationName
        {
            get
            {
                return base.ApplicationName;
            }
            set
            {
                base.ApplicationName = value;
                _registrySettingProvider.ApplicationName = value;
                _fileSettingProvider.ApplicationName = value;
            }
        }

        /// <summary>
        /// Each wrapper has its own stored policy, so after a mode change a different policy
        /// applies.
        /// </summary>
        public SettingsCollection Policy
        {
            get
            {
                if (__mode == PreferencesSettingsProviderModes.SettingFileStorage)
                    return _fileSettingProvider.Policy;
                else
                    return _registrySettingProvider.Policy;
            }
            set
            {
                if (__mode == PreferencesSettingsProviderModes.SettingFileStorage)
                {
                    _fileSettingProvider.Policy = value;
                }
                else
                {
                    _registrySettingProvider.Policy = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Base first, then both wrappers, so each layer receives the same name and configuration.
        /// </summary>
        public override void Initialize(string name, NameValueCollection col)
        {
            base.Initialize(name, col);
            _registrySettingProvider.Initialize(name, col);
            _fileSettingProvider.Initialize(name, col);
        }

        /// <summary>
        /// Dispatch happens on every call; since each mode has its own store, values saved under
        /// one mode are read from the other store after a switch.
        /// </summary>
        internal override object LoadSetting(string name, object defaultValue)
        {
            if (__mode == PreferencesSettingsProviderModes.SettingFileStorage)
                return _fileSettingProvider.LoadSetting(name, defaultValue);
            else
                return _registrySettingProvider.LoadSetting(name, defaultValue);
        }

        internal override void SaveSetting(string name, object value)
        {
            if (__mode == PreferencesSettingsProviderModes.SettingFileStorage)
                _fileSettingProvider.SaveSetting(name, value);
            else
                _registrySettingProvider.SaveSetting(name, value);
        }

        public override SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty prop)
        {
            if (__mode == PreferencesSettingsProviderModes.SettingFileStorage)
                return _fileSettingProvider.GetPreviousVersion(context, prop);
            else
                return _registrySettingProvider.GetPreviousVersion(context, prop);
        }

        public override void Reset(SettingsContext context)
        {
            if (__mode == PreferencesSettingsProviderModes.SettingFileStorage)
                _fileSettingProvider.Reset(context);
            else
                _registrySettingProvider.Reset(context);
        }

        public override void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
            if (__mode == PreferencesSettingsProviderModes.SettingFileStorage)
                _fileSettingProvider.Upgrade(context, properties);
            else
                _registrySettingProvider.Upgrade(context, properties);
        }

    }
}
