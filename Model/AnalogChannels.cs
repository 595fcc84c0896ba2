/*
 * Builds an editable list of analog input channels from the current and voltage transformer
 * logical nodes of a set of circuits, and writes edits back to those nodes. Load walks every
 * circuit, collects its phase and neutral inputs with the circuit's nominal value, and turns each
 * node into an AnalogChannelObject whose name, secondary value, ratio and compensation are read
 * from the node. Validate, ApplyAll and Save then work on that Channels list, so Load must run
 * first. Save writes name, secondary rating, ratio and compensation onto each channel's node and
 * marks the configuration as needing to be saved.
 */
using DR60Configurator.Extra;
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.Model
{
    /// <summary>
    /// One editable channel tied to a single logical node; Input holds the node's lnClass and Inst
    /// its instance, and these two together identify the channel in ApplyAll and in messages.
    /// </summary>
    public class AnalogChannelObject
    {
        public string Input { get; set; }
        public string Inst { get; set; }
        public string Name { get; set; }
        public SDIParameter NominalValue { get; set; }
        public SDIParameter SecondaryValue { get; set; }
        public SDIParameter Ratio { get; set; }
        public SDIParameter Compensation { get; set; }
        public tLN LogicalNode { get; set; }
    }

    public class AnalogChannels
    {
        private static Logger logger = LogManager.GetLogger("Model.AnalogChannels");

        /// <summary>
        /// Current nodes followed by voltage nodes, in the order Load built them.
        /// </summary>
        private List<tLN> channelNodes;
        /// <summary>
        /// Kept from Load so that Save can go over the same circuits again.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<DR60Configurator.Objects.AnalogCircuitObject> circuits;

        public List<AnalogChannelObject> Channels { get; set; }

        public AnalogChannels()
        {
            channelNodes = new List<tLN>();
            Channels = new List<AnalogChannelObject>();
        }

        /// <summary>
        /// A null collection leaves Channels unchanged, and Channels is added to without being
        /// cleared. Any exception is logged and not rethrown, so channels created before the
        /// failure stay in the list.
        /// </summary>
        public void Load(System.Collections.ObjectModel.ObservableCollection<DR60Configurator.Objects.AnalogCircuitObject> circuits)
        {
            try
            {
                if (circuits != null)
                {
                    var currentList = new List<tLN>();
                    var voltageList = new List<tLN>();
                    var nominalValues = new Dictionary<string, decimal>();
                    this.circuits = circuits;
                    foreach (var circuit in circuits)
                    {
                        // Currents and voltages are kept in separate lists so that a current and a
                        // voltage node sharing an instance number are not merged by the
                        // de-duplication in LoadInputs.
                        currentList = LoadInputs(currentList, circuit.CurrentInputs, ref nominalValues);
                        voltageList = LoadInputs(voltageList, circuit.VoltageInputs, ref nominalValues);
                    }
                    // Channel order is every current node by numeric instance, then every voltage
                    // node by numeric instance.
                    channelNodes = currentList.Concat(voltageList).ToList();
                    foreach (var channelNode in channelNodes)
                    {
                        var channel = CreateChannel(channelNode, nominalValues);
                        Channels.Add(channel);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading Analog Channels.", ex);
            }
        }       

        public void Save()
        {
            try
            {
                var device = Parameters.ActiveConfiguration.GetLDevice("MET");
                // Only real transformer inputs count here: TCTR or TVTR nodes whose numeric
                // instance is below the first synthesized instance.
                var channelNodes = device.LN.Where(o => (o.lnClass.ToUpper() == "TCTR" || o.lnClass.ToUpper() == "TVTR") && int.Parse(o.inst) < DR60Constants.FIRST_SYNTHESIZED_INSTANCE).ToList();
                var notChannelNodes = device.LN.ToList().Except(channelNodes.ToList()).ToList();
                foreach (var channel in Channels)
                {
                    var lnInput = channel.LogicalNode;
                    var dioInput = ((tAnyLN)lnInput).DOI.FirstOrDefault(p => p.name == "NamPlt");
                    // Throws on an unparsable value, and the Rat division below throws when this
                    // value is zero; either case is logged by the catch and stops the save
                    // partway.
                    decimal secondaryValue = decimal.Parse(channel.SecondaryValue.ParameterValueFormatted);

                    if (dioInput != null)
                    {
                        dioInput.DAI.FirstOrDefault(p => p.name == "d").Val[0].Value = channel.Name;
                    }
                    string secondaryValueName = lnInput.lnClass == "TCTR" ? "ASecRTG" : "VSecRTG";
                    // The primary nominal value is not written directly; it is stored only through
                    // the ratio, for example 1200 / 5 gives Rat 240.
                    new SDIParameter(lnInput, string.Empty, secondaryValueName) { ParameterValue = secondaryValue }.Save();
                    new SDIParameter(lnInput, string.Empty, "Rat") { ParameterValue = channel.NominalValue.ParameterValue / secondaryValue }.Save();
                    new SDIParameter(lnInput, string.Empty, "Cor") { ParameterValue = channel.Compensation.ParameterValue }.Save();
                    notChannelNodes.Add(lnInput);
                }
                UpdateCircuits(notChannelNodes);
                Parameters.MustSave = true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving Analog Channels.", ex);
            }
        }     

        /// <summary>
        /// Throws on the first failure. Checks run in this order: name, nominal, secondary and
        /// compensation values, ratio, then the identifier rule.
        /// </summary>
        public void Validate()
        {
            foreach (var channel in Channels)
            {
                var lnInput = channel.LogicalNode;
                var logicalName = lnInput.lnClass + lnInput.inst;

                Components.Base.Util.Utility.ValidateName(channel.Name);
                channel.NominalValue.Validate("NominalValue" + logicalName);
                channel.SecondaryValue.Validate("SecondaryValue" + logicalName);
                channel.Compensation.Validate("Compensation" + logicalName);
                try
                {
                    // Any ratio failure is replaced by one message naming the channel and the
                    // allowed range. When the parameter has no bounds, that range defaults to 1 to
                    // 1000000.
                    channel.Ratio.Validate(null);
                }
                catch
                {
                    decimal min = channel.Ratio.ParameterMin.HasValue ? channel.Ratio.ParameterMin.Value : 1;
                    decimal max = channel.Ratio.ParameterMax.HasValue ? channel.Ratio.ParameterMax.Value : 1000000;
                    throw new Exception(string.Format(DR60Configurator.Util.Properties.Resources.Ratio_between_primary_nominal_value_and_secondary_value, string.Format("{0} {1}", channel.Input, channel.Inst), min.ToString(channel.Ratio.ParameterFormat), max.ToString(channel.Ratio.ParameterFormat)));
                }

                if (!DR60Configurator.Extra.Utility.ValidateIdentififer(channel.Name.ToUpper()))
                {
                    // The exception carries ParameterName "Name" in its Data so the failing field
                    // can be identified.
                    throw new Exception(DR60Configurator.Util.Properties.Resources.The_name_cannot_contain_any_class_identifier_of_a_logical_node) { Data = { { "ParameterName", "Name" } } };
                }
            }
        }

        /// <summary>
        /// Copies a setting from sourceChannel to every other channel of the same lnClass. Only the
        /// type "Compensation" has an effect; any other string changes nothing.
        /// </summary>
        public void ApplyAll(AnalogChannelObject sourceChannel, string type)
        {
            try
            {
                foreach (var channel in Channels.Where(o => o.Input == sourceChannel.Input && o.Inst != sourceChannel.Inst).ToList())
                {
                    if (type == "Compensation")
                    {
                        channel.Compensation.ParameterValue = sourceChannel.Compensation.ParameterValue;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error applying {0} configuration for all channels [{1}{2}].", type, sourceChannel.Input, sourceChannel.Inst), ex);
            }
        }

        #region private methods            

        /// <summary>
        /// Reads a channel's values from its node. The nominal value comes from the dictionary
        /// built by LoadInputs under the key prefix + lnClass + inst, so a node missing from it
        /// makes the lookup throw.
        /// </summary>
        private AnalogChannelObject CreateChannel(tLN inputNode, Dictionary<string, decimal> nominalValues)
        {
            var channel = new AnalogChannelObject();
            channel.LogicalNode = inputNode;
            channel.Input = inputNode.lnClass;
            channel.Inst = inputNode.inst;
            var dioInput = ((tAnyLN)inputNode).DOI.FirstOrDefault(p => p.name == "NamPlt");

            if (dioInput != null)
            {
                var value = dioInput.DAI.FirstOrDefault(p => p.name == "d").Val[0].Value;
                channel.Name = value ?? string.Empty;
            }
            string nominalValueName = inputNode.lnClass == "TCTR" ? "ARtg" : "VRtg";
            string secondaryValueName = inputNode.lnClass == "TCTR" ? "ASecRTG" : "VSecRTG";
            channel.NominalValue = new SDIParameter(inputNode, DR60Configurator.Util.Properties.Resources.Primary_Nominal_Value, nominalValueName);
            channel.NominalValue.ParameterValue = nominalValues[inputNode.prefix + inputNode.lnClass + inputNode.inst];
            channel.SecondaryValue = new SDIParameter(inputNode, DR60Configurator.Util.Properties.Resources.Secondary_Value, secondaryValueName);
            var secondaryValue = channel.SecondaryValue.ParameterValue;
            // A voltage input with no stored secondary rating gets a fixed 115 V, with min and max
            // pinned to that value so it cannot be edited.
            if (!secondaryValue.HasValue && inputNode.lnClass == "TVTR")
            {
                channel.SecondaryValue.ParameterValue = 115;
                channel.SecondaryValue.ParameterMin = channel.SecondaryValue.ParameterMax = secondaryValue = channel.SecondaryValue.ParameterValue;
                channel.SecondaryValue.ParameterUnit = "V";
            }
            channel.Ratio = new SDIParameter(inputNode, DR60Configurator.Util.Properties.Resources.Ratio, "Rat");
            // The ratio is derived rather than read, for example 13800 / 115 = 120.
            channel.Ratio.ParameterValueFormatted = (channel.NominalValue.ParameterValue / channel.SecondaryValue.ParameterValue).ToString();
            channel.Compensation = new SDIParameter(inputNode, DR60Configurator.Util.Properties.Resources.Compensation, "Cor");
            return channel;
        }

        /// <summary>
        /// Adds the four inputs of one group to inputList, skipping nulls and "Synth" nodes, and
        /// records the group's nominal value for each one added.
        /// </summary>
        private List<tLN> LoadInputs(List<tLN> inputList, Objects.InputsObject inputs, ref Dictionary<string, decimal> nominalValues)
        {
            var inputs1 = new List<tLN>();
            inputs1.Add(inputs.PhaseA);
            inputs1.Add(inputs.PhaseB);
            inputs1.Add(inputs.PhaseC);
            inputs1.Add(inputs.Neutral);
            foreach (var input in inputs1)
            {
                if (input != null && input.lnClass != "Synth")
                {
                    inputList.Add(input);
                    nominalValues[input.prefix + input.lnClass + input.inst] = inputs.NominalValue;
                }
            }
            // Keeps one node per instance, the one added last. If two circuits both list instance
            // 4, the later circuit's node and the list position of that last entry win. Sorting
            // parses inst as an integer and throws on a non-numeric instance.
            inputList = inputList.GroupBy(x => x.inst).Select(x => x.Last()).ToList();
            return inputList.OrderBy(o => int.Parse(o.inst)).ToList();
        }

        private void UpdateInputs(List<tLN> inputList, Objects.InputsObject inputs)
        {
            UpdateInput(inputList, inputs.PhaseA);
            UpdateInput(inputList, inputs.PhaseB);
            UpdateInput(inputList, inputs.PhaseC);
            UpdateInput(inputList, inputs.Neutral);
        }

        private void UpdateInput(List<tLN> inputList, tLN input)
        {
            if (input != null && input.lnClass != "Synth")
            {
                input = inputList.Find(o => o.inst == input.inst && o.lnClass == input.lnClass);
            }
        }               

        /// <summary>
        /// Runs UpdateInputs on the current and voltage groups of each circuit kept by Load,
        /// passing the node list that Save built.
        /// </summary>
        private void UpdateCircuits(List<tLN> logicalNodes)
        {
            foreach (var circuit in circuits)
            {
                UpdateInputs(logicalNodes, circuit.CurrentInputs);
                UpdateInputs(logicalNodes, circuit.VoltageInputs);
            }
        }
        #endregion
    }
}
