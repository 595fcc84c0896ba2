/*
 * Builds the rows of optional measurements for one analog circuit and, on OK, writes the chosen
 * ones back into the circuit's Measures list. The constructor picks rows by the circuit's LnClass,
 * adds transient rows when oscillography recording is enabled and positive/negative sequence rows
 * when PMU is enabled, and always ends with a fault locator row. Missing PMU and fault locator
 * measures are added to circuit.Measures as soon as the view opens. OkClick matches each row to a
 * measure by its prefix, class and instance string, removes measures whose rows are disabled and
 * adds measures for newly enabled rows. A Mediator registration keeps the enabled PMU count
 * current.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Manages the "Advanced Settings - Circuits" Control
    /// </summary>
    public class AdvancedCircuitsViewModel : ControlViewModelBase
    {
        /// <summary>
        /// The circuit whose Measures list the constructor and OkClick read and change directly.
        /// </summary>
        private AnalogCircuitObject circuit;
        /// <summary>
        /// Read once in the constructor; it decides whether the sequence rows exist.
        /// </summary>
        private bool pmuIsEnabled;
        private ObservableCollection<RowAdvancedCircuitsViewModel> rows;

        /// <summary>
        /// Returns the description of the circuit
        /// </summary>
        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns a string that describes the contents of the Window
        /// </summary>
        public string Title
        {
            get
            {
                return Resources.Measurements;
            }
        }
        
        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string EnabledPMUsNumberLabel 
        { 
            get
            { 
                return string.Format("{0}:", Resources.Enabled_PMUs_Number); 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string LogicalNodeLabel 
        { 
            get
            { 
                return Resources.Logical_Node; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string RateLabel 
        { 
            get
            { 
                return Components.LanguageResources.Properties.Resources.Rate; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string AdvancedSettingsLabel 
        { 
            get
            { 
                return Resources.Advanced_Settings;
            }
        }
        
        /// <summary>
        /// Returns true if the PMU Reports are enabled
        /// </summary>
        public bool PMUIsEnabled
        {
            get
            {
                return pmuIsEnabled;
            }
        }

        /// <summary>
        /// Gets the number of enabled PMUs
        /// </summary>
        public int EnabledPMUsNumber
        {
            get
            {
                return AnalogCircuits.EnabledPMUs.Count;
            }
        }

        /// <summary>
        /// Gets or sets the collection of rows tha conform the grid
        /// </summary>
        public ObservableCollection<RowAdvancedCircuitsViewModel> Rows
        {
            get
            {
                return rows;
            }
            set
            {
                if (value != null)
                {
                    rows = value;
                    RaisePropertyChanged("Rows");
                }
            }
        }

        
        /// <summary>
        /// Constructor
        /// </summary>
        public AdvancedCircuitsViewModel(object selectedCircuit, List<int> availableRFLOInstances, decimal nominalFrequency)
        {
            // When the UpdateNumberOfPMUsEnabled message arrives, EnabledPMUsNumber is refreshed,
            // since it reads AnalogCircuits.EnabledPMUs on each get.
            Mediator.Register(ViewModelMessages.UpdateNumberOfPMUsEnabled, s =>
            {
                RaisePropertyChanged("EnabledPMUsNumber");
            });

            pmuIsEnabled = PMU.IsEnabledByCortec();
            circuit = (AnalogCircuitObject)selectedCircuit;
            Description = circuit.Name;
            Rows = new ObservableCollection<RowAdvancedCircuitsViewModel>();

            // An MMXU circuit gets three rows: its own class with instances, MSQI and MHAI. Any
            // other class gets two rows: its own class as phasor magnitude and MHAN harmonics.
            if (circuit.LnClass == "MMXU")
            {
                Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.PhasorMagnitudeAngleWithInstances, circuit, nominalFrequency, circuit.LnClass, ""));
                Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.PhasorMagnitudeAngle, circuit, nominalFrequency, "MSQI", ""));
                Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.HarmonicsAndInterharmonics, circuit, nominalFrequency, "MHAI", ""));
            }
            else
            {
                Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.PhasorMagnitude, circuit, nominalFrequency, circuit.LnClass, ""));
                Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.Harmonics, circuit, nominalFrequency, "MHAN", ""));
            }

            // The three transient and RMS rows appear only when oscillography recording is
            // enabled.
            if(Recorder.RecorderIsEnabledByCortec(RecorderType.Oscillography))
            {
                Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.TransientValues, circuit, nominalFrequency, circuit.LnClass, ""));
                Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.TransientRMS, circuit, nominalFrequency, circuit.LnClass, ""));
                Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.RMSValues, circuit, nominalFrequency, circuit.LnClass, ""));
            }

            // Each sequence measure is made to exist in circuit.Measures before its row is built.
            if (pmuIsEnabled)
            {
                GetPmuMeasure(MeasurementsType.PositiveSequence, nominalFrequency);
                Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.PositiveSequence, circuit, nominalFrequency, circuit.LnClass, ""));

                GetPmuMeasure(MeasurementsType.NegativeSequence, nominalFrequency);
                Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.NegativeSequence, circuit, nominalFrequency, circuit.LnClass, ""));
            }

            // The fault locator defaults to the first free RFLO instance, or an empty string when
            // none is available.
            string instance = availableRFLOInstances.Count > 0 ? availableRFLOInstances[0].ToString() : String.Empty;
            MeasureObject faultLocatorMeasure = circuit.Measures.Find(o => o.Type == MeasurementsType.FaultLocator);
            // With no fault locator measure yet, one is added with length 1.0 and all R and X
            // values 0.01. An existing measure's instance overrides the default only when it is
            // not empty.
            if (faultLocatorMeasure == null)
            {
                circuit.Measures.Add(new MeasureObject() 
                { 
                    Data = new ImpedanceFaultLocatorObject 
                    {
                        Length = 1.0M,
                        R0 = 0.01M,
                        X0 = 0.01M,
                        R1 = 0.01M,
                        X1 = 0.01M
                    },
                    Instance = instance,
                    LnClass = "RFLO",
                    Prefix = String.Empty,
                    Type = MeasurementsType.FaultLocator
                });
            }
            else if (faultLocatorMeasure.Instance != string.Empty)
            {
                instance = faultLocatorMeasure.Instance;
            }
            Rows.Add(new RowAdvancedCircuitsViewModel(MeasurementsType.FaultLocator, circuit, nominalFrequency, "RFLO", instance));
        }

        /// <summary>
        /// Gets or creates a PMU measure by type
        /// </summary>
        /// <param name="type">Measure type</param>
        /// <param name="nominalFrequency">Reference frequency</param>
        /// <returns>The measure</returns>
        private MeasureObject GetPmuMeasure(MeasurementsType type, decimal nominalFrequency)
        {
            // Looks the measure up by type and, if none exists, adds one built from the circuit's
            // instance and class.
            MeasureObject measure = circuit.Measures.Find(o => o.Type == type);

            if (measure == null)
            {
                // The prefix joins a letter and the nominal frequency. A frequency of 50 gives
                // "M50" for positive sequence and "P50" for any other type.
                string prefix = type == MeasurementsType.PositiveSequence ? "M" + nominalFrequency : "P" + nominalFrequency;

                circuit.Measures.Add(new MeasureObject()
                {
                    Data = new PMUObject()
                    {
                        FrequenceReference = PMU.GetDefaultReferenceFrequency(circuit, prefix),
                        BaseId = "0",
                        IntId = "0"
                    },
                    Instance = circuit.Instance.ToString(),
                    LnClass = circuit.LnClass,
                    Prefix = prefix, 
                    Type = type
                });
            }

            return measure;
        }

        /// <summary>
        /// Save changes
        /// </summary>
        protected override void OkClick()
        {
            try
            {
                // The circuit's own node name; rows with this name are never added as new measures
                // below.
                string circuitLn = string.Format("{0}{1}{2}", circuit.Prefix, circuit.LnClass, circuit.Instance);
                foreach (RowAdvancedCircuitsViewModel row in Rows)
                {
                    // Rows and measures are paired by the concatenated prefix, class and instance.
                    // For example, prefix "M50", class "MMXU" and instance 1 give "M50MMXU1".
                    MeasureObject measure = circuit.Measures.Find(o => string.Format("{0}{1}{2}", o.Prefix, o.LnClass, o.Instance) == row.LogicalNode);
                    if (measure != null)
                    {
                        measure.Enabled = row.Enabled;

                        // A disabled measure is removed rather than kept with Enabled false.
                        if (measure.Enabled == false)
                        {
                            circuit.Measures.Remove(measure);

                            if (row.Type == MeasurementsType.NegativeSequence || row.Type == MeasurementsType.PositiveSequence)
                            {
                                // Removing a sequence measure also removes the MSQI measure with
                                // the same prefix and instance.
                                measure = circuit.Measures.Find(o => o.LnClass == "MSQI" && o.Prefix == measure.Prefix && o.Instance == measure.Instance);
                                circuit.Measures.Remove(measure);
                            }
                        }
                    }
                    else
                    {
                        // Only enabled rows with no matching measure add one.
                        if (row.Enabled == true && row.LogicalNode != circuitLn)
                        {
                            // A statistics measure takes the type that loading gives its node
                            // (MINMMXU is MMXU), which is the type saving creates its node from.
                            circuit.Measures.Add(new MeasureObject()
                            {
                                Enabled = true,
                                Instance = row.Instance,
                                LnClass = row.LnClass,
                                Prefix = row.Prefix,
                                Type = Constants.MeasurementsTypeByClass.TryGetValue(row.Prefix + row.LnClass, out MeasurementsType type) ? type : row.Type
                            });
                        }
                    }
                }

                // Editing ends and the window closes only if every row was processed without an
                // exception; otherwise the message is shown and the window stays open.
                RaiseEditEnded();
                RaiseCloseRequested();
            }
            catch (Exception ex)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Cancel the changes
        /// </summary>
        protected override void CancelClick()
        {
            // Cancel closes only after the user confirms; it does not undo any change made to
            // circuit.Measures.
            if(GetService<IMessageBoxService>().ShowQuestionMessage(Resources.Cancel_Edition) == MessageBoxResult.Yes)
            {
                RaiseEditEnded();
                RaiseCloseRequested();
            }
        }
    }
}
