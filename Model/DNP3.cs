/*
 * Builds the DNP3 part of the configuration report as a PDFSection, reading from
 * Parameters.ActiveDNP3Config. When that configuration exists and is enabled, LoadPDFSection
 * appends PDFFields blocks in a fixed order: communication channels, connection and timeout
 * values, the unsolicited-reporting group when it is enabled at power-up, the object/variation
 * table, and one table for each binary or analog input point list. Otherwise the section carries
 * only a no-settings text. Each block is its own PDFFields instance, so a new one is created after
 * every Add. Any exception is logged, and the section is returned with whatever blocks were added
 * before the failure.
 */
using Components.DNP3.Model;
using Components.DNP3.Util;
using Components.LanguageResources.Properties;
using DR60Configurator.Util;
using System;
using System.Collections.Generic;
using static Components.DNP3.Model.DNP3Configuration;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Holds no state of its own; everything is read from Parameters.ActiveDNP3Config on each call.
    /// </summary>
    public class DNP3
    {
        public PDFSection LoadPDFSection()
        {
            PDFSection section = new PDFSection();
            // Collects label/value text rows. Dictionary.Add throws on a repeated key, so two
            // labels that resolve to the same localized text would end the section through the
            // catch below.
            Dictionary<string, string> pdfFieldValues = new();
            PDFFields pdfFields = new();
            try
            {
                // The subtitle is set before the enabled check, so a missing or disabled
                // configuration still gets its heading above the no-settings text.
                section.Subtitle = Resources.DNP3;
                section.Fields = new List<PDFFields>();
                DNP3Configuration dnp3cfg = Parameters.ActiveDNP3Config;
                Dnp3ConfigType config = dnp3cfg.DNP3Config;

                // A null configuration or enabled set to false skips every block and falls to the
                // else branch, which sets the single Field text instead of adding Fields entries.
                if (config is not null && config.enabled)
                {
                    //Communication
                    pdfFields.TitleFields = Components.DNP3.Properties.Resources.DNP3_Communication;
                    pdfFields.StyleTitleFields = PDFManager.Style_HeadingTitle3;

                    List<string> valueFields = [];
                    bool ethernet = config.commEthernet;
                    valueFields.Add($"{DR60Utility.GetCheckSymbol(ethernet)} {Util.Properties.Resources.Ethernet}");
                    // Display numbering is one-based: commSerial0 is labelled with the serial-port
                    // text followed by 1, and commSerial1 with 2.
                    valueFields.Add($"{DR60Utility.GetCheckSymbol(config.commSerial0)} {$"{Util.Properties.Resources.Serial_Port}1"}");
                    valueFields.Add($"{DR60Utility.GetCheckSymbol(config.commSerial1)} {$"{Util.Properties.Resources.Serial_Port}2"}");
                    pdfFields.StyleValueFields = PDFManager.Style_Unicode_FC2;
                    pdfFields.ValueFields = valueFields;
                    // HasUnicodeHex together with the Unicode style marks these lines as carrying
                    // the check symbols from GetCheckSymbol, one per channel.
                    pdfFields.HasUnicodeHex = true;

                    section.Fields.Add(pdfFields);

                    // The section keeps a reference to the block just added, so a new PDFFields
                    // and a new list are created here. Writing into the old instance would change
                    // the block already in the section.
                    pdfFields = new PDFFields();
                    valueFields = [];

                    // Master IP, outstation address and port appear only when commEthernet is set;
                    // a configuration without Ethernet lists just the timeouts.
                    if (ethernet)
                    {
                        pdfFieldValues.Add(Components.DNP3.Properties.Resources.Master_Ip_Address, config.masterIpAddress);
                        pdfFieldValues.Add(Components.DNP3.Properties.Resources.Outstation_Address, config.outstationAddr.ToString());
                        pdfFieldValues.Add(Components.DNP3.Properties.Resources.Outstation_Port, config.outstationPort.ToString());
                    }

                    // Timeouts are divided by 1000 and suffixed with s, so an applConfirmTimeout
                    // of 5000 is shown as 5s.
                    pdfFieldValues.Add(Resources.Application_Timeout, (config.applConfirmTimeout / 1000).ToString() + "s");

                    // The link-layer period is listed only when linkStatus is on, with the same
                    // conversion, so 10000 becomes 10s.
                    if (config.linkStatus)
                        pdfFieldValues.Add(Components.DNP3.Properties.Resources.Link_Layer_Timeout, (config.linkStatusPeriod / 1000).ToString() + "s");

                    // pdfFieldValues is later replaced rather than cleared, because this block
                    // keeps a reference to the dictionary.
                    pdfFields.TextFields = pdfFieldValues;
                    section.Fields.Add(pdfFields);

                    //Unsolcited
                    pdfFields = new PDFFields();
                    pdfFieldValues = [];
                    List<string> cellValue = [];

                    // The whole unsolicited group (server address, class table and mask) is shown
                    // only when enableAtPowerUp compares equal to true; otherwise the report goes
                    // straight to the objects table.
                    if (config.UnsolicitedMsg.enableAtPowerUp == true)
                    {
                        pdfFields.TitleFields = Resources.Unsolicited;
                        pdfFields.StyleTitleFields = PDFManager.Style_HeadingTitle1;
                        pdfFields.StyleTextFields = PDFManager.Style_FC3;
                        pdfFieldValues.Add(Components.DNP3.Properties.Resources.Server_address_to_report_to, config.UnsolicitedMsg.serverAddr.ToString());
                        pdfFields.TextFields = pdfFieldValues;

                        section.Fields.Add(pdfFields);

                        pdfFields = new PDFFields();
                        pdfFieldValues = [];
                        pdfFields.IsTable = true;
                        pdfFields.LeftIndentTable = "2.5cm";
                        // The first header is empty because the first column holds the row labels
                        // Class 1 to Class 3 rather than a value.
                        pdfFields.HeaderFields = [string.Empty, Resources.Max_Delay, Resources.Max_Events];
                        pdfFields.Rows = [];

                        //Class 1
                        cellValue.Add(Resources.Class + " 1");
                        // Each class row is label, maxDelay, maxEvents, in the same order as
                        // HeaderFields.
                        cellValue.Add(config.UnsolicitedMsg.Class1.maxDelay.ToString());
                        cellValue.Add(config.UnsolicitedMsg.Class1.maxEvents.ToString());
                        pdfFields.Rows.Add(cellValue);

                        //Class 2
                        cellValue = [];
                        // cellValue must be a fresh list for every row, since Rows stores the list
                        // reference; reusing one list would make all three rows show the Class 3
                        // values.
                        cellValue.Add(Resources.Class + " 2");
                        cellValue.Add(config.UnsolicitedMsg.Class2.maxDelay.ToString());
                        cellValue.Add(config.UnsolicitedMsg.Class2.maxEvents.ToString());
                        pdfFields.Rows.Add(cellValue);

                        //Class 3
                        cellValue = [];
                        cellValue.Add(Resources.Class + " 3");
                        cellValue.Add(config.UnsolicitedMsg.Class3.maxDelay.ToString());
                        cellValue.Add(config.UnsolicitedMsg.Class3.maxEvents.ToString());
                        pdfFields.Rows.Add(cellValue);

                        section.Fields.Add(pdfFields);

                        pdfFields = new PDFFields();
                        pdfFieldValues = [];

                        //Unsolicited mask
                        pdfFields.TitleFields = Resources.Mask;
                        pdfFields.StyleTitleFields = PDFManager.Style_HeadingTitle2;
                        valueFields = [];
                        // All three class mask states go on one tab-separated line. Each state is
                        // read through IsUnsolicitedMsgEnabled on the configuration object for
                        // class 1, 2 or 3, not from config.
                        valueFields.Add($"{DR60Utility.GetCheckSymbol(dnp3cfg.IsUnsolicitedMsgEnabled(1))} 1 \t{DR60Utility.GetCheckSymbol(dnp3cfg.IsUnsolicitedMsgEnabled(2))} 2 \t{DR60Utility.GetCheckSymbol(dnp3cfg.IsUnsolicitedMsgEnabled(3))} 3");

                        pdfFields.StyleValueFields = PDFManager.Style_Unicode_FC2;
                        pdfFields.ValueFields = valueFields;
                        pdfFields.HasUnicodeHex = true;

                        section.Fields.Add(pdfFields);
                    }

                    //Objects
                    pdfFields = new PDFFields();
                    pdfFieldValues = [];

                    pdfFields.TitleFields = Components.DNP3.Properties.Resources.Objects_Variation;
                    pdfFields.StyleTitleFields = PDFManager.Style_HeadingTitle3;

                    pdfFields.IsTable = true;
                    pdfFields.LeftIndentTable = "1.5cm";
                    pdfFields.HeaderFields = [Resources.Object, Resources.Description, Resources.Variation];
                    // SizeColumn and HeaderFields have one entry per column, three here, so
                    // changing the column set means changing both.
                    pdfFields.SizeColumn = [2, 5, 8];
                    pdfFields.Rows = [];

                    cellValue = [];
                    foreach (var pair in dnp3cfg.Objects)
                    {
                        // PdDevice is left out; every other entry of Objects gives one row of id,
                        // label and variation.
                        if (pair.Key != DNP3ObjectType.PdDevice)
                        {
                            cellValue.Add(pair.Value.Id.ToString());
                            cellValue.Add(DNP3ObjectVariation.Label(pair.Key));
                            // The description is found among the variations allowed for the
                            // object's Type by matching Id to the configured Variation. It is
                            // shown as "variation - description", for example 2 followed by that
                            // entry's Desc.
                            string variationDesc = DNP3ObjectVariation.AllowedVariations(pair.Value.Type).Find(o => o.Id == pair.Value.Variation).Desc;
                            cellValue.Add($"{pair.Value.Variation} - {variationDesc}");
                            pdfFields.Rows.Add(cellValue);
                            cellValue = [];
                        }
                    }

                    section.Fields.Add(pdfFields);
                    pdfFields = new PDFFields();
                    pdfFieldValues = [];

                    //Points
                    dnp3cfg.Load();

                    // Points is enumerated right after dnp3cfg.Load() runs. One PDFFields is
                    // prepared for each entry, but only BinaryInput and AnalogInput entries are
                    // added to the section; for any other key the prepared block is dropped when
                    // it is replaced at the end of the iteration.
                    foreach (var object_ in dnp3cfg.Points)
                    {
                        cellValue = [];
                        pdfFields.TitleFields = DNP3ObjectVariation.Label(object_.Key);
                        pdfFields.StyleTitleFields = PDFManager.Style_HeadingTitle3;
                        pdfFields.IsTable = true;
                        pdfFields.HasUnicodeHex = true;
                        pdfFields.StyleTextFields = PDFManager.Style_Unicode_FC1;
                        pdfFields.Rows = [];

                        if (object_.Key == DNP3ObjectType.BinaryInput)
                        {

                            // An empty point list turns the block from a table into a single
                            // no-settings value line, keeping the heading.
                            if (object_.Value.Count > 0)
                            {
                                pdfFields.HeaderFields = [Resources.Attribute_Address, $"{Resources.Class} 1", $"{Resources.Class} 2", $"{Resources.Class} 3"];
                                pdfFields.SizeColumn = [10, 2, 2, 2];
                                // Columns 1 to 3 are the class columns holding check symbols;
                                // column 0 is the plain address text.
                                pdfFields.ColumnHasUnicode = [1, 2, 3];

                                foreach (Point point in object_.Value)
                                {
                                    // Each row is the point's DA followed by its class 1, 2 and 3
                                    // mask states as check symbols.
                                    cellValue.Add(point.DA);
                                    cellValue.Add($"{DR60Utility.GetCheckSymbol(point.IsClassMaskEnabled(1))}");
                                    cellValue.Add($"{DR60Utility.GetCheckSymbol(point.IsClassMaskEnabled(2))}");
                                    cellValue.Add($"{DR60Utility.GetCheckSymbol(point.IsClassMaskEnabled(3))}");
                                    pdfFields.Rows.Add(cellValue);
                                    cellValue = [];
                                }

                            }
                            else
                            {
                                pdfFields.IsTable = false;
                                pdfFields.ValueFields = [Util.Properties.Resources.No_settings];
                            }
                            section.Fields.Add(pdfFields);
                        }
                        if (object_.Key == DNP3ObjectType.AnalogInput)
                        {

                            if (object_.Value.Count > 0)
                            {
                                pdfFields.HeaderFields = [Resources.Attribute_Address, $"{Resources.Class} 1", $"{Resources.Class} 2", $"{Resources.Class} 3", $"{Resources.Scale}", $"{Components.DNP3.Properties.Resources.Deadband}"];
                                pdfFields.SizeColumn = [6, 2, 2, 2, 2, 3];
                                pdfFields.ColumnHasUnicode = [1, 2, 3];
                                // The foreach casts each element to AnalogInputPoint to reach
                                // Scale and Deadband. An element of another type would throw
                                // InvalidCastException, which the outer catch logs.
                                foreach (AnalogInputPoint point in object_.Value)
                                {
                                    cellValue.Add(point.DA);
                                    cellValue.Add($"{DR60Utility.GetCheckSymbol(point.IsClassMaskEnabled(1))}");
                                    cellValue.Add($"{DR60Utility.GetCheckSymbol(point.IsClassMaskEnabled(2))}");
                                    cellValue.Add($"{DR60Utility.GetCheckSymbol(point.IsClassMaskEnabled(3))}");
                                    cellValue.Add($"{point.Scale}");
                                    cellValue.Add($"{point.Deadband}");
                                    pdfFields.Rows.Add(cellValue);
                                    cellValue = [];
                                }
                            }
                            else
                            {
                                pdfFields.IsTable = false;
                                pdfFields.ValueFields = [Util.Properties.Resources.No_settings];
                            }
                            section.Fields.Add(pdfFields);
                        }
                        // A new block is created at the end of every iteration, so the next point
                        // list cannot overwrite the one just added.
                        pdfFields = new PDFFields();
                        pdfFieldValues = [];
                    }
                }
                else
                    section.Field = Util.Properties.Resources.No_settings;
            }
            catch (Exception ex)
            {
                // The partly built section is still returned, so the report keeps any blocks added
                // before the failure.
                logger.ErrorException("Error loading DNP3's section to the configuration report.", ex);
            }
            return section;
        }

        /// <summary>
        /// Static NLog logger named "Model.DNP3", shared by all instances.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Model.DNP3");
    }
}
