/*
 * Drives one tab of threshold measures. The constructor picks an IMeasuresTab implementation from
 * the MeasuresType. InitUI then builds the DataGrid columns at runtime, and the Rows collection
 * holds one RowThresholdsViewModel per threshold group. Every replacement of Rows goes through its
 * setter, which hands the copy back to the tab, raises UpdateListRequested with the thresholds
 * that have a value, and recomputes IsEnabledAdd. The cell editors built by InitUI call back into
 * the focus handlers: gaining focus reads CountAvailable to decide whether an empty cell may be
 * edited, and losing focus re-publishes the list.
 */
using Components.Base.ViewModel;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60Configurator.ViewModel.UI;
using Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using DR60Configurator.Model;

namespace DR60Configurator.ViewModel
{
    public class MeasuresViewModel : ControlViewModelBase
    {
        #region private variables
        /// <summary>
        /// Tab kind. It decides which IMeasuresTab implementation LoadMeasureList creates, and it
        /// is sent with every UpdateListRequested so a listener can tell tabs apart.
        /// </summary>
        private MeasuresType measuresType = 0;
        /// <summary>
        /// Tab model created by LoadMeasureList. It supplies the rows, column count, names, units
        /// and limits. It is null until LoadMeasureList runs, and it stays null if measuresType
        /// matches none of its cases.
        /// </summary>
        private IMeasuresTab measures = null;
        private DataGrid dataGrid_Measures;
        /// <summary>
        /// Folder of the entry assembly, set in the constructor; UpperIcon and LowerIcon build
        /// absolute image paths from it.
        /// </summary>
        private string path;
        /// <summary>
        /// Used by RemoveThresholds to expand the removed thresholds into their complete list and
        /// drop them.
        /// </summary>
        private Thresholds thresholdsModel;
        /// <summary>
        /// Filled lazily from measures.Rows by the Rows getter; the setter replaces it with a copy.
        /// </summary>
        private ObservableCollection<RowThresholdsViewModel> rows;
        private bool isEnabledAdd; /// Determines if the user can add another threshold group. 
        #endregion

        #region public properties
        public string SourceLabel => DR60Configurator.Util.Properties.Resources.Source;
        /// <summary>
        /// Resolves to the img subfolder of the executable's folder; InitUI loads it as an absolute
        /// URI for the headers of even-numbered columns.
        /// </summary>
        public string UpperIcon => Path.Combine(path, "img", "upperIcon.png");
        public string LowerIcon => Path.Combine(path, "img", "lowerIcon.png");
        public IMeasuresTab Measures => measures;

        public ObservableCollection<RowThresholdsViewModel> Rows
        {
            get
            {
                // The first read takes the tab's own collection, so changes made through this
                // reference reach the tab until the setter swaps in a copy.
                if (rows == null)
                    rows = measures.Rows;
                return rows;
            }
            set
            {
                // A null assignment is ignored, leaving the previous rows, event and button state
                // unchanged.
                if (value != null)
                {
                    // Copies the incoming collection, then gives that same copy to the tab so both
                    // share one instance. The order matters: GetList and UpdateEnabledButton read
                    // Rows, which must already be the new collection.
                    rows = new ObservableCollection<RowThresholdsViewModel>(value);
                    measures.Rows = rows;
                    this.RaisePropertyChanged("Rows");
                    RaiseUpdateList(measuresType, GetList());
                    IsEnabledAdd = UpdateEnabledButton();
                }
            }
        }

        /// <summary>
        /// Flattens every row's ThresholdList into a fresh collection on each read, including
        /// thresholds without a value. It reads the rows field directly, so the rows must already
        /// have been loaded through Rows.
        /// </summary>
        public ObservableCollection<ThresholdObject> ThresholdObjectList
        {
            get
            {
                List<ThresholdObject> listThresholds = new List<ThresholdObject>();
                foreach (RowThresholdsViewModel r in rows)
                {
                    listThresholds.AddRange(r.ThresholdList);
                }
                return new ObservableCollection<ThresholdObject>(listThresholds);
            }
        }

        public MeasuresType MeasuresType => measuresType;

        /// <summary>
        /// Bound to the add button; AddNewRow also checks it before adding.
        /// </summary>
        public bool IsEnabledAdd
        {
            get { return isEnabledAdd; }
            set
            {
                isEnabledAdd = value;
                this.RaisePropertyChanged("IsEnabledAdd");
            }
        }

        /// Number of available thresholds.
        public int CountAvailable { get; set; }
        #endregion

        // ---------------------------------

        #region event delegate
        public event EventHandler<ParameterEventArgs> UpdateListRequested;
        #endregion

        #region Constructor
        /// <summary>
        /// Starts with adding enabled and CountAvailable at 0, so the focus handlers treat empty
        /// cells as non-editable until a caller raises CountAvailable.
        /// </summary>
        public MeasuresViewModel(MeasuresType measuresType, DataGrid dataGrid_Measures, List<ThresholdObject> measuresList)
        {
            isEnabledAdd = true;
            CountAvailable = 0;
            this.measuresType = measuresType;
            this.dataGrid_Measures = dataGrid_Measures;
            LoadMeasureList(measuresList);
            path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            thresholdsModel = new Thresholds();
        }
        #endregion

        // ---------------------------------

        #region Public methods
        /// <summary>
        /// Load the measures list.
        /// </summary>
        /// <param name="measuresList">List of measures</param>
        public void LoadMeasureList(List<ThresholdObject> measuresList)
        {
            // A type outside these seven cases leaves measures unchanged.
            switch (measuresType)
            {
                case MeasuresType.BASIC:
                    measures = new BasicTab(measuresList);
                    break;
                case MeasuresType.FUNDAMENTAL:
                    measures = new FundamentalTab(measuresList);
                    break;
                case MeasuresType.DERIVAD:
                    measures = new DerivadTab(measuresList);
                    break;
                case MeasuresType.OTHERS:
                    measures = new OthersTab(measuresList);
                    break;
                case MeasuresType.SINGLE_PHASE:
                    measures = new SinglePhaseTab(measuresList);
                    break;
                case MeasuresType.SINGLE_PHASE_DERIVATIVE:
                    measures = new SinglePhaseDerivativeTab(measuresList);
                    break;
                case MeasuresType.TRANSDUCER:
                    measures = new TransducerTab(measuresList);
                    break;
            }
        }

        /// <summary>
        /// Add a new row.
        /// </summary>
        public void AddNewRow()
        {
            // IsEnabledAdd is false while any row still has the "------" source, so a second
            // unconfigured row cannot be added.
            if (!IsEnabledAdd)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(DR60Configurator.Util.Properties.Resources.The_source_must_be_configured);
                return;
            }

            RowThresholdsViewModel row = measures.AddNewRow();
            // A new row starts on the source labelled "------", which is what UpdateEnabledButton
            // looks for, so after this add IsEnabledAdd becomes false. If no source has that
            // label, FirstOrDefault yields a default pair and its Key is assigned.
            row.SourceAssociated = row.MeasurementSources.FirstOrDefault(x => x.Value == "------").Key;
            // Builds a copy with the new row appended and assigns it through the setter, so the
            // tab, the listeners and the button state are all updated.
            ObservableCollection<RowThresholdsViewModel> rowsAux = new ObservableCollection<RowThresholdsViewModel>(Rows);
            rowsAux.Add(row);
            Rows = new ObservableCollection<RowThresholdsViewModel>(rowsAux);
        }

        /// <summary>
        /// Remove all selected items.
        /// </summary>
        /// <param name="items">Selected items to remove.</param>
        public void RemoveThresholds(System.Collections.IList items)
        {
            // Set when a removed threshold is referenced by a logic, which must then also be
            // removed from the structured-text configuration.
            bool releaseLogic = false;
            string message = Util.Properties.Resources.Would_you_like_to_delete_selected_items;
            try
            {
                ObservableCollection<RowThresholdsViewModel> newrows = new ObservableCollection<RowThresholdsViewModel>(Rows);
                List<RowThresholdsViewModel> listRemovedRows = new List<RowThresholdsViewModel>();
                List<ThresholdObject> listThresholds = new List<ThresholdObject>();
                List<ThresholdObject> list = new List<ThresholdObject>();
                // items are the grid's selected rows. Each entry is cast to
                // RowThresholdsViewModel, and only thresholds with a ValueUI are candidates for
                // logic use.
                for (int i = 0; i < items.Count; i++)
                {
                    RowThresholdsViewModel row = ((RowThresholdsViewModel)items[i]);
                    listRemovedRows.Add(row);
                    foreach (ThresholdObject t in row.ThresholdList)
                    {
                        if (t.ValueUI != null)
                            listThresholds.Add(t);
                    }
                }

                // Check if the logic is already in use.
                if (Parameters.ActiveStructuredTextConfiguration.Comments.Keys.ToList().Exists((o)=>o.StartsWith("LIMIT")))
                {
                    // Keys have the form LIMIT followed by a number. The number is parsed and 1 is
                    // added to compare it with ThresholdObject.Instance; for example, "LIMIT0"
                    // matches Instance 1. A key whose suffix is not an integer makes int.Parse
                    // throw, and the catch below logs it and abandons the removal.
                    List<string> IDArray = Parameters.ActiveStructuredTextConfiguration.Comments.Keys.ToList().FindAll((o) => o.StartsWith("LIMIT"));
                    List<int> instances = new List<int>();
                    foreach(string id in IDArray)
                    {
                        instances.Add(int.Parse(id.Substring("LIMIT".Length))+1);
                    }
                    // Keeps only the valued thresholds whose Instance matches a logic key; if no
                    // LIMIT key exists, list stays empty.
                    list = listThresholds.FindAll((o) => instances.Exists((p) => p == o.Instance));
                    if (list.Count > 0)
                    {
                        // Replaces the plain confirmation with a warning that the linked logic
                        // will also be removed.
                        message = string.Format("{0} {1}\n{2}"
                            , DR60Configurator.Util.Properties.Resources.There_are_thresholds_that_are_being_used_in_a_logic
                            , DR60Configurator.Util.Properties.Resources.Continuing_this_action_the_logic_linked_will_be_removed
                            , DR60Configurator.Util.Properties.Resources.Would_you_like_to_delete_selected_items);
                        releaseLogic = true;
                    }
                }

                // If user confirm to delete the rows remove them from collection.
                if (GetService<IMessageBoxService>().ShowQuestionMessage(message, false) == Services.MessageBoxResult.Yes)
                {
                    // Rows are removed from a copy, so nothing has changed if the user answers No.
                    foreach (RowThresholdsViewModel row in listRemovedRows)
                    {
                        newrows.Remove(row);
                    }

                    // Remove the thresholds of usage.
                    if (releaseLogic)
                        Parameters.ActiveStructuredTextConfiguration.RemoveThresholds(thresholdsModel.GetCompleteThresholdList(list));

                    // Assigning through the setter publishes the reduced list and re-evaluates
                    // IsEnabledAdd. For example, removing the only "------" row enables adding
                    // again.
                    Rows = new ObservableCollection<RowThresholdsViewModel>(newrows);
                    // Only the thresholds in list, those used by a logic, are passed here; when no
                    // logic matched, the list is empty.
                    thresholdsModel.RemoveListThresholds(thresholdsModel.GetCompleteThresholdList(list));
                }
            }
            catch (Exception e)
            {
                // Any failure, including a bad cast or parse, is logged and not rethrown. If it
                // happens before the Rows assignment, the rows stay as they were.
                logger.ErrorException("Error removing selected thresholds.", e);
            }
        }

        /// <summary>
        /// Init the user interface.
        /// </summary>
        public void InitUI()
        {
            try
            {
                // Each threshold index owns two consecutive value columns, so column i belongs to
                // threshold (i / 2) + 1: i = 0 and i = 1 give 1, and i = 2 and i = 3 give 2.
                // Bindings and column lookups use i + 1.
                for (int i = 0; i < measures.NumberColumnsValues; i++)
                {
                    int index = (i / 2) + 1;
                    DataGridTemplateColumn column = new DataGridTemplateColumn();
                    FrameworkElementFactory factory = null;

                    // Threshold names are dot-separated, and the first segment picks the editor
                    // type.
                    string[] threshold = measures.GetThresholdName(index).Split('.');

                    // A name with fewer than three segments leaves factory null, so that column's
                    // cell template has no visual tree.
                    if (threshold.Length >= 3)
                    {
                        switch (threshold[0])
                        {
                            // These four prefixes get whole-number editors; any other prefix gets
                            // a four-decimal editor.
                            case "ThdA":
                            case "ThdPhV":
                            case "ThdAmp":
                            case "ThdVol":
                                factory = GetNumberBoxColumn(index, i);
                                break;
                            default:
                                factory = GetDecimalNumberBoxColumn(index, i);
                                break;
                        }
                    }

                    DataTemplate dataTemplate = new DataTemplate();
                    dataTemplate.VisualTree = factory;
                    column.CellTemplate = dataTemplate;

                    // The header is a horizontal StackPanel holding the caption, the icon and then
                    // the unit.
                    FrameworkElementFactory header = new FrameworkElementFactory(typeof(StackPanel));

                    FrameworkElementFactory captionText = new FrameworkElementFactory(typeof(TextBlock));

                    FrameworkElementFactory run1 = new FrameworkElementFactory(typeof(Run));
                    run1.SetValue(Run.TextProperty, measures.GetHeaderPart1(index));
                    FrameworkElementFactory run2 = new FrameworkElementFactory(typeof(Run));
                    run2.SetValue(Run.TextProperty, measures.GetHeaderPart2(index));
                    // The second caption part is drawn at 8 points, and run3 adds a space before
                    // the icon.
                    run2.SetValue(TextElement.FontSizeProperty, 8.0);
                    FrameworkElementFactory run3 = new FrameworkElementFactory(typeof(Run));
                    run3.SetValue(Run.TextProperty, " ");

                    captionText.AppendChild(run1);
                    captionText.AppendChild(run2);
                    captionText.AppendChild(run3);

                    FrameworkElementFactory phaseIcon = new FrameworkElementFactory(typeof(Image));
                    string iconSource = UpperIcon;
                    // The column name becomes the header tooltip.
                    string phase = measures.GetColumnName(i + 1);
                    // Even columns get the upper icon and odd columns the lower one, matching the
                    // two columns per threshold.
                    if (i % 2 != 0)
                    {
                        iconSource = LowerIcon;
                    }

                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    bi.UriSource = new Uri(iconSource, UriKind.Absolute);
                    // OnLoad reads the whole image at EndInit, so the file is not kept open
                    // afterwards.
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.EndInit();

                    double height = 8.0;
                    double width = 7.0;

                    phaseIcon.SetValue(Image.SourceProperty, bi);
                    phaseIcon.SetValue(Image.HeightProperty, height);
                    phaseIcon.SetValue(Image.WidthProperty, width);

                    FrameworkElementFactory unitText = new FrameworkElementFactory(typeof(TextBlock));
                    FrameworkElementFactory run4 = new FrameworkElementFactory(typeof(Run));
                    // An empty unit adds nothing; any other unit is wrapped as " (unit)", so "V"
                    // becomes " (V)".
                    string unit = (measures.GetUnit(index) == "") ? string.Empty : string.Format(" ({0})", measures.GetUnit(index));
                    run4.SetValue(Run.TextProperty, unit);
                    unitText.AppendChild(run4);

                    header.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
                    header.SetValue(FrameworkElement.ToolTipProperty, phase);
                    header.AppendChild(captionText);
                    header.AppendChild(phaseIcon);
                    header.AppendChild(unitText);

                    DataTemplate headerTemplate = new DataTemplate();

                    headerTemplate.VisualTree = header;
                    column.HeaderTemplate = headerTemplate;
                    column.SetValue(DataGridColumn.MinWidthProperty, 60.0);
                    // Columns are appended to those already in the grid, so each call to InitUI
                    // adds another full set.
                    dataGrid_Measures.Columns.Add(column);
                }
            }
            catch (Exception e)
            {
                // An exception stops the build at that column, and the columns already added stay
                // in the grid.
                logger.ErrorException("Error initializing user interface.", e);
            }
        }

        /// <summary>
        /// Get the list of objects thresholds.
        /// </summary>
        /// <returns>Object thresholds.</returns>
        public List<ThresholdObject> GetList()
        {
            List<ThresholdObject> list = new List<ThresholdObject>();
            // Collects only thresholds that have a ValueUI and writes missing hysteresis, hold
            // time and Dfil defaults into the ThresholdObject itself. After a call, the row's
            // thresholds keep those defaults.
            foreach (RowThresholdsViewModel row in Rows)
            {
                foreach (ThresholdObject t in row.ThresholdList)
                {
                    decimal? a = t.ValueUI;
                    if (a.HasValue)
                    {
                        t.ValueHst = t.ValueHst ?? Thresholds.HysteresisMinimumValue();
                        t.HoldTime = t.HoldTime ?? Thresholds.HoldTimeMinimumValue();
                        // The Dfil default depends on the threshold's name and on whether it is a
                        // derivative.
                        t.Dfil = t.Dfil ?? Thresholds.DFilDefaultValue(t.Name, t.IsDerivative);

                        list.Add(t);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Rise the update with the new rows.
        /// </summary>
        /// <param name="measuresType">The measures type.</param>
        /// <param name="thresholds">The new thresholdsList.</param>
        public void RaiseUpdateList(MeasuresType measuresType, List<ThresholdObject> thresholds)
        {
            // Does nothing when there are no subscribers.
            if (UpdateListRequested != null)
                UpdateListRequested(this, new ParameterEventArgs(measuresType, thresholds));
        }

        /// <summary>
        /// Update if the user can add more rows
        /// </summary>
        /// <returns>If the new row will be enable.</returns>
        public bool UpdateEnabledButton()
        {
            // Returns false at the first row whose source is still "------"; an empty Rows gives
            // true.
            foreach (RowThresholdsViewModel row in Rows)
            {
                if (row.SourceAssociated.Description == "------")
                    return false;
            }
            return true;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Create the normal UI number box and added events.
        /// </summary>
        /// <param name="index">Index row.</param>
        /// <param name="i">Index column.</param>
        /// <returns></returns>
        FrameworkElementFactory GetNumberBoxColumn(int index, int i)
        {
            FrameworkElementFactory factory;
            // Limits are looked up by 1-based column number; a null maximum selects the unbounded
            // editor.
            decimal? maxR = measures.GetMaxValue(i + 1);
            Binding Bind = new Binding(string.Format("Column{0}", i + 1));
            // True only for the two derivative tab types, and it is passed only to the unbounded
            // editor.
            bool transformPositiveValueToNegativeValue = measures.Type == MeasuresType.DERIVAD
                || measures.Type == MeasuresType.SINGLE_PHASE_DERIVATIVE;

            if (maxR != null)
            {
                // With only "#" placeholders, a value of 0 formats as empty text, which the focus
                // handlers then see as an empty cell.
                Bind.StringFormat = "{0:###}";

                // The threshold value has a max value limited.
                factory = new FrameworkElementFactory(typeof(NumberBox));
                factory.SetBinding(NumberBox.ValueProperty, Bind);
                factory.SetValue(NumberBox.NameValueProperty, measures.GetColumnName(i + 1));
                factory.SetValue(NumberBox.ThresholdNameProperty, measures.GetThresholdName(index));
                factory.SetValue(NumberBox.MaxProperty, maxR);
                factory.SetValue(NumberBox.MinProperty, measures.GetMinValue(i + 1));
            }
            else
            {
                // The section after ";" formats negative values with a leading minus; zero still
                // formats as empty text.
                Bind.StringFormat = "{0:###;-###}";

                // The threshold value has no a max value limited.
                factory = new FrameworkElementFactory(typeof(NoRangeNumberBox));
                factory.SetBinding(NoRangeNumberBox.ValueProperty, Bind);
                factory.SetValue(NoRangeNumberBox.NameValueProperty, measures.GetColumnName(i + 1));
                factory.SetValue(NoRangeNumberBox.ThresholdNameProperty, measures.GetThresholdName(index));
                factory.SetValue(NoRangeNumberBox.TransformPositiveToNegativeProperty, transformPositiveValueToNegativeValue);
            }

            // A two-way binding updated on PropertyChanged writes each change into the row's
            // Column<n> property.
            Bind.Mode = BindingMode.TwoWay;
            Bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // Gaining focus decides whether the cell is editable; losing focus re-publishes the
            // threshold list.
            factory.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler(NumberGotFocus));
            factory.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(ValueLostFocus));

            // Each cell's enabled state follows the row's matching flag; for example, column 3
            // binds IsEnabledColumn3.
            Binding Bind2 = new Binding(string.Format("IsEnabledColumn{0}", i + 1));
            Bind2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            factory.SetBinding(UIElement.IsEnabledProperty, Bind2);

            return factory;
        }

        /// <summary>
        /// Create the decimal UI number box and added events.
        /// </summary>
        /// <param name="index">Index row.</param>
        /// <param name="i">Index column.</param>
        /// <returns></returns>
        FrameworkElementFactory GetDecimalNumberBoxColumn(int index, int i)
        {
            FrameworkElementFactory factory;
            decimal? maxR = measures.GetMaxValue(i + 1);
            Binding Bind = new Binding(string.Format("Column{0}", i + 1));
            bool transformPositiveValueToNegativeValue = measures.Type == MeasuresType.DERIVAD
                || measures.Type == MeasuresType.SINGLE_PHASE_DERIVATIVE;

            if (maxR != null)
            {
                // Shows up to four decimals with at least one integer digit, so 1.5 shows as "1.5"
                // and 0 as "0", matching Precision 4 below.
                Bind.StringFormat = "{0:0.####}";

                // The threshold value has a max value limited.
                factory = new FrameworkElementFactory(typeof(DecimalNumberBox));
                factory.SetValue(DecimalNumberBox.MaxProperty, maxR);
                factory.SetValue(DecimalNumberBox.MinProperty, measures.GetMinValue(i + 1));
                factory.SetBinding(DecimalNumberBox.ValueProperty, Bind);
                factory.SetValue(DecimalNumberBox.NameValueProperty, measures.GetColumnName(i + 1));
                factory.SetValue(DecimalNumberBox.ThresholdNameProperty, measures.GetThresholdName(index));
                factory.SetValue(DecimalNumberBox.PrecisionProperty, 4);
            }
            else
            {
                // The negative section keeps the same four-decimal format with a leading minus.
                Bind.StringFormat = "{0:0.####;-0.####}";

                // The threshold value has no a max value limited.
                factory = new FrameworkElementFactory(typeof(NoRangeDecimalNumberBox));
                factory.SetBinding(NoRangeDecimalNumberBox.ValueProperty, Bind);
                factory.SetValue(NoRangeDecimalNumberBox.NameValueProperty, measures.GetColumnName(i + 1));
                factory.SetValue(NoRangeDecimalNumberBox.ThresholdNameProperty, measures.GetThresholdName(index));                
                factory.SetValue(NoRangeDecimalNumberBox.PrecisionProperty, 4);
                factory.SetValue(NoRangeDecimalNumberBox.TransformPositiveToNegativeProperty, transformPositiveValueToNegativeValue);
            }

            Bind.Mode = BindingMode.TwoWay;
            Bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            // Uses the decimal focus handler, which applies the same availability rule as the
            // whole-number one.
            factory.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler(DecimalGotFocus));
            factory.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(ValueLostFocus));

            Binding Bind2 = new Binding(string.Format("IsEnabledColumn{0}", i + 1));
            Bind2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            factory.SetBinding(UIElement.IsEnabledProperty, Bind2);

            return factory;
        }

        /// <summary>
        /// Check the decimal number box state.
        /// </summary>
        /// <param name="sender">Object who send the event.</param>
        /// <param name="e">Event.</param>
        void DecimalGotFocus(object sender, EventArgs e)
        {
            // A cell needs at least one available threshold, or more than two if its threshold
            // name contains "phsA.". For example, CountAvailable 2 allows an ordinary cell but
            // blocks a "phsA." cell. Only cells with empty text are blocked, so existing values
            // stay editable.
            if (sender is DecimalNumberBox)
            {
                DecimalNumberBox SendedObject = (sender as DecimalNumberBox);
                bool value = CountAvailable > 0;
                if (SendedObject.ThresholdName.Contains("phsA."))
                {
                    value = CountAvailable > 2;
                }

                // The cell turns read-only after the message. It becomes writable again on the
                // next focus that has enough capacity or non-empty text.
                if (!value && SendedObject.Text == string.Empty)
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.No_threshold_available);
                    SendedObject.IsReadOnly = true;
                }
                else
                {
                    SendedObject.IsReadOnly = false;
                }
            }
            else
            {
                // Any sender that is not a DecimalNumberBox is treated as the
                // NoRangeDecimalNumberBox created by GetDecimalNumberBoxColumn.
                NoRangeDecimalNumberBox SendedObject = (sender as NoRangeDecimalNumberBox);
                bool value = CountAvailable > 0;
                if (SendedObject.ThresholdName.Contains("phsA."))
                {
                    value = CountAvailable > 2;
                }

                if (!value && SendedObject.Text == string.Empty)
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.No_threshold_available);
                    SendedObject.IsReadOnly = true;
                }
                else
                {
                    SendedObject.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// Check if the user can edit the threshold value depending of the avaliable thresholds.
        /// </summary>
        /// <param name="sender">Object who sennds the event.</param>
        /// <param name="e">Event.</param>
        void NumberGotFocus(object sender, EventArgs e)
        {
            // Same availability rule as DecimalGotFocus, applied to the whole-number editors.
            if (sender is NumberBox)
            {
                NumberBox SendedObject = (sender as NumberBox);
                bool value = CountAvailable > 0;
                if (SendedObject.ThresholdName.Contains("phsA."))
                {
                    value = CountAvailable > 2;
                }

                if (!value && SendedObject.Text == string.Empty)
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.No_threshold_available);
                    SendedObject.IsReadOnly = true;
                }
                else
                {
                    SendedObject.IsReadOnly = false;
                }
            }
            else
            {
                // Any sender that is not a NumberBox is treated as the NoRangeNumberBox created by
                // GetNumberBoxColumn.
                NoRangeNumberBox SendedObject = (sender as NoRangeNumberBox);
                bool value = CountAvailable > 0;
                if (SendedObject.ThresholdName.Contains("phsA."))
                {
                    value = CountAvailable > 2;
                }

                if (!value && SendedObject.Text == string.Empty)
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.No_threshold_available);
                    SendedObject.IsReadOnly = true;
                }
                else
                {
                    SendedObject.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// Event often a edit event rais a event to update the thresholds.
        /// </summary>
        /// <param name="sender">Object who sends the event.</param>
        /// <param name="e">Event.</param>
        void ValueLostFocus(object sender, EventArgs e)
        {
            // Runs whenever an editor loses focus, so listeners receive the current values with
            // defaults filled in by GetList.
            RaiseUpdateList(measuresType, GetList());
        }
        #endregion

        #region logging

        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger("ViewModel.MeasuresViewModel");
        #endregion
    }
}
