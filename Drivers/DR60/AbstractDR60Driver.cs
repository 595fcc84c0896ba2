/*
 * Builds and migrates IEC 61850 SCL configurations for one family of devices from an order-code
 * string called cortec. GenerateTemplate copies the default ICD file and edits it as raw XML.
 * During that pass it sets the network ports and removes each slot's unused analog, transducer,
 * binary input and binary output entries, subtracting from the static DR60Constants.ACTIVE_*
 * counters as it goes. It then saves, reloads the file as an OpenSCL.Object, and removes recorder
 * logical nodes and unused type templates. SaveNewConfiguration upgrades an older configuration in
 * place, applying the 2.3, 2.2 and 2.1 steps in that order. Those steps copy pieces from the new
 * configuration and from MeasurementDataTypeTemplates. Manager supplies the XPath namespace
 * context, and hardwareVersion is left behind by the last template generation.
 */
using Components.Communication.Util;
using Components.GOOSE.Model;
using Components.IEC61850.Util;
using Constants = DR60Configurator.Util.Constants;
using Components.Base.Objects;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60DriverBase;
using IED;
using IEC61850.SCL;
using LibOpenSCL;
using LibOpenSCL.Exceptions;
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using DR60Configurator.Util.Properties;

namespace Drivers.DR60
{
    /// <summary>
    /// Derived drivers share the template-building and migration logic here. Most steps catch and
    /// log their own exceptions, so a failed sub-step usually leaves the document partly edited
    /// rather than stopping the caller.
    /// </summary>
    public abstract class AbstractDR60Driver : AbstractDriver
    {
        #region Enums

        /// <summary>
        /// Maps slot numbers 1 to 6 to the slot letters C to H. GetInputs uses the letter as the
        /// channel prefix, so slot 3 yields "E" and slot 6 yields "H". Casting a number outside 1
        /// to 6 gives its digits instead of a letter.
        /// </summary>
        protected enum InputsSlots
        {
            C = 1,
            D = 2,
            E = 3,
            F = 4,
            G = 5,
            H = 6,
        }

        #endregion Enums

        #region Fields

        /// <summary>
        /// The LINQ to XML renumbering helpers need this namespace to find LN, LNodeType, DOI and
        /// DO elements by name.
        /// </summary>
        private const string SclNamespace = "http://www.iec.ch/61850/2003/SCL";

        /// <summary>
        /// Each slot owns this many binary input instances. Slot n covers Ind instances 16*(n-1)+1
        /// to 16*n, so slot 3 covers Ind33 to Ind48.
        /// </summary>
        private readonly Int32 DefaultQtdBinaryInputs = 16;
        /// <summary>
        /// Only GenerateTemplate assigns this, so it stays null until a template has been generated
        /// on this instance.
        /// </summary>
        protected string hardwareVersion;

        /// <summary>
        /// Loads the XML, and its XMLManager namespace manager resolves SCL_PREFIX in every XPath
        /// query in this class.
        /// </summary>
        protected SCLManager Manager = new SCLManager();

        #endregion Fields

        #region constructors

        protected AbstractDR60Driver() : base()
        {
        }

        #endregion constructors

        #region Public Properties

        /// <summary>
        /// A new object is built from the static counters on each read, so it shows whatever the
        /// most recent GenerateTemplate left in them.
        /// </summary>
        public override HardwareInfo Hardware
        {
            get
            {
                return new HardwareInfo
                {
                    AnalogInputs = DR60Constants.ACTIVE_ANALOG_INPUTS,
                    BinaryInputs = DR60Constants.ACTIVE_BINARY_INPUTS,
                    TransducerInputs = DR60Constants.ACTIVE_TRANSDUCER_INPUTS
                };
            }
        }

        public override string HardwareVersion => hardwareVersion;

        #endregion Public Properties

        #region Public Methods

        #region Generate Template

        /// <summary>
        /// The steps must run in this order. First the raw XML is edited, then saved, then reloaded
        /// as an object model for the logical-device and template removals. The method returns
        /// false after logging any exception. By then the target file may already hold the copied
        /// or partly edited template.
        /// </summary>
        public override bool GenerateTemplate(string fileName, string cortec, Func<OpenSCL.Object, tDataTypeTemplates, bool> createTGSNStatistics)
        {
            try
            {
                // Passing true overwrites an existing target file.
                File.Copy(DefaultICDFileName, fileName, true);

                XmlDocument xmlDoc = Manager.Load(fileName);

                // This query finds the model value under the LPHD node of the BSE device. If the
                // LPHD node is missing, the first SelectSingleNode returns null and the chained
                // call throws, so the whole method returns false.
                XmlNode lphdModelDAINode = xmlDoc.SelectSingleNode
                                           (
                                               $"//{Constants.SCL_PREFIX}:{Constants.LDEVICE}[@{Constants.INST}='BSE']/{Constants.SCL_PREFIX}:{Constants.LN}[@{Constants.LN_CLASS}='LPHD']",
                                               Manager.XMLManager
                                           ).SelectSingleNode
                                            (
                                                $"descendant::{Constants.SCL_PREFIX}:{Constants.DAI}[@{Constants.NAME}='model']/{Constants.SCL_PREFIX}:Val",
                                                Manager.XMLManager
                                            );

                if (lphdModelDAINode != null)
                {
                    // The full cortec string is written into the model value. An existing text
                    // child is replaced, or a new one is created for an empty Val.
                    if (lphdModelDAINode.HasChildNodes)
                    {
                        lphdModelDAINode.FirstChild.Value = cortec;
                    }
                    else
                    {
                        lphdModelDAINode.AppendChild(xmlDoc.CreateTextNode(cortec));
                    }
                }

                // The counters are reset to the full hardware here because SetInputsOutputs only
                // subtracts per slot. BI is 6 slots × 16 = 96 and BO is 6 slots × 8 = 48. Analog
                // is 4 analog-capable slots × 8 = 32, and transducer is 4 × 8 = 32. If this reset
                // did not run first, a second generation would subtract from the previous result.
                DR60Constants.ACTIVE_BINARY_INPUTS = 96;
                DR60Constants.ACTIVE_BINARY_OUTPUTS = 3 * 16;
                DR60Constants.ACTIVE_ANALOG_INPUTS = 32;
                DR60Constants.ACTIVE_TRANSDUCER_INPUTS = 32;

                // One character at CORTEC_HARDWARE_POSITION chooses which physical connections are
                // kept.
                SetHardwareOptions(xmlDoc, cortec.Substring(DR60Constants.CORTEC_HARDWARE_POSITION, 1));

                // These six board codes, for slots C to H, drive every slot-dependent decision
                // below.
                string slot1 = DriverUtility.GetBoardModel(cortec, DR60Constants.CORTEC_SLOT_C_POSITION);
                string slot2 = DriverUtility.GetBoardModel(cortec, DR60Constants.CORTEC_SLOT_D_POSITION);
                string slot3 = DriverUtility.GetBoardModel(cortec, DR60Constants.CORTEC_SLOT_E_POSITION);
                string slot4 = DriverUtility.GetBoardModel(cortec, DR60Constants.CORTEC_SLOT_F_POSITION);
                string slot5 = DriverUtility.GetBoardModel(cortec, DR60Constants.CORTEC_SLOT_G_POSITION);
                string slot6 = DriverUtility.GetBoardModel(cortec, DR60Constants.CORTEC_SLOT_H_POSITION);

                // The version is "B" as soon as any slot carries a B3 or B4 board, and "A"
                // otherwise.
                hardwareVersion = (slot1 == "B3" || slot1 == "B4" || slot2 == "B3" || slot2 == "B4" || slot3 == "B3" || slot3 == "B4" ||
                    slot4 == "B3" || slot4 == "B4" || slot5 == "B3" || slot5 == "B4" || slot6 == "B3" || slot6 == "B4")
                    ? "B"
                    : "A";

                // The slot numbers 1 to 6 passed here line up with InputsSlots C to H. Only slots
                // 3 to 6 can lose analog or transducer entries.
                SetInputsOutputs(xmlDoc, slot1, 1);
                SetInputsOutputs(xmlDoc, slot2, 2);
                SetInputsOutputs(xmlDoc, slot3, 3);
                SetInputsOutputs(xmlDoc, slot4, 4);
                SetInputsOutputs(xmlDoc, slot5, 5);
                SetInputsOutputs(xmlDoc, slot6, 6);

                //Create current and voltage inputs dictionaries
                CurrentInputs = GetInputs(Constants.TCTR, slot3, slot4, slot5, slot6);
                // Only the boards in slots E to H (slots 3 to 6) are passed, because GetInputs
                // builds channels only for those slots.
                VoltageInputs = GetInputs(Constants.TVTR, slot3, slot4, slot5, slot6);

                // The edited XML must reach the file before OpenSCL.Object reads it from the same
                // path.
                using (TextWriter writer = File.CreateText(fileName))
                {
                    xmlDoc.Save(writer);
                    writer.Close();
                }

                OpenSCL.Object defaultConfigurationObject = new OpenSCL.Object(fileName, "Ed2");

                // Two characters are read here. The first is the trend flag and the second is the
                // recorder key that SetPrimaryFunctions checks against the option lists.
                string primaryOption = cortec.Substring(DR60Constants.CORTEC_PRIMARY_FUNCTIONS_POSITION, 2);
                SetPrimaryFunctions(defaultConfigurationObject, primaryOption);

                // Each counter reaches zero only when every slot's entries of that kind were
                // removed above. At that point the shared data type template is dropped too.
                if (DR60Constants.ACTIVE_ANALOG_INPUTS == 0)
                {
                    SCLObjectManagerBase.RemoveDataTypeTemplate(defaultConfigurationObject, Constants.TCTR_TYPE);
                    SCLObjectManagerBase.RemoveDataTypeTemplate(defaultConfigurationObject, Constants.TVTR_TYPE);
                }

                if (DR60Constants.ACTIVE_TRANSDUCER_INPUTS == 0)
                {
                    SCLObjectManagerBase.RemoveDataTypeTemplate(defaultConfigurationObject, Constants.TGSN_TYPE);
                }

                if (DR60Constants.ACTIVE_BINARY_INPUTS == 0)
                {
                    SCLObjectManagerBase.RemoveDataTypeTemplate(defaultConfigurationObject, Constants.GGIO_DIGITAL);
                    SCLObjectManagerBase.RemovePrivateSection(Constants.REASON_BINARY_INPUTS, defaultConfigurationObject);
                }

                if (DR60Constants.ACTIVE_BINARY_OUTPUTS == 0)
                {
                    SCLObjectManagerBase.RemoveDataTypeTemplate(defaultConfigurationObject, Constants.GGIO_OUTPUT);
                }

                // SetPrimaryFunctions removes the TRE device when trend is not ordered. When TRE
                // is absent, the object is serialized unconditionally. When TRE is present,
                // serialization happens only if the callback returns true. If the callback returns
                // false, the file keeps the XML saved earlier, without the object-level removals.
                bool tgsnStatisticsCreated = SCLObjectManagerBase.GetLDevice("TRE", defaultConfigurationObject) != null;

                if (!tgsnStatisticsCreated || tgsnStatisticsCreated && createTGSNStatistics.Invoke(defaultConfigurationObject, MeasurementDataTypeTemplates))
                {
                    defaultConfigurationObject.Serialize(fileName);
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException($"Error generating template to {cortec}", ex);
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// The old configuration is migrated in place, and newConfig serves only as a source of
        /// parts. Versions are compared as decimals taken before configVersion is overwritten. For
        /// example, old 2.0 and new 2.3 runs the 2.3, 2.2 and 2.1 steps in that order. If a step
        /// returns false, the changes already applied stay in oldConfig.
        /// </summary>
        public override bool SaveNewConfiguration(OpenSCL.Object oldConfig, OpenSCL.Object newConfig, string hwRev, string fwVersion = null, ExternalReference oldExternalReference = null)
        {
            try
            {
                DriverUtility.UpdateNewConfiguration(null, oldConfig, hwRev, fwVersion);
                tIED config = oldConfig.GetIED(0);

                // The version is parsed with the invariant culture so that "2.3" reads the same
                // under any locale. A missing or non-numeric version throws, and the method
                // returns false.
                Decimal configVersion = Decimal.Parse(config.configVersion, CultureInfo.InvariantCulture);
                Decimal newConfigVersion = Decimal.Parse(newConfig.GetIED(0).configVersion, CultureInfo.InvariantCulture);

                // The old IED takes the new version number before any step runs. The step checks
                // below still use the locals parsed above.
                config.configVersion = newConfig.GetIED(0).configVersion;

                //Atualize to Version 2.3
                if (newConfigVersion >= 2.3M && configVersion < 2.3M)
                {
                    Logger.Info($"Updating configuration to version {2.3M}.");

                    //Save LCCH settings
                    tDataTypeTemplates dataTypeTemplate = oldConfig.Configuration.DataTypeTemplates;
                    // The LCCH_TYPE node type from the new templates is appended to the old list
                    // as it is. No check is made for an entry the old list may already hold.
                    List<tLNodeType> nodeTypes = dataTypeTemplate.LNodeType.ToList();
                    if(nodeTypes != null)
                    {
                        tLNodeType nodeType = newConfig.Configuration.DataTypeTemplates.LNodeType.FirstOrDefault(o => o.id == Constants.LCCH_TYPE);
                        if (nodeType != null)
                        {
                            nodeTypes.Add(nodeType);
                        }

                        dataTypeTemplate.LNodeType = nodeTypes.ToArray();
                    }

                    SaveLCCHSettings(oldConfig, newConfig, NetworkRedundancyType.None);

                    AddPhysConnPort(oldConfig);

                    //Adding network redundancy to BSE LDevice Private section
                    if (oldConfig.Devices[0].Private == null)
                    {
                        oldConfig.Devices[0].Private = new List<tPrivate>().ToArray();
                    }
                    List<tPrivate> bsePrivateSections = oldConfig.Devices[0].Private.ToList();
                    // The new configuration is expected to have a Private array on its first
                    // device. If it is null, an exception is thrown and the method returns false.
                    tPrivate networkRedundancyPrivate = newConfig.Devices[0].Private.FirstOrDefault(o => o.type == Constants.REASON_NETWORK_REDUNDANCY);
                    if (networkRedundancyPrivate != null)
                    {
                        bsePrivateSections.Add(networkRedundancyPrivate);
                    }

                    oldConfig.Devices[0].Private = bsePrivateSections.ToArray();
                }

                //Atualize to Version 2.2
                if (newConfigVersion >= 2.2M && configVersion < 2.2M)
                {
                    Logger.Info($"Updating configuration to version {2.2M}.");
                    //Binary inputs voltage level section
                    UpdateBinaryInputs(oldConfig, newConfig);

                    //Remove Flash IED levelSelect from LCCH DataTypeTemplate DaType SPS_DEBOUNCER
                    SCLObjectManagerBase.RemoveDaFromDataTypeTemplate(oldConfig, Constants.SPS_DEBOUNCER, Constants.LEVEL_SELECT);

                    //Remove Flash IED level select da if exists in the LCCH DataSet
                    tLDevice lcchDevice = SCLObjectManagerBase.GetLDevice(Constants.BSE, oldConfig);
                    if (lcchDevice != null && lcchDevice.LN0 != null && lcchDevice.LN0.DataSet != null)
                    {
                        foreach (tDataSet dataSet in lcchDevice.LN0.DataSet)
                        {
                            // levelSelect entries are dropped from every dataset. Any dataset left
                            // with no FCDA is then removed, so none stays empty.
                            dataSet.FCDA = dataSet.FCDA.Where(o => o.daName != Constants.LEVEL_SELECT).ToArray();
                        }

                        lcchDevice.LN0.DataSet = lcchDevice.LN0.DataSet.Where(o => o.FCDA.Count() > 0).ToArray();
                    }

                    //Update MSQI Logical node
                    if (!UpdateMSQI(oldConfig, newConfig))
                    {
                        return false;
                    }
                }

                //Atualize to Version 2.1
                if (configVersion < 2.1M)
                {
                    Logger.Info($"Updating configuration to version {2.1M}.");
                    //Update company name and CT/PT secondary and primary rates
                    tLDevice device = config.AccessPoint[0].Server.LDevice.FirstOrDefault(o => o.inst == Constants.BSE);
                    config.manufacturer = Constants.GE;

                    #region Update Company Name Attribute

                    tLN lphdLN = device.LN.FirstOrDefault(o => o.lnClass == Constants.LPHD);
                    if(lphdLN != null)
                    {
                        // This has its own try block, so a missing PhyNam or vendor entry is only
                        // logged and the migration continues.
                        try
                        {
                            lphdLN.DOI.FirstOrDefault(o => o.name == Constants.PHYNAME).DAI.Where(o => o.name == Constants.VENDOR).ToList()[0].Val[0].Value = Constants.GE;
                        }
                        catch (Exception ex)
                        {
                            Logger.ErrorException($"Error updating company name in {Constants.PHYNAME} DOI: [{ex.Message}].", ex);
                        }
                    }

                    // The vendor default in the LPL_NAMPLT type gets the same manufacturer
                    // constant. Here too a failure is only logged.
                    tDOType phynamPLTDOType = oldConfig.Configuration.DataTypeTemplates.DOType.FirstOrDefault(o => o.id == Constants.LPL_NAMPLT);
                    try
                    {
                        tDA daVendor = phynamPLTDOType.DA.Where(o => o.name == Constants.VENDOR).ToList()[0];
                        if (daVendor != null)
                        {
                            daVendor.Val[0].Value = Constants.GE;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorException($"Error updating company name in {Constants.LPL_NAMPLT} DOType: [{ex.Message}].", ex);
                    }

                    #endregion Update Company Name Attribute

                    #region Update External Reference
                    // The bool result is not checked. A failure is logged inside UpdateExtRef and
                    // the migration continues.
                    UpdateExtRef(oldConfig, device);
                    #endregion Update External Reference

                    #region Update GSE External Reference
                    if(oldExternalReference != null)
                    {
                        //Update the old GSE configuration with the new subNetwork name
                        foreach (IED.IED iedExternalReference in oldExternalReference.References.IED.ToList())
                        {
                            // For GOOSE entries that still use the flat address fields, those
                            // values move into one subnetwork entry named W01_SUBNETWORK_NAME. The
                            // flat fields are then cleared. Entries that already have a subnetwork
                            // are skipped, so a second pass changes nothing.
                            foreach (gseControl iedGooseInfo in iedExternalReference.gseControl)
                            {
                                if(iedGooseInfo.subNetwork == null)
                                {
                                    iedGooseInfo.subNetwork = new List<subNetwork>
                                    {
                                        new subNetwork()
                                        {
                                            name = Constants.W01_SUBNETWORK_NAME,
                                            GSEAPPID = iedGooseInfo.GSEAPPID,
                                            GSEMACAddress = iedGooseInfo.GSEMACAddress,
                                            GSEVLANID = iedGooseInfo.GSEVLANID,
                                            GSEVLANPRIORITY = iedGooseInfo.GSEVLANPRIORITY,
                                        }
                                    }.ToArray();
                                    iedGooseInfo.GSEAPPID = iedGooseInfo.GSEMACAddress = iedGooseInfo.GSEVLANID = iedGooseInfo.GSEVLANPRIORITY = null;
                                }
                            }
                        }
                    }
                    #endregion Update GSE External Reference

                    #region Update CT/PT Primary & Secondary

                    // These are the reference definitions held by the driver's measurement
                    // templates. They are copied over the matching types in the old configuration
                    // below.
                    tLNodeType tvtrNonSwitchableLNOld = MeasurementDataTypeTemplates.LNodeType.FirstOrDefault(ln => ln.id == Constants.TVTR_TYPE);
                    tDOType ASG_ARtgTDOTypeOld = MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == Constants.ASG_ARTG);
                    tDOType ASG_ASecRTGTDOTypeOld =  MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == Constants.ASG_ASECRTG);
                    tDOType ASG_RatTDOTypeOld =  MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == Constants.ASG_RAT);
                    tDOType ASG_VSecRTGTDOTypeOld =  MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == Constants.ASG_VSECRTG);

                    tDataTypeTemplates dataTypeTemplateNew = oldConfig.Configuration.DataTypeTemplates;

                    #region Add tDOType element to DoType list
                    // The VSecRtg DO type is appended with whatever the lookup returned. Nothing
                    // checks first whether the list already contains it.
                    List<tDOType> doTypeList = dataTypeTemplateNew.DOType.ToList();
                    doTypeList.Add(ASG_VSecRTGTDOTypeOld);
                    dataTypeTemplateNew.DOType = doTypeList.ToArray();
                    #endregion Add tDOType element to DoType list

                    #region Add "TVTR_TYPE" logical node from old driver
                    tLNodeType tvtrNonSwitchableLN = dataTypeTemplateNew.LNodeType.FirstOrDefault(o => o.id == Constants.TVTR_TYPE);
                    if (tvtrNonSwitchableLN != null && tvtrNonSwitchableLNOld != null)
                    {
                        // The old configuration's TVTR node type takes the reference DO list. This
                        // happens only when both sides define it.
                        tvtrNonSwitchableLN.DO = tvtrNonSwitchableLNOld.DO;
                    }
                    #endregion Add "TVTR_TYPE" logical node from old driver

                    #region Add "ASG_ARtg" DOType from old driver
                    tDOType ASG_ARtgTDOType = dataTypeTemplateNew.DOType.FirstOrDefault(o => o.id == Constants.ASG_ARTG);
                    if (ASG_ARtgTDOType != null && ASG_ARtgTDOTypeOld != null)
                    {
                        ASG_ARtgTDOType.DA = ASG_ARtgTDOTypeOld.DA;
                    }
                    #endregion Add "ASG_ARtg" DOType from old driver

                    #region Add "ASG_ASecRTG" DOType from old driver
                    tDOType ASG_ASecRTGTDOType = dataTypeTemplateNew.DOType.FirstOrDefault(o => o.id == Constants.ASG_ASECRTG);
                    if (ASG_ASecRTGTDOType != null && ASG_ASecRTGTDOTypeOld != null)
                    {
                        ASG_ASecRTGTDOType.DA = ASG_ASecRTGTDOTypeOld.DA;
                    }
                    #endregion Add "ASG_ASecRTG" DOType from old driver

                    #region Add "ASG_Rat" DOType from old driver
                    // This format applies when the step size cannot be read. Otherwise the format
                    // follows the number of decimals in the stepSize value. For example, "0.001"
                    // splits into "0" and "001", giving 3 and "F3". A step size with no '.' throws
                    // here, and the method returns false.
                    string stepSizeFormat = "F1";
                    tDOType ASG_RatTDOType = dataTypeTemplateNew.DOType.FirstOrDefault(o => o.id == Constants.ASG_RAT);
                    if (ASG_RatTDOType != null && ASG_RatTDOTypeOld != null)
                    {
                        ASG_RatTDOType.DA = ASG_RatTDOTypeOld.DA;

                        int decimalPlaces = ASG_RatTDOType.DA.FirstOrDefault(o => o.name == Constants.STEP_SIZE).Val[0].Value.Split('.')[1].Length;
                        stepSizeFormat = $"F{decimalPlaces}";
                    }
                    #endregion Add "ASG_Rat" DOType from old driver

                    #region Change Attributes "f" and "Rat" Values
                    tLDevice measurementDevice = config.AccessPoint[0].Server.LDevice.FirstOrDefault(o => o.inst == Constants.MET);
                    List<tLN> currentTransformerLnList = measurementDevice.LN.Where(o => o.lnClass == Constants.TCTR).ToList();
                    List<tLN> voltageTransformerLnList = measurementDevice.LN.Where(o => o.lnClass == Constants.TVTR).ToList();
                    // Each CT and VT ratio value is re-printed with the step-size precision. For
                    // example, "100" with F3 becomes "100.000". Only a sign and a decimal point
                    // are accepted, so exponents and group separators make the parse throw.
                    foreach (tLN transformerLNList in Enumerable.Concat(currentTransformerLnList, voltageTransformerLnList))
                    {
                        tDAI fDAI = transformerLNList.DOI.FirstOrDefault(o => o.name == Constants.RATIO).SDI.FirstOrDefault(o => o.name == Constants.SET_MAG).DAI.FirstOrDefault(o => o.name == Constants.VALUE_FRACTIONAL_PART);

                        decimal stepSizeValue = decimal.Parse(fDAI.Val[0].Value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                        fDAI.Val[0].Value = stepSizeValue.ToString(stepSizeFormat, CultureInfo.InvariantCulture);
                    }
                    #endregion Change Attributes "f" and "Rat" Values

                    #region Add "VSecRTG" DO element to voltage transformer LN
                    // Despite the loop variable's name, only the voltage-transformer nodes are
                    // visited. Each one gets a VSecRtg DOI whose setMag integer part starts at
                    // "115".
                    foreach (tLN currentTransformerLN in voltageTransformerLnList)
                    {
                        tDAI iDAI = SCLObjectManagerBase.CreateDAI(Constants.CURRENT_DA_NAME, null, null, "115");
                        tSDI iSDI = SCLObjectManagerBase.CreateSDI(Constants.SET_MAG, null, new List<tDAI> { iDAI });

                        tDOI vsecrtDOI = SCLObjectManagerBase.CreateDOI(Constants.VSEC_RTG, null, new List<tSDI> { iSDI });

                        List<tDOI> voltageTransformerDois = currentTransformerLN.DOI.ToList();
                        voltageTransformerDois.Add(vsecrtDOI);
                        currentTransformerLN.DOI = voltageTransformerDois.ToArray();
                    }
                    #endregion Add "VSecRTG" DO element to voltage transformer LN
                    #endregion Update CT/PT Primary & Secondary
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Error saving new configuration. ", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The DIG device's GGIO node is matched by lnType, ignoring case. Each input object is
        /// matched to a DOI by its Input name. If DIG is absent, the method returns true without
        /// changes. If a named DOI or DAI is missing, it throws and returns false, and the inputs
        /// before it stay written.
        /// </summary>
        public override bool SaveBinaryInputs(OpenSCL.Object configuration, List<BinaryInputObject> binaryInputs)
        {
            try
            {
                tLDevice deviceDIG = SCLObjectManagerBase.GetLDevice(Constants.DIG, configuration);

                if(deviceDIG != null)
                {
                    tLN ggioDigitalLN = deviceDIG.LN.FirstOrDefault(o => o.lnType.ToUpper() == Constants.GGIO_DIGITAL.ToUpper());

                    foreach (BinaryInputObject input in binaryInputs)
                    {
                        tDOI doi = ggioDigitalLN.DOI.FirstOrDefault(o => o.name == input.Input);
                        doi.desc = input.Name;
                        doi.DAI.FirstOrDefault(o => o.name == Constants.DEBOUNCING_TIME_DA).Val[0].Value = input.DebouncingTime.ToString();
                        // The polarity is converted to a bool and written lower case, as "true" or
                        // "false", which is the SCL boolean text.
                        doi.DAI.FirstOrDefault(o => o.name == Constants.POLARITY_DA).Val[0].Value = Convert.ToBoolean(input.Polarity).ToString().ToLower();

                        tDAI level = doi.DAI.FirstOrDefault(o => o.name == Constants.LEVEL_SELECT);
                        if (level != null)
                        {
                            // levelSelect is present only in configurations that have not been
                            // migrated. It is true exactly when the chosen level equals
                            // VOLTAGE_LEVEL_24.
                            level.Val[0].Value = (input.Level == DR60Constants.VOLTAGE_LEVEL_24).ToString().ToLower();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Error saving Binary Inputs.", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any exception while building or saving returns false without logging.
        /// </summary>
        public override bool ExportConfigurationAsPDF(string fileName)
        {
            try
            {
                PDFManager pdf = new PDFManager();
                return pdf.Save(fileName, LoadPDFPage(pdf), ConfigVersion);
            }
            catch
            {
                return false;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Page order follows call order: General, Analog, Binary, Communication, Synchronization,
        /// Recording, then Triggering. Each group is titled by its resource string.
        /// </summary>
        private List<PDFPage> LoadPDFPage(PDFManager pdf)
        {
            List<PDFPage> pages = new List<PDFPage>();

            //General
            pdf.AddContent(pages, Resources.General,
                new List<PDFSection>
                {
                    new Identification().LoadPDFSection(),
                    new ConfigurationHistory().LoadPDFSection()
                });

            //Analog
            List<PDFSection> analogRetURN = new AnalogCircuits().LoadPDFSection();
            analogRetURN.Add(new TransducerChannels().LoadPDFSection());
            pdf.AddContent(pages, Resources.Analog, analogRetURN);

            //Binary
            pdf.AddContent(pages, Resources.Binary, new DigitalChannels().LoadPDFSection());

            //Communication
            List<PDFSection> communicationRetURN = new List<PDFSection>
            {
                new Communication().LoadPDFSection(),
                new Datasets().LoadPDFSection()
            };

            communicationRetURN.AddRange(new GOOSE().LoadPDFSection());
            communicationRetURN.Add(new PMUCommunication().LoadPDFSection());
            communicationRetURN.Add(new DNP3().LoadPDFSection());
            pdf.AddContent(pages, Resources.Communication, communicationRetURN);

            //Synchronization
            pdf.AddContent(pages, Resources.Synchronization, new Synchronization().LoadPDFSection());

            //Recording
            pdf.AddContent(pages, Resources.Recording, new Recording().LoadPDFSection());

            //Triggering
            pdf.AddContent(pages, Resources.Triggering, new List<PDFSection>
                                                        {
                                                           new Thresholds().LoadPDFSection(),
                                                           new Equation().LoadPDFSection(),
                                                           new LogicMatrix().LoadPDFSection()
                                                        });

            return pages;
        }

        /// <summary>
        /// The per-input levelSelect flags are folded into one voltage level, and the flags are
        /// removed from each DOI. The level starts at 250, and the last DOI holding a flag decides
        /// it. For example, flags true then false give VOLTAGE_LEVEL_250. That single level is then
        /// written to all six slots through the binary inputs private section copied from
        /// newConfig.
        /// </summary>
        private bool UpdateBinaryInputs(OpenSCL.Object oldConfig, OpenSCL.Object newConfig)
        {
            try
            {
                tLDevice deviceDIG = SCLObjectManagerBase.GetLDevice(Constants.DIG, oldConfig);
                if (deviceDIG == null || deviceDIG.LN == null)
                {
                    return true;
                }

                tLN ggioDigitalLN = deviceDIG.LN.FirstOrDefault(o => o.lnType.ToUpper() == Constants.GGIO_DIGITAL.ToUpper());
                if (ggioDigitalLN == null || ggioDigitalLN.DOI == null)
                {
                    return true;
                }

                Int32 level = DR60Constants.VOLTAGE_LEVEL_250;
                foreach (tDOI doi in ggioDigitalLN.DOI)
                {
                    tDAI levelSelect = doi.DAI.FirstOrDefault(o => o.name == Constants.LEVEL_SELECT);
                    if (levelSelect != null && levelSelect.Val != null)
                    {
                        // Boolean.Parse accepts only "true" or "false", ignoring case. Any other
                        // text throws, and the method returns false.
                        level = Boolean.Parse(levelSelect.Val[0].Value)
                                ? DR60Constants.VOLTAGE_LEVEL_24
                                : DR60Constants.VOLTAGE_LEVEL_250;
                    }

                    doi.DAI = doi.DAI.Where(o => o.name != Constants.LEVEL_SELECT).ToArray();
                }

                //Adding binary inputs section to the IED Private section
                if (oldConfig.Devices[0].Private == null)
                {
                    oldConfig.Devices[0].Private = new List<tPrivate>().ToArray();
                }
                List<tPrivate> privateList = oldConfig.Devices[0].Private.ToList();
                tPrivate binaryInputsPrivate = newConfig.Devices[0].Private.FirstOrDefault(o => o.type == Constants.REASON_BINARY_INPUTS);
                if (binaryInputsPrivate != null)
                {
                    privateList.Add(binaryInputsPrivate);
                }

                oldConfig.Devices[0].Private = privateList.ToArray();
                SaveBinaryInputsPrivateData(oldConfig, level);
            }
            catch (Exception ex)
            {
                Logger.Error($"Error updating binary inputs voltage levels. Reason: [{ex.Message}].", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The subnetwork name is inserted after the first colon-separated part of every ExtRef
        /// intAddr. For example, "X:Y:Z" becomes "X;" followed by the name and ":Y:Z". An address
        /// with no colon, such as "X", becomes "X;" followed by the name and ":". A null Inputs
        /// means no work is done, but a null LN0 throws and the method returns false.
        /// </summary>
        private bool UpdateExtRef(OpenSCL.Object oldConfig, tLDevice device)
        {
            try
            {
                tInputs inputs = device.LN0.Inputs;
                foreach (tExtRef extRef in inputs == null ? new List<tExtRef>() : inputs.ExtRef.ToList())
                {
                    string[] extRefParts = extRef.intAddr.Split(':');
                    extRef.intAddr = $"{extRefParts[0]};{Constants.W01_SUBNETWORK_NAME}:{string.Join(":", extRefParts.ToList().GetRange(1, extRefParts.Count() - 1))}";
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException($"Error updating new configuration, adding subNetwork name in the intAddr attribute on ExtRef node [{ex.Message}].", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each MSQI node in MET, then PMU, gets one d entry per sequence component, in collection
        /// order. Separate counters give MET nodes data indexes 0, 1, 2 and so on, and PMU nodes
        /// their own 0, 1 and so on. Afterwards the SEQ DO type takes the reference SDO list, and
        /// CMV_SEQ is appended to the DO types.
        /// </summary>
        private bool UpdateMSQI(OpenSCL.Object oldConfig, OpenSCL.Object newConfig)
        {
            try
            {
                Int32 currentDataIndex = 0, metDataIndex = 0, pmuDataIndex = 0;

                tLDevice deviceMET = SCLObjectManagerBase.GetLDevice(Constants.MET, oldConfig);
                if (deviceMET == null || deviceMET.LN == null)
                {
                    return true;
                }

                //Create the collection of MSQI nodes from the measurement and synchrophasor LDevices
                List<tLN> msqiLNCollection = deviceMET.LN.Where(o => o.lnClass == Constants.MSQI).ToList();
                deviceMET = SCLObjectManagerBase.GetLDevice(Constants.PMU, oldConfig);
                if (deviceMET != null && deviceMET.LN != null)
                {
                    msqiLNCollection.AddRange(deviceMET.LN.Where(o => o.lnClass == Constants.MSQI).ToList());
                }

                //Add in V2 for V1 MSQI node
                foreach (tLN msqiLN in msqiLNCollection)
                {
                    //Get the loaded IED name (MET or PMU)
                    string loadedLDInst = msqiLN.lnType.Contains(Constants.PMU) ? Constants.PMU : Constants.MET;

                    //Select the phase +- or Phaser voltage/current
                    string voltageOrCurrent;
                    switch (msqiLN.lnType)
                    {
                        case Constants.MSQI_VOL_TYPE:
                        case Constants.MSQI_PMU_VOL_TYPE:
                            voltageOrCurrent = "voltage";
                            break;
                        case Constants.MSQI_CUR_TYPE:
                        case Constants.MSQI_PMU_CUR_TYPE:
                            voltageOrCurrent = "current";
                            break;
                        // Any other MSQI type counts as complete, so both seqA and seqV are filled
                        // in.
                        default:
                            voltageOrCurrent = "complete";
                            break;
                    }

                    //Indentify if is MET or PMU LD
                    if (loadedLDInst == Constants.MET)
                    {
                        currentDataIndex = metDataIndex;
                        ++metDataIndex;
                    }
                    else if (loadedLDInst == Constants.PMU)
                    {
                        currentDataIndex = pmuDataIndex;
                        ++pmuDataIndex;
                    }

                    //Adding seqA phases in MSQI logical node
                    if (voltageOrCurrent != "voltage")
                    {
                        // The results of these calls are ignored. A failed component is logged
                        // inside AddDaiD and the loop goes on.
                        AddDaiD(oldConfig, loadedLDInst, Constants.SEQA, Constants.SDI_C1, msqiLN, currentDataIndex);
                        AddDaiD(oldConfig, loadedLDInst, Constants.SEQA, Constants.SDI_C2, msqiLN, currentDataIndex);
                        AddDaiD(oldConfig, loadedLDInst, Constants.SEQA, Constants.SDI_C3, msqiLN, currentDataIndex);
                    }

                    //Adding seqV phases in MSQI logical node
                    if (voltageOrCurrent != "current")
                    {
                        AddDaiD(oldConfig, loadedLDInst, Constants.SEQV, Constants.SDI_C1, msqiLN, currentDataIndex);
                        AddDaiD(oldConfig, loadedLDInst, Constants.SEQV, Constants.SDI_C2, msqiLN, currentDataIndex);
                        AddDaiD(oldConfig, loadedLDInst, Constants.SEQV, Constants.SDI_C3, msqiLN, currentDataIndex);
                    }
                }

                //Add in V2 for DOType element
                tDataTypeTemplates dataTypeTemplate = oldConfig.Configuration.DataTypeTemplates;
                tDOType oldCMV_SEq = dataTypeTemplate.DOType.FirstOrDefault(o => o.id == Constants.SEQ);
                if (oldCMV_SEq != null)
                {
                    tDOType SEQ = MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == Constants.SEQ);
                    tDOType CMV_SEq = MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == Constants.CMV_SEQ);

                    oldCMV_SEq.SDO = SEQ.SDO;

                    List<tDOType> doTypeList = dataTypeTemplate.DOType.ToList();
                    doTypeList.Add(CMV_SEq);
                    dataTypeTemplate.DOType = doTypeList.ToArray();
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Error updating MSQI logical nodes. Reason: [{ex.Message}].", ex);
                return false;
            }

            return true;
        }

        //Create the <DA> element recursively in MSQI logical node
        private bool AddDaiD(OpenSCL.Object config, String device, String seq, String sdiName, tLN lnMSQI, Int32 dataIndex)
        {
            try
            {
                Int32 instance = (device == Constants.MET) ? 16 : 30;
                Int32 micro = 0;
                if (device == Constants.MET)
                {
                    if (seq == Constants.SEQA)
                    {
                        micro = 1;
                    }
                    else if (seq == Constants.SEQV)
                    {
                        micro = 0;
                    }
                }
                else if (device == Constants.PMU)
                {
                    if (seq == Constants.SEQA)
                    {
                        micro = 0;
                    }
                    else if (seq == Constants.SEQV)
                    {
                        micro = 1;
                    }
                }

                String type = (seq == Constants.SEQA) ? "IS+" : "VS+";

                /*Select the phase a, b or c*/
                int index = 12;
                switch (sdiName)
                {
                    case Constants.SDI_C2:
                        type = (seq == Constants.SEQA) ? "IS-" : "VS-";
                        index = 13;
                        break;
                    case Constants.SDI_C3:
                        type = (seq == Constants.SEQA) ? "IS0" : "VS0";
                        index = 14;
                        break;
                }

                tDOI seqDOI = lnMSQI.DOI.FirstOrDefault(o => o.name == seq);
                if(seqDOI != null && seqDOI.SDI != null)
                {
                    // First throws when no SDI has this name. The exception is caught below,
                    // logged, and the method returns false.
                    tSDI sdiPhase = seqDOI.SDI.First(o => o.name == sdiName);
                    if(sdiPhase != null && sdiPhase.DAI != null)
                    {
                        List<tDAI> dAIList = sdiPhase.DAI.ToList();
                        dAIList.Add(SCLObjectManagerBase.CreateDDAI(instance, dataIndex, micro, index.ToString(), type));
                        sdiPhase.DAI = dAIList.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Error adding the node d into MSQI logical node (lnType = {lnMSQI.lnType} and inst = {lnMSQI.inst}). Reason: [{ex.Message}].", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Four channels are built for an analog board in slots 3 to 6, and an empty list for any
        /// other board. The first instance is 4*(slot-3)+1. The data address starts at 8*(slot-3),
        /// plus 4 for TVTR. Prefixes are numbered from 1 for TCTR and from 5 for TVTR. For example,
        /// slot 4 with TVTR gives instances 5 to 8, addresses 12 to 15, and prefixes F5 to F8.
        /// </summary>
        protected List<TXTRInputObject> GetInputs(String lnClass, String ioOption, Int32 slot)
        {
            List<TXTRInputObject> inputs = new List<TXTRInputObject>();
            String inputsSlotLabel = ((InputsSlots)slot).ToString();

            try
            {
                if (DR60Constants.AnalogInputsType.Contains(ioOption))
                {
                    Int32 firstInputNumber = ((4 * (slot - 3)) + 1);
                    Int32 inputPrefix = lnClass == Constants.TCTR ? 1 : 5;
                    Int32 dataAddr = (8 * (slot - 3));
                    dataAddr = lnClass == Constants.TCTR ? dataAddr : dataAddr + 4;

                    foreach (Int32 instance in Enumerable.Range(firstInputNumber, 4))
                    {
                        inputs.Add(new TXTRInputObject
                        {
                            LnClass = lnClass,
                            Instance = instance.ToString(),
                            DataAddr = dataAddr++,
                            Prefix = inputsSlotLabel + (inputPrefix++).ToString(),
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException($"Error getting {lnClass} inputs of slot {inputsSlotLabel}.", ex);
            }

            return inputs;
        }

        /// <summary>
        /// Channels come back in slot order E, F, G, H. Their instances and addresses therefore
        /// rise with the slot.
        /// </summary>
        protected List<TXTRInputObject> GetInputs(String lnClass, String ioOptionSlotE, String ioOptionSlotF, String ioOptionSlotG, String ioOptionSlotH)
        {
            return GetInputs(lnClass, ioOptionSlotE, 3)
            .Concat(GetInputs(lnClass, ioOptionSlotF, 4))
            .ToList()
            .Concat(GetInputs(lnClass, ioOptionSlotG, 5))
            .ToList()
            .Concat(GetInputs(lnClass, ioOptionSlotH, 6))
            .ToList();
        }

        /// <summary>
        /// The IndN DOI is removed from the first LN with this lnType, and the IndN DO is removed
        /// from the node type with that id. When the LN is left with no child nodes, the LN itself
        /// is removed. Failures are only logged.
        /// </summary>
        private void RemoveBIsBOs(XmlDocument xmlDoc, string lnType, string inst)
        {
            try
            {
                XmlNode lnNode = xmlDoc.SelectSingleNode
                                 (
                                     $"descendant::{Constants.SCL_PREFIX}:{Constants.LN}[@{Constants.LN_TYPE}='{lnType}']/{Constants.SCL_PREFIX}:{Constants.DOI}[@{Constants.NAME}='{Constants.IND + inst}']",
                                     Manager.XMLManager
                                 );

                XmlNode nodeType = xmlDoc.SelectSingleNode
                                   (
                                       $"descendant::{Constants.SCL_PREFIX}:{Constants.LNODETYPE}[@{Constants.ID}='{lnType}']/{Constants.SCL_PREFIX}:{Constants.DO}[@{Constants.NAME}='{Constants.IND + inst}']",
                                       Manager.XMLManager
                                   );

                if (lnNode != null)
                {
                    XmlNode parent = lnNode.ParentNode;
                    parent.RemoveChild(lnNode);

                    if (parent.ChildNodes.Count == 0)
                    {
                        parent.ParentNode.RemoveChild(parent);
                    }
                }

                if (nodeType != null)
                {
                    nodeType.ParentNode.RemoveChild(nodeType);
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException($"Error removing binary inputs/outuputs: lnType [{lnType}], inst [{inst}].", ex);
            }
        }

        /// <summary>
        /// The LN with this type and instance is removed from the named logical device. When asked,
        /// the node type template is removed as well, but only if the device exists.
        /// </summary>
        private void RemoveRDRE(OpenSCL.Object defaultConfig, string deviceInst, string lnType, string inst, bool removeLNodeType)
        {
            try
            {
                tLDevice waveformDevice = SCLObjectManagerBase.GetLDevice(deviceInst, defaultConfig);
                if (waveformDevice != null)
                {
                    tLN rdreLN = waveformDevice.LN.FirstOrDefault(o => o.lnType == lnType && o.inst == inst);
                    if (rdreLN != null)
                    {
                        List<tLN> waveformDeviceRdreList = waveformDevice.LN.ToList();
                        waveformDeviceRdreList.Remove(rdreLN);
                        waveformDevice.LN = waveformDeviceRdreList.ToArray();
                    }

                    if (removeLNodeType)
                    {
                        SCLObjectManagerBase.RemoveDataTypeTemplate(defaultConfig, lnType);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException($"Error removing RDRE ({lnType}) references.", ex);
            }
        }

        /// <summary>
        /// The counter drops by 4 before the query, even if no matching nodes exist. The XPath
        /// relational operators compare numbers, so the quoted bounds still act numerically. For
        /// example, slot 5 gives first 9 and removes instances 9 to 12.
        /// </summary>
        private void RemoveAnalogInputs(XmlDocument xmlDoc, string lnType, int slot)
        {
            try
            {
                Int32 firstInput = ((4 * (slot - 3)) + 1);
                DR60Constants.ACTIVE_ANALOG_INPUTS -= 4;

                XmlNodeList nodeList = xmlDoc.SelectNodes
                                       (
                                           $"descendant::{Constants.SCL_PREFIX}:{Constants.LN}[@{Constants.LN_TYPE}='{lnType}' and @{Constants.INST}>='{firstInput}' and @{Constants.INST} < {(firstInput + 4)}]",
                                           Manager.XMLManager
                                        );

                if (nodeList != null && nodeList.Count > 0)
                {
                    XmlNode parent = nodeList[0].ParentNode;
                    // All matches are assumed to share the first match's parent. The parent device
                    // is then removed when it is empty, or when one child remains and an LLN0 LN0
                    // exists anywhere in the document.
                    foreach (XmlNode node in nodeList)
                    {
                        parent.RemoveChild(node);
                    }

                    if (
                        parent != null &&
                       (parent.ChildNodes.Count == 0 ||
                        (parent.ChildNodes.Count == 1 && xmlDoc.SelectSingleNode($"descendant::{Constants.SCL_PREFIX}:{Constants.LN0}[@{Constants.LN_TYPE}='{Constants.LLN0_TYPE}']", Manager.XMLManager) != null)))
                    {
                        parent.ParentNode.RemoveChild(parent);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException($"Error removing analog inputs: lnType [{lnType}], slot [{slot}].", ex);
            }
        }

        /// <summary>
        /// This works like RemoveAnalogInputs, but with 8 transducer channels per slot. For
        /// example, slot 6 gives first 25 and removes instances 25 to 32, and the counter drops by
        /// 8.
        /// </summary>
        private void RemoveTransducerInputs(XmlDocument xmlDoc, int slot)
        {
            try
            {
                Int32 firstInput = ((8 * (slot - 3)) + 1);
                DR60Constants.ACTIVE_TRANSDUCER_INPUTS -= 8;

                XmlNodeList nodeList = xmlDoc.SelectNodes
                                       (
                                           $"descendant::{Constants.SCL_PREFIX}:{Constants.LN}[@{Constants.LN_TYPE}='{Constants.TGSN_TYPE}' and @{Constants.INST}>='{firstInput}' and @{Constants.INST} < {(firstInput + 8)}]",
                                           Manager.XMLManager
                                       );

                if (nodeList != null && nodeList.Count > 0)
                {
                    XmlNode parent = nodeList[0].ParentNode;
                    foreach (XmlNode node in nodeList)
                    {
                        parent.RemoveChild(node);
                    }

                    if (
                       parent != null &&
                       (parent.ChildNodes.Count == 0 ||
                       (parent.ChildNodes.Count == 1 && xmlDoc.SelectSingleNode($"descendant::{Constants.SCL_PREFIX}:{Constants.LN0}[@{Constants.LN_TYPE}='{Constants.LLN0_TYPE}']", Manager.XMLManager) != null)))
                    {
                        parent.ParentNode.RemoveChild(parent);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException($"Error removing transducer inputs: lnType [{Constants.TGSN_TYPE}], slot [{slot}].", ex);
            }
        }

        /// <summary>
        /// The template's entries for one slot are trimmed to match its board code. Analog entries
        /// are removed unless the board is analog, and transducer entries are removed unless the
        /// code is "DC", both only for slots 3 to 6. All 16 binary inputs go unless the code is B1
        /// to B4. Eight outputs go unless it is B2 or B4. B2 and B4 keep the first 6 inputs.
        /// </summary>
        private void SetInputsOutputs(XmlDocument xmlDoc, string ioOption, int slot)
        {
            if (!DR60Constants.AnalogInputsType.Contains(ioOption))
            {
                if (slot > 2)
                {
                    RemoveAnalogInputs(xmlDoc, Constants.TCTR_TYPE, slot);
                    RemoveAnalogInputs(xmlDoc, Constants.TVTR_TYPE, slot);
                }
            }

            if (ioOption != "DC")
            {
                if (slot > 2)
                {
                    RemoveTransducerInputs(xmlDoc, slot);
                }
            }

            if (ioOption != "B1" && ioOption != "B2" && ioOption != "B3" && ioOption != "B4")
            {
                DR60Constants.ACTIVE_BINARY_INPUTS -= DefaultQtdBinaryInputs;

                Int32 binaryInstRemoveBegin = DefaultQtdBinaryInputs * (slot - 1);
                for (Int32 i = binaryInstRemoveBegin + 1; i <= binaryInstRemoveBegin + DefaultQtdBinaryInputs; i++)
                {
                    RemoveBIsBOs(xmlDoc, Constants.GGIO_DIGITAL, i.ToString());
                }
            }

            if (ioOption != "B2" && ioOption != "B4")
            {
                DR60Constants.ACTIVE_BINARY_OUTPUTS -= 8;

                Int32 binaryOutputBegin = 16 * (slot - 1);
                // Outputs use a stride of 16 per slot but only 8 per slot are removed. For
                // example, slot 2 removes outputs 17 to 24.
                for (Int32 i = binaryOutputBegin + 1; i <= binaryOutputBegin + 8; i++)
                {
                    RemoveBIsBOs(xmlDoc, Constants.GGIO_OUTPUT, i.ToString());
                }
            }

            if (ioOption == "B2" || ioOption == "B4")
            {
                // Ten of the slot's 16 inputs are removed. For example, slot 2 keeps Ind17 to
                // Ind22 and removes Ind23 to Ind32, and the counter drops by 10.
                Int32 binaryInstRemoveQuantity = DefaultQtdBinaryInputs - 6;
                Int32 binaryInstRemoveBegin = (DefaultQtdBinaryInputs * (slot - 1)) + 6 + 1;
                DR60Constants.ACTIVE_BINARY_INPUTS -= binaryInstRemoveQuantity;

                for (Int32 i = binaryInstRemoveBegin; i < binaryInstRemoveBegin + binaryInstRemoveQuantity; i++)
                {
                    RemoveBIsBOs(xmlDoc, Constants.GGIO_DIGITAL, i.ToString());
                }
            }
        }

        /// <summary>
        /// Option "E" removes the physical connections whose plug is LC, and any other option
        /// removes those whose plug is RJ45. The comparison ignores case. Each matched P element's
        /// parent PhysConn is removed from its ConnectedAP. Failures are only logged.
        /// </summary>
        private void SetHardwareOptions(XmlDocument xmlDoc, string option)
        {
            try
            {
                var remChange = option == "E" ? "LC" : "RJ45";

                var list = xmlDoc.SelectSingleNode($"//{Constants.SCL_PREFIX}:Communication", Manager.XMLManager).SelectNodes($"descendant::{Constants.SCL_PREFIX}:{Constants.P}[@{Constants.TYPE}='{Constants.PLUG_TYPE}']", Manager.XMLManager);

                foreach (XmlNode node in list)
                {
                    if (node.FirstChild.Value.ToUpper() == remChange.ToUpper())
                    {
                        node.ParentNode.ParentNode.RemoveChild(node.ParentNode);
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException($"Error setting network interface according to Cortec [{option}].", ex);
            }
        }

        /// <summary>
        /// Recorder nodes that the cortec key does not allow are removed. A trend flag of "0"
        /// removes the PMU device. The key is checked against hex digits 0 to E, since Range(0,15)
        /// stops at 14, with each option list taken away. A key outside 0 to E, such as "F",
        /// therefore matches no list and removes nothing.
        /// </summary>
        private void SetPrimaryFunctions(OpenSCL.Object defaultConfig, string primaryOption)
        {
            string hasTrend = primaryOption.Substring(0, 1);
            string RECKey = primaryOption.Substring(1);

            if (hasTrend == "0")
            {
                SCLObjectManagerBase.RemoveLDevice("PMU", defaultConfig);
            }

            List<string> fula = Enumerable.Range(0, 15).Select(x => x.ToString("X")).ToList();
            List<string> waveform = fula.Except(DR60Constants.CortecWaveformOptions).ToList();
            List<string> disturbance = fula.Except(DR60Constants.CortecDisturbanceOptions).ToList();
            List<string> continuousDisturbance = fula.Except(DR60Constants.CortecContinuousDisturbanceOptions).ToList();
            List<string> trend = fula.Except(DR60Constants.CortecTrendOptions).ToList();

            bool keyInDisturbance = disturbance.Contains(RECKey);
            bool keyInContinuousDisturbance = continuousDisturbance.Contains(RECKey);
            // Disturbance instances 1 and 2 share one node type. The template is removed only when
            // both instances are removed.
            bool removeDisturbanceLNodeTypes = keyInDisturbance && keyInContinuousDisturbance;


            if (waveform.Contains(RECKey))
            {
                RemoveRDRE(defaultConfig, Constants.REC, Constants.RDRE_WAVEFORM_TYPE, "1", removeLNodeType: true);
            }

            if (keyInDisturbance)
            {
                RemoveRDRE(defaultConfig, Constants.REC, Constants.RDRE_DISTURBANCE_TYPE, "1", removeLNodeType: removeDisturbanceLNodeTypes);
            }

            if (keyInContinuousDisturbance)
            {
                RemoveRDRE(defaultConfig, Constants.REC, Constants.RDRE_DISTURBANCE_TYPE, "2", removeLNodeType: removeDisturbanceLNodeTypes);
            }

            if (trend.Contains(RECKey))
            {
                // The trend RDRE and then the whole TRE device are removed. GenerateTemplate later
                // checks for TRE to decide whether statistics are created.
                RemoveRDRE(defaultConfig, Constants.TRE, Constants.RDRE_TREND_TYPE, "1", removeLNodeType: true);

                SCLObjectManagerBase.RemoveLDevice(Constants.TRE, defaultConfig);
            }
        }

        /// <summary>
        /// LNs of this type are renumbered in document order as inst 1, 2, 3 and so on, closing
        /// gaps left by removals. An LN without an lnType attribute makes the lookup throw.
        /// </summary>
        private void UpdateAnalogInputsNames(XDocument xDoc, string lnType)
        {
            var nodeList = xDoc.Descendants(XName.Get(Constants.LN, SclNamespace))
                               .Where(nodeLN => nodeLN.Attribute(Constants.LN_TYPE).Value == lnType).ToList();

            if (nodeList != null)
            {
                Int32 instanceNumber = 0;
                foreach (var nodeLN in nodeList)
                {
                    nodeLN.SetAttributeValue(Constants.INST, $"{++instanceNumber}");
                }
            }
        }

        /// <summary>
        /// IndN names are closed up after removals, both in the first LN of this type and in its
        /// node type, in document order. For example, the remaining Ind1 to Ind16 and Ind33 to
        /// Ind48 become Ind1 to Ind32. Names that only start with the Ind text are renumbered too.
        /// </summary>
        protected void UpdateDigitalInputsOutputsName(XDocument xDoc, string lnType)
        {
            XElement lnNode = xDoc.Descendants(XName.Get(Constants.LN, SclNamespace))
                                  .Where(nodeLN => nodeLN.Attribute(Constants.LN_TYPE).Value == lnType).FirstOrDefault();

            XElement nodeType = xDoc.Descendants(XName.Get(Constants.LNODETYPE, SclNamespace))
                                   .Where(node => node.Attribute(Constants.ID).Value == lnType).FirstOrDefault();

            if (lnNode != null)
            {
                var nodeDOIList = lnNode.Descendants(XName.Get(Constants.DOI, SclNamespace))
                                        .Where(nodeDOI => nodeDOI.Attribute(Constants.NAME).Value.StartsWith(Constants.IND)).ToList();

                if (nodeDOIList != null && nodeDOIList.Count > 0)
                {
                    UpdateInd(nodeDOIList, Constants.NAME);
                }
            }

            if (nodeType != null)
            {
                var nodeList = nodeType.Descendants(XName.Get(Constants.DO, SclNamespace))
                                       .Where(nodeDO => nodeDO.Attribute(Constants.NAME).Value.StartsWith(Constants.IND)).ToList();

                if (nodeList != null && nodeList.Count > 0)
                {
                    UpdateInd(nodeList, Constants.NAME);
                }
            }
        }

        /// <summary>
        /// One BinaryInputs element is serialized with the same level for slots C to H. The
        /// Specified flags are set so the serializer writes every level. This element replaces the
        /// last matching element in the binary inputs private section. If the section is missing or
        /// empty, this is logged and nothing changes. An exception is logged and not rethrown.
        /// </summary>
        protected void SaveBinaryInputsPrivateData(OpenSCL.Object configuration, Int32 level)
        {
            string exceptionMessage = $"Unable to save data in the {Constants.REASON_BINARY_INPUTS} private section.";
            try
            {
                if (configuration.Devices[0].Private == null)
                {
                    return;
                }

                tPrivate binaryInputsPrivate = configuration.Devices[0].Private.FirstOrDefault(o => o.type.ToUpper() == Constants.REASON_BINARY_INPUTS);
                if (binaryInputsPrivate == null || binaryInputsPrivate.Any == null || binaryInputsPrivate.Any.Length == 0)
                {
                    Logger.Info($"{exceptionMessage}: [section not found].");
                    return;
                }

                tBinaryInputs binaryInputs = new tBinaryInputs
                {
                    voltageLevelC = level,
                    voltageLevelD = level,
                    voltageLevelE = level,
                    voltageLevelF = level,
                    voltageLevelG = level,
                    voltageLevelH = level,

                    voltageLevelCSpecified = true,
                    voltageLevelDSpecified = true,
                    voltageLevelESpecified = true,
                    voltageLevelFSpecified = true,
                    voltageLevelGSpecified = true,
                    voltageLevelHSpecified = true
                };

                XmlSerializer xsSubmit = new XmlSerializer(typeof(tBinaryInputs));
                XmlDocument xmlList = new XmlDocument();
                XmlSerializerNamespaces ns = new System.Xml.Serialization.XmlSerializerNamespaces();
                ns.Add("eGE", "http://www.vendor.example");

                using (StringWriter sww = new StringWriter())
                {
                    using (XmlWriter writer = XmlWriter.Create(sww))
                    {
                        xsSubmit.Serialize(writer, binaryInputs, ns);
                        xmlList.LoadXml(sww.ToString());

                        XmlNodeList nodeCollection = xmlList.ChildNodes;
                        string binaryInputsNodeName = "eGE:BinaryInputs";
                        // The serialized document should hold exactly two top-level nodes, the
                        // declaration and the root element. If it does not, or no existing element
                        // has the same prefixed name, the private section is left unchanged.
                        if (nodeCollection.Count == 2 && nodeCollection[1].Name == binaryInputsNodeName)
                        {
                            Int32 indexToReplace = -1;
                            for (int i = 0; i < binaryInputsPrivate.Any.Count(); i++)
                            {
                                if (binaryInputsPrivate.Any[i].Name == binaryInputsNodeName)
                                {
                                    indexToReplace = i;
                                }
                            }
                            if (indexToReplace >= 0)
                            {
                                binaryInputsPrivate.Any[indexToReplace] = nodeCollection[1];
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"{exceptionMessage}. Reason: [{ex.Message}]");
            }
        }

        /// <summary>
        /// Each element's attribute is set to Ind1, Ind2 and so on, in list order.
        /// </summary>
        private void UpdateInd(List<XElement> elements, string attribute)
        {
            Int32 index = 0;
            foreach (var element in elements)
            {
                string newIndValue = $"{Constants.IND}{++index}";
                element.SetAttributeValue(attribute, newIndValue);
            }
        }

        /// <summary>
        /// A Port P element is added to each PhysConn of the first ConnectedAP in each subnetwork
        /// that lacks one. The value is B01 for the ETH0 access point and B02 otherwise. PhysConns
        /// that already have a port are skipped, so a second run adds nothing. Failures are only
        /// logged, so the caller continues.
        /// </summary>
        private void AddPhysConnPort(OpenSCL.Object oldConfig)
        {
            try
            {
                foreach (tSubNetwork subNetwork in oldConfig.Configuration.Communication.SubNetwork)
                {
                    tConnectedAP connectedAP = subNetwork.ConnectedAP[0];
                    foreach (tPhysConn physConn in connectedAP.PhysConn.ToList())
                    {
                        if (!physConn.P.Any(o => o.type == Constants.PORT_TYPE))
                        {
                            tP_PhysConn port = new tP_PhysConn();
                            port.type = Constants.PORT_TYPE;

                            port.Value = connectedAP.apName == Constants.ETH0_CONNECTEDAP_APNAME ? Constants.B01 : Constants.B02;
                            List<tP_PhysConn> physConns = physConn.P.ToList();
                            physConns.Add(port);
                            physConn.P = physConns.ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Error adding PhysConn element. Reason: [{ex.Message}]");
            }
        }
        #endregion Private Methods
    }
}
