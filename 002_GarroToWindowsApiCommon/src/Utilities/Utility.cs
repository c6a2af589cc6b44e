using System;
using System.Linq;

using GarroTo.Windows.Api.Common.Localization;

namespace GarroTo.Windows.Api.Common.Utilities
{
    public static class Utility
    {
        /// <summary>
        /// Determines whether the specified text is representative of a localization code or not. 
        /// Not really a 'code', this condition essentially determies whether the spcified parameter 
        /// is localiztion text.
        /// </summary>
        /// <param name="text">The text to evaluate.</param>
        /// <returns>
        ///   <c>true</c> if the specified text is a localization code; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsLocCode(string text)
        {
            // Null or empty text is never treated as a code.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            if (text.Contains("|"))
            {
                // Needs at least four non-empty pipe-separated parts, e.g. "a|b|c|d" is true and
                // "a||b|c" is false.
                if (text.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries).Length > 3)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified language ID is the default language or not.
        /// This currently only checks for English.
        /// </summary>
        /// <param name="languageID">The language ID.</param>
        /// <returns>
        ///   <c>true</c> if [is default language] [the specified language ID]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDefaultLanguage(int languageID)
        {
            // Compares against the enum's integer value, which is 1 because English is the second
            // member.
            if ((int)LanguageTypes.English == languageID)
                return true;

            return false;
        }

    }
}
