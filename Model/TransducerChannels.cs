/*
 * Builds an editable list of the TGSN channels in the MET logical device by merging the active
 * configuration's nodes with those of the default configuration. Default nodes that are absent
 * from the active configuration appear as disabled channels. Save writes the enabled channels back
 * into MET, drops the rest, and refreshes the statistics, recorder and threshold references that
 * depend on them. Load must run before Save, Validate or the report, because those rely on the
 * LogicalNode and parameter objects that Load creates. The default nodes are captured once, in the
 * constructor.
 */
using Components.Base;
using Components.Base.Util;
using Components.IEC61850.Util;
using DR60Configurator.Extra;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.Model
{
    public class TransducerChannels
    {
        private static Logger logger = LogManager.GetLogger("Model.TransducerChannels");

        private List<tLN> channelNodes;

        /// <summary>
        /// Stays empty when there is no default configuration, so only channels already in the
        /// active configuration are listed.
        /// </summary>
        private List<tLN> defaultChannelNodes = new List<tLN>();

        public TransducerChannels()
        {
            channelNodes = new List<tLN>();
            Channels = new List<TransducerChannelObject>();

            if (Parameters.DefaultConfiguration != null)
            {
                var device = Parameters.DefaultConfiguration.GetLDevice("MET");
                defaultChannelNodes = device.LN
                                            .Where(o => o.lnClass.ToUpper() == "TGSN".ToUpper())
                                            .ToList();
            }
        }

        public List<TransducerChannelObject> Channels { get; set; }

        public void Load()
        {
            try
            {
                Channels.Clear();
                if (Parameters.ActiveConfiguration != null)
                {
                    var device = Parameters.ActiveConfiguration.GetLDevice("MET");
                    channelNodes = device.LN.Where(o => o.lnClass.ToUpper() == "TGSN".ToUpper()).ToList();

                    // Keys are class plus instance, for example "TGSN3", which are used to match
                    // active nodes against defaults.
                    var linkedInstances = channelNodes.Select(o => o.lnClass + o.inst).ToList();
                    var notLinkedNodes = defaultChannelNodes.Where(o => !linkedInstances.Contains(o.lnClass + o.inst)).ToList();

                    // Sorting parses the instance as an integer, so "10" comes after "2". A
                    // non-numeric instance throws, and the error is logged with Channels only
                    // partly filled.
                    foreach (var node in channelNodes.Concat(notLinkedNodes).OrderBy(o => int.Parse(o.inst)).ToList())
                    {
                        var channel = new TransducerChannelObject();
                        // A channel is enabled exactly when its node exists in the active
                        // configuration.
                        channel.Enabled = linkedInstances.Contains(node.lnClass + node.inst);
                        channel.LogicalNode = node;

                        var doiNamPlt = node.DOI.FirstOrDefault(p => p.name == "NamPlt");

                        if (doiNamPlt != null)
                        {
                            // A NamPlt without a "d" attribute leaves the name empty.
                            channel.Name = doiNamPlt.DAI.FirstOrDefault(p => p.name == "d")?.Val[0].Value ?? string.Empty;
                        }

                        channel.Input = node.lnClass;
                        channel.Inst = node.inst;

                        // Without a GenSv entry, Unit, ScaleFactor and Offset stay null.
                        var doiGenSv = node.DOI.FirstOrDefault(p => p.name == "GenSv");

                        if (doiGenSv != null)
                        {
                            channel.Unit = GetUnit(node);
                            channel.ScaleFactor = new DAIParameter(doiGenSv, Resources.Scale_Factor, "sVC", "scaleFactor");
                            channel.Offset = new DAIParameter(doiGenSv, Resources.Offset, "sVC", "offset");
                        }
                        // Channels is cleared at the start of Load, so calling Load twice does not
                        // duplicate entries.
                        Channels.Add(channel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Load logs errors without rethrowing, unlike Save.
                logger.ErrorException("Error loading Transducer Channels.", ex);
            }
        }

        public void Save()
        {
            try
            {
                var hasNameChanged = false;
                var device = Parameters.ActiveConfiguration.GetLDevice("MET");
                // A missing TRE device is replaced by an empty one so the statistics update still
                // has a target.
                var deviceTRE = Parameters.ActiveConfiguration.GetLDevice("TRE") ?? new tLDevice();
                // The rebuilt list starts with every non-TGSN node and then gets only the enabled
                // channels' nodes, so disabling a channel removes its node from MET.
                var logicalNodes = (device.LN as IEnumerable<tLN>).Where(o => o.lnClass.ToUpper() != "TGSN".ToUpper()).ToList();

                foreach (var channel in Channels.Where(o => o.Enabled))
                {
                    var node = channel.LogicalNode;
                    var doiNamPlt = node.DOI.FirstOrDefault(p => p.name == "NamPlt");

                    if (doiNamPlt != null)
                    {
                        // Only a real name change flags the later reference updates; unchanged
                        // names skip them.
                        if (doiNamPlt.DAI.FirstOrDefault(p => p.name == "d").Val[0].Value != channel.Name)
                        {
                            hasNameChanged = true;
                        }
                        doiNamPlt.DAI.FirstOrDefault(p => p.name == "d").Val[0].Value = channel.Name;
                    }

                    channel.ScaleFactor.Save();
                    channel.Offset.Save();

                    // The unit is written into GenSv, units, SIUnit of the node.
                    node.DOI.FirstOrDefault(p => p.name == "GenSv").SDI.FirstOrDefault(p => p.name == "units").DAI.FirstOrDefault(o => o.name == "SIUnit").Val[0].Value = channel.Unit;

                    logicalNodes.Add(node);
                }

                // The final order is non-TGSN nodes first, then enabled channels in Channels
                // order.
                device.LN = logicalNodes.ToArray();

                // Statistics nodes are regenerated only when the trend recorder is enabled, after
                // MET already holds the new channel set.
                if (Recorder.RecorderIsEnabledByCortec(RecorderType.Trend))
                {
                    Statistics.CreateTGSNStatisticsLogicalNodes(Parameters.ActiveConfiguration.SCLObject, Parameters.ActiveDriver.MeasurementDataTypeTemplates);
                    Statistics.UpdateMeasureReferences(deviceTRE);
                }

                if (hasNameChanged)
                {
                    Recorder.UpdateMeasureReferences(RecorderType.Oscillography);
                    Recorder.UpdateMeasureReferences(RecorderType.Disturbance_Data);
                    Thresholds.UpdateTransducerThresholds();
                }

                if (Parameters.DefaultConfiguration != null)
                {
                    // Brings TGSN_TYPE templates in from the default configuration so the saved
                    // nodes have matching type definitions.
                    SCLObjectManagerBase.UpdateDataTypeTemplates(Parameters.ActiveConfiguration.SCLObject, Parameters.DefaultConfiguration.SCLObject.Configuration.DataTypeTemplates, "MET", "TGSN_TYPE");
                }
                Parameters.MustSave = true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving Transducer Channels.", ex);
                // The error is rethrown after logging, so the caller sees a failed save.
                throw;
            }
        }

        public void Validate()
        {
            // Disabled channels are skipped. The first invalid enabled channel throws, and later
            // channels are not checked.
            foreach (var channel in Channels.Where(o => o.Enabled))
            {
                //validate name
                global::Components.Base.Util.Utility.ValidateName(channel.Name);

                //validate ScaleFactor
                channel.ScaleFactor.Validate(null);

                //validate Offset
                channel.Offset.Validate(null);

                //validate Identifier
                if (!DR60Configurator.Extra.Utility.ValidateIdentififer(channel.Name.ToUpper()))
                {
                    // The Data entry names the Name field as the parameter that failed.
                    throw new Exception(Resources.The_name_cannot_contain_any_class_identifier_of_a_logical_node) { Data = { { "ParameterName", "Name" } } };
                }
            }
        }

        public static string GetUnit(tLN node)
        {
            return DR60Configurator.Extra.Utility.GetTransducerChannelUnit(node);
        }
        #region ConfigurationReport

        /// <summary>
        /// Returns the Transducer's section of the configuration report
        /// </summary>
        /// <returns>PDF section</returns>
        public PDFSection LoadPDFSection()
        {
            var section = new PDFSection();
            var fields = new PDFFields();
            var tableHeader = new List<string>();
            var tableRow = new List<string>();
            try
            {
                // Reloading rebuilds Channels from the active configuration, so the report shows
                // saved values and discards any unsaved edits.
                Load();

                section.Subtitle = string.Format("{0} ({1})", Resources.Generic_Sensors, "TGSN");
                section.Fields = new List<PDFFields>();
                if (Channels.Count > 0)
                {
                    tableHeader.AddRange(new List<string>() { global::Components.LanguageResources.Properties.Resources.Input, Resources.Name, Resources.Scale_Factor, Resources.Offset, Resources.Unit });
                    fields.Rows = new List<List<string>>();
                    foreach (var channel in Channels)
                    {
                        // Two different Unicode symbols mark enabled and disabled channels; column
                        // 0 is flagged below as holding Unicode.
                        var enabled = channel.Enabled ? global::Components.Base.Util.Utility.UnicodeHexToString("2611") : global::Components.Base.Util.Utility.UnicodeHexToString("2610");

                        var input = string.Format("{0} {1}", channel.Input, channel.Inst);
                        var inputWithStatus = string.Format("{0} {1}", enabled, input);
                        tableRow.AddRange(new List<string>() { inputWithStatus, channel.Name ?? string.Empty, channel.ScaleFactor.ParameterValueFormatted, channel.Offset.ParameterValueFormatted, channel.Unit });
                        fields.Rows.Add(tableRow);
                        // A fresh list is needed for each row because the previous one is now
                        // referenced by Rows.
                        tableRow = new List<string>();
                    }
                    fields.HeaderFields = tableHeader;
                    fields.HasUnicodeHex = true;
                    fields.ColumnHasUnicode = new List<int>() { 0 };
                    fields.StyleTextFields = PDFManager.Style_Unicode_FC1;
                    fields.IsTable = true;
                    fields.LeftIndentTable = "1.5cm";
                    section.IsHorizontal = true;
                    section.Fields.Add(fields);
                }
                else
                {
                    // With no channels, the section shows a plain "no settings" text instead of a
                    // table.
                    section.Field = Resources.No_settings;
                }
            }
            catch (Exception ex)
            {
                // On error the partly built section is still returned, so the report can continue.
                logger.ErrorException("Error loading the Transducer Channel's section to the configuration report.", ex);
            }
            return section;
        }

        #endregion ConfigurationReport
    }
}
