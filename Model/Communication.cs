/*
 * Copies Ethernet and serial port settings between the public properties of an instance and the
 * SCL object model held in Parameters.ActiveConfiguration. The load methods read the IP entries of
 * a connected access point, or the setVal values of an LSRL logical node, into the properties. The
 * save methods write the properties back and set Parameters.MustSave. ValidateEthernet and
 * ValidateDefaultGateway check only the in-memory Ethernet properties, so these must be loaded or
 * assigned first. LoadPDFSection builds a report section from separate instances loaded for each
 * port. Load and save errors are logged and swallowed, so the properties or the model can end up
 * partly updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IEC61850.SCL;
using System.Xml.XPath;
using NLog;
using DR60Configurator.Util;
using DR60Configurator.Extra;
using DR60Configurator.Util.Properties;



namespace DR60Configurator.Model
{
    /// <summary>
    /// One instance holds the values of one port at a time: the properties are not tied to a port
    /// name, and the same apName or serial instance must be passed to the matching load, save and
    /// validate calls.
    /// </summary>
    public class Communication
    {
        /// <summary>
        /// Shared by every instance and by the static SaveNewEthernet; each catch block below
        /// reports its failure here.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Model.Communication");

        public string IpEthernet
        {
            get;
            set;
        }

        public string NetworkMask
        {
            get;
            set;
        }

        public string IpGateway
        {
            get;
            set;
        }

        public int NetworkRedundancy
        {
            get;
            set;
        }

        /// <summary>
        /// The serial settings are kept as the raw setVal strings, with no parsing or range check
        /// in this class.
        /// </summary>
        public string Speed
        {
            get;
            set;
        }

        public string DataBits
        {
            get;
            set;
        }

        public string Parity
        {
            get;
            set;
        }

        public string StopBits
        {
            get;
            set;
        }

        public void LoadEthernet(string apName)
        {
            try
            {
                // PORT_ETH0 selects subnetwork 0; any other name, even an unknown one, selects
                // subnetwork 1.
                int eth = (apName == PhisicalPortConstants.PORT_ETH0) ? 0 : 1;

                // FirstOrDefault gives null when no access point has this name, so the next line
                // throws NullReferenceException, which is caught below and leaves every property
                // unchanged.
                tConnectedAP ethernetAP = Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[eth].ConnectedAP.FirstOrDefault(o => o.apName == apName);
                // Each address type is taken from the first matching P entry; a missing type makes
                // ToList()[0] throw, so the assignments before it stay applied while later ones do
                // not, e.g. IpEthernet set but NetworkMask still old.
                IpEthernet = ethernetAP.Address.P.Where(o => o.type == "IP").ToList()[0].Value;
                NetworkMask = ethernetAP.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value;
                IpGateway = ethernetAP.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value;
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading ethernet parameters.", e);
            }
        }

        public void SaveEthernet(string apName)
        {
            try
            {
                // Same port-to-subnetwork mapping as LoadEthernet, so a port saves to the place it
                // was loaded from.
                int eth = (apName == PhisicalPortConstants.PORT_ETH0) ? 0 : 1;

                tConnectedAP ethernetAP = Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[eth].ConnectedAP.FirstOrDefault(o => o.apName == apName);
                ethernetAP.Address.P.Where(o => o.type == "IP").ToList()[0].Value = IpEthernet;
                ethernetAP.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value = NetworkMask;
                ethernetAP.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value = IpGateway;
                // Reached only when all three writes succeeded; a failure part way leaves the
                // earlier values written into the model without raising MustSave.
                Parameters.MustSave = true;
            }
            catch (Exception e)
            {
                logger.ErrorException("Error saving ethernet parameter.", e);
            }
        }

        /// <summary>
        /// Copies the IP, subnet and gateway entries of ETH0 (subnetwork 0) and ETH1 (subnetwork 1)
        /// from the old configuration into the new one, using the same first-match lookup as
        /// LoadEthernet; it does not set MustSave.
        /// </summary>
        public static void SaveNewEthernet(Configuration oldConfig, Configuration newConfig)
        {
            try
            {

                tConnectedAP ethernetAP = oldConfig.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP.FirstOrDefault(o => o.apName == PhisicalPortConstants.PORT_ETH0);
                tConnectedAP newEthernetAP = newConfig.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP.FirstOrDefault(o => o.apName == PhisicalPortConstants.PORT_ETH0);
                newEthernetAP.Address.P.Where(o => o.type == "IP").ToList()[0].Value = ethernetAP.Address.P.Where(o => o.type == "IP").ToList()[0].Value;
                newEthernetAP.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value = ethernetAP.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value;
                newEthernetAP.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value = ethernetAP.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value;

                // Reached only if the ETH0 copy succeeded; an exception there skips the ETH1 copy
                // entirely.
                ethernetAP = oldConfig.SCLObject.Configuration.Communication.SubNetwork[1].ConnectedAP.FirstOrDefault(o => o.apName == PhisicalPortConstants.PORT_ETH1);
                newEthernetAP = newConfig.SCLObject.Configuration.Communication.SubNetwork[1].ConnectedAP.FirstOrDefault(o => o.apName == PhisicalPortConstants.PORT_ETH1);
                newEthernetAP.Address.P.Where(o => o.type == "IP").ToList()[0].Value = ethernetAP.Address.P.Where(o => o.type == "IP").ToList()[0].Value;
                newEthernetAP.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value = ethernetAP.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value;
                newEthernetAP.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value = ethernetAP.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value;
            }
            catch (Exception e)
            {
                logger.ErrorException("Error saving ethernet parameter in new configuration.", e);
            }
        }

        /// <summary>
        /// Checks run in order and the first failure throws; Data["ParameterName"] names the field
        /// with the port appended, e.g. apName "X" gives "IpAddress_X", "NetworkMask_X" or
        /// "Gateway_X", so the caller can tell which input was rejected.
        /// </summary>
        public void ValidateEthernet(string apName)
        {
            if ((string.IsNullOrEmpty(IpEthernet)) || (!Utility.ValidateIpAddress(IpEthernet)))
            {
                throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", $"IpAddress_{apName}" } } };
            }

            if ((string.IsNullOrEmpty(NetworkMask)) || (!Utility.ValidateIpAddress(NetworkMask)))
            {
                throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", $"NetworkMask_{apName}" } } };
            }
            
            if ((string.IsNullOrEmpty(IpGateway)) || (!Utility.ValidateIpAddress(IpGateway)))
            {
                throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", $"Gateway_{apName}"} } };
            }
            
            // The subnet check runs only after all three format checks passed, and its failure is
            // reported against the gateway field.
            if (!ValidateDefaultGateway())
            {
                throw new Exception(Resources.The_default_gateway_is_not_on_the_same_network_that_is_defined_by_the_IP_Address_and_subnet_mask) { Data = { { "ParameterName", $"Gateway_{apName}" } } };
            }
        }

        public bool ValidateDefaultGateway(string gateway = null)
        {
            string[] ip, ipGateway, mask;

            ip = IpEthernet.Split(new char[] { '.' });
            ipGateway = (gateway == null) ? IpGateway.Split(new char[] { '.' }) : gateway.Split(new char[] { '.' });
            mask = NetworkMask.Split(new char[] { '.' });

            // The part count comes from IpEthernet alone; a gateway or mask with fewer parts
            // throws IndexOutOfRangeException, and a non-numeric part makes ushort.Parse throw,
            // neither caught here.
            for (int i = 0; i < ip.Length; i++)
            {
                ushort ipPart, gatewayPart, maskPart;

                ipPart = ushort.Parse(ip[i]);
                gatewayPart = ushort.Parse(ipGateway[i]);
                maskPart = ushort.Parse(mask[i]);
                  
                // One mismatching part is enough to reject; the loop stops at the first.
                if ((ipPart & maskPart) != (gatewayPart & maskPart))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// serial is the inst value of the LSRL logical node in the DEVICE_BSE logical device,
        /// matched against the upper-cased lnClass, e.g. "1" for the first port. From each of the
        /// DOIs Spd, DataBits, Parity and StopBits it takes the first Val of the first setVal DAI.
        /// </summary>
        public void LoadSerialPort(string serial)
        {
            try
            {
                tLN serialPortLN = Parameters.ActiveConfiguration.GetLDevice(ModelConstants.DEVICE_BSE).LN.FirstOrDefault(o => o.lnClass.ToUpper() == ModelConstants.CLASS_LSRL && o.inst == serial);

                // If no matching node exists, serialPortLN is null and this line throws; the catch
                // leaves all four properties unchanged, while a missing DOI further down leaves
                // only the later ones unchanged.
                tDOI speedDOI = ((tAnyLN)serialPortLN).DOI.Where(o => o.name == "Spd").ToList()[0];
                Speed = speedDOI.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value;

                tDOI dataBitsDOI = ((tAnyLN)serialPortLN).DOI.Where(o => o.name == "DataBits").ToList()[0];
                DataBits = dataBitsDOI.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value;

                tDOI parityBitsDOI = ((tAnyLN)serialPortLN).DOI.Where(o => o.name == "Parity").ToList()[0];
                Parity = parityBitsDOI.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value;

                tDOI stopBitsDOI = ((tAnyLN)serialPortLN).DOI.Where(o => o.name == "StopBits").ToList()[0];
                StopBits = stopBitsDOI.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value;
            }
            catch (Exception e)
            {
                logger.ErrorException($"Error loading serial port {serial} parameters.", e);
            }
        }

        public void SaveSerialPort(string serial)
        {
            try
            {
                // Finds the node and DOIs exactly as LoadSerialPort does, writing to the same
                // first Val each read came from.
                tLN serialPortLN = Parameters.ActiveConfiguration.GetLDevice(ModelConstants.DEVICE_BSE).LN.FirstOrDefault(o => o.lnClass.ToUpper() == ModelConstants.CLASS_LSRL && o.inst == serial);

                tDOI speedDOI = ((tAnyLN)serialPortLN).DOI.Where(o => o.name == "Spd").ToList()[0];
                speedDOI.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value = Speed;

                tDOI dataBitsDOI = ((tAnyLN)serialPortLN).DOI.Where(o => o.name == "DataBits").ToList()[0];
                dataBitsDOI.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value = DataBits;

                tDOI parityBitsDOI = ((tAnyLN)serialPortLN).DOI.Where(o => o.name == "Parity").ToList()[0];
                parityBitsDOI.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value = Parity;

                tDOI stopBitsDOI = ((tAnyLN)serialPortLN).DOI.Where(o => o.name == "StopBits").ToList()[0];
                stopBitsDOI.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value = StopBits;
                // Set only after all four values were written; a failing lookup leaves earlier
                // writes in place without it.
                Parameters.MustSave = true;
            }
            catch (Exception e)
            {
                logger.ErrorException($"Error saving serial port {serial} parameters.", e);
            }
        }

        /// <summary>
        /// Does not use this instance's properties: it loads four fresh instances for ETH0, ETH1
        /// and serial instances "1" and "2". Because the load methods swallow their own errors,
        /// missing data shows up as null values in the report rather than as an exception here.
        /// </summary>
        public PDFSection LoadPDFSection()
        {
            PDFSection communicationSection = new PDFSection();
            Dictionary<string, string> dictionaryFields = new Dictionary<string, string>();
            PDFFields pdfFields = new PDFFields();

            try
            {
                Communication communicationElement1 = new Communication();
                communicationElement1.LoadEthernet(PhisicalPortConstants.PORT_ETH0);

                Communication communicationElement2 = new Communication();
                communicationElement2.LoadEthernet(PhisicalPortConstants.PORT_ETH1);

                Communication communicationElement3 = new Communication();
                communicationElement3.LoadSerialPort("1");

                Communication communicationElement4 = new Communication();
                communicationElement4.LoadSerialPort("2");

                communicationSection.Subtitle = Resources.Physical;
                communicationSection.Fields = new List<PDFFields>();
                communicationSection.AddSpaceAfter = true;

                Components.Communication.Util.NetworkRedundancyType redundancytype = Components.Communication.Model.Communication.GetNetworkRedundancy(Parameters.ActiveConfiguration.GetLDevice(ModelConstants.DEVICE_BSE), Parameters.ActiveConfiguration.SCLObject);

                // The first group holds only the redundancy type and has no title.
                dictionaryFields.Add(Resources.Network_Redundancy, redundancytype.ToString());
                pdfFields.TextFields = dictionaryFields;
                communicationSection.Fields.Add(pdfFields);

                dictionaryFields = new Dictionary<string, string>();
                pdfFields = new PDFFields();

                dictionaryFields.Add(Resources.IP_Address, communicationElement1.IpEthernet);
                dictionaryFields.Add(Resources.Network_Mask, communicationElement1.NetworkMask);
                dictionaryFields.Add(Resources.Gateway, communicationElement1.IpGateway);

                pdfFields.TitleFields = $"{Resources.Ethernet} 1";
                pdfFields.TextFields = dictionaryFields;
                communicationSection.Fields.Add(pdfFields);

                // The second Ethernet group is added only with No_Redundancy; any other redundancy
                // type lists Ethernet 1 alone.
                if (redundancytype == Components.Communication.Util.NetworkRedundancyType.No_Redundancy)
                {
                    dictionaryFields = new Dictionary<string, string>();
                    pdfFields = new PDFFields();

                    dictionaryFields.Add(Resources.IP_Address, communicationElement2.IpEthernet);
                    dictionaryFields.Add(Resources.Network_Mask, communicationElement2.NetworkMask);
                    dictionaryFields.Add(Resources.Gateway, communicationElement2.IpGateway);

                    pdfFields.TitleFields = $"{Resources.Ethernet} 2";
                    pdfFields.TextFields = dictionaryFields;
                    communicationSection.Fields.Add(pdfFields);
                }

                dictionaryFields = new Dictionary<string, string>();
                pdfFields = new PDFFields();

                // " bits" is appended to speed, data bits and stop bits alike; a null value gives
                // " bits" with nothing before it.
                dictionaryFields.Add(Resources.Speed, $"{communicationElement3.Speed} bits");
                dictionaryFields.Add(Resources.Data_Bits, $"{communicationElement3.DataBits} bits");
                // A parity value other than "O", "E" or "N" makes GetParityDescription throw; the
                // outer catch then drops this group and every group after it.
                dictionaryFields.Add(Resources.Parity, GetParityDescription(communicationElement3.Parity));
                dictionaryFields.Add(Resources.Stop_Bits, $"{communicationElement3.StopBits} bits");

                pdfFields.TitleFields = $"{Resources.Serial_Port} A (RS-232)";
                pdfFields.TextFields = dictionaryFields;
                communicationSection.Fields.Add(pdfFields);

                dictionaryFields = new Dictionary<string, string>();
                pdfFields = new PDFFields();

                dictionaryFields.Add(Resources.Speed, $"{communicationElement4.Speed} bits");
                dictionaryFields.Add(Resources.Data_Bits, $"{communicationElement4.DataBits} bits");
                dictionaryFields.Add(Resources.Parity, GetParityDescription(communicationElement4.Parity));
                dictionaryFields.Add(Resources.Stop_Bits, $"{communicationElement4.StopBits} bits");

                pdfFields.TitleFields = $"{Resources.Serial_Port} B (RS-232)";
                pdfFields.TextFields = dictionaryFields;
                communicationSection.Fields.Add(pdfFields);
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading the Communication section to the configuration report.", e);
            }

            // Returned even after a failure, holding whatever subtitle and groups were added
            // before it.
            return communicationSection;
        }

        /// <summary>
        /// Maps the single-letter parity codes to resource texts; the match is case-sensitive, and
        /// the dictionary is rebuilt on each call.
        /// </summary>
        private string GetParityDescription(string parity)
        {
            Dictionary<string, string> parityDictionary = new Dictionary<string, string>()
            {
                { "O", Resources.O_ODD},
                { "E", Resources.E_EVEN},
                { "N", Resources.N_NONE}
            };

            // The indexer throws for an unknown code and for null; no fallback text is given here.
            return parityDictionary[parity];
        }
    }
}
