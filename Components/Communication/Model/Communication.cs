/*
 * Reads and writes communication settings inside an SCL configuration object: network redundancy
 * type, Ethernet addressing per subnetwork, and serial-port parameters held in LSRL logical nodes.
 * Redundancy is read first from a REASON_NETWORK_REDUNDANCY private section of the first device
 * and, failing that, inferred from LCCH logical nodes. The static privateData field carries that
 * section from LoadPrivateData to SavePrivateData, so a save only writes after an earlier load
 * found a non-empty section. Ethernet and serial values are staged in instance properties by the
 * Load methods, checked by ValidateEthernet, and written back by the Save methods. Every Load and
 * Save method catches its own exceptions and logs them, so failures do not reach the caller.
 */
using Components.Base.Util;
using Components.Communication.Properties;
using Components.Communication.Util;
using Components.IEC61850.Util;
using IEC61850.SCL;
using NLog;
using OpenSCL;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Object = OpenSCL.Object;
using Utility = Components.Base.Util.Utility;

namespace Components.Communication.Model
{
    /// <summary>
    /// Modelo para uso da tela de configurações de Comunicação. 
    /// </summary>
    public class Communication
    {
        /// <summary>
        /// Dados da seção Private no SCD.
        /// </summary>
        private static tPrivate privateData;

        /// <summary>
        /// Shared by all static and instance members; errors caught in the methods below are only
        /// logged here, never rethrown, except in ValidateEthernet.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Components.Communication.Model");


        #region NetworkRedundancy

        /// <summary>
        /// Obtem o tipo de redundancia a partir so SCD.
        /// </summary>
        /// <returns>Tipo de redundancia do SCD.</returns>
        public static NetworkRedundancyType GetNetworkRedundancy(tLDevice device, Object config)
        {
            // The private section wins when it holds a parsable eGE:type, so an explicitly saved
            // choice overrides anything inferred from the logical nodes.
            NetworkRedundancyType? rType = LoadPrivateData(config);
            if (rType.HasValue)
            {
                return rType.Value;
            }

            // A null result from GetAllLN is turned into an empty list, so the count check below
            // returns None instead of throwing.
            List<tLN> listLccandiPRP = SCLObjectManagerBase.GetAllLN(device, "LCCH") ?? new List<tLN>();
            // Inference needs exactly one LCCH node: zero or two or more give None.
            if (listLccandiPRP.Count != 1)
                return NetworkRedundancyType.None;

            // PRP is inferred only when that single LCCH node has a DOI named RedChLiv; for
            // example, an LCCH with DOIs Beh and RedChLiv yields PRP, one with only Beh yields
            // None.
            bool removeLccandi = listLccandiPRP[0].DOI.Any(doi => doi.name == "RedChLiv");

            if (removeLccandi)
                return NetworkRedundancyType.PRP;
            else
                return NetworkRedundancyType.None;
        }

        /// <summary>
        /// Remove o node PhysConn com type=RedCon de Communication.
        /// </summary>
        /// <param name="scl">Instancia do SCD.</param>
        /// <param name="name">Nome do node.</param>
        /// <returns>True: Remoção efetuado com sucesso, False: caso contrário.</returns>
        public static bool RemovePhysConn(Object scl, string name)
        {
            try
            {
                // Only the first ConnectedAP of the first subnetwork is changed; other subnetworks
                // and access points keep any RedConn entries.
                tSubNetwork[] subNetworks = scl.Configuration.Communication.SubNetwork;
                if (subNetworks.Count() > 0 && subNetworks[0].ConnectedAP.Count() > 0)
                {

                    tPhysConn[] collection = subNetworks[0].ConnectedAP[0].PhysConn;
                    // Entries are filtered by type "RedConn", so the name argument only appears in
                    // the log message; the array is rebuilt instead of edited in place.
                    subNetworks[0].ConnectedAP[0].PhysConn = collection.Where(o => o.type != "RedConn").ToArray();
                }
            }
            catch (Exception e)
            {
                // Returns false after logging, for example when Communication or SubNetwork is
                // null and dereferencing throws.
                logger.ErrorException($"Error removing the PhysConn '{name}'.", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes only the private-section value and leaves the subnetworks unchanged.
        /// </summary>
        public static void SaveNetworkRedundancy(Object config, NetworkRedundancyType redundancyType)
        {
            SavePrivateData(config, redundancyType);
        }

        public static void SaveNetworkRedundancy(Object currentScl, Object defaultScl, NetworkRedundancyType redundancyType, string subNetworkName)
        {
            // Subnetwork changes happen only for a redundancy type other than None with a
            // non-blank subnetwork name; the private section is written in every case.
            if (redundancyType != NetworkRedundancyType.None &&
                    !string.IsNullOrWhiteSpace(subNetworkName))
            {
                SetNetworkRedundancy(currentScl, defaultScl, subNetworkName);
            }

            SavePrivateData(currentScl, redundancyType);
        }

        /// <summary>
        /// Seta subrede de redundância em NetworkRedundancy.
        /// </summary>
        /// <param name="currentScl">Instancia do SCD.</param>
        /// <param name="defaultScl">Instancia do SCD padrão.</param>
        /// <param name="name">Nome do node.</param>
        /// <returns>True: atualização efetuado com sucesso, False: caso contrário.</returns>
        private static bool SetNetworkRedundancy(Object currentScl, Object defaultScl, string name)
        {
            try
            {
                // The subnetwork with the given name is dropped first, so index 0 below refers to
                // whatever subnetwork remains first after removal.
                currentScl.Configuration.Communication.SubNetwork = currentScl.Configuration.Communication.SubNetwork.
                                                                                    Where(o => o.name != name).
                                                                                    ToArray();

                if (currentScl.Configuration.Communication.SubNetwork.Count() > 0 &&
                    currentScl.Configuration.Communication.SubNetwork[0].ConnectedAP.Count() > 0)
                {
                    tConnectedAP ap = currentScl.Configuration.Communication.SubNetwork[0].ConnectedAP[0];
                    List<tPhysConn> connections = ap.PhysConn.ToList();

                    // A RedConn entry is added only when the SCD has a Connection entry but no
                    // RedConn yet, so repeated calls do not add duplicates.
                    tPhysConn conn = SCLObjectManagerBase.GetPhysConn(currentScl, "Connection");
                    tPhysConn redconn = SCLObjectManagerBase.GetPhysConn(currentScl, "RedConn");

                    if (conn != null && redconn == null)
                    {
                        // The RedConn template comes from the default SCD, then its Type and Plug
                        // values are overwritten to match the existing Connection.
                        redconn = SCLObjectManagerBase.GetPhysConn(defaultScl, "RedConn");

                        if (redconn != null)
                        {
                            // If either PhysConn lacks a P entry of type Type or Plug,
                            // FirstOrDefault returns null, the assignment throws, and the method
                            // logs and returns false before adding anything.
                            redconn.P.FirstOrDefault(o => o.type == "Type").Value = conn.P.FirstOrDefault(o => o.type == "Type").Value;
                            redconn.P.FirstOrDefault(o => o.type == "Plug").Value = conn.P.FirstOrDefault(o => o.type == "Plug").Value;

                            connections.Add(redconn);
                            // The array is rebuilt from the list because PhysConn is exposed as an
                            // array and cannot grow in place.
                            ap.PhysConn = connections.ToArray();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorException($"Error setting subnetworks for redundancy.", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when no stored redundancy type is found, which tells GetNetworkRedundancy
        /// to fall back to inspecting the LCCH nodes.
        /// </summary>
        private static NetworkRedundancyType? LoadPrivateData(Object config)
        {
            var nodeName = "eGE:NetworkRedundancy";
            // This runs outside the try block, so a configuration with no devices throws to the
            // caller here.
            var privateDatas = config.Devices[0].Private;
            var msg = "Unable to load data from the REASON_NETWORK_REDUNDANCY private section.";

            if (privateDatas == null)
            {
                return null;
            }

            // The section type is compared after upper-casing, so "reason_network_redundancy" also
            // matches; the match, even if null, is stored in the shared field that SavePrivateData
            // later reads.
            privateData = privateDatas.FirstOrDefault(o => o.type.ToUpper() == "REASON_NETWORK_REDUNDANCY");

            try
            {
                if (privateData == null || privateData.Any == null || privateData.Any.Length == 0)
                {
                    return null;
                }

                // Only the first node named eGE:NetworkRedundancy is inspected, and only its first
                // eGE:type child is used.
                XmlNode nodeRR = privateData.Any.FirstOrDefault(o => o.Name == nodeName);

                if (nodeRR != null && nodeRR.ChildNodes.Count > 0)
                {
                    foreach (XmlNode node in nodeRR.ChildNodes)
                    {
                        if (node.Name == "eGE:type")
                        {
                            // The stored integer is cast straight to the enum; non-numeric text
                            // makes int.Parse throw, which is logged and yields null.
                            return (NetworkRedundancyType)int.Parse(node.InnerText);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error($"{msg}. Reason: [{e.Message}]");
            }

            return null;
        }

        private static void SavePrivateData(Object config, NetworkRedundancyType redundancyType)
        {
            var nodeName = "eGE:NetworkRedundancy";
            var msg = "Unable to save data in the REASON_NETWORK_REDUNDANCY private section.";

            try
            {
                // Nothing is written when the device has no Private list, and no new section is
                // ever created here.
                if (config.Devices[0].Private == null)
                {
                    return;
                }

                // Depends on the static field left by LoadPrivateData: if that call found no
                // section or an empty one, the save is skipped.
                if (privateData == null || privateData.Any == null || privateData.Any.Length == 0)
                {
                    return;
                }

                tNetworkRedundancy networkRedundancy = new tNetworkRedundancy();
                networkRedundancy.type = (int)redundancyType;
                networkRedundancy.configuration = new tRedundancyConfiguration();

                // The configuration item records the chosen kind: PRP and Failover get their own
                // element, and every other value, None included, gets the none element.
                switch (redundancyType)
                {
                    case NetworkRedundancyType.PRP:
                        networkRedundancy.configuration.Item = new tPRPRedundancy();
                        break;
                    case NetworkRedundancyType.Failover:
                        networkRedundancy.configuration.Item = new tFailoverRedundancy();
                        break;
                    default:
                        networkRedundancy.configuration.Item = new tNoneRedundancy();
                        break;
                }

                XmlSerializer netRedundancySerializador = new XmlSerializer(typeof(tNetworkRedundancy));
                XmlDocument xmlDocument = new XmlDocument();
                XmlSerializerNamespaces xmlNs = new XmlSerializerNamespaces();
                // Serializing with this namespace makes the generated element carry the eGE
                // prefix, so its name matches nodeName in the check below.
                xmlNs.Add("eGE", "http://www.vendor.example");

                using (var sw = new StringWriter())
                using (XmlWriter writer = XmlWriter.Create(sw))
                {
                    netRedundancySerializador.Serialize(writer, networkRedundancy, xmlNs);
                    // The serialized text is reparsed into an XmlDocument because privateData.Any
                    // holds XmlNode objects, not serializer output.
                    xmlDocument.LoadXml(sw.ToString());

                    XmlNodeList xNodes = xmlDocument.ChildNodes;
                    // The document must have exactly two top-level nodes with the second named
                    // eGE:NetworkRedundancy; otherwise the existing content stays as it is.
                    if (xNodes.Count == 2 && xNodes[1].Name == nodeName)
                    {
                        // Only the first element of the section is replaced; any other elements in
                        // Any are left unchanged.
                        privateData.Any[0] = xNodes[1];
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error($"{msg}. Reason: [{e.Message}]");
            }
        }
        #endregion NetworkRedundancy

        #region Ethernet

        /// <summary>
        /// Obtem o IP da interface
        /// </summary>
        public string IpEthernet { get; set; }

        /// <summary>
        /// Obtem a Mascara de Rede
        /// </summary>
        public string NetworkMask { get; set; }

        /// <summary>
        /// Obtem o endereço GateWay
        /// </summary>
        public string IpGateway { get; set; }

        /// <summary>
        /// Carrega os parÂmetros da Ethenet
        /// </summary>
        /// <param name="scl">Instancia do SCD</param>
        public void LoadEthernet(Object scl, int subNetworkIndex)
        {
            try
            {
                // Only the first connected access point of the indexed subnetwork is read; an
                // out-of-range index throws and is logged.
                tConnectedAP ap = scl.Configuration.Communication.SubNetwork[subNetworkIndex].ConnectedAP[0];

                // Each value is the first P entry of that type; a missing IP-SUBNET, for example,
                // throws after IpEthernet is already updated, leaving the properties partly
                // loaded.
                IpEthernet = ap.Address.P.Where(o => o.type == "IP").ToList()[0].Value;
                NetworkMask = ap.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value;
                IpGateway = ap.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value;
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading ethernet parameters.", e);
            }
        }

        /// <summary>
        /// Salva os paramentros da comunicação 
        /// </summary>
        public void SaveEthernet(Object scl, int subNetworkIndex)
        {
            try
            {
                tConnectedAP ap = scl.Configuration.Communication.SubNetwork[subNetworkIndex].ConnectedAP[0];

                // Writes to the same first matching P entries that LoadEthernet reads; entries are
                // never added, so a missing type throws and is logged.
                ap.Address.P.Where(o => o.type == "IP").ToList()[0].Value = IpEthernet;
                ap.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value = NetworkMask;
                ap.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value = IpGateway;
            }
            catch (Exception e)
            {
                logger.ErrorException("Error saving ethernet parameter.", e);
            }
        }

        /// <summary>
        /// Salva os paramentros da comunicação 
        /// </summary>
        public static void SaveNewEthernet(Object oldScl, Object newScl)
        {
            try
            {
                // SubNetwork 0
                tConnectedAP apOldSCl = oldScl.Configuration.Communication.SubNetwork[0].ConnectedAP[0];
                // Copies the IP, subnet and gateway of subnetwork 0 from the old configuration
                // onto the new one, then does the same for subnetwork 1.
                tConnectedAP ap = newScl.Configuration.Communication.SubNetwork[0].ConnectedAP[0];

                ap.Address.P.Where(o => o.type == "IP").ToList()[0].Value = apOldSCl.Address.P.Where(o => o.type == "IP").ToList()[0].Value;
                ap.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value = apOldSCl.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value;
                ap.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value = apOldSCl.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value;


                // SubNetwork 1
                apOldSCl = oldScl.Configuration.Communication.SubNetwork[1].ConnectedAP[0];
                // If either configuration has only one subnetwork, indexing [1] throws, so
                // subnetwork 0 is copied but subnetwork 1 is not, and the error is logged.
                ap = newScl.Configuration.Communication.SubNetwork[1].ConnectedAP[0];

                ap.Address.P.Where(o => o.type == "IP").ToList()[0].Value = apOldSCl.Address.P.Where(o => o.type == "IP").ToList()[0].Value;
                ap.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value = apOldSCl.Address.P.Where(o => o.type == "IP-SUBNET").ToList()[0].Value;
                ap.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value = apOldSCl.Address.P.Where(o => o.type == "IP-GATEWAY").ToList()[0].Value;
            }
            catch (Exception e)
            {
                logger.ErrorException("Error saving ethernet parameter in new configuration.", e);
            }
        }

        /// <summary>
        /// Valida os paramentros da comunicação 
        /// </summary>
        /// <param name="subNetworkIndex">Indice da subrede</param>
        public bool ValidateEthernet(int subNetworkIndex, bool isPRP = false)
        {
            // Se o Ip inicia com 127, não é um endereco válido
            if (IpEthernet.StartsWith("127"))
            {
                // With isPRP set, each failed check returns false instead of throwing; otherwise
                // the exception's Data carries a ParameterName naming the field and subnet index,
                // for example IpAddress_SubNet1.
                if (!isPRP)
                    throw (new Exception(string.Format(Resources.The_IP_address_of_the_network_interface_is_a_reserved_address_and_cannot_be_used, subNetworkIndex + 1)) { Data = { { "ParameterName", $"IpAddress_SubNet{subNetworkIndex}" } } });
                return false;
            }

            // Checks run in a fixed order, IP then mask then gateway then same-network, so only
            // the first failure is reported.
            if (string.IsNullOrEmpty(IpEthernet) || !Utility.ValidateIpAddress(IpEthernet))
            {
                if (!isPRP)
                    throw (new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", $"IpAddress_SubNet{subNetworkIndex}" } } });
                return false;
            }

            if (string.IsNullOrEmpty(NetworkMask) || !Utility.ValidateIpAddress(NetworkMask))
            {
                if (!isPRP)
                    throw (new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", $"NetworkMask_SubNet{subNetworkIndex}" } } });
                return false;
            }

            if (string.IsNullOrEmpty(IpGateway) || !Utility.ValidateIpAddress(IpGateway))
            {
                if (!isPRP)
                    throw (new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", $"Gateway_SubNet{subNetworkIndex}" } } });
                return false;
            }

            // Runs only after all three fields are non-empty, valid IP addresses, because
            // ValidateDefaultGateway parses every octet.
            if (!ValidateDefaultGateway())
            {
                if (!isPRP)
                    throw (new Exception(Resources.The_default_gateway_is_not_on_the_same_network_that_is_defined_by_the_IP_Address_and_subnet_mask) { Data = { { "ParameterName", $"Gateway_SubNet{subNetworkIndex}" } } });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Valida se o gateway padrão é válido
        /// </summary>
        /// <returns>Verdadeiro caso sejá válido</returns>
        public bool ValidateDefaultGateway(string gateway = null)
        {
            // The optional argument lets a caller test another gateway against the current IP and
            // mask without changing IpGateway.
            string[] ipFields = IpEthernet.Split('.');
            string[] gatewayFields = gateway == null ? IpGateway.Split('.') : gateway.Split('.'); ;
            string[] networkMaskFields = NetworkMask.Split('.');

            // Loops over the IP's octets; for each one the IP and the gateway are ANDed with the
            // mask octet, and any difference fails the check.
            for (int i = 0; i < ipFields.Length; ++i)
            {
                if (((UInt16.Parse(ipFields[i]) & UInt16.Parse(networkMaskFields[i])) ^
                    (UInt16.Parse(gatewayFields[i]) & UInt16.Parse(networkMaskFields[i]))) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion Ethernet

        #region SerialPort

        /// <summary>
        /// Obtem a Velocidade da Serial
        /// </summary>
        public string Speed { get; set; }

        /// <summary>
        /// Obtem a quantidade de bits de dados
        /// </summary>
        public string DataBits { get; set; }
        /// <summary>
        /// Obtem o tipo de paridade
        /// </summary>
        public string Parity { get; set; }
        /// <summary>
        /// Obtem os bits de parada
        /// </summary>
        public string StopBits { get; set; }


        /// <summary>
        /// Obtem os parametros da interface serial
        /// </summary>
        /// <param name="lDevice">LDevice que contém proteção</param>
        /// <param name="serial">Interface serial deseja (SERIALIED_1...)</param>
        public void LoadSerialPort(tLDevice lDevice, string serial)
        {
            try
            {
                // Picks the first logical node whose class is LSRL, matched after upper-casing,
                // and whose inst equals the given serial; if none matches, ln is null and the next
                // line throws and is logged.
                tLN ln = lDevice.LN.FirstOrDefault(o => o.lnClass.ToUpper() == "LSRL" && o.inst == serial);

                tDOI doi = ln.DOI.Where(o => o.name == "Spd").ToList()[0];
                // Each setting is the first Val of the setVal DAI in its DOI; values stay as
                // strings and are not converted to numbers.
                Speed = doi.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value;

                doi = ln.DOI.Where(o => o.name == "DataBits").ToList()[0];
                DataBits = doi.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value;

                doi = ln.DOI.Where(o => o.name == "Parity").ToList()[0];
                Parity = doi.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value;

                doi = ln.DOI.Where(o => o.name == "StopBits").ToList()[0];
                StopBits = doi.DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value;
            }
            catch (Exception e)
            {
                logger.ErrorException($"Error loading serial port {serial} parameters.", e);
            }
        }

        /// <summary>
        /// Salva os parametros da interface serial
        /// </summary>
        /// <param name="lDevice">LDevice que contém proteção</param>
        /// <param name="serial">Interface serial deseja (SERIALIED_1...)</param>

        public void SaveSerialPort(tLDevice lDevice, string serial)
        {
            try
            {
                // Uses the same LSRL lookup as LoadSerialPort, so both methods address the same
                // node for a given serial name.
                tLN ln = lDevice.LN.FirstOrDefault(o => o.lnClass.ToUpper() == "LSRL" && o.inst == serial);

                // Writes overwrite existing Val entries and never create missing DOI, DAI or Val
                // elements; if one is missing, the write throws and later settings are not saved.
                ln.DOI.Where(o => o.name == "Spd").ToList()[0].DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value = Speed;
                ln.DOI.Where(o => o.name == "DataBits").ToList()[0].DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value = DataBits;
                ln.DOI.Where(o => o.name == "Parity").ToList()[0].DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value = Parity;
                ln.DOI.Where(o => o.name == "StopBits").ToList()[0].DAI.Where(o => o.name == "setVal").ToList()[0].Val[0].Value = StopBits;
            }
            catch (Exception e)
            {
                logger.ErrorException($"Error saving serial port {serial} parameters.", e);
            }
        }

        #endregion SerialPort
    }
}
