/*
 * Builds the threshold rows of a measures tab. The constructor loads the MET measurement sources
 * for the tab's type and builds the source choices: a "------" entry plus each source whose
 * MeasuresCircuit entries contain one of the tab's names. LoadRows then groups the saved
 * thresholds by source and instance and copies their values into new RowThresholdsViewModel rows.
 * Derived tabs supply only the type and the name list, and AddNewRow gives the view an empty row
 * with the same choices.
 */
using DR60Configurator.Objects;
using DR60Configurator.Util;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class MeasuresBase
    {
        #region Variables
        protected MeasuresType type;

        protected DR60Configurator.Model.Thresholds thresholds;

        private Dictionary<CircuitThresholdObject, string> availableSources;

        private CircuitThresholdObject noneCircuit;

        protected List<CircuitThresholdObject> measurementSources { get; set; }

        protected List<ThresholdObject> ThresholdList { get; set; }

        #endregion

        #region Properties

        protected ObservableCollection<RowThresholdsViewModel> rows { get; set; }
        #endregion

        #region Contructor

        public MeasuresBase(MeasuresType type, List<string> names, List<ThresholdObject> measuresList)
        {
            this.type = type;
            this.thresholds = new DR60Configurator.Model.Thresholds();
            this.rows = new ObservableCollection<RowThresholdsViewModel>();

            if (type == MeasuresType.Transducer)
            {
                // Transducer tabs take their sources from the transducer channels instead of the
                // circuit list.
                this.measurementSources = this.thresholds.GetTransducerChannels("MET");
            }
            else
            {
                var isSingleMeasurement = type == MeasuresType.SinglePhase || type == MeasuresType.SinglePhaseDerivative;

                this.measurementSources = this.thresholds.GetCircuits("MET", isSingleMeasurement);
            }

            // This source has only a description set and is offered as the no-source choice.
            this.noneCircuit = new CircuitThresholdObject();
            this.noneCircuit.Description = "------";

            this.availableSources = new Dictionary<CircuitThresholdObject, string>();
            this.availableSources.Add(noneCircuit, noneCircuit.Description);

            // Sources whose measured circuits match none of this tab's names are left out of the
            // choices, but LoadRows still walks every source in measurementSources.
            foreach (CircuitThresholdObject circuit in this.measurementSources)
            {
                if (AddCircuit(circuit, names))
                {
                    this.availableSources.Add(circuit, circuit.Description);
                }
            }

            // This replaces the empty collection created above. It must come last because LoadRows
            // reads both measurementSources and availableSources.
            this.rows = LoadRows(measuresList);
        }
        #endregion
        #region Public Methods

        public virtual ObservableCollection<RowThresholdsViewModel> Rows
        {
            get
            {
                return rows;
            }
            set
            {
                rows = value;
            }
        }

        /// <summary>
        /// Loaded rows get a copy of the choices, but a new row receives the shared
        /// availableSources dictionary itself.
        /// </summary>
        public RowThresholdsViewModel AddNewRow()
        {
            return new RowThresholdsViewModel(type, availableSources);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Matches by substring and returns true on the first entry of circuit.MeasuresCircuit that
        /// contains any name, e.g. entry "XYZ_1" against name "XYZ". An empty MeasuresCircuit gives
        /// false.
        /// </summary>
        private bool AddCircuit(CircuitThresholdObject circuit, List<string> names)
        {
            foreach (string measuresCircuit in circuit.MeasuresCircuit)
            {
                foreach (string name in names)
                {
                    if (measuresCircuit.Contains(name))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private ObservableCollection<RowThresholdsViewModel> LoadRows(List<ThresholdObject> thresholdsModel)
        {
            ObservableCollection<RowThresholdsViewModel> rows = new ObservableCollection<RowThresholdsViewModel>();

            foreach (CircuitThresholdObject source in this.measurementSources)
            {
                List<ThresholdObject> matchingThresholds = thresholdsModel.FindAll(o => o.LnAssociated == source.LNAssociated);

                // One copy of the choices is made per source and shared by all rows built for that
                // source.
                var availableSourcesCopy = new Dictionary<CircuitThresholdObject, string>(this.availableSources);

                // Splits this source's thresholds into groups, each holding at most one threshold
                // per Name, LevMod and IsDerivative. Each non-empty group can become one row.
                var dict = GetSeparatedList(source, matchingThresholds);
                foreach (var item in dict)
                {
                    RowThresholdsViewModel row = new RowThresholdsViewModel(this.type, availableSourcesCopy);
                    List<ThresholdObject> havingValue = new List<ThresholdObject>();

                    // An empty group, such as the source's own group when nothing was saved for
                    // it, produces no row.
                    if (item.Value.Count > 0)
                    {
                        // Every row of this source points to the original source object, not to
                        // the copied keys from GetSeparatedList.
                        row.SourceAssociated = source;

                        foreach (ThresholdObject loadedThreshold in item.Value)
                        {
                            // Keeps only loaded thresholds that have a template entry in the row's
                            // list with the same Name, LevMod and IsDerivative. Any others are
                            // ignored.
                            if (row.ThresholdList.ToList().Find(o => (o.Name == loadedThreshold.Name) && (o.LevMod == loadedThreshold.LevMod) && (o.IsDerivative == loadedThreshold.IsDerivative)) != null)
                                havingValue.Add(loadedThreshold);
                        }
                    }

                    if (havingValue.Count > 0)
                    {
                        foreach (ThresholdObject loadedThreshold in havingValue)
                        {
                            ThresholdObject th = row.ThresholdList.ToList().Find(o => (o.Name == loadedThreshold.Name) && (o.LevMod == loadedThreshold.LevMod) && (o.IsDerivative == loadedThreshold.IsDerivative));
                            // The saved values are copied onto the row's own template object, so
                            // the row keeps its entries and only their values change.
                            th.ValueCfg = loadedThreshold.ValueCfg;
                            th.ValueUI = loadedThreshold.ValueUI;
                            th.DeviceAssociated = loadedThreshold.DeviceAssociated;
                            th.LnAssociated = loadedThreshold.LnAssociated;
                            th.SrcRefValue = loadedThreshold.SrcRefValue;
                            th.Instance = loadedThreshold.Instance;
                            th.HoldTime = loadedThreshold.HoldTime;
                            th.ValueHst = loadedThreshold.ValueHst;
                            th.Dfil = loadedThreshold.Dfil;
                            th.IsDerivative = loadedThreshold.IsDerivative;
                        }

                        // Reassigning the list runs its setter once all values are copied.
                        row.ThresholdList = row.ThresholdList;
                        rows.Add(row);
                    }
                }
            }

            return rows;
        }

        /// <summary>
        /// The first group is keyed by the source itself. Then maxCount more groups, keyed by
        /// copies of it, are added. maxCount is the largest number of other thresholds that share
        /// an item's Name, IsDerivative and LevMod but have a different Instance. Each item goes
        /// into the first group lacking its triple. Example: A/1, A/2, B/1 give maxCount 1 and the
        /// groups {A/1, B/1} and {A/2}. Two items with the same triple and the same Instance are
        /// not counted, so the second finds no free group and is left out.
        /// </summary>
        private Dictionary<CircuitThresholdObject, List<ThresholdObject>> GetSeparatedList(CircuitThresholdObject circuit, List<ThresholdObject> listThresholdObject)
        {
            var dict = new Dictionary<CircuitThresholdObject, List<ThresholdObject>>();
            var maxCount = 0;
            dict.Add(circuit, new List<ThresholdObject>());

            foreach (var item in listThresholdObject)
            {
                var itemsCount = listThresholdObject.FindAll(o => o.Name == item.Name && o.IsDerivative == item.IsDerivative && o.LevMod == item.LevMod && o.Instance != item.Instance).Count;

                if (itemsCount > maxCount)
                    maxCount = itemsCount;
            }

            for (int i = 0; i < maxCount; i++)
            {
                dict.Add(GetNewCircuit(circuit), new List<ThresholdObject>());
            }

            foreach (var item in listThresholdObject)
            {
                foreach (List<ThresholdObject> list in dict.Values)
                {
                    if (!list.Exists(o => o.Name == item.Name && o.IsDerivative == item.IsDerivative && o.LevMod == item.LevMod))
                    {
                        list.Add(item);
                        break;
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Only the six listed properties are copied; any other property of the new object keeps
        /// its default.
        /// </summary>
        private CircuitThresholdObject GetNewCircuit(CircuitThresholdObject circuit)
        {
            return new CircuitThresholdObject()
            {
                Description = circuit.Description,
                DeviceAssociated = circuit.DeviceAssociated,
                InRef = circuit.InRef,
                LNAssociated = circuit.LNAssociated,
                MeasuresCircuit = circuit.MeasuresCircuit,
                TypeCircuit = circuit.TypeCircuit
            };
        }
        #endregion
    }
}
