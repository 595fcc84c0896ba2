/*
 * Loads, validates and saves the binary-input and GOOSE-input settings of the SCL configuration
 * held in the shared Parameters state, and turns them into report sections. Binary inputs come
 * from the GGIO_DIGITAL node of the DIG logical device, with a fallback voltage level read from
 * the REASON_BINARY_INPUTS private section; saving them is handed to the active driver. GOOSE
 * inputs form a fixed table of 256 slots, and a slot is enabled when the GGIO_GOOSE node has a DOI
 * with the same name. Saving rebuilds that node and its type template from the enabled slots, or
 * removes both when no slot is enabled. Most load and save methods log exceptions and continue,
 * while SaveBinaryInputs and ValidateBinaryInputs let them propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Components.Communication.Objects;
using Components.Communication.Util;
using Components.Base;
using Components.Base.Objects;
using Components.Base.Util;
using Components.Dataset.Util;
using Components.IEC61850.Util;
using Components.ReportControlBlock.Objects;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using IEC61850.SCL;
using NLog;
using Utility = Components.Base.Util.Utility;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Holds the editable binary and GOOSE input lists in memory; the load methods refill them from
    /// Parameters.ActiveConfiguration, and the save methods write them back into its SCL object.
    /// </summary>
    public class DigitalChannels
    {
        /// <summary>
        /// Binary Inputs
        /// </summary>
        public List<BinaryInputObject> BinaryInputs { get; set; }

        /// <summary>
        /// Goose Inputs
        /// </summary>
        public List<GooseInputObject> GooseInputs { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public DigitalChannels()
        {
            // Both lists start empty, so callers can enumerate them before any load has run.
            BinaryInputs = new List<BinaryInputObject>();
            GooseInputs = new List<GooseInputObject>();
        }

        /// <summary>
        /// Method that update all Binary Inputs voltage level.
        /// </summary>
        public static void UpdateBinaryInputsVoltageLevel()
        {
            try
            {
                // Looks up the private section by its type name in the active configuration's SCL
                // object; a null result skips the update.
                tPrivate reasonBinaryInputs = SCLObjectManagerBase.GetPrivateSection("REASON_BINARY_INPUTS", Parameters.ActiveConfiguration.SCLObject);

                // Runs only when a driver is active and its hardware version is exactly "A", using
                // a case-sensitive string comparison.
                if (reasonBinaryInputs != null && Parameters.ActiveDriver != null && Parameters.ActiveDriver.HardwareVersion == "A")
                {
                    // Only the first element of the section's Any array is examined; if that array
                    // is empty, the exception is logged by the catch below.
                    int count = reasonBinaryInputs.Any[0].Attributes.Count;
                    for (int i = 0; i < count; i++)
                    {
                        XmlAttribute attribute = reasonBinaryInputs.Any[0].Attributes[i];
                        // Matches every attribute whose name starts with voltageLevel, for example
                        // voltageLevelC through voltageLevelH.
                        if (attribute.Name.StartsWith("voltageLevel"))
                        {
                            // Compares text, so "125" becomes "250" while values such as "24" or
                            // "250" are left alone; the XmlAttribute is edited in place, and
                            // Parameters.MustSave is not set here.
                            if (attribute.Value == 125.ToString())
                            {
                                attribute.Value = 250.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(string.Format("Unable to update Binary Inputs voltage level. Reason: [{0}]", e.Message));
            }
        }
        /// <summary>
        /// Method to verify if exists Goose Inputs in the configutation (.cid)-
        /// </summary>
        public static bool ExistsGooseInputs()
        {
            // Reports whether the DIG logical device holds a node whose lnType equals GGIO_GOOSE,
            // ignoring case.
            tLDevice logicalDevice = Parameters.ActiveConfiguration.GetLDevice("DIG");
            if (logicalDevice != null && logicalDevice.LN != null)
            {
                tLN gooseInputs = logicalDevice.LN.FirstOrDefault(p => p.lnType.ToUpper() == "GGIO_GOOSE".ToUpper());
                return gooseInputs != null;
            }

            return false;
        }
        #region BinaryInputs
        /// <summary>
        /// Method that load Binary Inputs
        /// </summary>
        public void LoadBinaryInputs()
        {
            try
            {
                // With no configuration the method returns without clearing the list, so earlier
                // contents remain.
                if (Parameters.ActiveConfiguration == null)
                    return;

                // Must run first: it sets binaryInputVoltageLevel, which is the fallback used
                // below, and the data field that SavePrivateData writes into.
                LoadPrivateData();

                tLDevice logicalDevice = Parameters.ActiveConfiguration.GetLDevice("DIG");

                if (logicalDevice != null)
                {
                    // Takes the first node whose lnType matches GGIO_DIGITAL, ignoring case.
                    tLN logicalNode = logicalDevice.LN.FirstOrDefault(o => o.lnType.ToUpper() == "GGIO_DIGITAL".ToUpper());
                    // Clearing happens only once the DIG device is found; without it, the previous
                    // entries are kept.
                    BinaryInputs.Clear();
                    foreach (tDOI node in logicalNode.DOI)
                    {
                        BinaryInputObject entry = new BinaryInputObject();
                        entry.Input = node.name;
                        entry.Name = node.desc;
                        // Reads the first value of debTmms as a decimal; a missing or malformed
                        // value throws, and the list then keeps only the entries added before the
                        // failure.
                        entry.DebouncingTime = Decimal.Parse(node.DAI.FirstOrDefault(o => o.name == "debTmms").Val[0].Value);
                        // Maps invertedPolarity "true" to 1 and "false" to 0; the report prints 0
                        // as the normal polarity.
                        entry.Polarity = Convert.ToInt16(bool.Parse(node.DAI.FirstOrDefault(o => o.name == "invertedPolarity").Val[0].Value));
                        tDAI levelDAI = node.DAI.FirstOrDefault(o => o.name == "levelSelect");
                        if (levelDAI != null)
                        {
                            // A per-input levelSelect of true gives 24 V and false gives 250 V.
                            entry.Level = bool.Parse(levelDAI.Val[0].Value) ? 24 : 250;
                        }
                        else
                        {
                            // Without levelSelect, the level comes from the private section; this
                            // value stays at its previous value (0 on a fresh instance) when
                            // LoadPrivateData returned early.
                            entry.Level = binaryInputVoltageLevel;
                        }
                        BinaryInputs.Add(entry);
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading Binary Inputs.", e);
            }
        }

        /// <summary>
        /// Method that save Binary Inputs
        /// </summary>
        public void SaveBinaryInputs()
        {
            // The driver writes the list into the SCL object, and the configuration is flagged for
            // saving only after that; exceptions from the driver are not caught.
            Parameters.ActiveDriver.SaveBinaryInputs(Parameters.ActiveConfiguration.SCLObject, BinaryInputs);
            Parameters.MustSave = true;
        }

        /// <summary>
        /// Method that validate all Binary Inputs
        /// </summary>
        public void ValidateBinaryInputs()
        {
            // Stops at the first invalid entry by throwing, so later entries go unchecked.
            foreach (var binaryInput in BinaryInputs)
            {                
                Utility.ValidateName(binaryInput.Name);

                // Accepts 0 to 1000 inclusive: 1000 passes and 1000.5 fails; the thrown exception
                // carries a ParameterName such as "<Input>_DebouncingTime" in Data so the caller
                // can find the offending field.
                if (binaryInput.DebouncingTime < 0 || binaryInput.DebouncingTime > 1000)
                    throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", string.Format("{0}_{1}", binaryInput.Input, "DebouncingTime") } } };
            }
        }

        /// <summary>
        /// Apply all
        /// </summary>
        /// <param name="sourceInput"></param>
        /// <param name="type"></param>
        public void ApplyAll(BinaryInputObject sourceInput, string type)
        {
            try
            {
                // Every input except those sharing the source's Input name receives the value, and
                // the list is snapshotted with ToList before the loop.
                foreach (BinaryInputObject binaryInput in BinaryInputs.Where(o => o.Input != sourceInput.Input).ToList())
                {
                    // Type strings other than DebouncingTime and Polarity change nothing.
                    if (type == "DebouncingTime")
                    {
                        binaryInput.DebouncingTime = sourceInput.DebouncingTime;
                    }

                    if (type == "Polarity")
                    {
                        binaryInput.Polarity = sourceInput.Polarity;
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error applying {0} configuration for all Binary Inputs.", type), e);
            }
        }
        #endregion

        /// <summary>
        /// Method that load Goose Inputs
        /// </summary>
        public void LoadGooseInputs()
        {
            try
            {
                if (Parameters.ActiveConfiguration != null)
                {
                    // The list is replaced by 256 fresh, disabled slots; Index is zero-based and
                    // Input one-based, so p = 1 gives Index 0 and "Ind1", and p = 256 gives Index
                    // 255 and "Ind256".
                    GooseInputs.Clear();
                    GooseInputs = new List<int>(Enumerable.Range(1, 256)).Select(p => new GooseInputObject { Enabled = false, Index = p - 1, Input = "Ind" + p, Name = string.Empty }).ToList();
                    tLDevice logicalDevice = Parameters.ActiveConfiguration.GetLDevice("DIG");

                    if (logicalDevice != null)
                    {
                        tLN logicalNode = logicalDevice.LN.FirstOrDefault(p => p.lnType.ToUpper() == "GGIO_GOOSE".ToUpper());

                        if (logicalNode != null)
                        {
                            // Each DOI enables the slot whose Input equals the DOI name and copies
                            // the DOI description into the slot's Name; slots with no matching DOI
                            // stay disabled with an empty name.
                            foreach (tDOI node in logicalNode.DOI)
                            {
                                GooseInputObject gooseInput = GooseInputs.FirstOrDefault(o => o.Input == node.name);
                                gooseInput.Enabled = true;
                                gooseInput.Input = node.name;
                                gooseInput.Name = node.desc;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading GOOSE Inputs.", e);
            }
        }

        /// <summary>
        /// Rewrites the GGIO_GOOSE node of the DIG device and its LNodeType template from the
        /// enabled slots in GooseInputs.
        /// </summary>
        public void SaveGooseInputs()
        {
            try
            {
                tDataTypeTemplates dataTypeTemplates = Parameters.ActiveConfiguration.SCLObject.Configuration.DataTypeTemplates;
                tLDevice logicalDevice = Parameters.ActiveConfiguration.GetLDevice("DIG");

                if (logicalDevice != null)
                {
                    // The id is uppercased before being compared with "GGIO_GOOSE", so any casing
                    // of the template id matches.
                    tLNodeType logicalNodeType = dataTypeTemplates.LNodeType.FirstOrDefault(p => p.id.ToUpper() == "GGIO_GOOSE");

                    List<tDOI> lstDOIs = new List<tDOI>();
                    List<tDO> lstDOs = new List<tDO>();
                    // Disabled slots are dropped; each enabled slot yields one DOI and one DO of
                    // type SPS, both named after the slot's Input.
                    foreach (GooseInputObject gooseInput in GooseInputs)
                    {
                        if (gooseInput.Enabled)
                        {
                            List<tDAI> lstDAIs = new List<tDAI>();
                            // Each of the three attributes stVal, t and q gets a pipe-separated
                            // value that embeds the slot's zero-based Index; for example, Index 4
                            // gives "17|0|4|1" for t.
                            lstDAIs.Add(SCLObjectManagerBase.CreateDAI("stVal", string.Format("{0}|0|{1}|{2}|{3}", 17, gooseInput.Index, "0", "w10")));
                            lstDAIs.Add(SCLObjectManagerBase.CreateDAI("t", string.Format("{0}|0|{1}|{2}", 17, gooseInput.Index, 1)));
                            lstDAIs.Add(SCLObjectManagerBase.CreateDAI("q", string.Format("{0}|0|{1}|{2}", 17, gooseInput.Index, 2)));

                            tDOI doi = SCLObjectManagerBase.CreateDOI(gooseInput.Input, gooseInput.Name, null, lstDAIs);
                            lstDOIs.Add(doi);

                            tDO tDo = SCLObjectManagerBase.CreateDO(gooseInput.Input, "SPS");
                            lstDOs.Add(tDo);
                        }
                    }

                    // At least one slot is enabled, so any missing node or template is created
                    // before the arrays are replaced.
                    if (lstDOIs.Count() > 0)
                    {
                        // A null LN array becomes empty so the lookup and Concat below can run.
                        if (logicalDevice.LN == null)
                            logicalDevice.LN = new List<tLN>().ToArray();

                        tLN logicalNode = logicalDevice.LN.FirstOrDefault(p => p.lnType.ToUpper() == "GGIO_GOOSE");

                        if (logicalNode == null)
                        {
                            logicalNode = SCLObjectManagerBase.CreateLogicalNode("GGIO_GOOSE", "GGIO", "GOOSE", 1);
                            // The SCL model stores nodes in arrays, so a new node is appended by
                            // building a new array.
                            logicalDevice.LN = logicalDevice.LN.Concat(new List<tLN> { logicalNode }).ToArray();
                        }

                        if (logicalNodeType == null)
                        {
                            logicalNodeType = SCLObjectManagerBase.CreateLogicalNodeType("GGIO_GOOSE", "GGIO");
                            dataTypeTemplates.LNodeType = dataTypeTemplates.LNodeType.Concat(new List<tLNodeType> { logicalNodeType }).ToArray();
                        }

                        // The DOI and DO arrays are replaced wholesale, which removes entries for
                        // slots that are now disabled.
                        logicalNode.DOI = lstDOIs.ToArray();
                        logicalNodeType.DO = lstDOs.ToArray();
                    }
                    else
                    {
                        // No slot is enabled, so every GGIO_GOOSE node is removed from the device
                        // and its data type template is dropped.
                        logicalDevice.LN = logicalDevice.LN.Where(p => p.lnType.ToUpper() != "GGIO_GOOSE").ToArray();
                        SCLObjectManagerBase.RemoveDataTypeTemplate(Parameters.ActiveConfiguration.SCLObject, "GGIO_GOOSE");
                    }
                    // The configuration is marked for saving only when the DIG device exists.
                    Parameters.MustSave = true;
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error saving GOOSE Inputs.", e);
            }
        }

        /// <summary>
        /// Method that validate Goose Inputs
        /// </summary>
        public void ValidateGooseInputs()
        {
            // Passes only the names of enabled slots to Utility.ValidateName, so disabled slots
            // with empty names are never checked.
            tDataTypeTemplates dataTypeTemplates = Parameters.ActiveConfiguration.SCLObject.Configuration.DataTypeTemplates;
            tLDevice logicalDevice = Parameters.ActiveConfiguration.GetLDevice("DIG");

            if (logicalDevice != null)
            {
                tLNodeType logicalNodeType = dataTypeTemplates.LNodeType.FirstOrDefault(p => p.id.ToUpper() == "GGIO_GOOSE");

                List<tDOI> lstDOIs = new List<tDOI>();
                List<tDO> lstDOs = new List<tDO>();

                foreach (GooseInputObject gooseInput in GooseInputs)
                {
                    if (gooseInput.Enabled)
                    {
                        Utility.ValidateName(gooseInput.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the general binary-input voltage level from the first device's private sections
        /// and keeps the matching section in the data field for SavePrivateData.
        /// </summary>
        private void LoadPrivateData()
        {
            // Only the first device's Private array is searched.
            tPrivate[] lstPrivate = Parameters.ActiveConfiguration.SCLObject.Devices[0].Private;

            if (lstPrivate == null)
                return;

            string errorMessage = "Unable to load data from the REASON_BINARY_INPUTS private section.";
            // The section type is matched ignoring case; a null result is kept in data, and
            // SavePrivateData then does nothing.
            data = lstPrivate.FirstOrDefault(o => o.type.ToUpper() == "REASON_BINARY_INPUTS");

            try
            {
                if (data == null || data.Any == null || data.Any.Length == 0)
                {
                    logger.Info(string.Format("{0}: [section not found].", errorMessage));
                    return;
                }

                string voltageAttribute = "voltageLevelC";

                // Looks for the element whose name is the prefixed nodeName, "eGE:BinaryInputs".
                XmlNode item = data.Any.FirstOrDefault(o => o.Name == nodeName);

                if (item != null && item.Attributes != null && item.Attributes[voltageAttribute] != null)
                {
                    // Only voltageLevelC is read as the level for all inputs; for example, "125"
                    // gives 125.
                    binaryInputVoltageLevel = Convert.ToInt32(item.Attributes[voltageAttribute].Value);
                }
                else
                {
                    // If the element or its voltageLevelC attribute is missing, the level defaults
                    // to 250.
                    binaryInputVoltageLevel = 250;
                }
            }
            catch (Exception e)
            {
                logger.Error(string.Format("{0}. Reason: [{1}]", errorMessage, e.Message));
            }
        }

        /// <summary>
        /// Serializes a tBinaryInputs object and swaps it in for the existing eGE:BinaryInputs
        /// element of the section that LoadPrivateData found.
        /// </summary>
        private void SavePrivateData()
        {
            string errorMessage = "Unable to save data in the REASON_BINARY_INPUTS private section.";

            try
            {
                if (Parameters.ActiveConfiguration.SCLObject.Devices[0].Private == null)
                    return;

                if (data == null || data.Any == null || data.Any.Length == 0)
                {
                    logger.Info(string.Format("{0}: [section not found].", errorMessage));
                    return;
                }

                tBinaryInputs binaryInputs = new tBinaryInputs();
                // All six level attributes, C through H, take the first binary input's level; an
                // empty list makes First throw, and the catch below logs it.
                binaryInputs.voltageLevelC = binaryInputs.voltageLevelD = binaryInputs.voltageLevelE = binaryInputs.voltageLevelF = binaryInputs.voltageLevelG = binaryInputs.voltageLevelH = BinaryInputs.First().Level;

                XmlSerializer serializer = new XmlSerializer(typeof(tBinaryInputs));
                XmlDocument document = new XmlDocument();

                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // The eGE prefix makes the serialized root name match nodeName, which the check
                // below relies on.
                ns.Add("eGE", "http://www.vendor.example");

                using (StringWriter stringWriter = new StringWriter())
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter))
                    {
                        serializer.Serialize(xmlWriter, binaryInputs, ns);
                        // Reloading the text into an XmlDocument turns the output into an XmlNode
                        // that can be placed in the Any array.
                        document.LoadXml(stringWriter.ToString());

                        XmlNodeList lstItens = document.ChildNodes;

                        // XmlWriter writes an XML declaration before the root element, so the root
                        // is the second child; replacement happens only when that root has the
                        // expected prefixed name.
                        if (lstItens.Count == 2 && lstItens[1].Name == nodeName)
                        {
                            int index = -1;
                            // If several elements match, the last one found is replaced.
                            for (int i = 0; i < data.Any.Count(); i++)
                            {
                                if (data.Any[i].Name == nodeName)
                                    index = i;
                            }
                            // If the section has no matching element, nothing is inserted.
                            if (index >= 0)
                                data.Any[index] = lstItens[1];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(string.Format("{0}. Reason: [{1}]", errorMessage, e.Message));
            }
        }

        /// <summary>
        /// Builds up to two report sections, one for binary inputs and one for GOOSE inputs, after
        /// reloading both lists from the active configuration.
        /// </summary>
        public List<PDFSection> LoadPDFSection()
        {
            List<PDFSection> PDFSections = new List<PDFSection>();
            PDFSection PDFSection = new PDFSection();
            Dictionary<string, string> TextFields = new Dictionary<string, string>();
            PDFFields PDFField = new PDFFields();
            try
            {
                // Reloading discards unsaved in-memory edits, so the report reflects the
                // configuration itself.
                LoadBinaryInputs();
                LoadGooseInputs();

                if (BinaryInputs.Count > 0)
                {
                    List<string> lstHeader = new List<string>();
                    List<string> lstColumn = new List<string>();

                    PDFSection.Fields = new List<PDFFields>();
                    PDFSection.Subtitle = Resources.Binary_Inputs;
                    // The report shows one level, taken from the first input, for example "250 V".
                    TextFields.Add(Resources.Level, string.Format("{0} {1}", BinaryInputs[0].Level, "V"));
                    PDFField.TextFields = TextFields;
                    PDFSection.Fields.Add(PDFField);
                    // A new field object is started so the level text and the table stay separate
                    // entries in Fields.
                    PDFField = new PDFFields();
                    TextFields = new Dictionary<string, string>();

                    PDFField.Rows = new List<List<string>>();
                    lstHeader.AddRange(new List<string> { "GGIO_DIGITAL", Resources.Name, Resources.Debouncing_Time, Resources.Polarity });
                    foreach (var item in BinaryInputs)
                    {
                        // One row per input, for example the input name, its description, "10 ms"
                        // and the normal-polarity label when Polarity is 0.
                        lstColumn.AddRange(new List<string> { item.Input, item.Name, string.Format("{0} {1}", item.DebouncingTime, "ms"), item.Polarity == 0 ? Resources.Normal : Resources.Inverted });
                        PDFField.Rows.Add(lstColumn);
                        // A new list is created for each row because each row keeps a reference to
                        // the list it was given.
                        lstColumn = new List<string>();
                    }
                    PDFField.HeaderFields = lstHeader;
                    PDFField.StyleTextFields = PDFManager.Style_Unicode_FC1;
                    PDFField.IsTable = true;
                    PDFSection.Fields.Add(PDFField);
                }
                else
                {
                    // With no binary inputs, the section carries only the no-settings text.
                    PDFSection.Field = Resources.No_settings;
                }

                PDFSections.Add(PDFSection);

                // After a load with a configuration present, the list always has 256 slots, so
                // this branch is skipped only when no load happened.
                if (GooseInputs.Count > 0)
                {
                    PDFSection = new PDFSection();
                    PDFField = new PDFFields();

                    List<string> lstHeader = new List<string>();
                    List<string> lstColumn = new List<string>();

                    PDFSection.Fields = new List<PDFFields>();
                    PDFSection.Subtitle = Resources.Goose_Inputs;
                    PDFField.Rows = new List<List<string>>();
                    lstHeader.AddRange(new List<string> { "GGIO_GOOSE", Resources.Name });
                    foreach (var item in GooseInputs)
                    {
                        // Each row's input cell starts with one of two Unicode characters chosen
                        // by Enabled, followed by the slot's Input name.
                        var checkedUnicode = item.Enabled ? Utility.UnicodeHexToString("2611") : Utility.UnicodeHexToString("2610");
                        var input = string.Format("{0} {1}", checkedUnicode, item.Input);
                        lstColumn.AddRange(new List<string> { input, item.Name });
                        PDFField.Rows.Add(lstColumn);
                        lstColumn = new List<string>();
                    }
                    PDFField.HasUnicodeHex = true;
                    // Marks column 0 as the column that holds Unicode characters, matching the
                    // prefix added above.
                    PDFField.ColumnHasUnicode = new List<int> { 0 };
                    PDFField.HeaderFields = lstHeader;
                    PDFField.StyleTextFields = PDFManager.Style_Unicode_FC1;
                    PDFField.SizeColumn = new List<int> { 4, 10 };
                    PDFField.LeftIndentTable = "1.5cm";
                    PDFField.IsTable = true;
                    if (PDFSection.Fields.Count > 0)
                        PDFSection.IsPageBreak = true;
                    PDFSection.Fields.Add(PDFField);
                }
                else
                {
                    PDFSection.Field = Resources.No_settings;
                }
                PDFSections.Add(PDFSection);
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading the Binary's section to the configuration report.", e);
            }
            // If an exception occurs, the sections collected before it are still returned.
            return PDFSections;
        }

        #region Attributes
        /// <summary>
        /// A single static logger is shared by the static and instance methods.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Model.DigitalChannels");

        /// <summary>
        /// Private Data
        /// </summary>
        private tPrivate data = null;

        /// <summary>
        /// Binary Input General Voltage Level
        /// </summary>
        private int binaryInputVoltageLevel;

        /// <summary>
        /// Private Data Section name
        /// </summary>
        private string nodeName = "eGE:BinaryInputs";
        #endregion
    }
}
