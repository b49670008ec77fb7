using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Torritix.ClientSystemUpdate.Preferences
{
    /// <summary>
    /// Preference Extentions
    /// </summary>
    public static class PreferenceExtentions
    {
        #region ApplicationSettingsBase

        /// <summary>
        /// Search Setting Names
        /// </summary>
        /// <param name="settings">settings object invoke</param>
        /// <param name="pattern">RegEx search pattern</param>
        /// <returns>List of found settings matching pattern</returns>
        public static List<string> SearchSettingNames(this System.Configuration.ApplicationSettingsBase settings, string pattern)
        {
            // An empty list, never null, is returned when nothing matches.
            List<string> lstFound = new List<string>();

            foreach (System.Configuration.SettingsProperty p in settings.Properties)
            {
                // The pattern is not anchored, so "Color" also matches "BackColor"; use ^ and $ to
                // match whole names only.
                if (Regex.IsMatch(p.Name, pattern, RegexOptions.IgnoreCase))
                {
                    lstFound.Add(p.Name);
                }
            }

            return lstFound;
        }

        /// <summary>
        /// Set the Policy object
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="policy"></param>
        public static void SetPolicy(this System.Configuration.ApplicationSettingsBase settings, SettingsCollection policy)
        {
            foreach (System.Configuration.SettingsProvider provider in settings.Providers)
            {
                IHasPolicySupport iHasPol = provider as IHasPolicySupport;
                if (iHasPol != null)
                {
                    // Only the first provider supporting policy receives it; if no provider does,
                    // the call changes nothing.
                    iHasPol.Policy = policy; break;
                }
            }
        }

        /// <summary>
        /// Get the Policy object
        /// returns null if not found
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static SettingsCollection GetPolicy(this System.Configuration.ApplicationSettingsBase settings)
        {
            SettingsCollection policy = null;

            foreach (System.Configuration.SettingsProvider provider in settings.Providers)
            {
                IHasPolicySupport iHasPol = provider as IHasPolicySupport;
                if (iHasPol != null)
                {
                    // Stops at the same first provider SetPolicy writes to, so the two stay
                    // paired; stays null when no provider supports policy.
                    policy = iHasPol.Policy; break;
                }
            }

            return policy;
        }

        #endregion ApplicationSettingsBase
    }
}
