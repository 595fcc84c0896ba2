/*
 * Reads and writes appSettings values of the executable's configuration file through one
 * Configuration object, opened when the type is initialized and held by the private handler. Load
 * and Save first check that the key exists in the live ConfigurationManager.AppSettings section,
 * so keys absent from the file are never created. For such a key, Load returns an empty string and
 * Save does nothing. Save persists modified sections at once and refreshes appSettings so that
 * later reads see the stored value.
 */
using System;
using System.Configuration;
using System.Linq;

namespace Components.Base.Util
{
    public static class AppConfiguration
    {
        private static readonly string APP_SETTING_CULTURE = "ApplicationCulture";

        private class ConfHandler
        {
            public Configuration Configuration;
            public ConfHandler()
            {
                Configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }

            /// <summary>
            /// The finalizer persists any pending modifications and swallows every exception, since
            /// one escaping a finalizer would end the process.
            /// </summary>
            ~ConfHandler()
            {
                try
                {
                    Configuration.Save(ConfigurationSaveMode.Modified);
                    ConfigurationManager.RefreshSection("appSettings");
                }
                catch (Exception)
                {
                }
            }
        }

        private static ConfHandler handler = new ConfHandler();

        /// <summary>
        /// Retrieves current application culture
        /// </summary>
        public static string AppCulture
        {
            set
            {
                Save(APP_SETTING_CULTURE, value);
            }
            get
            {
                return Load(APP_SETTING_CULTURE);
            }
        }

        public static Configuration Configuration
        {
            get
            {
                return handler.Configuration;
            }
        }


        public static string Load (string key)
        {
            if (!ConfigurationManager.AppSettings.AllKeys.Contains(key))
            {
                return string.Empty;
            }
            return Configuration.AppSettings.Settings[key].Value;
        }

        public static void Save(string key, string value)
        {
            if (!ConfigurationManager.AppSettings.AllKeys.Contains(key))
            {
                return;
            }
            Configuration.AppSettings.Settings[key].Value = value;
            Configuration.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
