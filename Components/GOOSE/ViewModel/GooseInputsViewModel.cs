/*
 * Backs the GOOSE inputs page. Load reads the GGIO_GOOSE logical node of a logical device and
 * turns each DOI whose name starts with "Ind" into a GooseBinaryObject numbered from 1. Outside
 * the base configuration version, each object is paired with the default state stored under the
 * property named GooseInput plus that number. OkClick validates and saves each label, writes
 * changed default states back to the same properties, and raises update and end-of-edit events.
 * GooseData is created in Load, so Load has to run before OkClick.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Commands;
using Components.GOOSE.Properties;
using Components.Base.Util;
using Components.Base.ViewModel;
using Components.GOOSE.Model;
using Components.GOOSE.Objects;
using Components.GOOSE.Util;
using IEC61850.SCL;
using NLog;
using Services;
using Utility = Components.Base.Util.Utility;

namespace Components.GOOSE.ViewModel
{
    public class GooseInputsViewModel : UserLabelViewModel
    {
        #region Members

        private static Logger logger = LogManager.GetLogger("Components.GOOSE.ViewModel.GooseInputsViewModel");
        private GooseInputDefaultState gooseDefaultState;
        ObservableCollection<GooseBinaryObject> gooseData;
        bool isBaseCfgVersion;

        #endregion

        #region Public Properties

        public string DefaultStateLabel => Resources.Default_State;

        /// <summary>
        /// Builds a new dictionary on each read, mapping each selectable state to its display text.
        /// </summary>
        public Dictionary<GooseInputState, string> StateItemSource
        {
            get
            {
                return new Dictionary<GooseInputState, string>
                {
                    { GooseInputState.LATEST, Resources.Latest },
                    { GooseInputState.ON, LanguageResources.Properties.Resources.On },
                    { GooseInputState.OFF, LanguageResources.Properties.Resources.Off }
                }; 
            }
        }

        /// <summary>
        /// The state column is 180 wide normally and collapses to 0 in the base configuration
        /// version, where Load assigns no default states.
        /// </summary>
        public int StateColumnWidth
        {
            get
            {
                if (!IsBaseCfgVersion)
                    return 180;
                else
                    return 0;
            }
        }

        public ObservableCollection<GooseBinaryObject> GooseData
        {
            get { return gooseData; }
            set
            {
                gooseData = value;
                this.RaisePropertyChanged("GooseData");
            }
        }

        /// <summary>
        /// Also raises StateColumnWidth, because that value is derived from this flag.
        /// </summary>
        public bool IsBaseCfgVersion
        {
            get { return isBaseCfgVersion; }
            set
            {
                isBaseCfgVersion = value;
                this.RaisePropertyChanged("IsBaseCfgVersion");
                this.RaisePropertyChanged("StateColumnWidth");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// ViewModel for GOOSE Inputs page dialog
        /// </summary>
        /// <param name="defaultState">GOOSE inputs default states</param>
        public GooseInputsViewModel(GooseInputDefaultState defaultState)
        {
            gooseDefaultState = defaultState; 
        }

        #endregion

        #region Methods

        /// <summary>
        /// Load GOOSE Inputs Data
        /// </summary>
        /// <param name="parentDevice">GOOSE inputs parent LDevice</param>
        public void Load(tLDevice parentDevice, bool isBaseCfgVersion)
        {
            // A fresh collection is assigned first, so an early return or a caught error still
            // leaves a non-null list for the view.
            GooseData = new ObservableCollection<GooseBinaryObject>();
            IsBaseCfgVersion = isBaseCfgVersion;

            try
            {
                if (parentDevice == null)
                {
                    logger.Error("Parent device of GOOSE inputs does not exist.");
                    return;
                }

                // Only the first LN with lnType "GGIO_GOOSE" is used.
                tLN lnode = parentDevice.LN.FirstOrDefault(o => o.lnType == "GGIO_GOOSE");

                if (lnode == null)
                {
                    logger.Error(string.Format("There is no GOOSE Inputs in configuration [lnType = '{0}'].", "GGIO_GOOSE"));
                    return;
                }
                
                var doiList = lnode.DOI.Where(o => o.name.StartsWith("Ind")).ToList();
                // count is the 1-based position among the "Ind" DOIs and becomes the object's
                // index; it grows for every DOI, including skipped ones, so the third DOI always
                // maps to GooseInput3.
                int count = 1;
                foreach (var doi in doiList)
                {
                    if (IsBaseCfgVersion)
                    {
                        GooseData.Add(new GooseBinaryObject(doi, count));
                    }                        
                    else if (gooseDefaultState.GooseInputStates != null)
                    {
                        // The state record is read from the property named "GooseInput" plus
                        // count, for example GooseInput3; an input without such a record is left
                        // out of the list.
                        tGooseInput gooseInput = (tGooseInput)Utility.GetPropValue(gooseDefaultState.GooseInputStates, "GooseInput" + count.ToString());

                        if (gooseInput != null)
                        {
                            GooseBinaryObject bin = new GooseBinaryObject(doi, count);
                            // The stored string is turned into a state here, and OkClick writes
                            // SelectedState.ToString() back, so the two conversions must agree.
                            bin.SelectedState = bin.GetState(gooseInput.defaultValue);
                            GooseData.Add(bin);
                        }                        
                    }
                    count++;
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Error loading GOOSE inputs data: [{ex.Message}]");
            }
        }

        protected override void OkClick()
        {
            try
            {
                // If validation or saving throws, the loop stops: earlier items stay saved, no
                // update events are raised, and RaiseEditEnded is skipped.
                foreach (GooseBinaryObject val in GooseData)
                {
                    Utility.ValidateName(val.UserLabel);
                    val.Save();

                    if (gooseDefaultState != null && gooseDefaultState.GooseInputStates != null)
                    {
                        tGooseInput gooseInput = (tGooseInput)Utility.GetPropValue(gooseDefaultState.GooseInputStates, "GooseInput" + val.Index.ToString());

                        if (gooseInput != null)
                        {
                            // Computed before defaultValue is overwritten, since comparing
                            // afterwards would always report no change.
                            val.SelectedStateChanged = gooseInput.defaultValue != val.SelectedState.ToString();
                            gooseInput.defaultValue = val.SelectedState.ToString();
                        }
                    }
                }

                // True when any item reports a changed label or a changed default state.
                bool changed = GooseData.FirstOrDefault(o => o.UserLabelChanged == true || o.SelectedStateChanged == true) != null || GooseData.Select(o => new { o, st = o }).Where(e => e.st.SelectedStateChanged == true).Select(e => e.st).ToList().Count > 0;
                
                if (changed)
                {
                    RaiseUpdateStatus(string.Empty);
                    RaiseDataUpdated(true);
                }

                // Raised after every pass that completes without error, whether or not anything
                // changed.
                RaiseEditEnded();
            }
            catch (Exception ex)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);

                // An exception that carries "ParameterName" in its Data moves focus to that
                // parameter, whose name is passed in upper case.
                if (ex.Data.Contains("ParameterName"))
                {
                    RaiseSetFocusRequested(ex.Data["ParameterName"].ToString().ToUpper());
                }
            }
        }

        #endregion
    }
}
