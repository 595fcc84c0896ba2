/*
 * Keeps the application's shared session state in static members: connection flags, login and
 * device selection, the active driver and the loaded configurations. The connection-status helpers
 * combine IsConnected with the live connection, Settings and EquipmentInfo to produce display
 * text. The network helpers snapshot the configured ETH0 and ETH1 addresses so a later check can
 * tell whether they were edited.
 */
using Connections.Base;
using Components.DNP3.Model;
using DR60Configurator.Connections;
using DR60Configurator.Extra;
using DR60Configurator.Util;
using DR60DriverBase;
using System;
using System.Collections.Generic;
using System.Linq;
using Components.IPRecoveryTool.Model;
using Components.SampledValue.Model;

namespace DR60Configurator.Model
{
    public static class Parameters
    {
        /// <summary>
        /// Time source; the value is the key of Synchronization.GetTimeSourceItemSource.
        /// </summary>
        public enum TimeProtocolType
        {
            PTP = 1,
            INTERNAL_CLOCK = 2
        }

        /// <summary>
        /// PTP profile; the value is the key of Synchronization.GetProfileItemSource.
        /// </summary>
        public enum NetworkProfileType
        {
            POWER_UTILITY_PROFILE = 0,
            IEC_61850_9_3 = 1,
            SMPTE_ST_2059_2 = 2
        }

        private static IConnection communicationConnection;
        private static Dictionary<string, string> activeNetworkConfiguration = null;
        public static bool IsSaved = false;
        public static bool MustSave = false;
        public static bool ProcessRunning = false;
        public static bool IsConnected = false;

        public static String User { get; set; }
        public static String Password { get; set; }
        public static String SelectedPartNumber { get; set; }
        public static String SelectedICD { get; set; }
        public static Decimal? ConfigVersion { get; set; }
        public static IDriver ActiveDriver { get; set; }
        public static Configuration ActiveConfiguration { get; set; }
        public static Configuration DefaultConfiguration { get; set; }
        public static StructuredTextConfiguration ActiveStructuredTextConfiguration { get; set; }
        public static Components.GOOSE.Model.ExternalReference ActiveExternalReferences { get; set; }
        public static DNP3Configuration ActiveDNP3Config { get; set; }
        public static Components.IPRecoveryTool.Model.Communication BroadcastCommunication { get; set; }
        public static Components.IPRecoveryTool.Model.Communication BroadcastCommunication2 { get; set; }
        /// <summary>
        /// Falls back to a new empty HardwareInfo when no driver is active, so this case never
        /// returns null.
        /// </summary>
        public static HardwareInfo Hardware
        {
            get
            {
                if (ActiveDriver == null)
                    return new HardwareInfo();
                else
                    return ActiveDriver.Hardware;
            }
        }
        /// <summary>
        /// Starts with the Device_Connected or Not_Connected resource text. The IED name follows
        /// only when connected and known. Then comes the IP address under TCP, or "COM" plus the
        /// port otherwise, each part joined by " - ". The address or port part is appended whether
        /// or not a device is connected.
        /// </summary>
        public static String ConnectedString
        {
            get
            {
                string connectedString = string.Empty;
                if (IsConnected)
                {
                    connectedString = Util.Properties.Resources.Device_Connected;
                }
                else
                {
                    connectedString = Util.Properties.Resources.Not_Connected;
                }
                if (IsConnected && !string.IsNullOrEmpty(EquipmentInfo.IedName))
                {
                    connectedString += " - " + EquipmentInfo.IedName;
                }
                
                CommunicationProtocol protocol = Settings.Protocol;
                string ipAddress = Settings.IpAddress;
                if (protocol == CommunicationProtocol.TCP)
                {
                    connectedString += " - " + ipAddress;
                }
                else
                {
                    connectedString += " - COM" + Settings.Port;
                }

                return connectedString;
            }
        }
        /// <summary>
        /// Requires both the IsConnected flag and a connection object that reports itself
        /// connected. Any exception during the check yields an empty string instead of propagating.
        /// </summary>
        public static string GetConnectedIedName()
        {
            string iedName = string.Empty;
            try
            {
                if (IsConnected && CommunicationConnection != null && CommunicationConnection.IsConnected && !string.IsNullOrEmpty(EquipmentInfo.IedName))
                {
                    iedName = EquipmentInfo.IedName;
                }
            }
            catch
            {
                iedName = string.Empty;
            }

            return iedName;
        }
        /// <summary>
        /// Uses the same checks as GetConnectedIedName but returns the configured
        /// Settings.IpAddress, not an address read from the connection.
        /// </summary>
        public static string GetConnectedIpAddress()
        {
            string ipAddress = string.Empty;
            try
            {
                if (IsConnected && Parameters.CommunicationConnection != null && CommunicationConnection.IsConnected)
                {
                    ipAddress = Settings.IpAddress;
                }

            }
            catch 
            {
                ipAddress = string.Empty;
            }
            return ipAddress;

        }
        public static IConnection CommunicationConnection
        {
            get
            {
                return communicationConnection;
            }
            set
            {
                communicationConnection = value;
            }
        }
        /// <summary>
        /// ETH0 is added whenever a configuration is loaded, even if its address is blank; ETH1
        /// only when IPAddress2 has non-whitespace text. With no active configuration the result is
        /// empty.
        /// </summary>
        public static Dictionary<String, String> GetIpAddressList()
        {
            Dictionary<string, string> ipAddressList = new Dictionary<string, string>();

            if (ActiveConfiguration != null)
            {
                ipAddressList.Add("ETH0", ActiveConfiguration.IPAddress);
                if (!String.IsNullOrWhiteSpace(ActiveConfiguration.IPAddress2))
                {
                    ipAddressList.Add("ETH1", ActiveConfiguration.IPAddress2);
                }
            }

            return ipAddressList;
        }
        /// <summary>
        /// Records the current addresses as the baseline for NetworkConfigurationChanged;
        /// ActiveConfiguration must be set.
        /// </summary>
        public static void SetActiveNetworkConfiguration()
        {
            activeNetworkConfiguration = new Dictionary<string, string>();
            activeNetworkConfiguration.Add("ETH0", ActiveConfiguration.IPAddress);
            if (!String.IsNullOrWhiteSpace(ActiveConfiguration.IPAddress2))
            {
                activeNetworkConfiguration.Add("ETH1", ActiveConfiguration.IPAddress2);
            }
        }
        /// <summary>
        /// Needs a prior SetActiveNetworkConfiguration and a loaded configuration, since both
        /// dictionaries are indexed by ETH0 directly. ETH1 is compared only when both sides have
        /// it, so adding or removing the second address alone returns false. For example, a
        /// baseline with ETH1 set, IPAddress2 now blank and the same ETH0 gives false.
        /// </summary>
        public static Boolean NetworkConfigurationChanged()
        {
            Dictionary<string, string> newconfig = GetIpAddressList();

            if (activeNetworkConfiguration["ETH0"] != newconfig["ETH0"] ||
                (activeNetworkConfiguration.Keys.Contains("ETH1") && newconfig.Keys.Contains("ETH1") && activeNetworkConfiguration["ETH1"] != newconfig["ETH1"]))
            {
                return true;
            }

            return false;
        }
    }
}
