using System;
using System.Collections.Generic;
using System.Linq;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using DR60Configurator.Model;
using DR60Configurator.Extra;
using Components.Base.ViewModel;
using Services;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Communication view model
    /// </summary>
    public class CommunicationViewModel : ControlViewModelBase
    {
        private Communication Ethernet1 = new Communication();
        private Communication Ethernet2 = new Communication();
        private Communication SerialPort1 = new Communication();
        private Communication SerialPort2 = new Communication();

        #region Public properties

        #region Label Communication

        /// <summary>
        /// Communication label
        /// </summary>
        public string CommunicationLabel
        {
            get
            {
                return Resources.Communication;
            }
        }

        /// <summary>
        /// Network Redundancy Label
        /// </summary>
        public string NetworkRedundancyLabel
        {
            get
            {
                return Resources.Network_Redundancy;
            }
        }

        #endregion

        #region Label Ethernet

        /// <summary>
        /// Ethernet 1 Label
        /// </summary>
        public string Ethernet1Label
        {
            get
            {
                return Resources.Ethernet + " 1";
            }
        }

        /// <summary>
        /// Ethernet 2 Label
        /// </summary>
        public string Ethernet2Label
        {
            get
            {
                return Resources.Ethernet + " 2";
            }
        }

        /// <summary>
        /// IP Address Label
        /// </summary>
        public string IPAddressLabel
        {
            get { return Resources.IP_Address; }
        }

        /// <summary>
        /// Network Mask Label
        /// </summary>
        public string NetworkMaskLabel
        {
            get { return Resources.Network_Mask; }
        }

        /// <summary>
        /// Gateway Label
        /// </summary>
        public string GatewayLabel
        {
            get { return Resources.Gateway; }
        }
        #endregion

        #region Label Serial Port

        /// <summary>
        /// Serial port 1 label
        /// </summary>
        public string SerialPort1Label
        {
            get
            {
                return string.Format("{0} {1} (RS-232)", Resources.Serial_Port, "A");
            }
        }

        /// <summary>
        /// Serial port 2 label
        /// </summary>
        public string SerialPort2Label
        {
            get
            {
                return string.Format("{0} {1} (RS-232)", Resources.Serial_Port, "B");
            }
        }

        /// <summary>
        /// Speed label
        /// </summary>
        public string SpeedLabel
        {
            get { return Resources.Speed; }
        }

        /// <summary>
        /// Data bits label
        /// </summary>
        public string DataBitsLabel
        {
            get { return Resources.Data_Bits; }
        }

        /// <summary>
        /// Parity label
        /// </summary>
        public string ParityLabel
        {
            get { return Resources.Parity; }
        }

        /// <summary>
        /// Stop bits label
        /// </summary>
        public string StopBitsLabel
        {
            get { return Resources.Stop_Bits; }
        }

        #endregion

        #region Network Redundancy options
        /// <summary>
        /// Network redundancy items source (this is the data that fills the combobox)
        /// None label
        /// </summary>
        public Dictionary<int, string> NetworkRedundancyItemSource
        {
            get
            {
                return new Dictionary<int, string>
                {
                    { 0, Resources.None }
                };
            }
        }

        #endregion

        #region Serial port options

        /// <summary>
        /// Speed items source (this is the data that fills the combobox)
        /// </summary>
        public List<string> SpeedItemSource
        {
            get
            {
                return Constants.SerialSpeed;
            }
        }

        /// <summary>
        /// Parity items source (this is the data that fills the combobox)
        /// </summary>
        public Dictionary<string, string> ParityItemSource
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "O", Resources.O_ODD },
                    { "E", Resources.E_EVEN },
                    { "N", Resources.N_NONE },
                };
            }
        }

        /// <summary>
        /// Stop bits items source (this is the data that fills the combobox)
        /// </summary>
        public List<string> StopBitsItemSource
        {
            get
            {
                return new List<string>
                {
                    "1",
                    "2"
                };
            }
        }

        /// <summary>
        /// Data bits items source (this is the data that fills the combobox)
        /// </summary>
        public List<string> DataBitsItemSource
        {
            get
            {
                return new List<string>
                {
                    "7",
                    "8"
                };
            }
        }
        #endregion


        #region Network Redundancy

        /// <summary>
        /// Network Redundancy
        /// </summary>
        public int NetworkRedundancy
        {
            // Only "None" (0) is offered; the getter always returns 0 and values written to it are
            // discarded.
            get { return 0; }
            set { }
        }

        #endregion

        #region Ethernet Settings

        /// <summary>
        /// IP Ethernet 1
        /// </summary>
        public string IpEthernet1
        {
            get { return Ethernet1.IpEthernet; }
            set { Ethernet1.IpEthernet = value; }
        }

        /// <summary>
        /// Network Mask 1
        /// </summary>
        public string NetworkMask1
        {
            get { return Ethernet1.NetworkMask; }
            set { Ethernet1.NetworkMask = value; }
        }

        /// <summary>
        /// IP Gateway 1
        /// </summary>
        public string IpGateway1
        {
            get { return Ethernet1.IpGateway; }
            set { Ethernet1.IpGateway = value; }
        }

        /// <summary>
        /// IP Ethernet 2
        /// </summary>
        public string IpEthernet2
        {
            get { return Ethernet2.IpEthernet; }
            set { Ethernet2.IpEthernet = value; }
        }

        /// <summary>
        /// IP Network Mask 2
        /// </summary>
        public string NetworkMask2
        {
            get { return Ethernet2.NetworkMask; }
            set { Ethernet2.NetworkMask = value; }
        }

        /// <summary>
        /// IP Gateway 2
        /// </summary>
        public string IpGateway2
        {
            get { return Ethernet2.IpGateway; }
            set { Ethernet2.IpGateway = value; }
        }
        #endregion

        #region Serial Port Settings

        /// <summary>
        /// Speed Serial 1
        /// </summary>
        public string Speed1
        {
            get { return SerialPort1.Speed; }
            set { SerialPort1.Speed = value; }
        }

        /// <summary>
        /// Data Bits Serial 1
        /// </summary>
        public string DataBits1
        {
            get { return SerialPort1.DataBits; }
            set { SerialPort1.DataBits = value; }
        }

        /// <summary>
        /// Parity Serial 1
        /// </summary>
        public string Parity1
        {
            get { return SerialPort1.Parity; }
            set { SerialPort1.Parity = value; }
        }

        /// <summary>
        /// Stop Bits Serial 1
        /// </summary>
        public string StopBits1
        {
            get { return SerialPort1.StopBits; }
            set { SerialPort1.StopBits = value; }
        }

        /// <summary>
        /// Speed Serial 2
        /// </summary>
        public string Speed2
        {
            get { return SerialPort2.Speed; }
            set { SerialPort2.Speed = value; }
        }

        /// <summary>
        /// Data Bits Serial 2
        /// </summary>
        public string DataBits2
        {
            get { return SerialPort2.DataBits; }
            set { SerialPort2.DataBits = value; }
        }

        /// <summary>
        /// Parity Serial 2
        /// </summary>
        public string Parity2
        {
            get { return SerialPort2.Parity; }
            set { SerialPort2.Parity = value; }
        }

        /// <summary>
        /// Stop Bits Serial 2
        /// </summary>
        public string StopBits2
        {
            get { return SerialPort2.StopBits; }
            set { SerialPort2.StopBits = value; }
        }


        #endregion

        #endregion

        // Function to call some class methods to load the attributes
        public void Load()
        {
            // The interface names ETH0 and ETH1 are zero-based, while the labels show 1 and 2;
            // serial ports use "1" and "2".
            Ethernet1.LoadEthernet("ETH0");
            Ethernet2.LoadEthernet("ETH1");
            SerialPort1.LoadSerialPort("1");
            SerialPort2.LoadSerialPort("2");

            // The properties read straight from the Communication objects and don't raise change
            // events, so each one is raised here after loading to refresh the bindings.
            RaisePropertyChanged("NetworkRedundancy");
            RaisePropertyChanged("IpEthernet1");
            RaisePropertyChanged("NetworkMask1");
            RaisePropertyChanged("IpGateway1");
            RaisePropertyChanged("IpEthernet2");
            RaisePropertyChanged("NetworkMask2");
            RaisePropertyChanged("IpGateway2");
            RaisePropertyChanged("Speed1");
            RaisePropertyChanged("DataBits1");
            RaisePropertyChanged("Parity1");
            RaisePropertyChanged("StopBits1");
            RaisePropertyChanged("Speed2");
            RaisePropertyChanged("DataBits2");
            RaisePropertyChanged("Parity2");
            RaisePropertyChanged("StopBits2");
        }

        protected override void OkClick()
        {
            try
            {
                // Validation runs for both interfaces before anything is saved, so a failure
                // leaves every port unsaved.
                Ethernet1.ValidateEthernet("ETH0");
                Ethernet2.ValidateEthernet("ETH1");
                // A true result means the two interfaces clash on the gateway or subnet; the
                // exception sends the flow to the shared error path below.
                if (Ethernet1.ValidateDefaultGateway(Ethernet2.IpGateway))
                {
                    // the index of the port is found at the last character of the port name (e.g. ETH0)
                    // the port name is always sent with a zero-based index
                    // here the number shown to the user is correct, so 1 extra is added
                    int port1 = int.Parse("ETH0".Substring("ETH0".Length - 1)) + 1;
                    // Gives 2 from "ETH1", and port1 gives 1 from "ETH0", matching the numbers
                    // shown on screen.
                    int port2 = int.Parse("ETH1".Substring("ETH1".Length - 1)) + 1;
                    // The parameter name tells the view which field to focus when the error is
                    // shown.
                    throw new Exception(string.Format(Resources.The_network_interface_should_be_on_a_different_subnet_of_the_network_interface, port1, port2))
                      {
                          Data = { { "ParameterName", "IpAddress_ETH0" } }
                      };

                }
                // Saving starts only after every check has passed; if a later save throws, the
                // ports saved before it stay saved.
                Ethernet1.SaveEthernet("ETH0");
                Ethernet2.SaveEthernet("ETH1");
                SerialPort1.SaveSerialPort("1");
                SerialPort2.SaveSerialPort("2");
                
                // Reached only when all four saves complete; any exception keeps the screen open.
                RaiseEditEnded();
            }
            catch (Exception ex)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
                // Exceptions thrown by validation can carry a parameter name in their data; when
                // they do, that field gets the focus after the message.
                if (ex.Data.Contains("ParameterName"))
                {
                    RaiseSetFocusRequested((string)ex.Data["ParameterName"]);
                }
            }
         }
    }
}
