/*
 * Holds one grid row of up to 32 threshold cells for a single measurement type. Choosing a source
 * in SourceAssociated rebuilds ThresholdList through SetRowType, the per-type loader and
 * LoadGenericThresholds. The ThresholdList setter then copies each threshold's ValueUI and
 * IsEnabled into ColumnN and IsEnabledColumnN by reflection. Editing ColumnN writes the value back
 * to ThresholdList[N-1] through SaveValue. Each measure name yields two consecutive thresholds,
 * level 1 then level 2, so for name k these are columns 2k-1 and 2k. Setting ColumnN needs a list
 * with at least N entries.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class RowThresholdsViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Starts as an empty CircuitThresholdObject, set in the constructor, so the Description
        /// checks below read a null Description instead of dereferencing a null object.
        /// </summary>
        private CircuitThresholdObject sourceAssociated;
        /// <summary>
        /// Fixed at construction; it selects which loader SetRowType runs.
        /// </summary>
        private Util.MeasuresType type;
        private ObservableCollection<ThresholdObject> thresholdList;
        private Dictionary<CircuitThresholdObject, string> availableSources;
        /// <summary>
        /// Mirror each threshold's IsEnabled, copied in by LoadEnabled; IsEnabledColumnN
        /// corresponds to ThresholdList[N-1].
        /// </summary>
        private bool isEnabledColumn1, isEnabledColumn2, isEnabledColumn3, isEnabledColumn4, isEnabledColumn5;
        private bool isEnabledColumn6, isEnabledColumn7, isEnabledColumn8, isEnabledColumn9, isEnabledColumn10;
        private bool isEnabledColumn11, isEnabledColumn12, isEnabledColumn13, isEnabledColumn14, isEnabledColumn15;
        private bool isEnabledColumn16, isEnabledColumn17, isEnabledColumn18, isEnabledColumn19, isEnabledColumn20;
        private bool isEnabledColumn21, isEnabledColumn22, isEnabledColumn23, isEnabledColumn24, isEnabledColumn25;
        private bool isEnabledColumn26, isEnabledColumn27, isEnabledColumn28, isEnabledColumn29, isEnabledColumn30;
        private bool isEnabledColumn31, isEnabledColumn32;

        /// <summary>
        /// Mirror each threshold's ValueUI; ColumnN corresponds to ThresholdList[N-1], so column1
        /// is the level-1 threshold of the first name.
        /// </summary>
        private decimal? column1, column2, column3, column4, column5, column6, column7, column8, column9, column10;
        private decimal? column11, column12, column13, column14, column15, column16, column17, column18, column19, column20;
        private decimal? column21, column22, column23, column24, column25, column26, column27, column28, column29, column30;
        private decimal? column31, column32;
        /// <summary>
        /// Holds the source that was replaced by the last accepted change; only the
        /// SourceAssociated setter assigns it.
        /// </summary>
        public CircuitThresholdObject OldCircuit { get; private set; }
        public CircuitThresholdObject SourceAssociated
        {
            get
            {
                return sourceAssociated;
            }

            set
            {   
                // A null value is ignored without any notification.
                if (value != null)
                {
                    bool acepted = false;
                    // The user is asked to confirm only when the current source is a real one
                    // (Description not null and not "------") and the new Description differs.
                    // Replacing the placeholder is accepted without asking. Choosing a source with
                    // the same Description leaves acepted false, so nothing happens.
                    if (sourceAssociated.Description != null && sourceAssociated.Description != "------")
                    {
                        if (sourceAssociated.Description != value.Description)
                        {
                            var result = GetService<IMessageBoxService>().ShowQuestionMessage(Util.Properties.Resources.Do_you_really_want_to_change_the_associated_source_Some_thresholds_may_be_disabled, false);
                            // Any answer other than Yes leaves the current source, the thresholds
                            // and OldCircuit unchanged.
                            if (result == MessageBoxResult.Yes)
                            {
                                acepted = true;
                            }
                        }
                    }
                    else
                    {
                        acepted = true;
                    }

                    if (acepted)
                    {
                        // Sources are compared by Description, not by reference, so two objects
                        // with equal descriptions count as the same and cause no rebuild.
                        if (sourceAssociated.Description != value.Description)
                        {
                            // The order matters: the old source is saved before being overwritten,
                            // and SetRowType must run after the assignment because
                            // LoadGenericThresholds reads sourceAssociated.
                            OldCircuit = sourceAssociated;
                            sourceAssociated = value;
                            // Rebuilds the list from new ThresholdObjects, so values edited under
                            // the previous source are not carried over.
                            SetRowType();
                            RaisePropertyChanged(nameof(SourceAssociated));

                        }
                    }
                }
            }
        }

        public ObservableCollection<ThresholdObject> ThresholdList
        {
            get
            {
                return thresholdList;
            }

            set
            {
                // The field is assigned first because LoadValues and LoadEnabled both read
                // ThresholdList. LoadValues goes through each Column setter, which calls SaveValue
                // and writes every value straight back into the list it came from.
                thresholdList = value;
                LoadValues();
                LoadEnabled();
                RaisePropertyChanged(nameof(ThresholdList));
            }
        }

        /// <summary>
        /// The IsEnabledColumn setters only store the flag and notify; unlike the Column setters,
        /// they never write back to the threshold.
        /// </summary>
        public bool IsEnabledColumn1
        {
            get
            {
                return isEnabledColumn1;
            }

            set
            {
                isEnabledColumn1 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn1));
            }
        }

        public bool IsEnabledColumn2
        {
            get
            {
                return isEnabledColumn2;
            }

            set
            {
                isEnabledColumn2 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn2));

            }
        }

        public bool IsEnabledColumn3
        {
            get
            {
                return isEnabledColumn3;
            }

            set
            {
                isEnabledColumn3 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn3));

            }
        }

        public bool IsEnabledColumn4
        {
            get
            {
                return isEnabledColumn4;
            }

            set
            {
                isEnabledColumn4 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn4));

            }
        }

        public bool IsEnabledColumn5
        {
            get
            {
                return isEnabledColumn5;
            }

            set
            {
                isEnabledColumn5 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn5));

            }
        }

        public bool IsEnabledColumn6
        {
            get
            {
                return isEnabledColumn6;
            }

            set
            {
                isEnabledColumn6 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn6));

            }
        }

        public bool IsEnabledColumn7
        {
            get
            {
                return isEnabledColumn7;
            }

            set
            {
                isEnabledColumn7 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn7));

            }
        }

        public bool IsEnabledColumn8
        {
            get
            {
                return isEnabledColumn8;
            }

            set
            {
                isEnabledColumn8 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn8));

            }
        }

        public bool IsEnabledColumn9
        {
            get
            {
                return isEnabledColumn9;
            }

            set
            {
                isEnabledColumn9 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn9));

            }
        }

        public bool IsEnabledColumn10
        {
            get
            {
                return isEnabledColumn10;
            }

            set
            {
                isEnabledColumn10 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn10));

            }
        }

        public bool IsEnabledColumn11
        {
            get
            {
                return isEnabledColumn11;
            }

            set
            {
                isEnabledColumn11 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn11));

            }
        }

        public bool IsEnabledColumn12
        {
            get
            {
                return isEnabledColumn12;
            }

            set
            {
                isEnabledColumn12 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn12));

            }
        }

        public bool IsEnabledColumn13
        {
            get
            {
                return isEnabledColumn13;
            }

            set
            {
                isEnabledColumn13 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn13));

            }
        }

        public bool IsEnabledColumn14
        {
            get
            {
                return isEnabledColumn14;
            }

            set
            {
                isEnabledColumn14 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn14));

            }
        }

        public bool IsEnabledColumn15
        {
            get
            {
                return isEnabledColumn15;
            }

            set
            {
                isEnabledColumn15 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn15));

            }
        }

        /// <summary>
        /// Last enable flag used by FUNDAMENTAL and DERIVATIVE rows, whose 8 names give 16
        /// thresholds.
        /// </summary>
        public bool IsEnabledColumn16
        {
            get
            {
                return isEnabledColumn16;
            }

            set
            {
                isEnabledColumn16 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn16));

            }
        }

        public bool IsEnabledColumn17
        {
            get
            {
                return isEnabledColumn17;
            }

            set
            {
                isEnabledColumn17 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn17));

            }
        }

        public bool IsEnabledColumn18
        {
            get
            {
                return isEnabledColumn18;
            }

            set
            {
                isEnabledColumn18 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn18));

            }
        }

        public bool IsEnabledColumn19
        {
            get
            {
                return isEnabledColumn19;
            }

            set
            {
                isEnabledColumn19 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn19));

            }
        }

        public bool IsEnabledColumn20
        {
            get
            {
                return isEnabledColumn20;
            }

            set
            {
                isEnabledColumn20 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn20));

            }
        }

        public bool IsEnabledColumn21
        {
            get
            {
                return isEnabledColumn21;
            }

            set
            {
                isEnabledColumn21 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn21));

            }
        }

        public bool IsEnabledColumn22
        {
            get
            {
                return isEnabledColumn22;
            }

            set
            {
                isEnabledColumn22 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn22));

            }
        }

        public bool IsEnabledColumn23
        {
            get
            {
                return isEnabledColumn23;
            }

            set
            {
                isEnabledColumn23 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn23));

            }
        }

        public bool IsEnabledColumn24
        {
            get
            {
                return isEnabledColumn24;
            }

            set
            {
                isEnabledColumn24 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn24));

            }
        }

        public bool IsEnabledColumn25
        {
            get
            {
                return isEnabledColumn25;
            }

            set
            {
                isEnabledColumn25 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn25));

            }
        }

        public bool IsEnabledColumn26
        {
            get
            {
                return isEnabledColumn26;
            }

            set
            {
                isEnabledColumn26 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn26));

            }
        }

        public bool IsEnabledColumn27
        {
            get
            {
                return isEnabledColumn27;
            }

            set
            {
                isEnabledColumn27 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn27));

            }
        }

        public bool IsEnabledColumn28
        {
            get
            {
                return isEnabledColumn28;
            }

            set
            {
                isEnabledColumn28 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn28));

            }
        }

        public bool IsEnabledColumn29
        {
            get
            {
                return isEnabledColumn29;
            }

            set
            {
                isEnabledColumn29 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn29));

            }
        }

        public bool IsEnabledColumn30
        {
            get
            {
                return isEnabledColumn30;
            }

            set
            {
                isEnabledColumn30 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn30));

            }
        }

        public bool IsEnabledColumn31
        {
            get
            {
                return isEnabledColumn31;
            }

            set
            {
                isEnabledColumn31 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn31));

            }
        }

        /// <summary>
        /// Only OTHERS rows, with 16 names and so 32 thresholds, reach this flag, which maps to
        /// ThresholdList[31].
        /// </summary>
        public bool IsEnabledColumn32
        {
            get
            {
                return isEnabledColumn32;
            }

            set
            {
                isEnabledColumn32 = value;
                RaisePropertyChanged(nameof(IsEnabledColumn32));

            }
        }

        /// <summary>
        /// Each Column setter stores the value, notifies, and then pushes it into ThresholdList
        /// through SaveValue. With fewer than N thresholds in the list, setting ColumnN fails at
        /// the list index inside SaveValue.
        /// </summary>
        public decimal? Column1
        {
            get
            {
                return column1;
            }

            set
            {
                column1 = value;
                RaisePropertyChanged(nameof(Column1));
                // The literal must match the property name exactly: SaveValue reads the digits
                // after the six-letter prefix and looks the property up by this name.
                SaveValue("Column1");

            }
        }

        public decimal? Column2
        {
            get
            {
                return column2;
            }

            set
            {
                column2 = value;
                RaisePropertyChanged(nameof(Column2));
                // TRANSDUCER rows have one name, so Column1 and Column2 (its two levels) are the
                // only cells they fill.
                SaveValue("Column2");

            }
        }

        public decimal? Column3
        {
            get
            {
                return column3;
            }

            set
            {
                column3 = value;
                RaisePropertyChanged(nameof(Column3));
                SaveValue("Column3");

            }
        }

        public decimal? Column4
        {
            get
            {
                return column4;
            }

            set
            {
                column4 = value;
                RaisePropertyChanged(nameof(Column4));
                SaveValue("Column4");

            }
        }

        public decimal? Column5
        {
            get
            {
                return column5;
            }

            set
            {
                column5 = value;
                RaisePropertyChanged(nameof(Column5));
                SaveValue("Column5");

            }
        }

        public decimal? Column6
        {
            get
            {
                return column6;
            }

            set
            {
                column6 = value;
                RaisePropertyChanged(nameof(Column6));
                SaveValue("Column6");

            }
        }

        public decimal? Column7
        {
            get
            {
                return column7;
            }

            set
            {
                column7 = value;
                RaisePropertyChanged(nameof(Column7));
                SaveValue("Column7");

            }
        }

        public decimal? Column8
        {
            get
            {
                return column8;
            }

            set
            {
                column8 = value;
                RaisePropertyChanged(nameof(Column8));
                SaveValue("Column8");

            }
        }

        public decimal? Column9
        {
            get
            {
                return column9;
            }

            set
            {
                column9 = value;
                RaisePropertyChanged(nameof(Column9));
                SaveValue("Column9");

            }
        }

        public decimal? Column10
        {
            get
            {
                return column10;
            }

            set
            {
                column10 = value;
                RaisePropertyChanged(nameof(Column10));
                SaveValue("Column10");

            }
        }

        public decimal? Column11
        {
            get
            {
                return column11;
            }

            set
            {
                column11 = value;
                RaisePropertyChanged(nameof(Column11));
                SaveValue("Column11");

            }
        }

        public decimal? Column12
        {
            get
            {
                return column12;
            }

            set
            {
                column12 = value;
                RaisePropertyChanged(nameof(Column12));
                SaveValue("Column12");

            }
        }

        public decimal? Column13
        {
            get
            {
                return column13;
            }

            set
            {
                column13 = value;
                RaisePropertyChanged(nameof(Column13));
                SaveValue("Column13");

            }
        }

        public decimal? Column14
        {
            get
            {
                return column14;
            }

            set
            {
                column14 = value;
                RaisePropertyChanged(nameof(Column14));
                SaveValue("Column14");

            }
        }

        public decimal? Column15
        {
            get
            {
                return column15;
            }

            set
            {
                column15 = value;
                RaisePropertyChanged(nameof(Column15));
                SaveValue("Column15");

            }
        }

        public decimal? Column16
        {
            get
            {
                return column16;
            }

            set
            {
                column16 = value;
                RaisePropertyChanged(nameof(Column16));
                // Last cell filled for FUNDAMENTAL and DERIVATIVE rows: the level-2 threshold of
                // their eighth name.
                SaveValue("Column16");

            }
        }

        public decimal? Column17
        {
            get
            {
                return column17;
            }

            set
            {
                column17 = value;
                RaisePropertyChanged(nameof(Column17));
                SaveValue("Column17");

            }
        }

        public decimal? Column18
        {
            get
            {
                return column18;
            }

            set
            {
                column18 = value;
                RaisePropertyChanged(nameof(Column18));
                // Last cell for SINGLEPHASE and SINGLEPHASEDERIVATIVE rows: 9 names give 18
                // thresholds, and this is the level-2 threshold of the ninth name.
                SaveValue("Column18");

            }
        }

        public decimal? Column19
        {
            get
            {
                return column19;
            }

            set
            {
                column19 = value;
                RaisePropertyChanged(nameof(Column19));
                SaveValue("Column19");

            }
        }

        public decimal? Column20
        {
            get
            {
                return column20;
            }

            set
            {
                column20 = value;
                RaisePropertyChanged(nameof(Column20));
                // Last cell for BASIC rows: 10 names give 20 thresholds.
                SaveValue("Column20");

            }
        }

        public decimal? Column21
        {
            get
            {
                return column21;
            }

            set
            {
                column21 = value;
                RaisePropertyChanged(nameof(Column21));
                SaveValue("Column21");

            }
        }

        public decimal? Column22
        {
            get
            {
                return column22;
            }

            set
            {
                column22 = value;
                RaisePropertyChanged(nameof(Column22));
                SaveValue("Column22");

            }
        }

        public decimal? Column23
        {
            get
            {
                return column23;
            }

            set
            {
                column23 = value;
                RaisePropertyChanged(nameof(Column23));
                SaveValue("Column23");

            }
        }

        public decimal? Column24
        {
            get
            {
                return column24;
            }

            set
            {
                column24 = value;
                RaisePropertyChanged(nameof(Column24));
                SaveValue("Column24");

            }
        }

        public decimal? Column25
        {
            get
            {
                return column25;
            }

            set
            {
                column25 = value;
                RaisePropertyChanged(nameof(Column25));
                SaveValue("Column25");

            }
        }

        public decimal? Column26
        {
            get
            {
                return column26;
            }

            set
            {
                column26 = value;
                RaisePropertyChanged(nameof(Column26));
                SaveValue("Column26");

            }
        }

        public decimal? Column27
        {
            get
            {
                return column27;
            }

            set
            {
                column27 = value;
                RaisePropertyChanged(nameof(Column27));
                SaveValue("Column27");

            }
        }

        public decimal? Column28
        {
            get
            {
                return column28;
            }

            set
            {
                column28 = value;
                RaisePropertyChanged(nameof(Column28));
                SaveValue("Column28");

            }
        }

        public decimal? Column29
        {
            get
            {
                return column29;
            }

            set
            {
                column29 = value;
                RaisePropertyChanged(nameof(Column29));
                SaveValue("Column29");

            }
        }

        public decimal? Column30
        {
            get
            {
                return column30;
            }

            set
            {
                column30 = value;
                RaisePropertyChanged(nameof(Column30));
                SaveValue("Column30");

            }
        }

        public decimal? Column31
        {
            get
            {
                return column31;
            }

            set
            {
                column31 = value;
                RaisePropertyChanged(nameof(Column31));
                SaveValue("Column31");

            }
        }

        public decimal? Column32
        {
            get
            {
                return column32;
            }

            set
            {
                column32 = value;
                RaisePropertyChanged(nameof(Column32));
                // Maps to ThresholdList[31], the level-2 threshold of the sixteenth name; only
                // OTHERS rows fill it.
                SaveValue("Column32");

            }
        }

        /// <summary>
        /// Replacing this dictionary only notifies; it does not change or recheck the currently
        /// selected source.
        /// </summary>
        public Dictionary<CircuitThresholdObject, string> MeasurementSources
        {
            get
            {
                return availableSources;
            }

            set
            {
                availableSources = value;
                RaisePropertyChanged(nameof(MeasurementSources));

            }
        }

        /// <summary>
        /// The row starts with an empty list and no columns loaded. Because the placeholder source
        /// has a null Description, the first SourceAssociated assignment is accepted without a
        /// prompt and builds the list.
        /// </summary>
        public RowThresholdsViewModel(Util.MeasuresType type, Dictionary<CircuitThresholdObject, string> measurementSources)
        {
            this.type = type;
            this.availableSources = measurementSources;
            thresholdList = new ObservableCollection<ThresholdObject>();
            sourceAssociated = new CircuitThresholdObject();
        }

        /// <summary>
        /// Assigns through the ThresholdList property, not the field, so the columns and enable
        /// flags are refreshed. A type not listed gets an empty list, and then no columns are
        /// touched.
        /// </summary>
        public void SetRowType()
        {
            switch (type)
            {
                case Util.MeasuresType.FUNDAMENTAL:
                    ThresholdList = LoadFundamental();
                    break;

                case Util.MeasuresType.BASIC:
                    ThresholdList = LoadBasic();
                    break;
                case Util.MeasuresType.DERIVATIVE:
                    ThresholdList = LoadDerivative();
                    break;
                case Util.MeasuresType.OTHERS:
                    ThresholdList = LoadOthers();
                    break;
                case Util.MeasuresType.SINGLEPHASE:
                    ThresholdList = LoadSinglephase();
                    break;
                case Util.MeasuresType.SINGLEPHASEDERIVATIVE:
                    ThresholdList = LoadSinglephaseDerivative();
                    break;
                case Util.MeasuresType.TRANSDUCER:
                    ThresholdList = LoadTransducer();
                    break;
                default:
                    ThresholdList = new ObservableCollection<ThresholdObject>();
                    break;
            }
        }

        /// <summary>
        /// Looks up the properties by the names Column1 to ColumnN, where N is the list count, so
        /// the list must not hold more than 32 entries. Each SetValue runs the property setter, so
        /// every column also raises its own notification and calls SaveValue. Columns beyond the
        /// count keep their previous values.
        /// </summary>
        public void LoadValues()
        {
            for (int i = 1; i <= ThresholdList.Count; i++)
            {
                var property = this.GetType().GetProperty($"Column{i}");
                property.SetValue(this, ThresholdList[i - 1].ValueUI);
            }
        }

        /// <summary>
        /// Same reflection walk as LoadValues, for the enable flags; these setters do not write
        /// back, so nothing reaches the list.
        /// </summary>
        public void LoadEnabled()
        {
            for (int i = 1; i <= ThresholdList.Count; i++)
            {
                var property = this.GetType().GetProperty($"IsEnabledColumn{i}");
                property.SetValue(this, ThresholdList[i - 1].IsEnabled);
            }
        }

        /// <summary>
        /// Substring(6) drops the six characters of "Column": "Column12" gives 12, which updates
        /// ThresholdList[11]. The value is read back from the property by reflection, so it must be
        /// called after the backing field is set. Notifying on ThresholdList lets bindings re-read
        /// the list, though the collection itself is not replaced.
        /// </summary>
        public void SaveValue(string propertyName)
        {
            int index = Convert.ToInt32(propertyName.Substring(6));
            var property = this.GetType().GetProperty(propertyName);
            ThresholdList[index - 1].ValueUI = (decimal?)property.GetValue(this);
            RaisePropertyChanged(nameof(ThresholdList));
        }

        private ObservableCollection<ThresholdObject> LoadFundamental()
        {
            // length is the number of names; two thresholds are built per name, so 8 gives 16
            // columns.
            int length = 8;
            return LoadGenericThresholds(Extra.ColumnsThresholds.FundamentalNames, length, Util.MeasuresType.FUNDAMENTAL,
                Extra.ColumnsThresholds.FundamentalMinimumValue, Extra.ColumnsThresholds.FundamentalMaximumValue);
        }

        private ObservableCollection<ThresholdObject> LoadBasic()
        {
            // 10 names give 20 thresholds, filling Column1 to Column20.
            int length = 10;
            return LoadGenericThresholds(Extra.ColumnsThresholds.BasicNames, length, Util.MeasuresType.BASIC,
                Extra.ColumnsThresholds.BasicMinimumValue, Extra.ColumnsThresholds.BasicMaximumValue);
        }

        private ObservableCollection<ThresholdObject> LoadDerivative()
        {
            int length = 8;
            return LoadGenericThresholds(Extra.ColumnsThresholds.DerivativeNames, length, Util.MeasuresType.DERIVATIVE,
                Extra.ColumnsThresholds.DerivativeMinimumValue, Extra.ColumnsThresholds.DerivativeMaximumValue);
        }

        private ObservableCollection<ThresholdObject> LoadOthers()
        {
            // 16 names give 32 thresholds, exactly the number of Column properties available.
            int length = 16;
            return LoadGenericThresholds(Extra.ColumnsThresholds.OtherNames, length, Util.MeasuresType.OTHERS,
                Extra.ColumnsThresholds.OthersMinimumValue, Extra.ColumnsThresholds.OthersMaximumValue);
        }

        private ObservableCollection<ThresholdObject> LoadSinglephase()
        {
            // 9 names give 18 thresholds.
            int length = 9;
            return LoadGenericThresholds(Extra.ColumnsThresholds.SinglePhaseNames, length, Util.MeasuresType.SINGLEPHASE,
                Extra.ColumnsThresholds.SinglePhaseMinimumValue , Extra.ColumnsThresholds.SinglePhaseMaximumValue);
        }

        private ObservableCollection<ThresholdObject> LoadSinglephaseDerivative()
        {
            int length = 9;
            return LoadGenericThresholds(Extra.ColumnsThresholds.SinglePhaseDerivativeNames, length, Util.MeasuresType.SINGLEPHASEDERIVATIVE,
                Extra.ColumnsThresholds.SinglePhaseDerivativeMinimumValue, Extra.ColumnsThresholds.SinglePhaseDerivativeMaximumValue);
        }

        private ObservableCollection<ThresholdObject> LoadTransducer()
        {
            // One name gives two thresholds, level 1 and level 2.
            int length = 1;
            return LoadGenericThresholds(Extra.ColumnsThresholds.TransducerNames, length, Util.MeasuresType.TRANSDUCER,
                Extra.ColumnsThresholds.TransducerMinimumValue, Extra.ColumnsThresholds.TransducerMaximumValue);
        }

        /// <summary>
        /// names must have keys 1 to length, and minValues and maxValues must have keys 1 to
        /// 2*length. Name i takes key 2i-1 for level 1 and key 2i for level 2; for i = 3 these are
        /// keys 5 and 6. A missing key throws when the dictionary is indexed.
        /// </summary>
        private ObservableCollection<ThresholdObject> LoadGenericThresholds(Dictionary<int, string> names, int length, Util.MeasuresType type,
            Dictionary<int, decimal?> minValues, Dictionary<int, decimal?> maxValues)
        {
            string formatName = String.Empty;
            // With no real source selected, formatName stays empty and the source-specific fields
            // below are left unset on every threshold.
            if (sourceAssociated.Description != null && sourceAssociated.Description != "------")
            {
                formatName = $"{this.sourceAssociated.LNAssociated.prefix}{this.sourceAssociated.LNAssociated.lnClass}{this.sourceAssociated.LNAssociated.inst}";
            }
            ObservableCollection<ThresholdObject> returnValue = new ObservableCollection<ThresholdObject>();
            for (int i = 1; i <= length; i++)
            {
                // Both derivative types set IsDerivative; it does not vary with i.
                bool isDerivative = type == Util.MeasuresType.DERIVATIVE || type == Util.MeasuresType.SINGLEPHASEDERIVATIVE;
                ThresholdObject threshold = new ThresholdObject
                {
                    Name = names[i],
                    MeasureType = type,
                    LevMod = 1,
                    IsDerivative = isDerivative,
                    MaxValue = maxValues[(i * 2) -1],
                    MinValue = minValues[(i * 2) -1]
                };

                if (sourceAssociated.Description != null && sourceAssociated.Description != "------")
                {
                    // A threshold is enabled only if the source's MeasuresCircuit contains its
                    // name. This is why switching to another source can disable thresholds, as the
                    // confirmation text warns.
                    threshold.IsEnabled = sourceAssociated.MeasuresCircuit.Contains(names[i]);
                    threshold.LnAssociated = this.sourceAssociated.LNAssociated;
                    threshold.DeviceAssociated = this.sourceAssociated.DeviceAssociated;
                    // Built as "@", then the device inst, "/", the logical-node string and "."
                    // plus the name. For example, device inst "D1", formatName "X1" and name "N"
                    // give "@D1/X1.N".
                    threshold.SrcRefValue = $"@{this.SourceAssociated.DeviceAssociated.inst}/{formatName}.{threshold.Name}";
                }

                returnValue.Add(threshold);



                // The level-2 threshold for the same name, using the even key, is added right
                // after level 1, so the list order matches the column pairs 2i-1 and 2i.
                threshold = new ThresholdObject
                {
                    Name = names[i],
                    MeasureType = type,
                    LevMod = 2,
                    IsDerivative = isDerivative,
                    MaxValue = maxValues[i * 2],
                    MinValue = minValues[i * 2]
                };
                if (sourceAssociated.Description != null && sourceAssociated.Description != "------")
                {
                    threshold.IsEnabled = sourceAssociated.MeasuresCircuit.Contains(names[i]);
                    threshold.LnAssociated = this.sourceAssociated.LNAssociated;
                    threshold.DeviceAssociated = this.sourceAssociated.DeviceAssociated;
                    threshold.SrcRefValue = $"@{this.SourceAssociated.DeviceAssociated.inst}/{formatName}.{threshold.Name}";
                }
                returnValue.Add(threshold);
            }
            // Returns a new collection; callers assign it through the ThresholdList property so
            // the columns are reloaded from it.
            return returnValue;
        }
    }
}
