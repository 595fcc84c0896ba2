/*
 * A view model for editing a device's communication settings held in an SCL configuration. It
 * covers the network redundancy choice, two Ethernet interfaces and two serial ports. The
 * constructor finds the base logical device and reads the redundancy mode, then loads Ethernet and
 * serial values into private Communication holders that the bound properties read and write.
 * Callers supply LCCH logical nodes per redundancy type through SetLCCH and ClearLCCHMap. OkClick
 * validates, writes everything back into the scl object, swaps in the matching LCCH nodes and
 * saves the redundancy mode. On any exception it shows the message and may move focus to the field
 * named in the exception's Data.
 */
using Components.Base.ViewModel;
using Components.Base.Util;
using Components.Communication.Model;
using Components.Communication.Util;
using Components.IEC61850.Util;
using Constants = Components.Base.Util.Constants;
using IEC61850.SCL;
using NLog;
using Services;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Components.Communication.Properties;
using System;

namespace Components.Communication.ViewModel
{
    using Communication = Components.Communication.Model.Communication;

    /// <summary>
    /// Shared state lives in the Ethernet1, Ethernet2, SerialPort1 and SerialPort2 holders, in
    /// lcchMap and in LDevice, all set up by the constructor and read again by OkClick.
    /// </summary>
    public class CommunicationViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Subnetwork indexes passed to LoadEthernet, ValidateEthernet and SaveEthernet; OkClick
        /// adds 1 to each, so its error message names interfaces 1 and 2.
        /// </summary>
        private const int SUBNETWORK_0 = 0;
        private const int SUBNETWORK_1 = 1;

        private static Logger logger = LogManager.GetLogger("Components.Communication.CommunicationViewModel");

        // Labels
        public bool CheckPTPCompatibility { get; private set; }
        /// <summary>
        /// Set only in the constructor; these flags decide which redundancy options are offered and
        /// which types IsNetworkRedundancyEnabled checks.
        /// </summary>
        public bool HasPRP { get; private set; }
        public bool HasFailover { get; private set; }
        public bool ShowEthernet2 { get; private set; }
        public string SubNetwork2Name { get; private set; }
        public string CommunicationLabel { get { return Resources.Communication; } }
        public string NetworkRedundancyLabel { get { return Resources.Network_Redundancy; } }
        public string Ethernet1Label { get { return Resources.Ethernet + " 1"; } }
        public string Ethernet2Label { get { return Resources.Ethernet + " 2"; } }
        public string IPAddressLabel { get { return Resources.IP_Address; } }
        public string NetworkMaskLabel { get { return Resources.Network_Mask; } }
        public string GatewayLabel { get { return Resources.Gateway; } }
        public string SerialPort1Label { get { return Resources.Serial_Port + " " + "A" + " (RS-232)"; } }
        public string SerialPort2Label { get { return Resources.Serial_Port + " " + "B" + " (RS-232)"; } }
        public string SpeedLabel { get { return Resources.Speed; } }
        public string DataBitsLabel { get { return Resources.Data_Bits; } }
        public string ParityLabel { get { return Resources.Parity; } }
        public string StopBitsLabel { get { return Resources.Stop_Bits; } }

        // ItemSources
        public Dictionary<int, string> NetworkRedundancyItemSource
        {
            get
            {
                // The keys are the int values bound to NetworkRedundancy, which casts them to
                // NetworkRedundancyType; with the constructor defaults (PRP on, failover off) the
                // list holds keys 0 and 1 only.
                var dict = new Dictionary<int, string>();
                dict.Add(0, Resources.None);
                if (HasPRP)
                {
                    dict.Add(1, NetworkRedundancyType.PRP.ToString());
                }
                if(HasFailover)
                {
                    dict.Add(2, NetworkRedundancyType.Failover.ToString());
                }
                return dict;
            }
        }

        /// <summary>
        /// Returns the shared Constants.SerialSpeed list itself, not a new list.
        /// </summary>
        public List<string> SpeedItemSource { get { return Constants.SerialSpeed; } }
        public Dictionary<string, string> ParityItemSource
        {
            get
            {
                // Keys are the parity codes stored in the serial settings; values are the
                // localized display texts; a new dictionary is built on each read.
                return new Dictionary<string, string>
                {
                    { "O", Resources.O_ODD },
                    { "E", Resources.E_EVEN },
                    { "N", Resources.N_NONE },
                };
            }
        }

        public List<string> StopBitsItemSource { get { return new List<string>() {"1", "2" }; } }
        public List<string> DataBitsItemSource { get { return new List<string>() {"7", "8" }; } }

        public bool IsNetworkRedundancyEnabled
        {
            get
            {
                // True only when every redundancy type still in the list has an lcchMap entry with
                // at least one LN; the loop stops at the first type that fails, and an empty list
                // leaves it true.
                bool isEnabled = true;
                // Starts from all enumerators, then drops PRP or Failover when that option is not
                // offered, so a type the device cannot use never blocks the result.
                List<NetworkRedundancyType> redundancyTypeList = EnumUtil.Enumerators<NetworkRedundancyType>();

                if (!HasPRP)
                {
                    redundancyTypeList.Remove(NetworkRedundancyType.PRP);
                }
                if (!HasFailover)
                {
                    redundancyTypeList.Remove(NetworkRedundancyType.Failover);
                }

                for (int i = 0; isEnabled && i < redundancyTypeList.Count; i++)
                {
                    var key = redundancyTypeList[i];
                    isEnabled = lcchMap.ContainsKey(key) && lcchMap[key].Count() >= 1;
                }

                return isEnabled;
            }
        }

        // Network Binding
        public int NetworkRedundancy
        {
            get
            {
                return (int)networkRedundancy;
            }
            set
            {
                // The int from the combo box is cast straight to the enum; dependent Ethernet 2
                // properties are notified, then ReLoadEthernet2 replaces any edited Ethernet 2
                // values with those from defaultScl.
                networkRedundancy = (NetworkRedundancyType)value;
                RaisePropertyChanged(nameof(NetworkRedundancy));
                RaisePropertyChanged(nameof(IsEthernet2Enabled));
                RaisePropertyChanged(nameof(Ethernet2Visibility));
                ReLoadEthernet2();
            }
        }

        private NetworkRedundancyType networkRedundancy;

       

        public bool IsEthernet2Enabled
        {
            get
            {
                // False only for key 1, the PRP entry of NetworkRedundancyItemSource.
                return NetworkRedundancy != 1;
            }
        }

        public Visibility Ethernet2Visibility
        {
            get
            {
                // Hidden only when some redundancy mode is chosen and the constructor was told not
                // to show Ethernet 2; with redundancy 0 it is always visible.
                if (NetworkRedundancy != 0 && ShowEthernet2 == false)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        // Ethernet Binding
        public string IpEthernet1
        {
            get
            {
                // These Ethernet properties forward to the holders and raise no change notice
                // themselves; the constructor and ReLoadEthernet2 raise them after loading.
                return Ethernet1.IpEthernet;
            }
            set
            {
                Ethernet1.IpEthernet = value;
            }
        }

        public string NetworkMask1
        {
            get
            {
                return Ethernet1.NetworkMask;
            }
            set
            {
                Ethernet1.NetworkMask = value;
            }
        }

        public string IpGateway1
        {
            get
            {
                return Ethernet1.IpGateway;
            }
            set
            {
                Ethernet1.IpGateway = value;
            }
        }

        public string IpEthernet2
        {
            get
            {
                return Ethernet2.IpEthernet;
            }
            set
            {
                Ethernet2.IpEthernet = value;
            }
        }

        public string NetworkMask2
        {
            get
            {
                return Ethernet2.NetworkMask;
            }
            set
            {
                Ethernet2.NetworkMask = value;
            }
        }

        public string IpGateway2
        {
            get
            {
                return Ethernet2.IpGateway;
            }
            set
            {
                Ethernet2.IpGateway = value;
            }
        }

        // Serial Port Binding

        // Serial Port - RS-232
        public bool HasRS232
        {
            get
            {
                // Recomputed on each read: true when the base device has an LSRL node with inst
                // "1".
                return SerialLnExists("1");
            }
        }

        public string Speed1
        {
            get
            {
                return SerialPort1.Speed;
            }
            set
            {
                SerialPort1.Speed = value;
            }
        }

        public string DataBits1
        {
            get
            {
                return SerialPort1.DataBits;
            }
            set
            {
                SerialPort1.DataBits = value;
            }
        }

        public string Parity1
        {
            get
            {
                return SerialPort1.Parity;
            }
            set
            {
                SerialPort1.Parity = value;
            }
        }

        public string StopBits1
        {
            get
            {
                return SerialPort1.StopBits;
            }
            set
            {
                SerialPort1.StopBits = value;
            }
        }

        public Visibility RS232Visibility
        {
            get
            {
                // Collapsed when the device has no RS-232 serial node.
                if (!HasRS232)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        // Used for component control
        public bool IsRS232ConfigEnabled
        {
            get
            {
                return isRS232ConfigEnabled;
            }
            set
            {
                // Set from outside to enable or disable the RS-232 controls; starts true.
                isRS232ConfigEnabled = value;
                RaisePropertyChanged("IsRS232ConfigEnabled");
            }
        }
        private bool isRS232ConfigEnabled = true;

        // Serial Port - RS-485
        public bool HasRS485
        {
            get
            {
                // Same test as HasRS232 but for the LSRL node with inst "2".
                return SerialLnExists("2");
            }
        }

        public string Speed2
        {
            get
            {
                return SerialPort2.Speed;
            }
            set
            {
                SerialPort2.Speed = value;
            }
        }

        public string DataBits2
        {
            get
            {
                return SerialPort2.DataBits;
            }
            set
            {
                SerialPort2.DataBits = value;
            }
        }

        public string Parity2
        {
            get
            {
                return SerialPort2.Parity;
            }
            set
            {
                SerialPort2.Parity = value;
            }
        }

        public string StopBits2
        {
            get
            {
                return SerialPort2.StopBits;
            }
            set
            {
                SerialPort2.StopBits = value;
            }
        }

        public Visibility RS485Visibility
        {
            get
            {
                if (!HasRS485)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        // Used for component control
        public bool IsRS485ConfigEnabled
        {
            get
            {
                return isRS485ConfigEnabled;
            }
            set
            {
                isRS485ConfigEnabled = value;
                RaisePropertyChanged("IsRS485ConfigEnabled");
            }
        }
        private bool isRS485ConfigEnabled = true;

        public Visibility SerialVisibility
        {
            get
            {
                // Collapsed only when neither serial node exists.
                if (!HasRS232 && !HasRS485)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        // Used to separate the NetworkRedundancies
        private Communication Ethernet1 = new Communication();
        /// <summary>
        /// Edited values for subnetwork 1; when a redundancy mode is chosen, OkClick overwrites
        /// them with fixed addresses before saving.
        /// </summary>
        private Communication Ethernet2 = new Communication();

        // Used for LCCH LN validation
        private Dictionary<NetworkRedundancyType, tLN[]> lcchMap = new Dictionary<NetworkRedundancyType, tLN[]>();

        /// <summary>
        /// First logical device whose inst is BSE or BASE, ignoring case; null when none matches,
        /// and SerialLnExists then reports no serial ports.
        /// </summary>
        private tLDevice LDevice { get; set; }

        private Communication SerialPort1 = new Communication();
        private Communication SerialPort2 = new Communication();

        /// <summary>
        /// The configuration that OkClick writes to.
        /// </summary>
        private OpenSCL.Object scl;


        // Used for loading default values
        private OpenSCL.Object defaultScl;
        /// <summary>
        /// Filled only by LoadDefaultConfig, from subnetworks 0 and 1 of the object passed to it.
        /// </summary>
        private Communication defaultEthernet1 = new Communication();
        private Communication defaultEthernet2 = new Communication();

        /// <summary>
        /// defaultScl supplies the values used by ReLoadEthernet2 and by the subnetwork and
        /// redundancy saves in OkClick.
        /// </summary>
        public CommunicationViewModel(OpenSCL.Object scl, OpenSCL.Object defaultScl = null, bool hasPRP = true, bool hasFailover = false, bool showEthernet2 = true, string subNetwork2Name = "")
        {
            this.scl = scl;
            this.defaultScl = defaultScl;
            HasPRP = hasPRP;
            HasFailover = hasFailover;
            ShowEthernet2 = showEthernet2;
            SubNetwork2Name = subNetwork2Name;

            // Only the first device's first access point is searched for the base logical device.
            tLDevice[] Devices = scl.Devices[0].AccessPoint[0].Server.LDevice;
            LDevice = Devices.FirstOrDefault(device =>
            {
                // Both sides are upper-cased, so "base", "Bse" and "BASE" all match.
                var upperCase = device.inst.ToUpper();
                return (upperCase == "BSE".ToUpper() || upperCase == "BASE".ToUpper()) ? true : false;
            });

            //Redundancy
            networkRedundancy = Communication.GetNetworkRedundancy(LDevice, scl);

            //Ethernet 1 & 2
            Ethernet1.LoadEthernet(scl, SUBNETWORK_0);
            // Ethernet 2 is read from scl only when there is no redundancy or it is to be shown;
            // otherwise its holder keeps the values of a new Communication.
            if (networkRedundancy == NetworkRedundancyType.None || ShowEthernet2 == true)
            {
                Ethernet2.LoadEthernet(scl, SUBNETWORK_1);
            }

            //Serial Port
            if (HasRS232)
            {
                // Each serial port is loaded only when its LSRL node exists, matching the guards
                // used when saving.
                SerialPort1.LoadSerialPort(LDevice, "1");
            }
            if (HasRS485)
            {
                SerialPort2.LoadSerialPort(LDevice, "2");
            }

            // The fields above were set directly, bypassing the property setters, so these notices
            // make the view read every bound value once; it also means ReLoadEthernet2 does not
            // run at construction.
            RaisePropertyChanged("NetworkRedundancyItemSource");
            RaisePropertyChanged("IsNetworkRedundancyEnabled");
            RaisePropertyChanged("NetworkRedundancy");

            RaisePropertyChanged("IpEthernet1");
            RaisePropertyChanged("NetworkMask1");
            RaisePropertyChanged("IpGateway1");

            RaisePropertyChanged("IpEthernet2");
            RaisePropertyChanged("NetworkMask2");
            RaisePropertyChanged("IpGateway2");

            RaisePropertyChanged("HasRS232");
            RaisePropertyChanged("Speed1");
            RaisePropertyChanged("DataBits1");
            RaisePropertyChanged("Parity1");
            RaisePropertyChanged("StopBits1");
            RaisePropertyChanged("RS232Visibility");

            RaisePropertyChanged("HasRS485");
            RaisePropertyChanged("Speed2");
            RaisePropertyChanged("DataBits2");
            RaisePropertyChanged("Parity2");
            RaisePropertyChanged("StopBits2");
            RaisePropertyChanged("RS485Visibility");

            RaisePropertyChanged("SerialVisibility");
            RaisePropertyChanged("Ethernet2Visibility");
        }

        /// <summary>
        /// Reads from defaultScl, not scl, so switching redundancy resets Ethernet 2 to the default
        /// configuration's subnetwork 1.
        /// </summary>
        private void ReLoadEthernet2()
        {
            Ethernet2.LoadEthernet(defaultScl, SUBNETWORK_1);
            RaisePropertyChanged("IpEthernet2");
            RaisePropertyChanged("NetworkMask2");
            RaisePropertyChanged("IpGateway2");
        }

        /// <summary>
        /// SetLCCH uses Dictionary.Add, which throws on a key already present, so the map must be
        /// cleared before a type is supplied again.
        /// </summary>
        public void ClearLCCHMap()
        {
            lcchMap.Clear();
            RaisePropertyChanged(nameof(IsNetworkRedundancyEnabled));
        }

        protected override void OkClick()
        {
            try
            {
                // Any nonzero choice counts as redundancy; Ethernet 2 then skips validation and
                // gets fixed addresses instead.
                bool useEth2 = NetworkRedundancy != 0;

                Ethernet1.ValidateEthernet(SUBNETWORK_0, false);

                if (useEth2)
                {
                    Ethernet2.IpEthernet = "127.0.0.2";
                    Ethernet2.NetworkMask = "255.255.255.0";
                    Ethernet2.IpGateway = "127.0.0.254";
                }
                else
                {
                    // Without redundancy Ethernet 2 is validated as a normal interface, and the
                    // "RedConn" physical connection is removed from scl.
                    Ethernet2.ValidateEthernet(SUBNETWORK_1, useEth2);
                    Communication.RemovePhysConn(scl, "RedConn");
                }

                // When ValidateDefaultGateway returns true for Ethernet 2's gateway, saving stops;
                // the key becomes "IpAddress_SubNet0" (SUBNETWORK_0 is 0), so the catch block
                // focuses Ethernet 1's IP field.
                if (Ethernet1.ValidateDefaultGateway(Ethernet2.IpGateway))
                {
                    string strErrorMessage = string.Format(Resources.The_network_interface_should_be_on_a_different_subnet_of_the_network_interface, SUBNETWORK_0 + 1, SUBNETWORK_1 + 1);
                    Exception ex = new Exception(strErrorMessage);
                    string key = string.Format("{0}_SubNet{1}", "IpAddress", SUBNETWORK_0);
                    ex.Data.Add("ParameterName", key);
                    throw ex;
                }

                // Ethernet 1 is saved only after both interfaces have passed the checks above.
                Ethernet1.SaveEthernet(scl, SUBNETWORK_0);

                // Uses the current redundancy choice, which may differ from the one read in the
                // constructor; the subnetwork named SubNetwork2Name is added from defaultScl, and
                // its first connected access point is pointed at this device's name.
                if (networkRedundancy == NetworkRedundancyType.None || ShowEthernet2 == true)
                {
                    SCLObjectManagerBase.AddSubNetwork(scl, defaultScl, SubNetwork2Name);
                    tSubNetwork SubNetwork = scl.Configuration.Communication.SubNetwork.FirstOrDefault(o => o.name == SubNetwork2Name);
                    if (SubNetwork != null && SubNetwork.ConnectedAP != null && SubNetwork.ConnectedAP.Count() > 0)
                    {
                        SubNetwork.ConnectedAP[0].iedName = scl.Devices[0].name;
                    }
                    Ethernet2.SaveEthernet(scl, SUBNETWORK_1);
                }

                // Serial settings are saved only for ports whose LSRL node exists, matching how
                // they were loaded.
                if (HasRS232)
                {
                    SerialPort1.SaveSerialPort(LDevice, "1");
                }
                if (HasRS485) // RS 485
                {
                    SerialPort2.SaveSerialPort(LDevice, "2");
                }

                // LCCH nodes are swapped only when every offered type has a non-empty list, which
                // also ensures lcchMap has an entry for the chosen mode; the redundancy mode
                // itself is saved either way.
                if (IsNetworkRedundancyEnabled)
                {
                    UpdateLCCHs();
                }
                Communication.SaveNetworkRedundancy(scl, defaultScl, networkRedundancy, SubNetwork2Name);

                // Reached only when nothing above threw; listeners are told the data changed and
                // then that editing has ended.
                RaiseDataUpdated(true);
                RaiseEditEnded();
            }
            catch (Exception ex)
            {
                // Any failure, validation or otherwise, leaves the edit open and shows only the
                // exception message.
                GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
                if (ex.Data.Contains("ParameterName"))
                {
                    // Only exceptions carrying a ParameterName entry, such as the gateway check
                    // above, move focus to a field.
                    RaiseSetFocusRequested(ex.Data["ParameterName"].ToString());
                }
            }
        }

        /// <summary>
        /// Re-enables or disables redundancy through IsNetworkRedundancyEnabled; calling twice with
        /// the same type throws unless ClearLCCHMap runs first.
        /// </summary>
        public void SetLCCH(NetworkRedundancyType type, tLN[] list)
        {
            lcchMap.Add(type, list);
            RaisePropertyChanged(nameof(IsNetworkRedundancyEnabled));
        }

        public void LoadDefaultConfig(OpenSCL.Object sclDefault)
        {
            // Loads both default interfaces from the given object at subnetwork indexes 0 and 1.
            defaultEthernet1.LoadEthernet(sclDefault, SUBNETWORK_0);
            defaultEthernet2.LoadEthernet(sclDefault, SUBNETWORK_1);
        }

        private void UpdateLCCHs()
        {
            // Every LCCH node is removed and the list for the current mode is appended, so a
            // device holding LLN0, LCCH and LSRL nodes ends with LLN0, LSRL, then the mode's LCCH
            // nodes in the order given to SetLCCH.
            List<tLN> lnList = LDevice.LN.Where(ln => ln.lnClass != "LCCH").ToList();
            lnList.AddRange(lcchMap[networkRedundancy]);
            LDevice.LN = lnList.ToArray();
        }

        private bool SerialLnExists(string instance)
        {
            // False when no base logical device was found; otherwise true when any LN has class
            // LSRL and the given inst.
            return LDevice != null && LDevice.LN.Any(ln => ln.lnClass == "LSRL"
                                                        && ln.inst == instance);
        }
    }
}
