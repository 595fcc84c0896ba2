/*
 * View model for a connection setup dialog. It loads the protocol, IP address, serial port and
 * serial line settings, plus a list of named saved connections, from Settings and exposes them to
 * data binding. It writes them back only when OK passes validation. IPAddress, ConnectionName and
 * SelectedConnection keep each other in sync through the saved-connection list. A scan opens two
 * broadcast channels on the constructor's ports, gathers the devices that answer, hands them to
 * the IP recovery view model set through SetIPRecoveryToolInstance, and then disconnects both
 * channels.
 */
using Commands;
using Components.Base.Util;
using Components.Base.ViewModel;
using Components.Communication.Objects;
using Components.Communication.Properties;
using Components.Communication.Util;
using Components.IPRecoveryTool.Model;
using Components.IPRecoveryTool.Objects;
using Components.IPRecoveryTool.ViewModel;
using NLog;
using Services;
using System;
using DR60Configurator.Extra;
using CommunicationProtocol = DR60Configurator.Util.CommunicationProtocol;
using Utility = Components.Base.Util.Utility;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Components.Communication.ViewModel
{
    public class CommunicationSetupViewModel : ControlViewModelBase
    {
        #region Private Fields

        private static Logger logger = LogManager.GetLogger("ViewModel.CommunicationSetupViewModel");
        private bool isSerialCommConfigEnabled = true;
        private string ipAddress;
        private string connectionName;
        private string selectedConnection;
        private int serialPort;
        private string speed;
        private string dataBits;
        private string parity;
        private string stopBits;
        private ICommand addCommand;
        private ICommand removeCommand;
        private ICommand scanCommand;
        private Dictionary<int, string> serialPorts;
        private ObservableCollection<ConnectionElement> savedConnections;
        private IPRecoveryToolViewModel ipRecoveryToolViewModel;
        /// <summary>
        /// One broadcast channel per recovery port; Scan queries both and merges what they return
        /// into one list.
        /// </summary>
        private Components.IPRecoveryTool.Model.Communication BroadcastCommunication;
        private Components.IPRecoveryTool.Model.Communication BroadcastCommunication2;

        #endregion Private Fields

        #region Public Constructors

        public CommunicationSetupViewModel(int ipRecoveryPort1, int ipRecoveryPort2)
        {
            BroadcastCommunication = new Components.IPRecoveryTool.Model.Communication(ipRecoveryPort1);
            BroadcastCommunication2 = new Components.IPRecoveryTool.Model.Communication(ipRecoveryPort2);

            // SavedConnections must be filled before IPAddress is assigned below, because the
            // IPAddress setter searches this collection and would throw on a null collection.
            SavedConnections = new ObservableCollection<ConnectionElement>(Settings.GetSavedConnections());

            var communcationProtocol = Settings.Protocol;

            // Both flags come from the same stored value, so at most one is true; if the stored
            // protocol is neither, both stay false and Protocol reports Ethernet.
            Ethernet = (communcationProtocol == CommunicationProtocol.Ethernet);
            Serial = (communcationProtocol == CommunicationProtocol.Serial);

            IPAddress = Settings.IpAddress;

            // Settings.Port is kept as text (SaveConfiguration writes it with ToString), so a
            // non-numeric stored value makes this conversion throw.
            SerialPort = Convert.ToInt32(Settings.Port);

            Speed = Settings.Speed;
            DataBits = Settings.DataBits;
            Parity = Settings.Parity;
            StopBits = Settings.StopBits;

            // The port list is read once here; ports that appear later show up only if SerialPorts
            // is assigned again.
            SerialPorts = Utility.GetCOMPortNames();
        }

        #endregion Public Constructors

        #region Destructor

        ~CommunicationSetupViewModel()
        {
        }

        #endregion Destructor

        #region Public Properties

        public string SerialLabel => Resources.Serial;

        public string PortLabel => Resources.Port;

        public string SpeedLabel => Resources.Speed;

        public string DataBitsLabel => Resources.Data_Bits;

        public string ParityLabel => Resources.Parity;

        public string StopBitsLabel => Resources.Stop_Bits;

        public string EthernetLabel => Resources.Ethernet;

        public string IPAddressLabel => Resources.IP_Address;

        public string NameLabel => Resources.Name;

        public string SavedConnectionsLabel => Resources.Saved_Connections;

        public string AddLabel => Resources.Add;

        public string RemoveLabel => Resources.Remove;

        public string SetupLabel => Resources.Setup;

        public string NewScanLabel => Resources.New_Scan;

        public string AvailableDevicesLabel => Resources.Available_Devices;

        /// <summary>
        /// Each command is created on first read and cached in its field, so every binding shares
        /// one instance.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return addCommand
                ?? (addCommand = new RelayCommand(param =>
                {
                    AddConnectionClick();
                }));
            }
        }

        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand
                ?? (removeCommand = new RelayCommand(param =>
                {
                    RemoveConnectionClick();
                }));
            }
        }

        public ICommand ScanCommand
        {
            get
            {
                return scanCommand
                ?? (scanCommand = new RelayCommand(param =>
                {
                    // The button always scans with messages on; connection errors are shown by
                    // Scan whatever this flag is, and only the "no equipment" notice depends on
                    // it.
                    Scan(true);
                }));
            }
        }

        public Dictionary<int, string> SerialPorts
        {
            get
            {
                return serialPorts;
            }
            set
            {
                serialPorts = value;
                RaisePropertyChanged("SerialPorts");
            }
        }

        public List<string> SpeedItemSource => Constants.SerialSpeed;

        /// <summary>
        /// The keys are what is stored in Parity and what Validate joins into the setup string; a
        /// new dictionary is built on every read.
        /// </summary>
        public Dictionary<string, string> ParityItemSource =>
            new Dictionary<string, string>
            {
                { "O", Resources.O_ODD },
                { "E", Resources.E_EVEN },
                { "N", Resources.N_NONE }
            };

        public List<string> StopBitsItemSource => new List<string> { "1", "2" };

        public List<string> DataBitsItemSource => new List<string> { "7", "8" };

        public bool IsSerialCommConfigEnabled
        {
            get
            {
                return isSerialCommConfigEnabled;
            }
            set
            {
                isSerialCommConfigEnabled = value;
                RaisePropertyChanged("IsSerialCommConfigEnabled");
            }
        }

        public ObservableCollection<ConnectionElement> SavedConnections
        {
            get
            {
                return savedConnections;
            }
            set
            {
                savedConnections = value;
                RaisePropertyChanged("SavedConnections");
            }
        }

        /// <summary>
        /// Ethernet and Serial raise no change notification, so the view sees only what they hold
        /// when it reads them.
        /// </summary>
        public bool Ethernet { get; set; }

        public bool Serial { get; set; }

        public string IPAddress
        {
            get
            {
                return ipAddress;
            }
            set
            {
                ipAddress = value;

                var connection = SavedConnections.FirstOrDefault(t => t.IPAddress == value);

                if (connection != null)
                {
                    // Backing fields are written directly: the ConnectionName setter would write
                    // the address back, and the SelectedConnection setter would call this setter
                    // again.
                    connectionName = connection.Name;
                    selectedConnection = value;
                    RaisePropertyChanged("ConnectionName");
                    RaisePropertyChanged("SelectedConnection");
                }
                else
                {
                    // Going through the setter is fine here because it skips IPAddress for an
                    // empty value, so no loop occurs.
                    SelectedConnection = string.Empty;
                }
                RaisePropertyChanged("IPAddress");
            }
        }

        /// <summary>
        /// A name matching a saved entry loads that entry's address into the backing field without
        /// touching SelectedConnection; an unmatched name keeps the current address, so a new name
        /// can be typed over a selected address before Add.
        /// </summary>
        public string ConnectionName
        {
            get
            {
                return connectionName;
            }
            set
            {
                connectionName = value;

                var connection = SavedConnections.FirstOrDefault(t => t.Name == value);

                if (connection != null)
                {
                    ipAddress = connection.IPAddress;
                    RaisePropertyChanged("IPAddress");
                }

                RaisePropertyChanged("ConnectionName");
            }
        }

        /// <summary>
        /// The selection holds an IP address, not a name. A non-empty value is routed through
        /// IPAddress, which fills in the name. A null or empty value only clears the selection.
        /// </summary>
        public string SelectedConnection
        {
            get
            {
                return selectedConnection;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    IPAddress = value;
                }

                selectedConnection = value;

                RaisePropertyChanged("SelectedConnection");
            }
        }

        public int SerialPort
        {
            get
            {
                return serialPort;
            }
            set
            {
                serialPort = value;
                RaisePropertyChanged("SerialPort");
            }
        }

        public string Speed
        {
            get
            {
                return speed;
            }
            set
            {
                speed = value;
                RaisePropertyChanged("Speed");
            }
        }

        public string DataBits
        {
            get
            {
                return dataBits;
            }
            set
            {
                dataBits = value;
                RaisePropertyChanged("DataBits");
            }
        }

        public string Parity
        {
            get
            {
                return parity;
            }
            set
            {
                parity = value;
                RaisePropertyChanged("Parity");
            }
        }

        public string StopBits
        {
            get
            {
                return stopBits;
            }
            set
            {
                stopBits = value;
                RaisePropertyChanged("StopBits");
            }
        }

        /// <summary>
        /// Serial wins when set; every other case, including both flags false, maps to Ethernet.
        /// </summary>
        public CommunicationProtocol Protocol => Serial ? CommunicationProtocol.Serial : CommunicationProtocol.Ethernet;

        #endregion Public Properties

        #region Public Methods

        public void BroadcastCommunicationDisconnect()
        {
            BroadcastCommunication.Disconnect();
            BroadcastCommunication2.Disconnect();
        }

        public void SetIPRecoveryToolInstance(IPRecoveryToolViewModel instance)
        {
            ipRecoveryToolViewModel = instance;
        }

        /// <summary>
        /// A failed connect on one port shows an error but does not stop the scan; GetData returns
        /// an empty list for a channel that is not connected, so the other port's results still
        /// come through.
        /// </summary>
        public void Scan(bool showMessage = true)
        {
            if (!BroadcastCommunication.Connect())
            {
                ShowConnectionErrorMessage(BroadcastCommunication.Port);
            }

            if (!BroadcastCommunication2.Connect())
            {
                ShowConnectionErrorMessage(BroadcastCommunication2.Port);
            }

            var networkObjects = GetData(BroadcastCommunication, showMessage);

            networkObjects.AddRange(GetData(BroadcastCommunication2, showMessage));

            // The recovery view model must have been supplied through SetIPRecoveryToolInstance
            // before any scan reaches this line.
            ipRecoveryToolViewModel.SetData(networkObjects);

            var isConnected = BroadcastCommunication.IsConnected || BroadcastCommunication2.IsConnected;

            // The notice is shown only when at least one port connected, so a scan where both
            // ports failed shows just the connection errors.
            if (showMessage && isConnected && networkObjects.Count == 0)
            {
                GetService<IMessageBoxService>().ShowInfoMessage(Resources.No_equipment_available);
            }

            BroadcastCommunication.Disconnect();
            BroadcastCommunication2.Disconnect();
        }

        /// <summary>
        /// Ethernet needs a valid IP address. Serial rejects 7 data bits with no parity: DataBits
        /// "7", Parity "N", StopBits "2" gives "7N2" and is refused. Serial mode does not check the
        /// IP address.
        /// </summary>
        public bool Validate()
        {
            if (Protocol == CommunicationProtocol.Ethernet && !Utility.ValidateIpAddress(IPAddress))
            {
                GetService<IMessageBoxService>().ShowInfoMessage(Resources.Invalid_IP_Address);
                return false;
            }

            string serialSetup = string.Format("{0}{1}{2}", DataBits, Parity, StopBits);

            if (Protocol == CommunicationProtocol.Serial)
            {
                if (serialSetup == "7N1" || serialSetup == "7N2")
                {
                    GetService<IMessageBoxService>().ShowInfoMessage(string.Format(Resources.This_serial_configuration_is_not_supported,
                                                                                      serialSetup));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Every field is written whatever the protocol, so saving in Ethernet mode also stores the
        /// current serial settings. The saved list is copied into a new List before it is handed
        /// over.
        /// </summary>
        public void SaveConfiguration()
        {
            Settings.SaveConnections(new List<ConnectionElement>(SavedConnections));
            Settings.Protocol = Protocol;
            Settings.IpAddress = IPAddress;
            Settings.Port = SerialPort.ToString();
            Settings.Speed = Speed;
            Settings.DataBits = DataBits;
            Settings.Parity = Parity;
            Settings.StopBits = StopBits;
        }

        #endregion Public Methods

        #region Private and Protected Methods

        /// <summary>
        /// Sends one broadcast, waits 100 ms, then collects the replies that have been received;
        /// replies arriving after that are not included. Any exception is logged and an empty list
        /// is returned, so Scan can always append the result.
        /// </summary>
        private List<NetworkObject> GetData(Components.IPRecoveryTool.Model.Communication broadcastCommunication, bool showMessage)
        {
            var networkObjects = new List<NetworkObject>();

            try
            {
                if (broadcastCommunication.IsConnected)
                {
                    broadcastCommunication.Broadcast();

                    System.Threading.Thread.Sleep(100);

                    networkObjects = broadcastCommunication.ProcessMessages();
                }
            }
            catch
            {
                var stringToBeLogged = string.Format("IP Recovery Tool: error getting data from port {0}.",
                                                     broadcastCommunication.Port);

                logger.Error(stringToBeLogged);
            }

            return networkObjects;
        }

        private void ShowConnectionErrorMessage(int port)
        {
            GetService<IMessageBoxService>().ShowInfoMessage(string.Format(Resources.Unable_to_connect_to_port, port));
        }

        /// <summary>
        /// The entry removed is the one whose name equals ConnectionName, not the selected address;
        /// if no name matches, Remove is given null and the list is unchanged.
        /// </summary>
        protected void RemoveConnectionClick()
        {
            if (SelectedConnection != string.Empty)
            {
                var savedConnection = SavedConnections.FirstOrDefault(t => t.Name == ConnectionName);

                SavedConnections.Remove(savedConnection);

                // Clearing the address also clears the selection through the IPAddress setter.
                IPAddress = string.Empty;
                ConnectionName = string.Empty;
            }

            RaisePropertyChanged("SavedConnections");
        }

        /// <summary>
        /// The checks run in order: duplicate name, then the limit of 50 entries, then IP validity.
        /// Only names are compared, so two entries may share one address. When the count is exactly
        /// 50, the add is refused.
        /// </summary>
        protected void AddConnectionClick()
        {
            if (SavedConnections.FirstOrDefault(t => t.Name == ConnectionName) != null)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.Invalid_Connection_Name);
                return;
            }

            if (SavedConnections.Count >= 50)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.Maximum_Number_Of_Connections_Exceeded);
                return;
            }

            if (Utility.ValidateIpAddress(IPAddress))
            {
                var connection = new ConnectionElement
                {
                    Name = ConnectionName,
                    IPAddress = IPAddress
                };

                SavedConnections.Add(connection);
            }
            else
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.Invalid_IP_Address);
            }

            RaisePropertyChanged("SavedConnections");
        }

        /// <summary>
        /// On failure the dialog stays open and focus is requested for the field of the active
        /// protocol; on success settings are saved before the dialog closes with a true result.
        /// </summary>
        protected override void OkClick()
        {
            if (!Validate())
            {
                if (Ethernet)
                {
                    RaiseSetFocusRequested("IpAddress");
                }

                if (Serial)
                {
                    RaiseSetFocusRequested("DataBits");
                }
            }
            else
            {
                SaveConfiguration();
                RaiseCloseRequested(true);
            }
        }

        /// <summary>
        /// Nothing is written to Settings, so any saved connections added or removed in this
        /// session are dropped.
        /// </summary>
        protected override void CancelClick()
        {
            RaiseCloseRequested(false);
        }

        #endregion Private and Protected Methods
    }
}
