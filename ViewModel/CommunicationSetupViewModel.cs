/*
 * Drives the communication setup dialog. It loads the stored protocol, address, serial settings
 * and saved connections from Settings, lets the user edit them, scans two broadcast ports for
 * equipment and writes everything back on OK. IPAddress, ConnectionName and SelectedConnection
 * keep each other in step through lookups in SavedConnections, so SavedConnections must be set
 * before any of them. Saving compares the new protocol, address and port with the stored ones; on
 * a change it notifies other view models and drops the current connection before storing.
 * SetIPRecoveryToolInstance must be called before Scan, which hands its results to that instance.
 */
using Components.Base.ViewModel;
using Connections.Base;
using DR60Configurator.Extra;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using NLog;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Input;
using Components.IPRecoveryTool.ViewModel;
using Components.IPRecoveryTool.Model;
using Components.Communication.Objects;
using Communication = Components.IPRecoveryTool.Model.Communication;

namespace DR60Configurator.ViewModel
{
    public class CommunicationSetupViewModel : ControlViewModelBase
    {
        private static Logger logger = LogManager.GetLogger("ViewModel.CommunicationSetupViewModel");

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
        /// <summary>
        /// Receives scan results and stays null until SetIPRecoveryToolInstance is called.
        /// </summary>
        private IPRecoveryToolViewModel ipRecoveryToolViewModel;

        //Labels
        public string SerialLabel
        {
            get { return Resources.Serial; }
        }
        public string PortLabel
        {
            get { return Resources.Port; }
        }
        public string SpeedLabel
        {
            get { return Resources.Speed; }
        }
        public string DataBitsLabel
        {
            get { return Resources.Data_Bits; }
        }
        public string ParityLabel
        {
            get { return Resources.Parity; }
        }
        public string StopBitsLabel
        {
            get { return Resources.Stop_Bits; }
        }
        public string EthernetLabel
        {
            get { return Resources.Ethernet; }
        }
        public string IPAddressLabel
        {
            get { return Resources.IP_Address; }
        }
        public string NameLabel
        {
            get { return Resources.Name; }
        }
        public string SavedConnectionsLabel
        {
            get { return Resources.Saved_Connections; }
        }
        public string AddLabel
        {
            get { return Resources.Add; }
        }
        public string RemoveLabel
        {
            get { return Resources.Remove; }
        }
        public string SetupLabel
        {
            get { return Resources.Setup; }
        }
        public string NewScanLabel
        {
            get { return Resources.New_Scan; }
        }
        public string AvailableEquipmentsLabel
        {
            get { return Resources.Available_Equipments; }
        }

        //ICommands
        public ICommand AddCommand
        {
            get
            {
                // Each command is created on first read and cached, so every binding gets the same
                // instance. The command parameter is ignored.
                return addCommand ?? (addCommand = new Commands.RelayCommand((param) =>
                {
                    AddConnectionClick();
                }));
            }
        }
        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand ?? (removeCommand = new Commands.RelayCommand((param) =>
                {
                    RemoveConnectionClick();
                }));
            }
        }
        public ICommand ScanCommand
        {
            get
            {
                return scanCommand ?? (scanCommand = new Commands.RelayCommand((param) =>
                {
                    Scan();
                }));
            }
        }

        //Variables
        public Dictionary<int, string> SerialPorts
        {
            get { return serialPorts; }
            set
            {
                serialPorts = value;
                RaisePropertyChanged("SerialPorts");
            }
        }
        public List<string> SpeedItemSource
        {
            get { return Constants.SerialSpeed; }
        }
        public Dictionary<string, string> ParityItemSource
        {
            get
            {
                // Keys are the single letters O, E and N, which Validate joins with the data and
                // stop bits into a code such as 8N1.
                return new Dictionary<string, string>
                {
                    { "O", Resources.O_ODD},
                    { "E", Resources.E_EVEN},
                    { "N", Resources.N_NONE}
                };
            }
        }
        public List<string> StopBitsItemSource
        {
            get
            {
                return new List<string> { "1", "2" };
            }
        }
        public List<string> DataBitsItemSource
        {
            get
            {
                return new List<string> { "7", "8" };
            }
        }
        public ObservableCollection<ConnectionElement> SavedConnections
        {
            get { return savedConnections; }
            set
            {
                savedConnections = value;
                RaisePropertyChanged("SavedConnections");
            }
        }
        /// <summary>
        /// Set from the stored protocol in the constructor and otherwise by binding, without change
        /// notification. Protocol reads only Serial, so Serial wins if both flags are true.
        /// </summary>
        public bool Ethernet { get; set; }
        public bool Serial { get; set; }
        public string IPAddress
        {
            get { return ipAddress; }
            set
            {
                ipAddress = value;

                // An address that matches a saved connection selects it and fills its name,
                // writing the fields directly so the other setters are not re-entered. An
                // unmatched address clears SelectedConnection through its setter, which skips the
                // IPAddress write for an empty value and so does not loop back.
                ConnectionElement connection = SavedConnections.FirstOrDefault(t => t.IPAddress == value);
                if (connection != null)
                {
                    connectionName = connection.Name;
                    selectedConnection = value;
                    RaisePropertyChanged("ConnectionName");
                    RaisePropertyChanged("SelectedConnection");
                }
                else
                {
                    SelectedConnection = string.Empty;
                }
                RaisePropertyChanged("IPAddress");
            }
        }
        public string ConnectionName
        {
            get { return connectionName; }
            set
            {
                connectionName = value;

                // A name matching a saved connection fills in its address. An unknown name leaves
                // the typed address alone, so a new connection can be named before Add.
                ConnectionElement connection = SavedConnections.FirstOrDefault(t => t.Name == value);
                if (connection != null)
                {
                    ipAddress = connection.IPAddress;
                    RaisePropertyChanged("IPAddress");
                }
                RaisePropertyChanged("ConnectionName");
            }
        }
        public string SelectedConnection
        {
            get { return selectedConnection; }
            set
            {
                // A non-empty selection goes through IPAddress, which matches it against saved
                // addresses and fills ConnectionName. An empty value only clears the selection.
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
            get { return serialPort; }
            set
            {
                serialPort = value;
                RaisePropertyChanged("SerialPort");
            }
        }
        public string Speed
        {
            get { return speed; }
            set
            {
                speed = value;
                RaisePropertyChanged("Speed");
            }
        }
        public string DataBits
        {
            get { return dataBits; }
            set
            {
                dataBits = value;
                RaisePropertyChanged("DataBits");
            }
        }
        public string Parity
        {
            get { return parity; }
            set
            {
                parity = value;
                RaisePropertyChanged("Parity");
            }
        }
        public string StopBits
        {
            get { return stopBits; }
            set
            {
                stopBits = value;
                RaisePropertyChanged("StopBits");
            }
        }
        public CommunicationProtocol Protocol
        {
            get
            {
                if (Serial)
                {
                    return CommunicationProtocol.Serial;
                }
                else
                {
                    return CommunicationProtocol.Ethernet;
                }
            }
        }

        //Methods - Configuration
        public CommunicationSetupViewModel()
        {
            // Saved connections are loaded first because the IPAddress assignment below searches
            // them.
            SavedConnections = new ObservableCollection<ConnectionElement>(Settings.GetSavedConnections());

            CommunicationProtocol protocol = Settings.Protocol;
            Ethernet = protocol == CommunicationProtocol.Ethernet;
            Serial = protocol == CommunicationProtocol.Serial;

            IPAddress = Settings.IpAddress;
            // Convert.ToInt32 gives 0 for a null stored port and throws on text that is not a
            // number.
            SerialPort = Convert.ToInt32(Settings.Port);
            Speed = Settings.Speed;
            DataBits = Settings.DataBits;
            Parity = Settings.Parity;
            StopBits = Settings.StopBits;

            SerialPorts = Utility.GetCOMPortNames();
        }
        protected void RemoveConnectionClick()
        {
            // With no selection nothing is removed. Otherwise the entry is found by the current
            // ConnectionName, and clearing IPAddress afterwards also clears the selection through
            // its setter.
            if (SelectedConnection != string.Empty)
            {
                ConnectionElement connection = SavedConnections.FirstOrDefault(t => t.Name == ConnectionName);
                SavedConnections.Remove(connection);

                IPAddress = string.Empty;
                ConnectionName = string.Empty;
            }
            RaisePropertyChanged("SavedConnections");
        }
        protected void AddConnectionClick()
        {
            // Names must be unique among saved connections; addresses are not checked for repeats.
            if (SavedConnections.FirstOrDefault(t => t.Name == ConnectionName) != null)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.Invalid_Connection_Name);
                return;
            }

            // Once 50 entries are saved, further additions are refused.
            if (SavedConnections.Count >= 50)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.Maximum_Number_Of_Connections_Exceeded);
                return;
            }

            // Only the address is validated here; the name is stored as typed.
            if (Utility.ValidateIpAddress(IPAddress))
            {
                ConnectionElement connection = new ConnectionElement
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
        public void SetIPRecoveryToolInstance(IPRecoveryToolViewModel instance)
        {
            ipRecoveryToolViewModel = instance;
        }
        public void Scan(bool showMessage = true)
        {
            // Broadcasts on both discovery connections held in Parameters and merges the replies.
            // The numbers 4220 and 4221 are used only in messages and log text. A disconnected or
            // failing port contributes an empty list and does not stop the scan.
            List<Components.IPRecoveryTool.Objects.NetworkObject> lstFound = GetData(Parameters.BroadcastCommunication, 4220, showMessage);
            lstFound = lstFound.Concat(GetData(Parameters.BroadcastCommunication2, 4221, showMessage)).ToList();

            ipRecoveryToolViewModel.SetData(lstFound);

            // The no-equipment notice appears only when at least one port is connected, because a
            // disconnected port already showed its own message.
            var isConnected = Parameters.BroadcastCommunication.IsConnected || Parameters.BroadcastCommunication2.IsConnected;
            if (showMessage && isConnected && lstFound.Count == 0)
                GetService<IMessageBoxService>().ShowInfoMessage(Resources.No_equipment_available);
        }

        //Methods - Connection
        public bool Validate()
        {
            //Ethernet
            if (Protocol == CommunicationProtocol.Ethernet && !Utility.ValidateIpAddress(IPAddress))
            {
                // Checked only for Ethernet, so a serial setup is never rejected for its address.
                GetService<IMessageBoxService>().ShowInfoMessage(Resources.Invalid_IP_Address);
                return false;
            }

            //Serial
            string config = DataBits + Parity + StopBits;
            // Of the offered combinations, only 7N1 and 7N2 (7 data bits, no parity, 1 or 2 stop
            // bits) are rejected. For example, 8E1 or 7O2 pass.
            if (Protocol == CommunicationProtocol.Serial)
            {
                if (config == "7N1" || config == "7N2")
                {
                    GetService<IMessageBoxService>().ShowInfoMessage(string.Format(Resources.This_serial_configuration_is_not_supported, config));
                    return false;
                }
            }

            return true;
        }
        public void SaveConfiguration()
        {
            // Connections are written first. The stored protocol, address and port are read before
            // being overwritten so the comparison below sees the old values.
            Settings.SaveConnections(new List<ConnectionElement>(SavedConnections));

            CommunicationProtocol protocol = Settings.Protocol;
            string ip = Settings.IpAddress;
            string port = Settings.Port;

            // A different protocol, address or serial port counts as a new target: colleagues are
            // told, the connected flag is cleared, and an open connection is disconnected and
            // discarded. Speed, data bits, parity and stop bits are not compared, so changing only
            // those keeps the current connection.
            if (Protocol != protocol || IPAddress != ip || SerialPort.ToString() != port)
            {
                Mediator.NotifyColleagues(ViewModelMessages.CommunicationChanged, this);

                Parameters.IsConnected = false;
                if (Parameters.CommunicationConnection != null && Parameters.CommunicationConnection.IsConnected)
                {
                    Parameters.CommunicationConnection.Disconnect();
                    Parameters.CommunicationConnection = null;
                }
            }

            Settings.Protocol = Protocol;
            Settings.IpAddress = IPAddress;
            Settings.Port = SerialPort.ToString();
            Settings.Speed = Speed;
            Settings.DataBits = DataBits;
            Settings.Parity = Parity;
            Settings.StopBits = StopBits;

            // Asks for a connect or disconnect whenever Parameters.IsConnected is false at this
            // point, including right after it was cleared above.
            if (!Parameters.IsConnected)
            {
                Mediator.NotifyColleagues(ViewModelMessages.ConnectDisconnect, this);
            }
        }
        private List<Components.IPRecoveryTool.Objects.NetworkObject> GetData(Communication broadcastCommunication, int port, bool showMessage)
        {
            List<Components.IPRecoveryTool.Objects.NetworkObject> lstFound = new List<Components.IPRecoveryTool.Objects.NetworkObject>();
            try
            {
                if (broadcastCommunication.IsConnected)
                {
                    // The 100 ms pause gives replies time to arrive before the queued messages are
                    // processed.
                    broadcastCommunication.Broadcast();
                    Thread.Sleep(100);
                    lstFound = broadcastCommunication.ProcessMessages();
                }
                else if (showMessage)
                {
                    GetService<IMessageBoxService>().ShowInfoMessage(string.Format(Resources.Unable_to_connect_to_port, port));
                }
            }
            catch (Exception)
            {
                // Errors are only logged, with no message box even when showMessage is true, and
                // the empty list is returned.
                logger.Error(string.Format("IP Recovery Tool: error getting data from port {0}.", port));
            }

            return lstFound;
        }

        #region Base
        protected override void OkClick()
        {
            if (!Validate())
            {
                // Focus goes to the field of the active transport: the address for Ethernet, the
                // data bits for serial.
                if (Ethernet)
                    RaiseSetFocusRequested("IpAddress");

                if (Serial)
                    RaiseSetFocusRequested("DataBits");
                return;
            }

            // The dialog closes with a true result only after the settings are stored.
            SaveConfiguration();

            RaiseCloseRequested(true);
        }
        protected override void CancelClick()
        {
            RaiseCloseRequested(false);
        }
        #endregion
    }
}
