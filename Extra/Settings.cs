/*
 * Exposes the connection and culture settings as static string properties that read and write
 * appSettings entries of the executable's configuration. It also stores and restores the list of
 * saved connections. All access goes through one Configuration object, which is opened once in the
 * static constructor. Each write saves that object at once. A key is read or written only if
 * ConfigurationManager already knows it, so no new appSettings keys are ever created.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DR60Configurator.Util;
using Components.Communication.Objects;

namespace DR60Configurator.Extra
{
    /// <summary>
    /// Settings stored in appSettings of the executable's config file, plus the SavedConnections
    /// section. Each change is written to the file at once.
    /// </summary>
    public static class Settings
    {
        static Settings()
        {
            // The single handler is shared by every property and method. Its Configuration stays
            // open for the whole life of the process.
            Handler = new ConfHandler();
        }

        private static readonly string APP_SETTING_IPADDRESS = "IPAddress";
        private static readonly string APP_SETTING_PORT = "Port";
        private static readonly string APP_SETTING_PROTOCOL = "Protocol";
        private static readonly string APP_SETTING_CULTURE = "ApplicationCulture";
        private static readonly string APP_SETTING_SPEED = "Speed";
        private static readonly string APP_SETTING_DATABITS = "DataBits";
        private static readonly string APP_SETTING_PARITY = "Parity";
        private static readonly string APP_SETTING_STOPBITS = "StopBits";

        private static ConfHandler Handler { get; set; }

        public static string AppCulture
        {
            get => Load(APP_SETTING_CULTURE);
            set => Save(APP_SETTING_CULTURE, value);
        }

        public static CommunicationProtocol Protocol
        {
            get
            {
                CommunicationProtocol enumValue;
                // An unparsable or missing protocol gives the enum's zero value.
                return Enum.TryParse(Load(APP_SETTING_PROTOCOL), out enumValue) ? enumValue : 0;
            }
            set => Save(APP_SETTING_PROTOCOL, value.ToString());
        }

        public static string IpAddress
        {
            get => Load(APP_SETTING_IPADDRESS);
            set => Save(APP_SETTING_IPADDRESS, value);
        }

        public static string Port
        {
            get => Load(APP_SETTING_PORT);
            set => Save(APP_SETTING_PORT, value);
        }

        public static string Speed
        {
            get => Load(APP_SETTING_SPEED);
            set => Save(APP_SETTING_SPEED, value);
        }

        public static string DataBits
        {
            get => Load(APP_SETTING_DATABITS);
            set => Save(APP_SETTING_DATABITS, value);
        }

        public static string Parity
        {
            get => Load(APP_SETTING_PARITY);
            set => Save(APP_SETTING_PARITY, value);
        }

        public static string StopBits
        {
            get => Load(APP_SETTING_STOPBITS);
            set => Save(APP_SETTING_STOPBITS, value);
        }

        /// <summary>
        /// Skips keys missing from the config file, so writing one is silently lost. The check uses
        /// ConfigurationManager's cached view, which stays in step with the file because
        /// ConfHandler.Save refreshes appSettings.
        /// </summary>
        private static void Save(string key, string value)
        {
            if (!ConfigurationManager.AppSettings.AllKeys.Contains(key))
                return;

            Handler.Configuration.AppSettings.Settings[key].Value = value;
            Handler.Save();
        }

        /// <summary>
        /// Replaces the whole stored list with the given one, and creates the SavedConnections
        /// section on first use.
        /// </summary>
        public static void SaveConnections(List<ConnectionElement> connections)
        {
            Configuration configuration = Handler.Configuration;
            SavedConnection savedConnection;
            if (configuration.Sections["SavedConnections"] == null)
            {
                savedConnection = new SavedConnection();
                configuration.Sections.Add("SavedConnections", savedConnection);
            }
            else
            {
                savedConnection = (SavedConnection) configuration.Sections["SavedConnections"];
            }

            // Clearing first makes the saved set match the list exactly, so entries that are no
            // longer in it are dropped.
            savedConnection.Connections.Clear();
            foreach (ConnectionElement connection in connections)
            {
                savedConnection.Connections.Add(connection);
            }

            Handler.Save();
        }

        public static List<ConnectionElement> GetSavedConnections()
        {
            Configuration configuration = Handler.Configuration;

            List<ConnectionElement> connections = new List<ConnectionElement>();

            // With no section yet, an empty list is returned rather than null.
            if (configuration.Sections["SavedConnections"] == null)
                return connections;

            SavedConnection savedConnections = (SavedConnection)configuration.Sections["SavedConnections"];
            if (savedConnections.Connections.Count > 0)
            {
                connections = savedConnections.Connections.Cast<ConnectionElement>()
                    .Select(t => t).ToList();
            }

            return connections;
        }

        /// <summary>
        /// Returns an empty string for a key that is not in the file.
        /// </summary>
        private static string Load(string key)
        {
            return !ConfigurationManager.AppSettings.AllKeys.Contains(key)
                ? ""
                : Handler.Configuration.AppSettings.Settings[key].Value;
        }

        private class ConfHandler
        {
            public Configuration Configuration;

            public ConfHandler()
            {
                // ConfigurationUserLevel.None opens the configuration file that sits beside the
                // executable, not a per-user file.
                Configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }

            /// <summary>
            /// Called on each change: a finalizer does not run when a .NET process exits.
            /// RefreshSection makes ConfigurationManager read the newly saved appSettings.
            /// </summary>
            public void Save()
            {
                Configuration.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
            }
        }
    }
}
