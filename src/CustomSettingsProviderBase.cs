using System;
using System.Configuration;
using System.Collections.Specialized;

namespace Torritix.ClientSystemUpdate.Preferences
{
    /// <summary>
    /// Base settings provider that encrypts settings whose names contain "password" on save and
    /// decrypts them on load. Storage goes through SaveSetting and LoadSetting. The base versions
    /// store nothing and return the default.
    /// </summary>
    public class CustomSettingsProviderBase : SettingsProvider, IApplicationSettingsProvider
    {

        /// <summary>
        /// Returns the input unchanged when decryption throws for any reason, such as bad hex, a
        /// wrong key or bad padding. This lets values stored in clear still load.
        /// </summary>
        protected static String TryDecrypt(string data)
        {
            // encryption security key value can be modified to use a
            // custom value, or to derive a value from machine or user 
            // registry, or depend on some other unique identity present
            // on the machine
            Cryptor c = new Cryptor(@"ENCRYPTION_KEY_PLACEHOLDER",true);
            try //if this fails, it's probably because it was stored unencrypted
            {
                return c.DecryptText(data);
            }
            catch
            { return data;  }
        }
        protected static String TryEncrypt(string data)
        {
            // encryption security key value can be modified to use a
            // custom value, or to derive a value from machine or user 
            // registry, or depend on some other unique identity present
            // on the machine
            Cryptor c = new Cryptor("ENCRYPTION_KEY_PLACEHOLDER", true);
            // Only ArgumentException is caught; ArgumentNullException derives from it. Any other
            // failure reaches the caller.
            try
            { return c.EncryptText(data); }
            catch (ArgumentException) //only empty text, which has nothing to encrypt
            { return data; }
        }
        #region Private Class Members

        private bool _isInitialized = false;
        /// <summary>
        /// Each instance starts with a fresh GUID name until ApplicationName is set.
        /// </summary>
        protected string _appName = Guid.NewGuid().ToString();
        #endregion //Private Class Members

        #region Public Functions
        /// <summary>
        /// Defines the name of the application to the provider.
        /// </summary>
        public override string ApplicationName
        {
            get
            { return _appName; }
            set
            {
                // Null or empty names are ignored and the current name is kept.
                if (value != null && value.Length > 0)
                { _appName = value; }
            }
        }
        /// <summary>
        /// Initializes the settings provider after a published application has been installed.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="col"></param>
        public override void Initialize(string name, NameValueCollection col)
        {
            if (!_isInitialized)
            {
                // The base is registered under ApplicationName rather than the name argument. The
                // flag stops repeated calls from reaching base.Initialize again.
                base.Initialize(this.ApplicationName, col);
                _isInitialized = true;
            }
        }

        /// <summary>
        /// (Virtual) Stores a setting value to the settings provider's default store
        /// </summary>
        /// <param name="name">Name of the setting to store</param>
        /// <param name="value">Value of the setting to store</param>
        internal virtual void SaveSetting(string name, object value)
        { }

        /// <summary>
        /// Sets the values of the specified group of property settings.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="propvals"></param>
        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection propvals)
        {

            foreach (SettingsPropertyValue pv in propvals)
            {
                // Only changed, non-null, user-scoped values are saved. IsApplicationScoped throws
                // ConfigurationErrorsException when a setting has both scope attributes or
                // neither.
                if (pv.IsDirty && pv.SerializedValue != null && !IsApplicationScoped(pv.Property))
                {
                    //Encrypt the password before storing
                    object value = pv.SerializedValue;
                    // The match is a case-insensitive substring, so "UserPassword" and
                    // "PasswordHint" are both encrypted. This rule must match the one in
                    // GetPropertyValues.
                    if (pv.Name.ToLower().Contains("password"))
                    { value = TryEncrypt(value.ToString()); }
                    SaveSetting(pv.Name, value);
                }
            }
     
        }
        
        /// <summary>
        /// (Virtual) Loads an unparsed setting from the preferences store
        /// </summary>
        /// <param name="name">Name of the setting to load</param>
        /// <returns></returns>
        internal virtual object LoadSetting(string name, object defaultValue)
        {
            return defaultValue;
        }

        /// <summary>
        /// Gets the values of the specified group of property settings.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="props"></param>
        /// <returns></returns>
        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection props)
        {
            SettingsPropertyValueCollection col = new SettingsPropertyValueCollection();

            foreach (SettingsProperty prop in props)
            {
                SettingsPropertyValue pv = new SettingsPropertyValue(prop);
                string settingValue = LoadSetting(prop.Name, null) as string;
                // Same name rule as on save. Loaded values that are not strings skip decryption.
                if (settingValue != null && prop.Name.ToLower().Contains("password"))
                {
                    //Decrypt the password on retrieval.
                    settingValue = TryDecrypt(settingValue);
                }
                pv.SerializedValue = settingValue;
                // Marking values clean keeps SetPropertyValues from writing back values that were
                // only loaded.
                pv.IsDirty = false;

                col.Add(pv);

            }

            return col;

        }
        /// <summary>
        /// Returns true if the specified setting prop has been marked Application-Scoped 
        /// via an attribute applied to its implementation in the derived Settings class.
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        protected bool IsApplicationScoped(SettingsProperty prop)
        {
            return HasSettingScope(prop, typeof(ApplicationScopedSettingAttribute));
        }

        /// <summary>
        /// Returns true if the specified setting prop has been marked User-Scoped
        /// via an attribute applied to its implementation in the derived Settings class.
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        protected bool IsUserScoped(SettingsProperty prop)
        {
            return HasSettingScope(prop, typeof(UserScopedSettingAttribute));
        }

        /// <summary>
        /// Returns true if the specified setting prop has been marked with the specified attribute type
        /// via an attribute applied to its implementation in the derived Settings class.
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="attributeType"></param>
        /// <returns></returns>
        protected bool HasSettingScope(SettingsProperty prop, Type attributeType)
        {
            // Both attributes are checked whatever attributeType is asked for, so a wrongly marked
            // setting throws even when the other scope is queried.
            bool isApp = prop.Attributes[typeof(ApplicationScopedSettingAttribute)] != null;
            bool isUser = prop.Attributes[typeof(UserScopedSettingAttribute)] != null;

            if (isUser && isApp )
            { throw new ConfigurationErrorsException("Can't mark a setting as User and Application-scoped: " + prop.Name); }

            if (!isUser && !isApp)
            { throw new ConfigurationErrorsException("Must mark a setting as User or Application-scoped: " + prop.Name); }

            if (attributeType == typeof(ApplicationScopedSettingAttribute))
            { return isApp; }

            if (attributeType == typeof(UserScopedSettingAttribute))
            { return isUser; }

            // Any attribute type other than the two scope attributes yields false.
            return false;
        }

        /// <summary>
        /// Returns the collection of settings property values for the specified application instance
        /// and settings property group.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="prop"></param>
        /// <returns></returns>
        public virtual SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty prop)
        {
            return null;
        }
        /// <summary>
        /// Resets any stored settings associated with the specified application and groups
        /// </summary>
        /// <param name="context"></param>
        public virtual void Reset(SettingsContext context)
        {
        }
        /// <summary>
        /// Updates the previous version of a process’ settings to the current version.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="properties"></param>
        public virtual void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
        }

        #endregion //Public Functions
    }
}
