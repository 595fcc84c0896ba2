/*
 * Converts PMU stream settings between a PMUCommunicationObject and two SCL nodes: a
 * tSampledValueControl in the device's LN0, and a tSMV address node in the first connected access
 * point of the first subnetwork. Load pairs each control block with its SMV and builds objects
 * through CreatePMUCommunicationObject. Save removes the existing pair by name and, when the
 * stream is enabled, rebuilds both nodes with CreateSampledValueControl and CreateSMV. The Private
 * entries hold the communication mode first and then one entry per selected periodical frame type,
 * and reading them back depends on that order. The two node builders log and rethrow errors, while
 * the other methods log and return empty objects, false or nothing.
 */
using DR60Configurator.Connections;
using DR60Configurator.Objects;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using Components.SampledValue.Model;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Every member is static except LoadPDFSection, which is an instance method but reads no
    /// instance state.
    /// </summary>
    public class PMUCommunication
    {
        #region Public Constants

        public const int SOURCE_PORT_VALUE_MIN = 4712;
        public const int SOURCE_PORT_VALUE_MAX = 4732;
        public const int DESTINATION_PORT_VALUE_MIN = 1024;
        public const int DESTINATION_PORT_VALUE_MAX = 65535;

        public const int COMMANDED_COMMUNICATION_MODE = 0;
        public const int SPONTANEOUS_MULTICAST_COMMUNICATION_MODE = 1;
        public const int SPONTANEOUS_UNICAST_COMMUNICATION_MODE = 2;

        public const string COMMANDED = "commanded";
        public const string SPONTANEOUS = "spontaneous";
        public const string UDP_PROTOCOL = "UDP";
        public const string TCP_PROTOCOL = "TCP";
        public const string HDR_TYPE = "HDR";
        public const string CFG1_TYPE = "CFG1";
        public const string CFG2_TYPE = "CFG2";
        public const string CFG3_TYPE = "CFG3";

        #endregion Public Constants

        #region Private Constants

        #region Initial PMU Values
        private const string NAME = "RSVCB";

        private const string PROTOCOL_VALUE = "R-SV";
        private const string DESCRIPTION = "C37.118.2-2011 stream";

        private const string DESTINATION_ADDRESS = "192.168.0.199";
        private const string IP_SUBNET = "255.255.255.0"; 
        #endregion Initial PMU Values

        #region PMU SMV Types
        /// <summary>
        /// Private element types are this prefix joined to a name, so PERIODICAL_FRAME_HDR_TYPE is
        /// "rtb:HDR". CreatePMUCommunicationObject matches them by exact, case-sensitive string
        /// comparison.
        /// </summary>
        private const string PRIVATE_RTB_TYPE = "rtb:";
        private const string COMMUNICATION_MODE_TYPE = PRIVATE_RTB_TYPE + "C37.118.2";
        private const string PERIODICAL_FRAME_HDR_TYPE = PRIVATE_RTB_TYPE + HDR_TYPE;
        private const string PERIODICAL_FRAME_CFG1_TYPE = PRIVATE_RTB_TYPE + CFG1_TYPE;
        private const string PERIODICAL_FRAME_CFG2_TYPE = PRIVATE_RTB_TYPE + CFG2_TYPE;
        private const string PERIODICAL_FRAME_CFG3_TYPE = PRIVATE_RTB_TYPE + CFG3_TYPE;
        #endregion PMU SMV Types

        #region Initial SV Control Values
        private const uint CONF_REV = 1;
        private const uint SMP_RATE = 60;
        private const uint NUMBER_OF_ASDU = 1;

        /// <summary>
        /// Default source port, one above the default destination port, which gives 4713.
        /// </summary>
        private const int SOURCE_PORT = 4712 + 1;
        private const int DESTINATION_PORT = 4712;
        private const bool MULTICAST = false;
        private const bool DATASET_SMV_OPTS = false;
        private const bool REFRESH_TIME_SMV_OPTS = false;
        private const bool SAMPLE_RATE_SMV_OPTS = false;
        private const bool SAMPLE_SYNCHRONIZED_SMV_OPTS = true;
        private const bool SECURITY_SMV_OPTIONS = false;
        private const bool PROTOCOL_MUST_UNDERSTAND = true;

        private const tSmpMod SMP_MOD = tSmpMod.SmpPerSec;
        #endregion Initial SV Control Values

        /// <summary>
        /// Maps stream index 0..3 to source ports 4713..4716 (key plus SOURCE_PORT).
        /// CreatePMUDefault looks up id - 1, so ids 1 to 4 get distinct ports and any other id
        /// falls back to SOURCE_PORT.
        /// </summary>
        private static readonly Dictionary<int, int> SourcePorts = Enumerable.Range(0, 4).Select(o => new { Key = o, Value = o + SOURCE_PORT }).ToDictionary(o => o.Key, o => o.Value);

        #endregion Private Constants

        #region Private Static Variables

        private static Logger logger = LogManager.GetLogger("Model.PMUCommunication");

        #endregion Private Static Variables

        #region Public Static Variables

        /// <summary>
        /// Both spontaneous keys map to the same string, so the stored mode cannot tell multicast
        /// from unicast; LoadPDFSection uses the Multicast flag to make that split.
        /// </summary>
        public static readonly Dictionary<int, string> CommunicationMode = new Dictionary<int, string>() { { COMMANDED_COMMUNICATION_MODE, COMMANDED }, { SPONTANEOUS_MULTICAST_COMMUNICATION_MODE, SPONTANEOUS }, { SPONTANEOUS_UNICAST_COMMUNICATION_MODE, SPONTANEOUS } };

        #endregion Public Static Variables

        #region Private Static Methods

        /// <summary>
        /// Creates SMV node from the data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static tSMV CreateSMV(PMUCommunicationObject data)
        {
            tSMV smvComm = new tSMV();

            try
            {
                // Address entries are added in a fixed order: IP, subnet, C37.118 IP port holding
                // the destination port, then one transport port holding the source port.
                List<tP> addressControl = new List<tP>();
                addressControl.Add(new tP_IP() { Value = data.IPAddress });
                addressControl.Add(new tP_IPSUBNET() { Value = data.IPSubnet });
                addressControl.Add(new tP_C37118IPPort() { Value = data.DestinationPort });
                // The comparison is exact and case-sensitive, so any other ProtocolType, including
                // null, produces a TCP port entry.
                if (data.ProtocolType == UDP_PROTOCOL)
                    addressControl.Add(new tP_UDPPort() { Value = data.SourcePort });
                else
                    addressControl.Add(new tP_TCPPort() { Value = data.SourcePort });

                // Load pairs SMV nodes only when ldInst is "PMU" (case-insensitively), so this
                // value is what lets the node be found again.
                smvComm.ldInst = "PMU";
                // Save finds the old SMV by cbName equal to the control block's name, so this must
                // stay the same as data.Name.
                smvComm.cbName = data.Name;
                smvComm.Address = new tAddress() { P = addressControl.ToArray() };
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error creating SMV node (PMU).", ex);
                throw;
            }

            return smvComm;
        }

        /// <summary>
        /// Creates SampleValueControl node from the data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static tSampledValueControl CreateSampledValueControl(PMUCommunicationObject data)
        {
            tSampledValueControl svControl = new tSampledValueControl();

            try
            {
                // The shared SampledValue helper fills the common control-block attributes; this
                // method only replaces its Private array.
                svControl = SampledValue.CreateSampledValueControl(data);
                List<tPrivate> lPrivate = new List<tPrivate>();
                // The mode entry must stay first, because CreatePMUCommunicationObject reads
                // Private[0].source as the mode and scans only the later entries for frame types.
                lPrivate.Add(new tPrivate() { type = COMMUNICATION_MODE_TYPE, source = data.CommunicationMode });
                // Frame entries carry only a type, and a missing entry means the flag is off. For
                // example, HDR and CFG2 selected give three entries: mode, "rtb:HDR" and
                // "rtb:CFG2".
                if (data.PeriodicalFrameHDRType == true)
                    lPrivate.Add(new tPrivate() { type = PERIODICAL_FRAME_HDR_TYPE });
                if (data.PeriodicalFrameCFG1Type == true)
                    lPrivate.Add(new tPrivate() { type = PERIODICAL_FRAME_CFG1_TYPE });
                if (data.PeriodicalFrameCFG2Type == true)
                    lPrivate.Add(new tPrivate() { type = PERIODICAL_FRAME_CFG2_TYPE });
                if (data.PeriodicalFrameCFG3Type == true)
                    lPrivate.Add(new tPrivate() { type = PERIODICAL_FRAME_CFG3_TYPE });
                svControl.Private = lPrivate.ToArray();
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error creating SampledValueControl node (PMU).", ex);
                throw;
            }

            return svControl;
        }

        /// <summary>
        /// Create Default Sampled Value (PMU) based on the id.
        /// </summary>
        /// <returns></returns>
        public static PMUCommunicationObject CreatePMUDefault(int id)
        {
            PMUCommunicationObject data = new PMUCommunicationObject();

            try
            {
                data.Enabled = false;
                // New defaults are disabled and commanded, use UDP, and have all four frame types
                // selected; ports are stored as strings.
                data.SampleValueID = id.ToString();
                data.Name = String.Format("{0}{1}", NAME, id.ToString());
                data.Dataset = String.Empty;
                data.Description = String.Empty;
                data.SmpRate = SMP_RATE;
                data.ConfRev = CONF_REV;
                data.NumberOfASDU = NUMBER_OF_ASDU;
                data.DatasetSmvOpts = DATASET_SMV_OPTS;
                data.RefreshTime = REFRESH_TIME_SMV_OPTS;
                data.SampleRate = SAMPLE_RATE_SMV_OPTS;
                data.SampleSynchronized = SAMPLE_SYNCHRONIZED_SMV_OPTS;
                data.Security = SECURITY_SMV_OPTIONS;
                data.SmpMod = SMP_MOD;
                data.NetworkInterface = "ETH0";
                data.Multicast = MULTICAST;
                data.CommunicationMode = CommunicationMode[COMMANDED_COMMUNICATION_MODE];
                data.PeriodicalFrameHDRType = true;
                data.PeriodicalFrameCFG1Type = true;
                data.PeriodicalFrameCFG2Type = true;
                data.PeriodicalFrameCFG3Type = true;
                data.ProtocolType = UDP_PROTOCOL;
                data.IPAddress = DESTINATION_ADDRESS;
                data.DestinationPort = DESTINATION_PORT.ToString();
                data.IPSubnet = IP_SUBNET;
                data.Protocol = new SampleValueProtocol() { MustUnderstand = PROTOCOL_MUST_UNDERSTAND, Value = PROTOCOL_VALUE };
                // For example, id 2 looks up key 1 and gives "4714", while id 0 or id 5 fails the
                // check and gives "4713". The name for id 2 is "RSVCB2".
                data.SourcePort = ((id > 0) && SourcePorts.ContainsKey(id - 1)) ? SourcePorts[id - 1].ToString() : SOURCE_PORT.ToString();
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error creating default SampledValueObject (PMU) for id {0}.", id), ex);
                // On failure this returns an empty object instead of throwing, so callers always
                // get a non-null result.
                data = new PMUCommunicationObject();
            }

            return data;
        }

        /// <summary>
        /// Create PMUCommunicationObject from tSampledValueControl and tSMV.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="smvControl"></param>
        /// <param name="smvComm"></param>
        /// <param name="enabled"></param>
        /// <returns></returns>
        private static PMUCommunicationObject CreatePMUCommunicationObject(tLDevice device, tSampledValueControl smvControl, tSMV smvComm, bool enabled)
        {
            PMUCommunicationObject data = new PMUCommunicationObject();

            try
            {
                // Control-block attributes are copied one to one. If SmvOpts, Protocol or Private
                // is null, or Private is empty, the catch returns an empty object for this block.
                data.Enabled = enabled;
                data.SampleValueID = smvControl.smvID;
                data.Name = smvControl.name;
                data.Dataset = smvControl.datSet;
                data.Description = smvControl.desc;
                data.SmpRate = smvControl.smpRate;
                data.ConfRev = smvControl.confRev;
                data.NumberOfASDU = smvControl.nofASDU;
                data.DatasetSmvOpts = smvControl.SmvOpts.dataSet;
                data.RefreshTime = smvControl.SmvOpts.refreshTime;
                data.SampleRate = smvControl.SmvOpts.sampleRate;
                data.SampleSynchronized = smvControl.SmvOpts.sampleSynchronized;
                data.Security = smvControl.SmvOpts.security;
                data.SmpMod = smvControl.smpMod;
                data.NetworkInterface = smvControl.networkInterface;
                data.Multicast = smvControl.multicast;
                data.Protocol = new SampleValueProtocol() { MustUnderstand = smvControl.Protocol.mustUnderstand, Value = smvControl.Protocol.Value };
                data.CommunicationMode = smvControl.Private[0].source;
                // Entries after the mode only switch matching flags to true, and unknown types are
                // ignored.
                foreach (tPrivate privateNode in smvControl.Private.Skip(1))
                {
                    switch (privateNode.type)
                    {
                        case PERIODICAL_FRAME_HDR_TYPE:
                            data.PeriodicalFrameHDRType = true;
                            break;
                        case PERIODICAL_FRAME_CFG1_TYPE:
                            data.PeriodicalFrameCFG1Type = true;
                            break;
                        case PERIODICAL_FRAME_CFG2_TYPE:
                            data.PeriodicalFrameCFG2Type = true;
                            break;
                        case PERIODICAL_FRAME_CFG3_TYPE:
                            data.PeriodicalFrameCFG3Type = true;
                            break;
                        default:
                            break;
                    }
                }

                // If no matching SMV exists, the control-block data is still returned, but the
                // address fields are left unset.
                if (smvComm == null)
                    return data;

                // The protocol is inferred from which port entry exists. If neither a UDP nor a
                // TCP entry is present, sourcePort is null, and reading its Value throws into the
                // catch.
                tP sourcePort = smvComm.Address.P.FirstOrDefault(o => o.typeEnum == tPTypeEnum.C37118UDPPORT);
                if (sourcePort != null)
                    data.ProtocolType = UDP_PROTOCOL;
                else
                {
                    sourcePort = smvComm.Address.P.FirstOrDefault(o => o.typeEnum == tPTypeEnum.C37118TCPPORT);
                    data.ProtocolType = TCP_PROTOCOL;
                }
                data.SourcePort = sourcePort.Value;
                // Each address value comes from the first entry of its type. A missing type makes
                // [0] throw, and the catch then discards everything filled so far.
                data.IPAddress = smvComm.Address.P.Where(o => o.typeEnum == tPTypeEnum.IP).ToList()[0].Value;
                data.IPSubnet = smvComm.Address.P.Where(o => o.typeEnum == tPTypeEnum.IPSUBNET).ToList()[0].Value;
                data.DestinationPort = smvComm.Address.P.Where(o => o.typeEnum == tPTypeEnum.IPPORT).ToList()[0].Value;
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error creating PMUCommunicationObject for {0}", smvControl.name), ex);
                data = new PMUCommunicationObject();
            }

            return data;
        }

        #endregion Private Static Methods

        #region Public Static Methods

        /// <summary>
        /// Loads Sampled Value information from the configuration file.
        /// </summary>
        /// <returns></returns>
        public static List<PMUCommunicationObject> Load(tLDevice device)
        {
            List<PMUCommunicationObject> lSmvData = new List<PMUCommunicationObject>();

            try
            {
                // Returns an empty list when there is no active configuration or the device has no
                // control blocks.
                if ((Parameters.ActiveConfiguration == null) ||
                    (device.LN0.SampledValueControl == null))
                    return lSmvData;
                lSmvData = device.LN0.SampledValueControl
                    .Select(o =>
                {
                    // Only SubNetwork[0].ConnectedAP[0] is searched. Names are compared
                    // case-insensitively here, unlike Save. A null SMV array or cbName throws, and
                    // the catch then returns an empty list for all streams.
                    tSMV smvComm = Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0].SMV.
                        FirstOrDefault(p => (p.cbName.ToUpper() == o.name.ToUpper()) && (p.ldInst.ToUpper() == "PMU"));
                    // Every loaded stream is marked enabled, because Save removes the nodes of
                    // disabled streams from the configuration.
                    return CreatePMUCommunicationObject(device, o, smvComm, true);
                })
                    .ToList();
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading all Sampled Value configuration (PMU).", ex);
                lSmvData = new List<PMUCommunicationObject>();
            }

            return lSmvData;
        }

        /// <summary>
        /// Saves the Sampled Value control and SMV node of the PMU stream.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="data"></param>
        public static void Save(tLDevice device, PMUCommunicationObject data)
        {
            try
            {
                if (Parameters.ActiveConfiguration == null)
                    return;
                // Both arrays are copied into lists and written back only after all changes
                // succeed. If a builder throws at the Add calls, the configuration is left
                // untouched.
                List<tSMV> lSmvComm = new List<tSMV>();
                List<tSampledValueControl> lSampledValueControl = new List<tSampledValueControl>();
                tConnectedAP connectedAP = Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0];
                if (connectedAP.SMV != null)
                    lSmvComm = connectedAP.SMV.ToList();
                if (device.LN0.SampledValueControl != null)
                    lSampledValueControl = device.LN0.SampledValueControl.ToList();
                // This lookup is exact and case-sensitive, so a block whose name differs only in
                // case from data.Name is not replaced.
                tSampledValueControl svControl = lSampledValueControl.FirstOrDefault(o => o.name == data.Name);
                if (svControl != null)
                {
                    lSampledValueControl.Remove(svControl);
                    tSMV smvComm = lSmvComm.FirstOrDefault(o => o.cbName == svControl.name);
                    // If no SMV matched, smvComm is null and Remove simply returns false.
                    lSmvComm.Remove(smvComm);
                }
                // Disabling a stream deletes both of its nodes. Enabling it appends freshly built
                // nodes at the end of each array.
                if (data.Enabled)
                {
                    lSampledValueControl.Add(CreateSampledValueControl(data));
                    lSmvComm.Add(CreateSMV(data));
                }
                device.LN0.SampledValueControl = lSampledValueControl.ToArray();
                // Both arrays are always written back, so a null SMV array becomes an empty one
                // even when nothing was added.
                connectedAP.SMV = lSmvComm.ToArray();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller gets no signal that the save failed.
                logger.ErrorException(String.Format("Error saving Sampled Value {0} (PMU)", data.Name), ex);
            }
        }

        /// <summary>
        /// Validates Source Port Collision in the connectedAP.
        /// </summary>
        /// <returns></returns>
        public static bool ValidateSourcePort(tConnectedAP connectedAP, string cbName, string sourcePort)
        {
            try
            {
                // Returns true when no other SMV, identified by a different cbName, already uses
                // sourcePort. For example, with RSVCB1 on 4713 and RSVCB2 on 4714, checking RSVCB1
                // with "4714" gives false, while "4713" gives true because RSVCB1's own entry is
                // excluded.
                if (connectedAP.SMV == null)
                    return true;
                // Only the first UDP or TCP port entry of each SMV is compared, as an exact
                // string. An SMV with no such entry makes .Value throw, which counts as a
                // collision.
                string dupValue = connectedAP.SMV.Where(o => o.cbName != cbName).
                    Select(o => o.Address.P.FirstOrDefault(p => (p.typeEnum == tPTypeEnum.C37118UDPPORT || p.typeEnum == tPTypeEnum.C37118TCPPORT)).Value).
                    ToList().
                    FirstOrDefault(o => o == sourcePort);
                return (dupValue == null);
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error validating Source Port of the PMU Stream {0}: [{1}]", cbName, ex.Message), ex);
                // Any error is reported as a collision, so the port is rejected.
                return false;
            }
        }

        public PDFSection LoadPDFSection()
        {
            PDFSection section = new PDFSection();
            Dictionary<string, string> fields = new Dictionary<string, string>();
            PDFFields pdfFields = new PDFFields();
            List<string> typeList = new List<string>();
            // This runs before the try block, so an exception here reaches the caller instead of
            // being logged.
            tLDevice device = Parameters.ActiveConfiguration.GetLDevice("BSE");

            try
            {
                section.Subtitle = Resources.PMU_Communication;
                section.Fields = new List<PDFFields>();

                pdfFields = new PDFFields();
                fields = new Dictionary<string, string>();

                List<PMUCommunicationObject> lPMUDataList = Load(device);

                // Each stream adds up to four field blocks: identity and frame rate, communication
                // mode, the frame-type checklist for non-commanded modes, and port and address
                // details.
                if (lPMUDataList.Count > 0)
                {
                    foreach (var pmuData in lPMUDataList)
                    {
                        fields.Add(Resources.ID, pmuData.SampleValueID);
                        fields.Add(Resources.Dataset, pmuData.Dataset);
                        // The frame rate is SmpRate with the fps resource appended; for example, a
                        // rate of 60 is shown as 60 followed by that suffix.
                        fields.Add(Components.LanguageResources.Properties.Resources.Frame_Rate, pmuData.SmpRate.ToString() + Components.LanguageResources.Properties.Resources.fps);
                        pdfFields.TitleFields = $"{Resources.Stream} {pmuData.SampleValueID}";
                        pdfFields.TextFields = fields;
                        section.Fields.Add(pdfFields);

                        // New objects are created after each block, so blocks do not share
                        // dictionaries and the next block's Add calls cannot hit duplicate keys.
                        pdfFields = new PDFFields();
                        fields = new Dictionary<string, string>();

                        string communicationMode = pmuData.CommunicationMode;
                        // "Commanded" is the default label. Only the exact SPONTANEOUS string is
                        // split into multicast or unicast.
                        string communicationModeString = Components.LanguageResources.Properties.Resources.Commanded;
                        if (communicationMode == SPONTANEOUS)
                        {
                            communicationModeString = pmuData.Multicast ? Components.LanguageResources.Properties.Resources.Spontaneous_Multicast : Components.LanguageResources.Properties.Resources.Spontaneous_Unicast;
                        }
                        fields.Add(Components.LanguageResources.Properties.Resources.Communication_Mode, communicationModeString);
                        pdfFields.TextFields = fields;
                        section.Fields.Add(pdfFields);

                        // Any mode other than the exact COMMANDED string gets the checklist of
                        // four frame types with check symbols.
                        if (communicationMode != COMMANDED)
                        {
                            pdfFields = new PDFFields();
                            // Unicode style and the hex flag are set so the check symbols render.
                            pdfFields.StyleValueFields = PDFManager.Style_Unicode_FC2;

                            typeList.Add($"{DR60Utility.GetCheckSymbol(pmuData.PeriodicalFrameHDRType)} {HDR_TYPE}");
                            typeList.Add($"{DR60Utility.GetCheckSymbol(pmuData.PeriodicalFrameCFG1Type)} {CFG1_TYPE}");
                            typeList.Add($"{DR60Utility.GetCheckSymbol(pmuData.PeriodicalFrameCFG2Type)} {CFG2_TYPE}");
                            typeList.Add($"{DR60Utility.GetCheckSymbol(pmuData.PeriodicalFrameCFG3Type)} {CFG3_TYPE}");
                            pdfFields.HasUnicodeHex = true;
                            pdfFields.ValueFields = typeList;
                            section.Fields.Add(pdfFields);
                            // A new list keeps the block just added from being changed when the
                            // next stream fills the list.
                            typeList = new List<string>();
                        }

                        pdfFields = new PDFFields();
                        fields = new Dictionary<string, string>();

                        // The protocol is listed for every mode except spontaneous. The source
                        // port is always listed.
                        if (communicationMode != SPONTANEOUS)
                        {
                            fields.Add(Components.LanguageResources.Properties.Resources.Protocol, pmuData.ProtocolType);
                        }
                        fields.Add(Components.LanguageResources.Properties.Resources.Source_Port, pmuData.SourcePort);

                        if (communicationMode != COMMANDED)
                        {
                            fields.Add(Components.LanguageResources.Properties.Resources.Destination_Address, pmuData.IPAddress + " : " + pmuData.DestinationPort);
                            if (pmuData.Multicast)
                            {
                                // NetworkInterface is used as a dictionary key. A missing key
                                // throws into the catch, which leaves the section with only the
                                // blocks already added.
                                fields.Add(Components.LanguageResources.Properties.Resources.Output_Interface, Constants.NetworkInterfaceItemSource[pmuData.NetworkInterface]);
                            }
                        }

                        pdfFields.TextFields = fields;
                        section.Fields.Add(pdfFields);

                        pdfFields = new PDFFields();
                        fields = new Dictionary<string, string>();
                    }
                }
                else
                {
                    // With no streams, the section holds a single "no settings" text instead of
                    // field blocks.
                    section.Field = Resources.No_settings;
                }
            }
            catch (Exception ex)
            {
                // After an error, the section is still returned with whatever blocks were added
                // before the failure.
                logger.ErrorException("Error loading PMU's section to the configuration report.", ex);
            }

            return section;
        }


        #endregion Public Static Methods
    }
}
