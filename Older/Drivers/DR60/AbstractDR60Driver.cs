/*
 * Builds a per-device SCL template from a default ICD file and a cortec string, and migrates older
 * saved configurations up to a newer configuration version. GenerateTemplate first edits the
 * copied file as raw XML (hardware identifier, network plug, per-slot inputs and outputs), saves
 * it, then reopens the same path as an SCL Object to strip recorder functions and unused type
 * templates before serializing again. The Remove helpers decrement the static counters in
 * DR60Constants, which GenerateTemplate resets first and which the Hardware property and the later
 * template pruning read. SaveNewConfiguration edits oldConfig in place, applying the 2.3, 2.2 and
 * 2.1 steps in that order, each gated on version numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Components.Base.Objects;
using Components.Communication.Util;
using Components.IEC61850.Util;
using DR60Configurator.Objects;
using Drivers.DR60;
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;
using OpenSCL;
using GOOSE = Components.GOOSE.Model;
using Object = OpenSCL.Object;

namespace Drivers.DR60
{
    /// <summary>
    /// Holds state written by GenerateTemplate: hardwareVersion plus the CurrentInputs and
    /// VoltageInputs lists, which keep the values of the last generated template until the next
    /// call.
    /// </summary>
    public abstract class AbstractDR60Driver : AbstractDriver
    {
        /// <summary>
        /// Maps slot letters to the numbers used by SetInputsOutputs and GetInputs: C is 1 up to H
        /// at 6, so slots E to H, the ones checked for analog and transducer inputs, are 3 to 6.
        /// </summary>
        protected enum InputsSlots
        {
            C = 1,
            D,
            E,
            F,
            G,
            H
        }

        /// <summary>
        /// Loads the template as an XmlDocument and supplies Manager.XMLManager, the namespace
        /// manager passed to every XPath query here so the scl: prefix resolves.
        /// </summary>
        protected SCLManager Manager = new SCLManager();
        /// <summary>
        /// Set only by GenerateTemplate, to "B" or "A"; stays null until that runs.
        /// </summary>
        protected string hardwareVersion;
        /// <summary>
        /// Binary inputs per slot; six slots of 16 give the 96 that GenerateTemplate starts from.
        /// Also the stride between slots when numbering binary inputs.
        /// </summary>
        private readonly int DefaultQtdBinaryInputs = 16;

        protected AbstractDR60Driver()
            : base()
        {
        }

        /// <summary>
        ///     Groups the inputs and outputs of this hardware.
        /// </summary>
        public override HardwareInfo Hardware
        {
            get
            {
                // Builds a fresh object from the static counters on every read, so it reflects
                // whatever the last GenerateTemplate run left after its removals.
                return new HardwareInfo
                {
                    AnalogInputs = DR60Constants.ACTIVE_ANALOG_INPUTS,
                    BinaryInputs = DR60Constants.ACTIVE_BINARY_INPUTS,
                    TransducerInputs = DR60Constants.ACTIVE_TRANSDUCER_INPUTS
                };
            }
        }

        public override string HardwareVersion
        {
            get
            {
                return hardwareVersion;
            }
        }

        /// <summary>
        ///     Generates a template to the related driver according to the cortec in [fileName].
        /// </summary>
        /// <param name="fileName">template path</param>
        /// <param name="cortec">Cortec, unique identifier to each hardware/device.</param>
        public override bool GenerateTemplate(string fileName, string cortec, Func<Object, tDataTypeTemplates, bool> createTGSNStatistics)
        {
            #region GENERATING TEMPLATE WITH OPTIONS ACCORDING TO CORTEC

            try
            {
                // Starts from a fresh copy of the default ICD, overwriting any file at the target
                // path, so repeated calls never stack edits on an earlier result.
                File.Copy(DefaultICDFileName, fileName, overwrite: true);
                var xmlDoc = Manager.Load(fileName);

                // Locates the Val element of the model DAI inside the LPHD node of the BSE
                // LDevice; the cortec is written there as the hardware identifier.
                var hwId = xmlDoc.SelectSingleNode(string.Format("//scl:{0}[@{1}='{2}']/scl:{3}[@{4}='{5}']",
                    SclNodes.LDEVICE,
                    SclAttributes.INST,
                    "BSE",
                    SclNodes.LN,
                    SclAttributes.LN_CLASS,
                    SclConstants.LPHD_LN_CLASS),
                    Manager.XMLManager)
                                 .SelectSingleNode(string.Format("descendant::scl:{0}[@{1}='{2}']/scl:{3}",
                    "DAI",
                    SclAttributes.NAME,
                    SclConstants.MODEL_DAI_NAME,
                    "Val"),
                    Manager.XMLManager);

                if (hwId != null)
                {
                    // Replaces existing text or, when Val is empty, adds a text node; if no Val is
                    // found the identifier is simply not written.
                    if (hwId.HasChildNodes) hwId.FirstChild.Value = cortec;
                    else hwId.AppendChild(xmlDoc.CreateTextNode(cortec));
                }

                // Resets the shared counters to a fully populated unit (six slots of 16 inputs and
                // 8 outputs, four analog slots of 8, four transducer slots of 8) because every
                // Remove step below subtracts from them; without the reset a second run would keep
                // subtracting from the previous result.
                DR60Constants.ACTIVE_BINARY_INPUTS = 96;
                DR60Constants.ACTIVE_BINARY_OUTPUTS = 48;
                DR60Constants.ACTIVE_ANALOG_INPUTS = 32;
                DR60Constants.ACTIVE_TRANSDUCER_INPUTS = 32;

                // The character at index 5 of the cortec selects the network interface; a cortec
                // shorter than 20 characters makes one of the Substring calls throw, which the
                // outer catch turns into a false result.
                SetHardwareOptions(xmlDoc, cortec.Substring(5, 1));

                // Board codes for slots C to H are read at offsets 6, 8, 10, 12, 14 and 16; their
                // order matches slot numbers 1 to 6 used below.
                string slotC = DriverUtility.GetBoardModel(cortec, 6);
                string slotD = DriverUtility.GetBoardModel(cortec, 8);
                string slotE = DriverUtility.GetBoardModel(cortec, 10);
                string slotF = DriverUtility.GetBoardModel(cortec, 12);
                string slotG = DriverUtility.GetBoardModel(cortec, 14);
                string slotH = DriverUtility.GetBoardModel(cortec, 16);

                // Hardware revision is "B" as soon as any slot holds a B3 or B4 board, otherwise
                // "A".
                hardwareVersion = (slotC == "B3" ||
                                   slotC == "B4" ||
                                   slotD == "B3" ||
                                   slotD == "B4" ||
                                   slotE == "B3" ||
                                   slotE == "B4" ||
                                   slotF == "B3" ||
                                   slotF == "B4" ||
                                   slotG == "B3" ||
                                   slotG == "B4" ||
                                   slotH == "B3" ||
                                   slotH == "B4")
                                  ? "B"
                                  : "A";

                // Each call prunes one slot's analog, transducer and binary entries and lowers the
                // counters; all six must run before the counters are final and checked further
                // down.
                SetInputsOutputs(xmlDoc, slotC, 1);
                SetInputsOutputs(xmlDoc, slotD, 2);
                SetInputsOutputs(xmlDoc, slotE, 3);
                SetInputsOutputs(xmlDoc, slotF, 4);
                SetInputsOutputs(xmlDoc, slotG, 5);
                SetInputsOutputs(xmlDoc, slotH, 6);

                // Only slots E to H are passed because GetInputs numbers analog instances from
                // slot 3 upwards; each slot with an analog board contributes four entries of the
                // requested class.
                CurrentInputs = GetInputs("TCTR", slotE, slotF, slotG, slotH);
                VoltageInputs = GetInputs("TVTR", slotE, slotF, slotG, slotH);

                // The trimmed XML is written back to fileName first, since the next stage builds
                // its Object from that same path.
                using (var outStream = File.CreateText(fileName))
                {
                    xmlDoc.Save(outStream);
                    outStream.Close();
                }
            #endregion
            #region REMOVING NON-FUNCTIONAL LN FROM TEMPLATE

                var new_doc = new Object(fileName, "Ed2");
                // Characters at indexes 18 and 19: the first controls the PMU LDevice, the second
                // is the recorder code handled by SetPrimaryFunctions.
                string primaryFunctions = cortec.Substring(18, 2);
                SetPrimaryFunctions(new_doc, primaryFunctions);

                // A counter at zero means every slot lost the matching entries, so the shared type
                // templates are dropped too; e.g. four slots without analog boards each subtract 4
                // twice, taking 32 to 0.
                if (DR60Constants.ACTIVE_ANALOG_INPUTS == 0)
                {
                    SCLObjectManager.RemoveDataTypeTemplate(new_doc, "TCTR_TYPE");
                    SCLObjectManager.RemoveDataTypeTemplate(new_doc, "TVTR_TYPE");
                }

                // TGSN_TYPE goes only when all four transducer slots were pruned, each subtracting
                // 8 from 32.
                if (DR60Constants.ACTIVE_TRANSDUCER_INPUTS == 0)
                {
                    SCLObjectManager.RemoveDataTypeTemplate(new_doc, "TGSN_TYPE");
                }

                // Reaches zero only when every slot took the remove-all branch of
                // SetInputsOutputs; then both the GGIO_DIGITAL template and the
                // REASON_BINARY_INPUTS private section go.
                if (DR60Constants.ACTIVE_BINARY_INPUTS == 0)
                {
                    SCLObjectManager.RemoveDataTypeTemplate(new_doc, "GGIO_DIGITAL");
                    SCLObjectManager.RemovePrivateSection("REASON_BINARY_INPUTS", new_doc);
                }

                // Reaches zero when every slot lost its 8 outputs, that is when no slot holds a B2
                // or B4 board.
                if (DR60Constants.ACTIVE_BINARY_OUTPUTS == 0)
                {
                    SCLObjectManager.RemoveDataTypeTemplate(new_doc, "GGIO_OUTPUT");
                }

                // SetPrimaryFunctions may have removed the TRE LDevice; if it is still present the
                // caller's callback must return true before the file is serialized, otherwise
                // fileName keeps the XML-stage output without the removals made on new_doc.
                bool tregenerate = SCLObjectManager.GetLDevice("TRE", new_doc) != null;
                if (!tregenerate || (tregenerate && createTGSNStatistics(new_doc, MeasurementDataTypeTemplates)))
                {
                    new_doc.Serialize(fileName);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a short cortec or a missing node, is logged with the
                // cortec and reported as false; the target file may already hold the copied or
                // partly edited template.
                Logger.ErrorException(string.Format("Error generating template to {0}", cortec), e);
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Migrates oldConfig in place toward newConfig's version; newConfig supplies the templates
        /// and private sections that are copied across. Returns false on any exception or when the
        /// MSQI update fails.
        /// </summary>
        public override bool SaveNewConfiguration(Object oldConfig, Object newConfig, string hwRev, string fwVersion = null, GOOSE.ExternalReference oldExternalReference = null)
        {
            try
            {
                DriverUtility.UpdateNewConfiguration(null, oldConfig, hwRev, fwVersion);
                // Only the first IED of each configuration is read and updated.
                var tIED = oldConfig.GetIED(0);

                // Versions are parsed as invariant decimals, e.g. "2.1" gives 2.1m; a missing or
                // non-numeric configVersion throws and the method returns false.
                var oldVersion = decimal.Parse(tIED.configVersion, CultureInfo.InvariantCulture);
                var newVersion = decimal.Parse(newConfig.GetIED(0).configVersion, CultureInfo.InvariantCulture);

                //Updating new configuration version.
                tIED.configVersion = newConfig.GetIED(0).configVersion;

                #region VERSION 2.8.0.1
                // Steps run newest first: with old 2.0 and new 2.3 all three blocks apply, in the
                // order 2.3, 2.2, 2.1; with old 2.2 and new 2.3 only this block applies.
                if (newVersion >= 2.3m &&
                    oldVersion < 2.3m)
                {
                    Logger.Info(string.Format("Updating configuration to version {0}.", 2.3m));

                    //Updating DataTypeTemplates section in the old configuration.
                    var newTypeTemplates = oldConfig.Configuration.DataTypeTemplates;
                    // newTypeTemplates is oldConfig's own DataTypeTemplates; the LCCH_TYPE
                    // LNodeType from newConfig is appended to it when newConfig has one.
                    var lNodeTypes = newTypeTemplates.LNodeType.ToList();
                    if (lNodeTypes != null)
                    {
                        var lNodeType = newConfig.Configuration.DataTypeTemplates.LNodeType.FirstOrDefault(o => o.id == SclConstants.LCCH_TYPE);

                        if (lNodeType != null)
                            lNodeTypes.Add(lNodeType);

                        newTypeTemplates.LNodeType = lNodeTypes.ToArray();
                    }

                    // Saving LCCH settings
                    SaveLCCHSettings(oldConfig, newConfig, NetworkRedundancyType.PRP);
                    // Adds missing Port P elements to PhysConn entries; see AddPhysConnPort.
                    AddPhysConnPort(oldConfig);

                    // A null Private array becomes empty so the network redundancy section from
                    // newConfig can be appended.
                    if (oldConfig.Devices[0].Private == null)
                    {
                        oldConfig.Devices[0].Private = new List<tPrivate>().ToArray();
                    }
                    var privates = oldConfig.Devices[0].Private.ToList();
                    var networkRedundancy = newConfig.Devices[0].Private.FirstOrDefault(o => o.type == SclConstants.REASON_NETWORK_REDUNDANCY);
                    if (networkRedundancy != null)
                    {
                        privates.Add(networkRedundancy);
                    }
                    oldConfig.Devices[0].Private = privates.ToArray();
                }
                #endregion VERSION 2.8.0.1
                #region VERSION 2.8.0.0
                // Binary inputs are migrated before the levelSelect DA is stripped from the type
                // template, since UpdateBinaryInputs reads levelSelect values from the DOIs to
                // recover the voltage level.
                if (newVersion >= 2.2m &&
                    oldVersion < 2.2m)
                {
                    Logger.Info(string.Format("Updating configuration to version {0}.", 2.2m));

                    //Updating binary inputs.
                    UpdateBinaryInputs(oldConfig, newConfig);

                    // Removing levelSelect DataSet member from old configuration.
                    SCLObjectManager.RemoveDaFromDataTypeTemplate(oldConfig, SclConstants.SPS_DEBOUNCER_LN_TYPE, SclAttributes.LEVEL_SELECT);

                    // Removing obsolete levelSelect DataSet member data from BSE LD
                    var ld = SCLObjectManager.GetLDevice("BSE", oldConfig);
                    // Empty DataSets are dropped after filtering, so no BSE DataSet is left
                    // without members.
                    if (ld != null && ld.LN0 != null && ld.LN0.DataSet != null)
                    {
                        foreach (var dataSet in ld.LN0.DataSet)
                        {
                            dataSet.FCDA = dataSet.FCDA.Where(o => o.daName != SclAttributes.LEVEL_SELECT).ToArray();
                        }
                        ld.LN0.DataSet = ld.LN0.DataSet.Where(o => o.FCDA.Count() > 0).ToArray();
                    }

                    // Updating MSQI logical nodes from version 2.7.0.0 to 2.8.0.0
                    if (!UpdateMSQI(oldConfig, newConfig))
                    {
                        // A failed MSQI update aborts the migration, leaving the 2.3 and earlier
                        // 2.2 edits already applied to oldConfig.
                        return false;
                    }
                }
                #endregion VERSION 2.8.0.0
                #region VERSION 2.1.0.0
                // Unlike the other blocks this one checks only the stored version, so it runs
                // whenever oldConfig is below 2.1.
                if (oldVersion < 2.1m)
                {
                    Logger.Info(string.Format("Updating configuration to version {0}.", 2.1m));

                    //Updating company name.
                    var ld = tIED.AccessPoint[0].Server.LDevice.FirstOrDefault(o => o.inst == "BSE");
                    tIED.manufacturer = SclConstants.SCL_MANUFACTURER_NAME;

                    var ln = ld.LN.FirstOrDefault(o => o.lnClass == SclConstants.LPHD_LN_CLASS);

                    if (ln != null)
                    {
                        try
                        {
                            // Writes the manufacturer into the vendor DAI of the DOI named
                            // DOI_PHY_NAME; a missing DOI, DAI or Val throws, is logged, and the
                            // migration continues.
                            ln.DOI.FirstOrDefault(o => o.name == SclConstants.DOI_PHY_NAME).DAI.Where(o => o.name == SclConstants.VENDOR_DAI_NAME).ToList()[0].Val[0].Value = SclConstants.SCL_MANUFACTURER_NAME;
                        }
                        catch (Exception ex)
                        {
                            Logger.ErrorException(string.Format("Error updating company name in {0} DOI: [{1}].", SclConstants.DOI_PHY_NAME, ex.Message), ex);
                        }
                    }

                    // The same manufacturer is written into the vendor DA default of the
                    // name-plate DOType, with the same log-and-continue handling.
                    var id = oldConfig.Configuration.DataTypeTemplates.DOType.FirstOrDefault(o => o.id == SclConstants.LPL_NAME_PLATE_DO_TYPE_ID);
                    try
                    {
                        var da = id.DA.Where(o => o.name == SclConstants.VENDOR_DAI_NAME).ToList()[0];
                        if (da != null)
                        {
                            da.Val[0].Value = SclConstants.SCL_MANUFACTURER_NAME;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorException(string.Format("Error updating company name in {0} DOType: [{1}].", SclConstants.LPL_NAME_PLATE_DO_TYPE_ID, ex.Message), ex);
                    }

                    // Rewrites ExtRef intAddr values on the BSE LDevice to include the subnetwork
                    // name; a false result from it does not stop this step.
                    UpdateExtRef(oldConfig, ld);

                    // Updating old external references to treat the ambiguous situation where ExtRef.subNetwork doesn't exist because gseControl.subNetwork is available.
                    if (oldExternalReference != null)
                    {
                        foreach (var o in oldExternalReference.References.IED.ToList())
                        {
                            foreach (var g in o.gseControl)
                            {
                                // GSE settings held directly on a gseControl are moved into a
                                // single subNetwork entry named SCL_NETWORK_NAME and the direct
                                // fields cleared, so each entry carries its addressing in one
                                // place; entries that already have a subNetwork are left as they
                                // are.
                                if (g.subNetwork == null)
                                {
                                    g.subNetwork = new List<subNetwork>
                                        {
                                            new subNetwork()
                                            {
                                                name = SclConstants.SCL_NETWORK_NAME,
                                                GSEAPPID = g.GSEAPPID,
                                                GSEMACAddress = g.GSEMACAddress,
                                                GSEVLANID = g.GSEVLANID,
                                                GSEVLANPRIORITY = g.GSEVLANPRIORITY
                                            }
                                        }.ToArray();
                                    g.GSEAPPID = g.GSEMACAddress = g.GSEVLANID = g.GSEVLANPRIORITY = null;
                                }
                            }
                        }
                    }

                    // Reference definitions come from MeasurementDataTypeTemplates; matching
                    // entries in oldConfig get their DO or DA arrays replaced by these, only where
                    // both sides exist.
                    var lnType = MeasurementDataTypeTemplates.LNodeType.FirstOrDefault(o => o.id == SclConstants.TVTR_LN_TYPE_ID);
                    var doType1 = MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == SclConstants.ASG_A_RTG_DO_TYPE_ID);
                    var doType2 = MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == SclConstants.ASG_A_SEC_RTG_DO_TYPE_ID);
                    var doType3 = MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == SclConstants.ASG_RAT_DO_TYPE_ID);
                    var doType4 = MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == SclConstants.ASG_V_SEC_RTG_DO_TYPE_ID);

                    var newDataTypeTemplates = oldConfig.Configuration.DataTypeTemplates;
                    var doTypes = newDataTypeTemplates.DOType.ToList();
                    // The ASG_V_SEC_RTG_DO_TYPE_ID definition is appended to oldConfig's DOType
                    // list.
                    doTypes.Add(doType4);
                    newDataTypeTemplates.DOType = doTypes.ToArray();

                    var lnType2 = newDataTypeTemplates.LNodeType.FirstOrDefault(o => o.id == SclConstants.TVTR_LN_TYPE_ID);
                    if (lnType2 != null && lnType != null)
                    {
                        lnType2.DO = lnType.DO;
                    }

                    var doType = newDataTypeTemplates.DOType.FirstOrDefault(o => o.id == SclConstants.ASG_A_RTG_DO_TYPE_ID);
                    if (doType != null && doType1 != null)
                    {
                        doType.DA = doType1.DA;
                    }

                    doType = newDataTypeTemplates.DOType.FirstOrDefault(o => o.id == SclConstants.ASG_A_SEC_RTG_DO_TYPE_ID);
                    if (doType != null && doType2 != null)
                    {
                        doType.DA = doType2.DA;
                    }

                    // Ratio values are later formatted with as many decimals as the StepSize
                    // default of the updated ratio DOType, falling back to one decimal; e.g. a
                    // StepSize of "0.01" gives "F2". This runs after the DA swap so the new
                    // StepSize is used.
                    var stepFormatStr = "F1";
                    doType = newDataTypeTemplates.DOType.FirstOrDefault(o => o.id == SclConstants.ASG_RAT_DO_TYPE_ID);
                    if (doType != null && doType3 != null)
                    {
                        doType.DA = doType3.DA;

                        var stepSize = doType.DA.FirstOrDefault(o => o.name == SclConstants.LN_DAI_NAME_STEP_SIZE).Val[0].Value;
                        // Needs a decimal point in StepSize; a value such as "1" makes the index
                        // throw and the method returns false.
                        var decimalSize = stepSize.Split('.')[1].Length;
                        stepFormatStr = string.Format("F{0}", decimalSize);
                    }

                    // Every TCTR and TVTR in the MET LDevice has its ratio setMag f value
                    // re-rendered with that format, e.g. "100" under F2 becomes "100.00"; each of
                    // these LNs must carry that DOI, SDI and DAI or the lookup throws.
                    var tLDevice = tIED.AccessPoint[0].Server.LDevice.FirstOrDefault(o => o.inst == SclConstants.MET_MES_INSTANCE);
                    var tLnsTCTR = tLDevice.LN.Where(o => o.lnClass == "TCTR").ToList();
                    var tLnsTVTR = tLDevice.LN.Where(o => o.lnClass == "TVTR").ToList();

                    var tLns = tLnsTCTR.Concat(tLnsTVTR);
                    foreach (var tLn in tLns)
                    {
                        var daiRA= tLn.DOI.FirstOrDefault(o => o.name == SclConstants.RATIO_DO_NAME).SDI.FirstOrDefault(o => o.name == SclConstants.SDI_RATIO_SET_MAG_NAME).DAI.FirstOrDefault(o => o.name == SclConstants.LN_DAI_NAME_F);
                        // Accepts only digits, a decimal point and a leading sign; exponents or
                        // group separators make the parse throw.
                        var valRA = decimal.Parse(daiRA.Val[0].Value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
                        daiRA.Val[0].Value = valRA.ToString(stepFormatStr, CultureInfo.InvariantCulture);
                    }

                    // Each TVTR also gets a new DOI named RATIO_VOLTAGE_DO_NAME holding setMag
                    // with an i value of LN_DAI_VALUE_115, appended after its existing DOIs.
                    foreach (var tLnTVTR in tLnsTVTR)
                    {
                        var daiF = SCLObjectManager.CreateDAI(SclConstants.LN_DAI_NAME_I, null, null, SclConstants.LN_DAI_VALUE_115, null);
                        var sdiI = SCLObjectManager.CreateSDI(SclConstants.SDI_RATIO_SET_MAG_NAME, null, new List<tDAI>() { daiF }, null);
                        var doiNew = SCLObjectManager.CreateDOI(SclConstants.RATIO_VOLTAGE_DO_NAME, null, new List<tSDI>() { sdiI }, null);
                        var doisTVTR = tLnTVTR.DOI.ToList();
                        doisTVTR.Add(doiNew);
                        tLnTVTR.DOI = doisTVTR.ToArray();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Error saving new configuration. ", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the editor's binary input settings into the DIG LDevice's GGIO LN; returns true
        /// without changes when that LDevice is absent.
        /// </summary>
        public override bool SaveBinaryInputs(Object configuration, List<BinaryInputObject> binaryInputs)
        {
            try
            {
                var ld = SCLObjectManager.GetLDevice(SclConstants.DIG_INSTANCE, configuration);
                if (ld != null)
                {
                    // Matches lnType case-insensitively. Each input must name an existing DOI with
                    // debouncing and polarity DAIs, otherwise a null reference throws, the method
                    // returns false, and inputs handled before it keep their new values.
                    var ln = ld.LN.FirstOrDefault(o => o.lnType.ToUpper() == SclConstants.DIG_LN_TYPE_ID.ToUpper());
                    foreach (var input in binaryInputs)
                    {
                        var doi = ln.DOI.FirstOrDefault(o => o.name == input.Input);
                        doi.desc = input.Name;
                        // ReSharper disable once PossibleNullReferenceException
                        doi.DAI.FirstOrDefault(o => o.name == SclConstants.DEBOUNCING_TIME_DAI_NAME).Val[0].Value = input.DebouncingTime.ToString();
                        // Polarity is converted with Convert.ToBoolean and stored lowercase, as
                        // XML boolean text.
                        doi.DAI.FirstOrDefault(o => o.name == SclConstants.POLARITY_DAI_NAME).Val[0].Value = Convert.ToBoolean(input.Polarity).ToString().ToLower();
                        
                        // levelSelect is optional here, since the 2.2 migration removes it; when
                        // present, a Level of 24 becomes "true" and any other level "false".
                        var it = doi.DAI.FirstOrDefault(o => o.name == SclConstants.LEVEL_SELECT_DAI_NAME);
                        if (it != null)
                        {
                            it.Val[0].Value = (input.Level == 24).ToString().ToLower();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.ErrorException("Error saving Binary Inputs.", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the binary inputs voltage level from the levelSelect attributes to the binary inputs private section.
        /// </summary>
        /// <param name="oldConfig"> Old configuration</param>
        /// <param name="newConfig"> New configuration</param>
        /// <returns>Returns true when everything has occurred successfully. Otherwise it will return false.</returns>
        private bool UpdateBinaryInputs(Object oldConfig, Object newConfig)
        {
            #region Updating levelSelect Value
            try
            {
                var ldOld = SCLObjectManager.GetLDevice(SclConstants.DIG_INSTANCE, oldConfig);
                // No DIG LDevice or no LNs means nothing to migrate, which counts as success.
                if (ldOld == null || ldOld.LN == null)
                    return true; // No binary inputs

                tLN lnOld = ldOld.LN.FirstOrDefault(o => o.lnType.ToUpper() == SclConstants.DIG_LN_TYPE_ID.ToUpper());
                if (lnOld != null && lnOld.DOI != null)
                {
                    // One level is kept for the whole unit: 250 unless a levelSelect is found, and
                    // each DOI that has one overwrites it, so the last such DOI decides. "true"
                    // maps to 24, "false" to 250, and other text makes Boolean.Parse throw.
                    int level = 250;
                    foreach (tDOI doi in lnOld.DOI)
                    {
                        var daiOld = doi.DAI.FirstOrDefault(o => o.name == SclAttributes.LEVEL_SELECT); // Searching for levelSelect DataAttribute
                        if (daiOld != null && daiOld.Val != null)
                        {
                            level = Boolean.Parse(daiOld.Val[0].Value) ? 24 : 250;
                        }

                        // Removing obsolete levelSelect DataAttribute
                        doi.DAI = doi.DAI.Where(o => o.name != SclAttributes.LEVEL_SELECT).ToArray();
                    }

                    // The REASON_BINARY_INPUTS private from newConfig must be on oldConfig before
                    // SaveBinaryInputsPrivateData runs, since that method looks the section up on
                    // the configuration it is given.
                    if (oldConfig.Devices[0].Private == null)
                    {
                        oldConfig.Devices[0].Private = new List<tPrivate>().ToArray();
                    }
                    var privates = oldConfig.Devices[0].Private.ToList();
                    var newPrivate = newConfig.Devices[0].Private.FirstOrDefault(o => o.type == SclConstants.REASON_BINARY_INPUTS);
                    if (newPrivate != null)
                    {
                        privates.Add(newPrivate);
                    }
                    oldConfig.Devices[0].Private = privates.ToArray();

                    // Writes the recovered level into all six slot fields of that section.
                    SaveBinaryInputsPrivateData(oldConfig, level);
                }
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Error updating binary inputs voltage levels. Reason: [{0}].", e.Message), e);
                return false;
            }
            #endregion Updating levelSelect Value

            return true;
        }
        
        /// <summary>
        /// Inserts the subnetwork name after the first colon-separated field of each ExtRef
        /// intAddr, e.g. "A:B:C" becomes "A;" plus SCL_NETWORK_NAME plus ":B:C"; a value with no
        /// colon, "A", becomes "A;" plus the name and a trailing colon. No Inputs means no change;
        /// a null LN0 or intAddr throws and yields false.
        /// </summary>
        private bool UpdateExtRef(Object oldConfig, tLDevice device)
        {
            try
            {
                var inputs = device.LN0.Inputs;
                var extRefs = inputs == null ? new List<tExtRef>() : inputs.ExtRef.ToList();
                foreach (var extRef in extRefs)
                {
                    var values = extRef.intAddr.Split(':');
                    extRef.intAddr = string.Format("{0};{1}:{2}", values[0], SclConstants.SCL_NETWORK_NAME, string.Join(":", values.ToList().GetRange(1, values.Count() - 1)));
                }
            }
            catch (Exception e)
            {
                Logger.ErrorException(string.Format("Error updating new configuration, adding subNetwork name in the intAddr attribute on ExtRef node [{0}].", e.Message), e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a d DAI to the sequence SDIs of every MSQI LN in the MET LDevice and then the PMU
        /// LDevice, and refreshes the SEQ DOType. Returns true when the MET LDevice is missing,
        /// without looking at PMU.
        /// </summary>
        private bool UpdateMSQI(Object oldConfig, Object newConfig)
        {
            try
            {
                var ldOld = SCLObjectManager.GetLDevice(SclConstants.MET_MES_INSTANCE, oldConfig);
                int metIndex = 0;
                int metMaxIndex = 0;
                int pmuMaxIndex = 0;

                if (ldOld == null || ldOld.LN == null)
                    return true; // No METER LDevice

                // MET LNs are listed before PMU LNs, which fixes the order the indexes below are
                // handed out in.
                List<tLN> tLns = ldOld.LN.Where(o => o.lnClass == SclConstants.MSQI_LN_TYPE_ID).ToList();
                ldOld = SCLObjectManager.GetLDevice(SclConstants.PROT_PMU_INSTANCE, oldConfig); // Load PMU specific LDevice
                if (ldOld != null && ldOld.LN != null)
                {
                    tLns.AddRange(ldOld.LN.Where(o => o.lnClass == SclConstants.MSQI_LN_TYPE_ID).ToList());
                }

                foreach (tLN tLn in tLns)
                {
                    // An lnType containing "PMU" selects the PMU counter; type picks which
                    // sequences receive the DAI: voltage LNs skip the current sequence, current
                    // LNs skip the voltage sequence, any other type gets both.
                    string carrier = tLn.lnType.Contains("PMU") ? "PMU" : "MET";
                    string type = "complete";
                    switch (tLn.lnType)
                    {
                        case SclConstants.MSQI_VOL_LN_TYPE_ID:
                        case SclConstants.MSQI_PMU_VOL_LN_TYPE_ID:
                            type = "voltage";
                            break;
                        case SclConstants.MSQI_CUR_LN_TYPE_ID:
                        case SclConstants.MSQI_PMU_CUR_LN_TYPE_ID:
                            type = "current";
                            break;
                    }

                    // Each carrier numbers its LNs from 0 in list order, e.g. MET, MET, PMU gives
                    // indexes 0, 1 and 0.
                    if (carrier == "MET")
                    {
                        metIndex = metMaxIndex;
                        metMaxIndex++;
                    }
                    else if (carrier == "PMU")
                    {
                        metIndex = pmuMaxIndex;
                        pmuMaxIndex++;
                    }

                    if (type != "voltage")
                    {
                        AddDaiD(oldConfig, carrier, SclConstants.MSQI_SEQ_A_DOI_NAME, SclConstants.MSQI_SDI_SEQ_NAME_c1, tLn, metIndex);
                        AddDaiD(oldConfig, carrier, SclConstants.MSQI_SEQ_A_DOI_NAME, SclConstants.MSQI_SDI_SEQ_NAME_c2, tLn, metIndex);
                        AddDaiD(oldConfig, carrier, SclConstants.MSQI_SEQ_A_DOI_NAME, SclConstants.MSQI_SDI_SEQ_NAME_c3, tLn, metIndex);
                    }
                    if (type != "current")
                    {
                        AddDaiD(oldConfig, carrier, SclConstants.MSQI_SEQ_V_DOI_NAME, SclConstants.MSQI_SDI_SEQ_NAME_c1, tLn, metIndex);
                        AddDaiD(oldConfig, carrier, SclConstants.MSQI_SEQ_V_DOI_NAME, SclConstants.MSQI_SDI_SEQ_NAME_c2, tLn, metIndex);
                        AddDaiD(oldConfig, carrier, SclConstants.MSQI_SEQ_V_DOI_NAME, SclConstants.MSQI_SDI_SEQ_NAME_c3, tLn, metIndex);
                    }
                }

                // Add SEQ DOType
                var oldDataTypes = oldConfig.Configuration.DataTypeTemplates;
                // Only when oldConfig already defines SEQ: its SDO is replaced by the measurement
                // template's and the CMV_SEQ DOType is appended; a missing measurement SEQ throws
                // and yields false.
                var oldDoType = oldDataTypes.DOType.FirstOrDefault(o => o.id == "SEQ");
                if (oldDoType != null)
                {
                    var newDoType = MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == "SEQ");
                    var newCmvDoType = MeasurementDataTypeTemplates.DOType.FirstOrDefault(o => o.id == SclConstants.CMV_SEQ_DO_TYPE_ID);
                    oldDoType.SDO = newDoType.SDO;
                    var doTypes = oldDataTypes.DOType.ToList();
                    doTypes.Add(newCmvDoType);
                    oldDataTypes.DOType = doTypes.ToArray();
                }
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Error updating MSQI logical nodes. Reason: [{0}].", e.Message), e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends one d DAI, built by SCLObjectManager.CreateDDAI, to the SDI named sdiName under
        /// the DOI named seq. A missing DOI or a DOI without SDIs is skipped; any exception is
        /// logged and returns false.
        /// </summary>
        private bool AddDaiD(Object config, string device, string seq, string sdiName, tLN lnMSQI, int dataIndex)
        {
            try
            {
                // The length argument is 16 when device equals MET_MES_INSTANCE and 30 otherwise;
                // isU stays 0 unless device and seq match one of the two pairs below that set it
                // to 1.
                int lenDA = device == SclConstants.MET_MES_INSTANCE ? 16 : 30;
                int isU = 0;

                if (device == SclConstants.MET_MES_INSTANCE)
                {
                    if (seq == SclConstants.SEQ_A) isU = 1;
                    else if (seq == SclConstants.SEQ_V) isU = 0;
                }
                else if (device == SclConstants.PROT_PMU_INSTANCE)
                {
                    if (seq == SclConstants.SEQ_A) isU = 0;
                    else if (seq == SclConstants.SEQ_V) isU = 1;
                }

                // c1 gives the "+" labels with "12", c2 the "-" labels with "13", c3 the "0"
                // labels with "14"; any other SDI name keeps the c1 values. The IS labels are used
                // only when seq equals SEQ_A.
                string sumVal = seq == SclConstants.SEQ_A ? "IS+" : "VS+";
                string positiveVal = "12"; 

                switch (sdiName)
                {
                    case SclConstants.MSQI_SDI_SEQ_NAME_c2:
                        sumVal = seq == SclConstants.SEQ_A ? "IS-" : "VS-";
                        positiveVal = "13";
                        break;
                    case SclConstants.MSQI_SDI_SEQ_NAME_c3:
                        sumVal = seq == SclConstants.SEQ_A ? "IS0" : "VS0";
                        positiveVal = "14";
                        break;
                }

                var doi = lnMSQI.DOI.FirstOrDefault(o => o.name == seq);
                if (doi != null && doi.SDI != null)
                {
                    // First throws when no SDI has that name; the exception is logged and the call
                    // returns false.
                    var sdi = doi.SDI.First(o => o.name == sdiName);
                    if (sdi != null && sdi.DAI != null)
                    {
                        var dais = sdi.DAI.ToList();
                        dais.Add(SCLObjectManager.CreateDDAI(lenDA, dataIndex, isU, positiveVal, sumVal));
                        sdi.DAI = dais.ToArray();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Error adding the node d into MSQI logical node (lnType = {0} and inst = {1}). Reason: [{2}].", lnMSQI.lnType, lnMSQI.inst, e.Message), e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists the four analog inputs a slot contributes for one LN class, or none when ioOption
        /// is not an analog board type. Instances start at 4*(slot-3)+1; TCTR uses prefix numbers 1
        /// to 4 and addresses from 8*(slot-3), TVTR prefix numbers 5 to 8 and addresses 4 higher.
        /// E.g. slot 4 (F) with TVTR gives prefixes F5 to F8, instances 5 to 8, addresses 12 to 15.
        /// </summary>
        protected List<TXTRInputObject> GetInputs(string lnClass, string ioOption, int slot)
        {
            List<TXTRInputObject> inputs = new List<TXTRInputObject>();
            string modulePrefix = ((InputsSlots) slot).ToString();
            try
            {
                if (DR60Constants.AnalogInputsType.Contains(ioOption))
                {
                    int inst = 4 * (slot - 3) + 1;
                    int prefixNumber = lnClass == HardwareConstants.TCTR ? 1 : 5; // 1 ... 4 or 5 ... 8
                    int dataAddress = 8 * (slot - 3);
                    dataAddress = lnClass == HardwareConstants.TCTR ? dataAddress : dataAddress + 4; // 0 ... 3 or 4 ... 7

                    foreach (var countId in Enumerable.Range(inst, 4))
                    {
                        inputs.Add(
                            new TXTRInputObject
                            {
                                LnClass = lnClass,
                                Instance = countId.ToString(),
                                DataAddr = dataAddress++,
                                Prefix = modulePrefix + (prefixNumber++)
                            });
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and whatever was collected so far is returned.
                Logger.ErrorException(string.Format("Error getting {0} inputs of slot {1}.", lnClass, modulePrefix), e);
            }

            return inputs;
        }

        /// <summary>
        /// Concatenates slots E, F, G and H in that order, so data addresses rise with slot
        /// position.
        /// </summary>
        protected List<TXTRInputObject> GetInputs(string lnClass, string ioOptionSlotE, string ioOptionSlotF, string ioOptionSlotG,
            string ioOptionSlotH)
        {
            return GetInputs(lnClass, ioOptionSlotE, (int)InputsSlots.E).Concat(GetInputs(lnClass, ioOptionSlotF, (int)InputsSlots.F))
                .Concat(GetInputs(lnClass, ioOptionSlotG, (int)InputsSlots.G)).Concat(GetInputs(lnClass, ioOptionSlotH, (int)InputsSlots.H))
                .ToList();
        }

        /// <summary>
        ///     Removes a specific BIC or BOC [lnType] reference from the [xmlDoc].
        /// </summary>
        /// <param name="xmlDoc">Template document</param>
        /// <param name="lnType">Any BIC/BOC lnType: GGIO_DIGITAL, GGIO_OUTPUT</param>
        /// <param name="inst">Logical Node instance: 1 ... 16 (BIs), 1 ... 8 (BOs)</param>
        private void RemoveBIsBOs(XmlDocument xmlDoc, string lnType, string inst)
        {
            try
            {
                // Finds the DOI named IND_LN_PREFIX plus inst inside an LN of that lnType, and the
                // DO of the same name in the LNodeType whose id is lnType; the same string
                // addresses both.
                var lnDigital = xmlDoc.SelectSingleNode(string.Format("descendant::scl:{0}[@{1}='{2}']/scl:{3}[@{4}='{5}{6}']", SclConstants.LN, SclConstants.LN_TYPE, lnType, SclConstants.DOI, SclConstants.NAME, SclConstants.IND_LN_PREFIX, inst), Manager.XMLManager);
                var doDigital = xmlDoc.SelectSingleNode(string.Format("descendant::scl:{0}[@{1}='{2}']/scl:{3}[@{4}='{5}{6}']", SclConstants.LNODETYPE, SclAttributes.ID, lnType, SclConstants.DO, SclConstants.NAME, SclConstants.IND_LN_PREFIX, inst), Manager.XMLManager);

                if (lnDigital != null)
                {
                    var type = lnDigital.ParentNode;
                    type.RemoveChild(lnDigital);
                    // Removing the last DOI also removes its now-empty LN element.
                    if (type.ChildNodes.Count == 0) type.ParentNode.RemoveChild(type);
                }
                if (doDigital != null)
                {
                    doDigital.ParentNode.RemoveChild(doDigital);
                }
            }
            catch (Exception e)
            {
                Logger.ErrorException(
                    string.Format("Error removing binary inputs/outuputs: lnType [{0}], inst [{1}].", lnType, inst), e);
            }
        }

        /// <summary>
        /// Deletes the LN with the given lnType and inst from an LDevice, plus the type template
        /// when removeLNodeType is set; a missing LDevice leaves everything, including the
        /// template, in place.
        /// </summary>
        private void RemoveRDRE(Object defaultConfig, string deviceInst, string lnType, string inst, bool removeLNodeType)
        {
            try
            {
                var ldevice = SCLObjectManager.GetLDevice(deviceInst, defaultConfig);
                if (ldevice != null)
                {
                    tLN lnTypeRDRE = ldevice.LN.FirstOrDefault(o => o.lnType == lnType && o.inst == inst);
                    if (lnTypeRDRE != null)
                    {
                        List<tLN> lstTypeRDRE = ldevice.LN.ToList();
                        lstTypeRDRE.Remove(lnTypeRDRE);
                        ldevice.LN = lstTypeRDRE.ToArray();
                    }

                    if (removeLNodeType)
                    {
                        SCLObjectManager.RemoveDataTypeTemplate(defaultConfig, lnType);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.ErrorException(string.Format("Error removing RDRE ({0}) references.", lnType), e);
            }
        }
        
        /// <summary>
        ///     Remove references to analog inputs according to [lnType] and [slot].
        /// </summary>
        /// <param name="xmlDoc">Template document</param>
        /// <param name="lnType">Any transducer module lnType: TCTR_TYPE, TVTR_TYPE</param>
        /// <param name="slot">Slot Identifier: 3, 4, 5, 6</param>
        private void RemoveAnalogInputs(XmlDocument xmlDoc, string lnType, int slot)
        {
            try
            {
                // Instances for a slot start at 4*(slot-3)+1, e.g. slot 5 selects inst 9 to 12.
                int inst = 4 * (slot - 3) + 1;
                // The counter drops by 4 whether or not matching LNs exist in the template.
                DR60Constants.ACTIVE_ANALOG_INPUTS -= 4;
                // XPath relational operators compare the inst attribute as a number, so the quoted
                // lower bound still acts as a numeric range.
                XmlNodeList lNodes = xmlDoc.SelectNodes(string.Format("descendant::scl:{0}[@{1}='{2}' and @{3}>='{4}' and @{3} < {5}]", SclConstants.LN, SclConstants.LN_TYPE, lnType, SclConstants.INST, inst, inst + 4), Manager.XMLManager);
                if (lNodes != null && lNodes.Count > 0)
                {
                    // Matches are removed from the first match's parent LDevice. That LDevice is
                    // removed when it becomes empty, or when it has one child left and an
                    // LLN0-typed LN0 exists anywhere in the document.
                    var lType = lNodes[0].ParentNode;
                    //Remove Logical Nodes.
                    foreach (XmlNode lNode in lNodes) lType.RemoveChild(lNode);
                    if (lType != null)
                    {
                        //Remove Logical Node Type Templates.
                        if (lType.ChildNodes.Count == 0 ||
                            (lType.ChildNodes.Count == 1 &&
                             xmlDoc.SelectSingleNode(string.Format("descendant::scl:{0}[@{1}='{2}']", SclConstants.LN0, SclConstants.LN_TYPE, SclConstants.LLN0_LN_TYPE_ID), Manager.XMLManager) != null))
                            lType.ParentNode.RemoveChild(lType);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.ErrorException(
                    string.Format("Error removing analog inputs: lnType [{0}], slot [{1}].", lnType, slot), e);
            }
        }

        /// <summary>
        ///     Removes references to transducer inputs according to the specified [slot].
        /// </summary>
        /// <param name="xmlDoc">Template document</param>
        /// <param name="slot">Slot Identifier: 3, 4, 5, 6</param>
        private void RemoveTransducerInputs(XmlDocument xmlDoc, int slot)
        {
            try
            {
                // Transducer instances come in blocks of 8: slot 3 selects 1 to 8, slot 6 selects
                // 25 to 32; the counter drops by 8 per call, and the LDevice cleanup follows the
                // same rule as RemoveAnalogInputs.
                int inst = 8 * (slot - 3) + 1;
                DR60Constants.ACTIVE_TRANSDUCER_INPUTS -= 8;
                XmlNodeList lNodes = xmlDoc.SelectNodes(string.Format("descendant::scl:{0}[@{1}='{2}' and @{3}>='{4}' and @{3} < {5}]", SclConstants.LN, SclConstants.LN_TYPE, SclConstants.TGSN_LN_TYPE_ID, SclConstants.INST, inst, inst + 8), Manager.XMLManager);
                if (lNodes != null && lNodes.Count > 0)
                {
                    var lType = lNodes[0].ParentNode;
                    //Remove Logical Nodes.
                    foreach (XmlNode lNode in lNodes) lType.RemoveChild(lNode);
                    if (lType != null)
                    {
                        //Remove Logical Node Type Templates.
                        if (lType.ChildNodes.Count == 0 ||
                            (lType.ChildNodes.Count == 1 &&
                             xmlDoc.SelectSingleNode(string.Format("descendant::scl:{0}[@{1}='{2}']", SclConstants.LN0, SclConstants.LN_TYPE, SclConstants.LLN0_LN_TYPE_ID), Manager.XMLManager) != null))
                            lType.ParentNode.RemoveChild(lType);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.ErrorException(
                    string.Format("Error removing transducer inputs: lnType [{0}], slot [{1}].", SclConstants.TGSN_LN_TYPE_ID, slot), e);
            }
        }

        /// <summary>
        ///     Removes references to inputs/outputs according to the specified [slot].
        /// </summary>
        /// <param name="xmlDoc">Template document</param>
        /// <param name="ioOption">I/O option installed: XX, B1, B2, B3, B4, T1, T2, DC</param>
        /// <param name="slot">Slot Identifier: 1, 2, 3, 4, 5, 6</param>
        private void SetInputsOutputs(XmlDocument xmlDoc, string ioOption, int slot)
        {
            //Checks whether analog inputs are installed.
            if (!DR60Constants.AnalogInputsType.Contains(ioOption) && slot > 2)
            {
                // Slots 1 and 2 (C and D) are never pruned for analog or transducer inputs; from
                // slot 3 up, a board not listed in AnalogInputsType loses its TCTR and TVTR LNs.
                RemoveAnalogInputs(xmlDoc, "TCTR_TYPE", slot);
                RemoveAnalogInputs(xmlDoc, "TVTR_TYPE", slot);
            }

            //Checks whether transducer inputs are installed.
            if (ioOption != "DC" && slot > 2)
            {
                // Only a "DC" board keeps transducer inputs.
                RemoveTransducerInputs(xmlDoc, slot);
            }

            //Checks binary inputs/outputs.
            switch (ioOption)
            {
                // Any option other than B1 to B4, including "DC", T1 and T2, takes this branch:
                // all 16 binary inputs of the slot go, e.g. slot 2 removes indexes 17 to 32 of
                // GGIO_DIGITAL, and the outputs are then removed as well.
                case "XX":
                default:
                    { //Remove all
                        DR60Constants.ACTIVE_BINARY_INPUTS -= DefaultQtdBinaryInputs;
                        int binaryIni = DefaultQtdBinaryInputs * (slot - 1);
                        for (int i = binaryIni + 1; i <= binaryIni + DefaultQtdBinaryInputs; i++)
                        { //1 ... 16
                            RemoveBIsBOs(xmlDoc, "GGIO_DIGITAL", i.ToString());
                        }
                        // C# has no fall-through between non-empty cases, so goto case carries the
                        // remove-all branch into output removal.
                        goto case "B1";
                    }
                case "B1":
                case "B3":
                    {//Remove all BOs
                        // B1 and B3 keep their binary inputs but lose the slot's 8 outputs; output
                        // indexes use a stride of 16 per slot, so slot 2 removes indexes 17 to 24.
                        DR60Constants.ACTIVE_BINARY_OUTPUTS -= 8;
                        int outputIni = 16 * (slot - 1);
                        for (int i = outputIni + 1; i <= outputIni + 8; i++)
                        { //1 ... 8
                            RemoveBIsBOs(xmlDoc, "GGIO_OUTPUT", i.ToString());
                        }
                        break;
                    }
                case "B2":
                case "B4":
                    { //Remove 10 BIs
                        // B2 and B4 keep the first 6 inputs and all outputs, removing the other 10
                        // inputs; e.g. slot 1 removes indexes 7 to 16.
                        int binaryInputsBySlot = (DefaultQtdBinaryInputs - 6);
                        int binaryIni = DefaultQtdBinaryInputs * (slot - 1) + 6 + 1;
                        DR60Constants.ACTIVE_BINARY_INPUTS -= binaryInputsBySlot;
                        for (int i = binaryIni; i < binaryIni + binaryInputsBySlot; i++)
                        {
                            RemoveBIsBOs(xmlDoc, "GGIO_DIGITAL", i.ToString());
                        }
                        break;
                    }
            }
        }
        
        /// <summary>
        ///     Removes optional network interface according to the provided [option] parameter value by searching
        ///     the corresponding P type in the loaded template document.
        /// </summary>
        /// <param name="xmlDoc">Template document</param>
        /// <param name="option">Network interface option due to the Cortec: E for Electrical or O for Optical</param>
        private void SetHardwareOptions(XmlDocument xmlDoc, string option)
        {
            try
            {
                // Option "E" keeps RJ45 by removing LC plugs; any other option removes RJ45 plugs.
                string networkToRemove = option == "E" ? "LC" : "RJ45";
                var pToRemove = xmlDoc.SelectSingleNode(String.Format("//scl:{0}", SclNodes.COMMUNICATION), Manager.XMLManager)
                    .SelectNodes(String.Format("descendant::scl:{0}[@{1}='{2}']", SclNodes.PHYS_CONN_P_ELEMENT, SclAttributes.TYPE, "Plug"), Manager.XMLManager);

                // Each P of type Plug whose text matches, ignoring case, has its parent PhysConn
                // removed; a missing Communication element throws and is only logged.
                foreach (XmlNode node in pToRemove)
                {
                    if (node.FirstChild.Value.ToUpper() == networkToRemove.ToUpper())
                        node.ParentNode.ParentNode.RemoveChild(node.ParentNode);
                }
            }
            catch (Exception e)
            {
                Logger.ErrorException(string.Format("Error setting network interface according to Cortec [{0}].", option), e);
            }
        }

        /// <summary>
        /// Removes non-functional features from the template file.
        /// </summary>
        /// <param name="defaultConfig">SCL Object Configuration</param>
        /// <param name="primaryOption"> String containing primary options according to the Cortec</param>
        private void SetPrimaryFunctions(Object defaultConfig, string primaryOption)
        {
            const string recDevice = "REC";
            const string treDevice = "TRE";
            const string recWaveform = "RDRE_WAVEFORM_TYPE";
            const string recDisturbance = "RDRE_DISTURBANCE_TYPE";
            const string treDigital = "RDRE_TREND_TYPE";

            // A first character of "0" removes the PMU LDevice; any other value keeps it. The rest
            // of the string is the recorder code.
            string integratedProtection = primaryOption.Substring(0, 1);
            string recorderCode = primaryOption.Substring(1);

            // PMU Traces/Disturbance Report
            if (integratedProtection == "0")
            {
                //Removing PMU LDevice instance.
                SCLObjectManager.RemoveLDevice(SclConstants.PROT_PMU_INSTANCE, defaultConfig);
            }

            // Recorder functions
            List<string> codeList = Enumerable.Range(0, 15).Select(x => x.ToString("X")).ToList();
            // codeList holds single hex digits "0" to "E" from Range(0, 15); each disabled list is
            // that set minus the codes enabling a function, so a code is disabled for a function
            // when it is absent from that function's option list.
            List<string> waveformDis = codeList.Except(DR60Constants.CortecWaveformOptions).ToList();
            List<string> disturbanceDis = codeList.Except(DR60Constants.CortecDisturbanceOptions).ToList();
            List<string> continuousDis = codeList.Except(DR60Constants.CortecContinuousDisturbanceOptions).ToList();
            List<string> trendDis = codeList.Except(DR60Constants.CortecTrendOptions).ToList();

            bool hasDigitalDisturbance = disturbanceDis.Contains(recorderCode);
            bool hasDigitalContinuous = continuousDis.Contains(recorderCode);
            // Disturbance instances 1 and 2 share RDRE_DISTURBANCE_TYPE, so the template is
            // removed only when both are disabled; otherwise the remaining instance still needs
            // it.
            bool hasDigital = hasDigitalDisturbance && hasDigitalContinuous;

            //Removing waveform.
            if (waveformDis.Contains(recorderCode))
                RemoveRDRE(defaultConfig, recDevice, recWaveform, "1", true);
            //Removing disturbance.
            if (hasDigitalDisturbance)
                RemoveRDRE(defaultConfig, recDevice, recDisturbance, "1", hasDigital);
            //Removing continuous disturbance.
            if (hasDigitalContinuous)
                RemoveRDRE(defaultConfig, recDevice, recDisturbance, "2", hasDigital);
            //Removing trend.
            if (trendDis.Contains(recorderCode))
            {
                // Removing the TRE LDevice here is what makes GenerateTemplate skip the TGSN
                // statistics callback.
                RemoveRDRE(defaultConfig, treDevice, treDigital, "1", true);
                SCLObjectManager.RemoveLDevice(treDevice, defaultConfig);
            }
        }
        
        /// <summary>
        /// Updates the attribute name of elements' collection in a xDoc.
        /// </summary>
        /// <param name="xDoc">XML Document in memory</param>
        /// <param name="lnType">Name of the logical node</param>
        private void UpdateAnalogInputsNames(XDocument xDoc, string lnType)
        {
            // Renumbers inst to 1, 2, 3 and so on in document order across every LN of that
            // lnType; an LN without an lnType attribute makes the filter throw.
            List<XElement> firstDescendantWithLNType = xDoc.Descendants(XName.Get(SclNodes.LN,
                SclConstants.IECNAMESPACE)).Where(nodeLN => nodeLN.Attribute("lnType").Value == lnType).ToList<XElement>();
            if (firstDescendantWithLNType != null)
            {
                int i = 0;
                foreach (XElement nodeLNType in firstDescendantWithLNType)
                {
                    nodeLNType.SetAttributeValue(SclAttributes.INST, String.Format("{0}", ++i));
                }
            }
        }

        /// <summary>
        /// Updates the attribute name for DOI and DO data elements (DITypes) in a xDoc.
        /// </summary>
        /// <param name="xDoc">XML Document in memory</param>
        /// <param name="lnType">Name of the logical node</param>
        protected void UpdateDigitalInputsOutputsName(XDocument xDoc, string lnType)
        {
            // Only the first LN of that lnType and the LNodeType with that id are renumbered; DOIs
            // and DOs whose names start with IND_LN_PREFIX get consecutive numbers from 1 in
            // document order, e.g. suffixes 1, 3, 7 become 1, 2, 3. The two lists are numbered
            // separately and stay aligned only if they hold the same members in the same order.
            var ln = xDoc.Descendants(XName.Get(SclNodes.LN, SclConstants.IECNAMESPACE)).Where(nodeLN => nodeLN.Attribute(SclAttributes.LN_TYPE).Value == lnType)
                        .FirstOrDefault<XElement>();
            var lnType2 = xDoc.Descendants(XName.Get(SclNodes.LNODETYPE, SclConstants.IECNAMESPACE)).Where(nodeType => nodeType.Attribute(SclAttributes.ID).Value == lnType).FirstOrDefault<XElement>();
            if (ln != null)
            {
                var doiList = ln.Descendants(XName.Get(SclConstants.DOI, SclConstants.IECNAMESPACE)).Where(nodeDOI => nodeDOI.Attribute(SclAttributes.NAME).Value.StartsWith(SclConstants.IND_LN_PREFIX)).ToList();
                if (doiList != null && doiList.Count > 0)
                    UpdateInd(doiList, SclAttributes.NAME);
            }
            if (lnType2 != null)
            {
                var doList = lnType2.Descendants(XName.Get(SclConstants.DO, SclConstants.IECNAMESPACE)).Where(nodeDO => nodeDO.Attribute(SclAttributes.NAME).Value.StartsWith(SclConstants.IND_LN_PREFIX)).ToList();
                if (doList != null && doList.Count > 0)
                    UpdateInd(doList, SclAttributes.NAME);
            }
        }

        /// <summary>
        /// Replaces the BinaryInputs element inside the REASON_BINARY_INPUTS private of the first
        /// device with one whose six slot levels all equal level. A null Private array or an empty
        /// section leaves the configuration unchanged; failures are logged, never thrown.
        /// </summary>
        protected void SaveBinaryInputsPrivateData(Object configuration, int level)
        {
            string errorMsg = String.Format("Unable to save data in the {0} private section.", SclConstants.REASON_BINARY_INPUTS);
            try
            {
                if (configuration.Devices[0].Private == null)
                {
                    return;
                }

                // The private type is upper-cased before it is compared with the constant.
                var privateRI = configuration.Devices[0].Private.FirstOrDefault(o => o.type.ToUpper() == SclConstants.REASON_BINARY_INPUTS);

                if (privateRI == null || privateRI.Any == null || privateRI.Any.Length == 0)
                {
                    Logger.Info(String.Format("{0}: [section not found].", errorMsg));
                    return;
                }

                // Build BinaryInputs XML from current objects.
                var binaryInputs = new tBinaryInputs(); // Binary inputs data from hardware.
                binaryInputs.voltageLevelC = binaryInputs.voltageLevelD = binaryInputs.voltageLevelE = binaryInputs.voltageLevelF = binaryInputs.voltageLevelG =
                    binaryInputs.voltageLevelH = level;
                // XmlSerializer writes a value field only when its matching Specified flag is
                // true, so all six are set.
                binaryInputs.voltageLevelCSpecified = binaryInputs.voltageLevelDSpecified = binaryInputs.voltageLevelESpecified = binaryInputs.voltageLevelFSpecified =
                    binaryInputs.voltageLevelGSpecified = binaryInputs.voltageLevelHSpecified = true;

                var serializer = new XmlSerializer(typeof(tBinaryInputs));
                var xmlDoc = new XmlDocument();
                var namespaces = new XmlSerializerNamespaces();
                namespaces.Add(SclConstants.GE_NAMESPACE_PREFIX, SclConstants.GE_NAMESPACE);

                using (var sw = new StringWriter())
                {
                    using (XmlWriter writer = XmlWriter.Create(sw))
                    {
                        serializer.Serialize(writer, binaryInputs, namespaces);
                        // The serialized text is reloaded so it can be placed in the Any array as
                        // an XmlNode; the expected shape is an XML declaration followed by the
                        // prefixed BinaryInputs root, hence the check for two child nodes.
                        xmlDoc.LoadXml(sw.ToString());
                        var nodes = xmlDoc.ChildNodes;
                        string element = String.Format("{0}:{1}", SclConstants.GE_NAMESPACE_PREFIX, SclConstants.BINARY_INPUTS);
                        if (nodes.Count == 2 && nodes[1].Name == element)
                        {
                            // If several Any entries share the element name the last one is
                            // replaced; if none does, nothing changes.
                            int index = -1;
                            for (int i = 0; i < privateRI.Any.Count(); i++)
                            {
                                if (privateRI.Any[i].Name == element)
                                {
                                    index = i;
                                }
                            }

                            if (index >= 0)
                            {
                                privateRI.Any[index] = nodes[1];
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(String.Format("{0}. Reason: [{1}]", errorMsg, e.Message));
            }
        }

        /// <summary>
        /// Updates the attribute name of elements' collection in a collection.
        /// </summary>
        /// <param name="elements">Collection of IEC elements</param>
        /// <param name="attribute">Attribute of the element</param>
        private void UpdateInd(List<XElement> elements, string attribute)
        {
            // Sets the attribute to IND_LN_PREFIX followed by 1, 2, 3 and so on in list order,
            // regardless of the old numbers.
            int val = 0;
            foreach (var element in elements)
            {
                string value = String.Format("{0}{1}", SclConstants.IND_LN_PREFIX, ++val);
                element.SetAttributeValue(attribute, value);
            }
        }

        /// <summary>
        /// For each SubNetwork only the first ConnectedAP is visited; every PhysConn lacking a Port
        /// P gets one, "B01" when the access point is ETH0 and "B02" otherwise. Existing Port
        /// entries are left alone; an error such as a subnet without ConnectedAP is logged and ends
        /// the loop.
        /// </summary>
        private void AddPhysConnPort(Object oldConfig)
        {
            try
            {
                foreach (var tSubNetwork in oldConfig.Configuration.Communication.SubNetwork)
                {
                    var tConnectedAp = tSubNetwork.ConnectedAP[0];
                    foreach (var physConn in tConnectedAp.PhysConn.ToList())
                    {
                        if (!physConn.P.Any(o => o.type == SclConstants.PORT))
                        {
                            var p = new tP_PhysConn();
                            p.type = SclConstants.PORT;
                            p.Value = tConnectedAp.apName == SclConstants.ETH0 ? "B01" : "B02";
                            var ps = physConn.P.ToList();
                            ps.Add(p);
                            physConn.P = ps.ToArray();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(String.Format("Error adding PhysConn element. Reason: [{0}]", e.Message));
            }
        }
    }
}
