/*
 * Maps the GOOSE publisher settings of one logical device in the active SCL configuration to and
 * from GoosePublisherObject values, and builds the GOOSE and report sections of the configuration
 * PDF. Each publisher is stored in two places that are joined by name: a GSEControl entry in the
 * device's LN0, and a GSE entry under the first connected access point of the first subnetwork
 * that holds the address parameters and min/max times. LoadGoosePublisher reads both through
 * CreateGoosePublisher, SaveGoosePublisher appends to both, and RemoveGoosePublisher deletes from
 * both by case-insensitive name. The save and remove methods set Parameters.MustSave. The public
 * methods catch exceptions, log them through the shared logger and return an empty list, false, or
 * the sections built so far instead of throwing.
 */
using DR60Configurator.Objects;
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DR60Configurator.Util.Properties;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Besides the logger, the only state is the target device; configuration objects are reached
    /// through the static Parameters.ActiveConfiguration, so changes made here act directly on the
    /// shared SCL model.
    /// </summary>
    public class GOOSE
    {
        #region Atributos

        /// <summary>
        /// One static NLog logger, used by every catch block of this class.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Model.GOOSE");

        /// <summary>
        /// Logical device whose LN0 holds the GSEControl entries; its inst is written as ldInst
        /// into new GSE entries. The parameterless constructor leaves it null until LoadPDFSection
        /// fills it.
        /// </summary>
        private tLDevice device;

        #endregion Atributos

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="device">LLN0 Device</param>
        public GOOSE(tLDevice device)
        {
            // The load, save, remove and validate methods all read device.LN0 cast to tLN0, so
            // they need the device set here.
            this.device = device;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GOOSE()
        {
        }

        #region Load

        /// <summary>
        /// Loads the GOOSE Publisher
        /// </summary>
        public List<GoosePublisherObject> LoadGoosePublisher()
        {
            // Starts empty so a device whose LN0 has no GSEControl array yields an empty list
            // rather than null.
            List<GoosePublisherObject> lstSettings = new List<GoosePublisherObject>();

            try
            {
                if (((tLN0)device.LN0).GSEControl != null)
                {
                    // Each GSEControl is paired with its GSE address entry; if any single lookup
                    // throws, control falls to the catch and the whole result becomes empty, not
                    // just that entry.
                    lstSettings = (from t in ((tLN0)device.LN0).GSEControl
                                   select this.CreateGoosePublisher(Parameters.ActiveConfiguration, t)).ToList();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading GOOSE Publisher.", ex);
                // Callers receive an empty list on failure.
                lstSettings = new List<GoosePublisherObject>();
            }

            // Sorted by MessageName with the default string comparer, so publishers are listed in
            // name order regardless of their order in the SCL file.
            return lstSettings.OrderBy(o => o.MessageName).ToList();
        }

        /// <summary>
        /// Save the network interface
        /// </summary>
        /// <returns></returns>
        public bool SaveNetworkInterface(GoosePublisherObject objGoosePublisher)
        {
            try
            {
                // Matches by exact, case-sensitive name, unlike RemoveGoosePublisher; a null
                // GSEControl array throws here and is reported as false.
                tGSEControl objTgseControl = ((tLN0)device.LN0).GSEControl.FirstOrDefault(p => p.name == objGoosePublisher.MessageName);

                if (objTgseControl != null)
                {
                    objTgseControl.networkInterface = objGoosePublisher.NetworkInterface;
                }

                // Returns true even when no block matched, and does not set Parameters.MustSave,
                // unlike the save and remove methods.
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving network interface in GOOSE Publisher.", ex);
                return false;
            }
        }

        /// <summary>
        /// Save the GOOSE Publisher
        /// </summary>
        /// <returns></returns>
        public bool SaveGoosePublisher(GoosePublisherObject objGoosePublisher)
        {
            try
            {
                // Collects the P elements of the GSE address in the order APPID, MAC-Address,
                // VLAN-ID, VLAN-PRIORITY.
                List<tP> lstTP = new List<tP>();

                tP_APPID objTP_APPID = new tP_APPID();
                // Drops the first two characters, expected to be the 0x prefix, and left-pads to
                // four hex digits: 0x1A becomes 001A. An AppID shorter than two characters throws
                // and the save returns false.
                objTP_APPID.Value = objGoosePublisher.AppID.Substring("0x".Length).PadLeft(4, '0');
                lstTP.Add(objTP_APPID);

                // MAC-Address
                tP_MACAddress objtP_MACAddress = new tP_MACAddress();
                // Stored as entered, with no reformatting.
                objtP_MACAddress.Value = objGoosePublisher.MACAddress;
                lstTP.Add(objtP_MACAddress);

                // VLAN-ID
                tP_VLANID objtP_VLANID = new tP_VLANID();
                // Same prefix stripping as APPID but padded to three digits, the width of a 12-bit
                // VLAN identifier: 0x5 becomes 005.
                objtP_VLANID.Value = objGoosePublisher.VLANID.Substring("0x".Length).PadLeft(3, '0');
                lstTP.Add(objtP_VLANID);

                // VLAN-PRIORITY
                tP_VLANPRIORITY objtP_VLANPRIORITY = new tP_VLANPRIORITY();
                // Written as a decimal string; CreateGoosePublisher reads it back with
                // Convert.ToInt32.
                objtP_VLANPRIORITY.Value = objGoosePublisher.VLANPriority.ToString();
                lstTP.Add(objtP_VLANPRIORITY);

                // <GSE>
                tGSE objTGSE = new tGSE();
                // The GSE entry is tied to its control block by ldInst and cbName; cbName must
                // equal the GSEControl name for CreateGoosePublisher and RemoveGoosePublisher to
                // find it.
                objTGSE.ldInst = this.device.inst;
                objTGSE.cbName = objGoosePublisher.MessageName;

                //<Address>
                tAddress objTAddress = new tAddress();
                objTAddress.P = lstTP.ToArray();
                objTGSE.Address = objTAddress;

                //<MinTime>
                tDurationInMilliSec objTDurationInMilliSecMin = new tDurationInMilliSec();
                // MinTime and MaxTime take the millisecond values from the publisher object
                // unchanged.
                objTDurationInMilliSecMin.Value = objGoosePublisher.MinimumTime;
                objTGSE.MinTime = objTDurationInMilliSecMin;

                //<MaxTime>
                tDurationInMilliSec objTDurationInMilliSecMax = new tDurationInMilliSec();
                objTDurationInMilliSecMax.Value = objGoosePublisher.MaximumTime;
                objTGSE.MaxTime = objTDurationInMilliSecMax;

                List<tGSE> lstTGSE = new List<tGSE>();
                // Only the first subnetwork's first connected access point is used; when its GSE
                // array is null a new list is started. The array is rebuilt through a list because
                // arrays cannot grow in place.
                if (Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0].GSE != null)
                {
                    lstTGSE = Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0].GSE.ToList();
                }

                // Appends without checking for an existing entry with the same cbName; uniqueness
                // is left to the caller, which ValidateNewMessageName can serve.
                lstTGSE.Add(objTGSE);
                Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0].GSE = lstTGSE.ToArray();

                // <GSEControl>
                tGSEControl objTGSEControl = new tGSEControl();
                // A new block starts at configuration revision 1. appID receives GooseID, while
                // the APPID address parameter above receives AppID; fixedOffs receives the
                // Encoding flag, which the PDF shows as Fixed when true and BER otherwise.
                objTGSEControl.confRev = 1;
                objTGSEControl.networkInterface = objGoosePublisher.NetworkInterface;
                objTGSEControl.appID = objGoosePublisher.GooseID;
                objTGSEControl.name = objGoosePublisher.MessageName;
                objTGSEControl.datSet = objGoosePublisher.Dataset;
                objTGSEControl.desc = objGoosePublisher.Description;
                objTGSEControl.fixedOffs = objGoosePublisher.Encoding;

                List<tGSEControl> lstTGSEControl = new List<tGSEControl>();
                // Same null-to-empty handling as the GSE list, after which the array is replaced
                // with one holding one more element.
                if (((tLN0)device.LN0).GSEControl != null)
                {
                    lstTGSEControl = ((tLN0)device.LN0).GSEControl.ToList();
                }

                lstTGSEControl.Add(objTGSEControl);

                ((tLN0)device.LN0).GSEControl = lstTGSEControl.ToArray();

                // Flags the shared configuration as changed once both arrays have been replaced.
                Parameters.MustSave = true;

                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving GOOSE Publisher.", ex);
                return false;
            }
        }

        #endregion Load

        /// <summary>
        /// Removes GOOSE Publisher
        /// </summary>
        /// <param name="objGoosePublisher"></param>
        /// <returns></returns>
        public bool RemoveGoosePublisher(GoosePublisherObject objGoosePublisher)
        {
            try
            {
                // Throws when GSEControl is null, which is caught and reported as false. Names are
                // compared upper-cased, so MessageName cb1 removes CB1, and every matching block
                // is removed, not just the first.
                List<tGSEControl> lstGseControl = ((tLN0)this.device.LN0).GSEControl.ToList();
                lstGseControl.RemoveAll(t => t.name.ToUpper() == objGoosePublisher.MessageName.ToUpper());
                ((tLN0)this.device.LN0).GSEControl = lstGseControl.ToArray();

                // Removes the matching GSE address entries from the same first access point that
                // SaveGoosePublisher writes to, keeping both arrays in step.
                List<tGSE> lstGse = Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0].GSE.ToList();
                lstGse.RemoveAll(t => t.cbName.ToUpper() == objGoosePublisher.MessageName.ToUpper());
                Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0].GSE = lstGse.ToArray();

                Parameters.MustSave = true;

                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error removing GOOSE Publisher.", ex);
                return false;
            }
        }

        /// <summary>
        /// Validate new messageName GOOSE
        /// </summary>
        /// <returns></returns>
        public bool ValidateNewMessageName(string name, string editName = "")
        {
            // Stays empty unless LN0 has GSEControl blocks; otherwise it keeps the blocks whose
            // name equals name, ignoring case, and differs from editName, the name of the block
            // being edited.
            List<tGSEControl> tGSEControl = new List<tGSEControl>();
            // Verify that the vector is not null
            try
            {
                if (((tLN0)this.device.LN0).GSEControl != null)
                {
                    tGSEControl = ((tLN0)this.device.LN0).GSEControl.Where(t => t.name.ToUpper() == name.ToUpper() && t.name.ToUpper() != editName.ToUpper()).ToList();
                }

            }
            catch (Exception ex)
            {
                logger.ErrorException("Error validating message name.", ex);
                return false;
            }

            // With no other block using the name the result is true. When one is found, name
            // already differs from editName by the filter above, so the comparison yields false:
            // new name ABC against an existing abc gives false, while renaming ABC to ABC during
            // its own edit finds no match and gives true.
            if (tGSEControl.Count > 0)
            {
                return name.ToUpper() == editName.ToUpper();
            }

            return true;
        }

        /// <summary>
        /// Validate max number of Goose
        /// </summary>
        /// <returns></returns>
        public bool ValidateNewGooseControlBlock()
        {
            // True when LN0 has no GSEControl array at all, so a first block is accepted.
            bool result = true;

            try
            {
                if (((tLN0)this.device.LN0).GSEControl != null)
                {
                    // Compares the current block count with the GOOSE max service setting of the
                    // first entry in Devices: with max 8, seven blocks give true and eight give
                    // false.
                    result = ((tLN0)this.device.LN0).GSEControl.Length < Parameters.ActiveConfiguration.SCLObject.Devices[0].Services.GOOSE.max;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error validating max number of GOOSE Control Block", ex);
                // Any failure, such as missing Services data, denies the new block.
                result = false;
            }

            return result;
        }

        #region MapSCLObject

        /// <summary>
        /// Create Goose Publisher Object
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="gseControl"></param>
        /// <returns></returns>
        private GoosePublisherObject CreateGoosePublisher(Configuration configuration, tGSEControl gseControl)
        {
            // Copies the control-block fields directly; the address and timing fields come from
            // the GSE entry found below.
            GoosePublisherObject loadGoosePublisher = new GoosePublisherObject
            {
                NetworkInterface = gseControl.networkInterface,
                GooseID = gseControl.appID,
                MessageName = gseControl.name,
                Dataset = gseControl.datSet,
                Description = gseControl.desc,
                Encoding = gseControl.fixedOffs
            };

            string result = string.Empty;

            // Finds the GSE entry whose cbName equals the block name ignoring case; First throws
            // if none exists, and the exception reaches LoadGoosePublisher's catch.
            tGSE getGSE = configuration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0].GSE.First(o => o.cbName.ToUpper() == gseControl.name.ToUpper());

            // Takes the first P of type APPID; indexing with [0] throws when that parameter is
            // absent.
            result = getGSE.Address.P.Where(o => o.type.ToUpper() == "APPID").ToList()[0].Value;
            // Values already starting with 0x are kept; otherwise 0x is prepended. Because result
            // is a string, the X format specifier has no effect, so 1A becomes 0x1A, the same
            // prefix that SaveGoosePublisher strips.
            loadGoosePublisher.AppID = result.StartsWith("0x") ? result : String.Format("{0}{1:X}", "0x", result);

            // The MAC-Address type is compared exactly, while the other parameter types are
            // upper-cased first.
            loadGoosePublisher.MACAddress = getGSE.Address.P.Where(o => o.type == "MAC-Address").ToList()[0].Value;

            result = getGSE.Address.P.Where(o => o.type.ToUpper() == "VLAN-ID").ToList()[0].Value;
            loadGoosePublisher.VLANID = result.StartsWith("0x") ? result : String.Format("{0}{1:X}", "0x", result);

            // A non-numeric priority string makes Convert.ToInt32 throw, which also empties the
            // whole publisher list.
            loadGoosePublisher.VLANPriority = System.Convert.ToInt32(getGSE.Address.P.Where(o => o.type.ToUpper() == "VLAN-PRIORITY").ToList()[0].Value);
            loadGoosePublisher.MinimumTime = System.Convert.ToDecimal(getGSE.MinTime.Value);
            loadGoosePublisher.MaximumTime = System.Convert.ToDecimal(getGSE.MaxTime.Value);

            return loadGoosePublisher;
        }

        #endregion MapSCLObject

        #region GetPDFSection

        /// <summary>
        /// Load the PDF Section
        /// </summary>
        public List<PDFSection> LoadPDFSection()
        {
            // Builds three sections in order: GOOSE publisher, GOOSE subscriber and reports. Each
            // section is appended only when complete, so an exception leaves the list holding the
            // sections finished before it.
            List<PDFSection> lstPDFSection = new List<PDFSection>();
            PDFSection objPDFSection = new PDFSection();
            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            PDFFields objPDFFields = new PDFFields();
            // The BSE logical device serves as the fallback publisher device and as the device
            // passed to the subscriber and report models.
            tLDevice lLN0 = Parameters.ActiveConfiguration.GetLDevice("BSE");

            try
            {
                //CRIA UMA SEÇÃO DE GOOSE PUBLISHER
                objPDFSection.Subtitle = Resources.GOOSE_Publisher;
                objPDFSection.Fields = new List<PDFFields>();

                objPDFFields = new PDFFields();
                keyValue = new Dictionary<string, string>();

                // Covers the parameterless constructor: LoadGoosePublisher reads device, so it
                // must be set first. The assignment stays for later calls on this instance.
                if (device == null)
                {
                    device = lLN0;
                }

                List<GoosePublisherObject> objGoosePublisher = this.LoadGoosePublisher();

                if (objGoosePublisher.Count > 0)
                {
                    // The network interface is printed once, taken from the first publisher after
                    // sorting by name and translated through Constants.NetworkInterfaceItemSource.
                    string strNetworkInterface = Constants.NetworkInterfaceItemSource[objGoosePublisher.First().NetworkInterface];
                    keyValue.Add(Resources.Network_Interface, strNetworkInterface);
                    objPDFFields.TextFields = keyValue;
                    objPDFSection.Fields.Add(objPDFFields);

                    objPDFFields = new PDFFields();
                    // A fresh field and dictionary per publisher keep one publisher's keys from
                    // colliding with the next, since Dictionary.Add throws on a repeated key.
                    keyValue = new Dictionary<string, string>();
                    foreach (GoosePublisherObject gp in objGoosePublisher)
                    {
                        keyValue.Add(Resources.Message_Name, gp.MessageName);
                        keyValue.Add(Resources.Description, gp.Description);
                        keyValue.Add(Resources.Goose_ID, gp.GooseID);
                        keyValue.Add(Resources.Dataset, gp.Dataset);
                        keyValue.Add(Resources.APP_ID, gp.AppID);
                        keyValue.Add(Resources.MAC_Address, gp.MACAddress);
                        keyValue.Add(Resources.VLAN_Priority, gp.VLANPriority.ToString());
                        keyValue.Add(Resources.VLAN_ID, gp.VLANID);
                        keyValue.Add(Resources.Minimum_Time, gp.MinimumTime.ToString() + "ms");
                        keyValue.Add(Resources.Maximum_Time, gp.MaximumTime.ToString() + "ms");
                        // fixedOffs true is shown as Fixed encoding, false as BER.
                        keyValue.Add(Resources.Encoding, gp.Encoding == true ? "Fixed" : "BER");

                        // Each publisher block is titled MessageName - Description.
                        objPDFFields.TitleFields = string.Format("{0} - {1}", gp.MessageName, gp.Description);
                        objPDFFields.TextFields = keyValue;

                        objPDFSection.Fields.Add(objPDFFields);
                        objPDFFields = new PDFFields();
                        keyValue = new Dictionary<string, string>();
                    }
                }
                else
                {
                    // Without publishers the section carries only the No_settings text and no
                    // fields.
                    objPDFSection.Field = Resources.No_settings;
                }

                lstPDFSection.Add(objPDFSection);


                //CRIAR UMA SEÇÃO DE GOOSE SUBSCRIBER
                objPDFSection = new PDFSection();
                objPDFSection.Fields = new List<PDFFields>();
                objPDFSection.Subtitle = Resources.GOOSE_Subscriber;

                // Subscriber data comes from the GOOSE component model, built on the BSE and DIG
                // devices and the active external references.
                Components.GOOSE.Model.Goose Goose = new Components.GOOSE.Model.Goose(lLN0, Parameters.ActiveConfiguration.GetLDevice("DIG"), Parameters.ActiveExternalReferences, "DR60", false, true);

                List<Components.GOOSE.Objects.GooseSubscriberObject> lstSettings = Goose.LoadGooseSubscriber();

                List<string> lstControlBlocks = new List<string>();
                List<string> lstHeader = new List<string>() { Resources.Input, Resources.Description };

                List<string> lstRow = new List<string>();
                List<List<string>> lstRows = new List<List<string>>();

                foreach (Components.GOOSE.Objects.GooseSubscriberObject gSubscriber in lstSettings)
                {
                    Components.GOOSE.Objects.ExtRefObject objExtRefAux = gSubscriber.ExtRef;
                    // Subscribers without an ExtRef produce neither a table row nor a
                    // control-block entry.
                    if (objExtRefAux != null)
                    {
                        string textDecriptionOutput = GetDescriptionText(objExtRefAux);

                        Components.GOOSE.Objects.ExtRefObject objExtRefAux2 = gSubscriber.ExtRefQuality;
                        if (objExtRefAux2 != null)
                        {
                            // The quality reference, when present, goes on a new line inside the
                            // same description cell.
                            textDecriptionOutput = textDecriptionOutput + "\n" + GetQualityDescriptionText(objExtRefAux2);
                        }

                        lstRow.AddRange(new List<string>() { gSubscriber.Input, textDecriptionOutput });

                        // The fourth semicolon-separated field of IntAddr is taken as the
                        // control-block name: a;b;c;CB1;d gives CB1. An IntAddr with fewer than
                        // four fields throws, which stops the report before this section is added.
                        string gooseControlBlock = objExtRefAux.IntAddr.Split(';')[3];

                        // Keeps each control block once, in first-seen order.
                        if (!lstControlBlocks.Contains(gooseControlBlock))
                        {
                            lstControlBlocks.Add(gooseControlBlock);
                        }

                        lstRows.Add(lstRow);
                        lstRow = new List<string>();
                    }

                }
                if (lstControlBlocks.Count > 0)
                {
                    // Reuses the PDFFields left unused by the publisher section; it receives the
                    // control-block list, followed by a two-column table of inputs and
                    // descriptions.
                    objPDFFields.TitleFields = "List of Control Blocks";
                    objPDFFields.ValueFields = lstControlBlocks;
                    objPDFSection.Fields.Add(objPDFFields);

                    objPDFFields = new PDFFields();
                    objPDFFields.IsTable = true;
                    objPDFFields.TitleFields = Resources.Goose_Inputs;
                    objPDFFields.StyleTitleFields = PDFManager.Style_Heading3;
                    // Column widths 4 and 10 give the description column the larger share.
                    objPDFFields.SizeColumn = new List<int>() { 4, 10 };
                    objPDFFields.HeaderFields = lstHeader;
                    objPDFFields.LeftIndentTable = "2cm";
                    objPDFFields.Rows = lstRows;

                    objPDFSection.Fields.Add(objPDFFields);
                }
                else
                {
                    // Rows and control blocks are added together, so an empty control-block list
                    // also means there are no rows.
                    objPDFSection.Field = Resources.No_settings;
                }

                lstPDFSection.Add(objPDFSection);

                //CRIA UMA SEÇÃO DE REPORTS
                objPDFSection = new PDFSection();
                objPDFSection.Subtitle = Resources.Reports;
                objPDFSection.Fields = new List<PDFFields>();
                objPDFFields = new PDFFields();
                keyValue = new Dictionary<string, string>();

                // Reports are read from the BSE device with the default configuration's
                // report-control settings.
                Components.ReportControlBlock.Model.ReportControlBlockModel reportControlBlock = new Components.ReportControlBlock.Model.ReportControlBlockModel(lLN0, Parameters.DefaultConfiguration.ConfReportControl());
                List<Components.ReportControlBlock.Objects.ReportControlBlockObject> lstReports = reportControlBlock.LoadReport();
                List<string> lstValueFields = new List<string>();

                if (lstReports.Count > 0)
                {
                    foreach (Components.ReportControlBlock.Objects.ReportControlBlockObject reportControlBLock in lstReports)
                    {
                        // Each report yields four fields: a heading with name, description and
                        // dataset, then report type, trigger options and optional fields as
                        // check-symbol lists.
                        objPDFFields.TitleFields = string.Format("{0} - {1}", reportControlBLock.MessageName, reportControlBLock.Description);
                        objPDFFields.StyleTitleFields = PDFManager.Style_Heading3;

                        keyValue.Add(Components.ReportControlBlock.Properties.Resources.Message_Name, reportControlBLock.MessageName);
                        keyValue.Add(Components.ReportControlBlock.Properties.Resources.Description, reportControlBLock.Description);
                        keyValue.Add(Components.ReportControlBlock.Properties.Resources.Dataset, reportControlBLock.Dataset);
                        objPDFFields.TextFields = keyValue;
                        objPDFSection.Fields.Add(objPDFFields);

                        lstValueFields = new List<string>();

                        objPDFFields = new PDFFields();
                        objPDFFields.TitleFields = Components.ReportControlBlock.Properties.Resources.Report_Type;
                        objPDFFields.StyleTitleFields = PDFManager.Style_HeadingTitle3;
                        objPDFFields.StyleValueFields = PDFManager.Style_Unicode_FC2;
                        // DR60Utility.GetCheckSymbol turns each flag into a symbol; HasUnicodeHex
                        // and the Unicode value style are set on every list that contains these
                        // symbols.
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.Bufferd), Components.ReportControlBlock.Properties.Resources.Buffered));
                        lstValueFields.Add(string.Format("{0}: {1}", Components.ReportControlBlock.Properties.Resources.Buffer_Time, reportControlBLock.BuferTime.ToString() + "ms"));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.Indexed), Components.ReportControlBlock.Properties.Resources.Indexed));
                        lstValueFields.Add(string.Format("{0}: {1}", Components.ReportControlBlock.Properties.Resources.Instance_Number, reportControlBLock.NumInstances.ToString()));
                        objPDFFields.HasUnicodeHex = true;
                        objPDFFields.ValueFields = lstValueFields;
                        objPDFSection.Fields.Add(objPDFFields);

                        lstValueFields = new List<string>();

                        objPDFFields = new PDFFields();
                        objPDFFields.TitleFields = Components.ReportControlBlock.Properties.Resources.Trigger_Options;
                        objPDFFields.StyleTitleFields = PDFManager.Style_HeadingTitle3;
                        objPDFFields.StyleValueFields = PDFManager.Style_Unicode_FC2;
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.DChgTrigger), Components.ReportControlBlock.Properties.Resources.Data_Change));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.QChgTrigger), Components.ReportControlBlock.Properties.Resources.Quality_Change));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.DUpdTrigger), Components.ReportControlBlock.Properties.Resources.Data_Update));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.GiTrigger), Components.ReportControlBlock.Properties.Resources.General_Interrogation));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.IntegrityTrigger), Components.ReportControlBlock.Properties.Resources.Integrity));
                        lstValueFields.Add(string.Format("{0}: {1}", Components.ReportControlBlock.Properties.Resources.Integrity_Period, reportControlBLock.IntegritPeriod.ToString() + "ms"));
                        objPDFFields.HasUnicodeHex = true;
                        objPDFFields.ValueFields = lstValueFields;
                        objPDFSection.Fields.Add(objPDFFields);

                        lstValueFields = new List<string>();

                        objPDFFields = new PDFFields();
                        objPDFFields.TitleFields = Components.ReportControlBlock.Properties.Resources.Optional_Fields;
                        objPDFFields.StyleTitleFields = PDFManager.Style_HeadingTitle3;
                        objPDFFields.StyleValueFields = PDFManager.Style_Unicode_FC2;
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.SeqNumOpt), Components.ReportControlBlock.Properties.Resources.Sequence_Number));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.ReportTimeStampOpt), Components.ReportControlBlock.Properties.Resources.Report_Timestamp));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.DataSetNameOpt), Components.ReportControlBlock.Properties.Resources.Dataset_Name));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.ReasonForInclusionOpt), Components.ReportControlBlock.Properties.Resources.Reason_For_Inclusion));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.DataRefOpt), Components.ReportControlBlock.Properties.Resources.DataReference));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.EntryIdOpt), Components.ReportControlBlock.Properties.Resources.Entry_ID));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.BufOvflOpt), Components.ReportControlBlock.Properties.Resources.Buffer_Overflow));
                        lstValueFields.Add(string.Format("{0} {1}", DR60Utility.GetCheckSymbol(reportControlBLock.ConfigRefOpt), Components.ReportControlBlock.Properties.Resources.Configuration_Revision));
                        objPDFFields.HasUnicodeHex = true;
                        objPDFFields.ValueFields = lstValueFields;
                        objPDFSection.Fields.Add(objPDFFields);

                        // Fresh objects for the next report, so one report's keys and values do
                        // not carry over.
                        lstValueFields = new List<string>();
                        objPDFFields = new PDFFields();
                        keyValue = new Dictionary<string, string>();
                    }
                }
                else
                {
                    // Unlike the other two sections, an empty report list is shown as a field
                    // titled No_settings rather than through the section's Field text.
                    objPDFFields.TitleFields = Resources.No_settings;
                    objPDFSection.Fields.Add(objPDFFields);
                }

                lstPDFSection.Add(objPDFSection);

            }
            catch (Exception ex)
            {
                // The error is logged and the sections completed so far are still returned.
                logger.ErrorException("Error loading GOOSE's section to the configuration report.", ex);
            }

            return lstPDFSection;
        }

        /// <summary>
        /// Gets description text by source reference information
        /// </summary>
        /// <param name="extRef">Source reference object</param>
        /// <returns>Descritption text</returns>
        private string GetDescriptionText(Components.GOOSE.Objects.ExtRefObject extRef)
        {
            // Builds IEDName.DataSetName.PrefixLNClassLNInst.DOName.DAName, with prefix, class and
            // instance joined without dots: IED1, DS1, empty prefix, GGIO, 1, Ind1, stVal gives
            // IED1.DS1.GGIO1.Ind1.stVal.
            return $"{extRef.IEDName}.{extRef.DataSetName}.{extRef.Prefix}{extRef.LNClass}{extRef.LNInst}" +
                $".{extRef.DOName}.{extRef.DAName}";
        }

        /// <summary>
        /// Gets description text by quality reference information
        /// </summary>
        /// <param name="extRefQuality">Quality reference object</param>
        /// <returns>Descritption text</returns>
        private string GetQualityDescriptionText(Components.GOOSE.Objects.ExtRefObject extRefQuality)
        {
            // Same layout as GetDescriptionText, applied to the quality reference.
            return $"{extRefQuality.IEDName}.{extRefQuality.DataSetName}.{extRefQuality.Prefix}{extRefQuality.LNClass}{extRefQuality.LNInst}" +
                $".{extRefQuality.DOName}.{extRefQuality.DAName}";
        }
        #endregion GetPDFSection
    }
}
