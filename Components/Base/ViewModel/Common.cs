/*
 * Builds tooltip texts for name input fields by pairing a localized label with the
 * allowed-character list from Constants, or returns the localized no-restriction text.
 */
using System;
using Components.Base.Util;
namespace Components.Base.ViewModel
{
    using LanguageResources = Components.LanguageResources.Properties.Resources;
    public class Common
    {
        public static string GetNameToolTip()
        {
            return string.Format("{0}: {1}", Properties.Resources.Characters_allowed,Constants.CHARACTERS_ALLOWED);
        }

        public static string GetNameWithSpaceToolTip()
        {
            return String.Format("{0}: {1}", Base.Properties.Resources.Characters_allowed, Constants.NAME_CHARACTERS_ALLOWED);
        }

        public static string GetNamPltToolTip()
        {
            return LanguageResources.No_character_restriction;
        }
    }
}
