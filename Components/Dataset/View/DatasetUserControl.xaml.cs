/*
 * Code-behind for a WPF control that edits a dataset on a logical device, with the editing logic
 * held in a DatasetViewModel that serves as the DataContext. The public Load stores the
 * configuration and limits, then builds that view model; if no one calls it before the control
 * loads, the Loaded handler builds one from whatever the fields hold. Text boxes are checked on
 * every change and reverted to their last accepted text. Button clicks pass copies of list
 * selections to the view model, and the view model's focus and edit events are relayed back out
 * through this control.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OpenSCL;
using IEC61850.SCL;
using Components.Dataset.ViewModel;
using Components.Base.ViewModel;
using Services;

namespace Components.Dataset.View
{    
    public partial class DatasetUserControl : UserControl
    {
        private DatasetViewModel dsViewModel;
       
        /// <summary>
        /// Last accepted text for each TextBox, keyed by the control's Name, which is used to
        /// revert a rejected edit.
        /// </summary>
        private Dictionary<string, string> previousText;

        /// <summary>
        /// Fields from here through loadLN0 keep the Load arguments so that the private Load can
        /// rebuild the view model from them.
        /// </summary>
        private OpenSCL.Object activeConfiguration;

        private tLDevice device;

        private string defaultDatasetName;

        private int allowedDatasetMaxAttributes;

        private int allowedDatasetMaxNumber;

        private int maxLengthDatasetName;

        private bool allowOrderedQualityOnFastGoose;

        private bool loadLN0;

        public event EventHandler<EventArgs> EditStarted = (e, f) => { };

        public event EventHandler<EventArgs> EditEnded = (e, f) => { };

        public event EventHandler<EventArgs> UpdateStatusRequested = (e, f) => { };

        public DatasetUserControl()
        {
            this.InitializeComponent();
            previousText = new Dictionary<string, string>();
        }

        /// <summary>
        /// The optional arguments fall back to the default name length, to disallowing ordered
        /// quality on fast GOOSE, and to loading LN0.
        /// </summary>
        public void Load(OpenSCL.Object activeConfiguration, tLDevice device, string defaultDatasetName, int allowedDatasetMaxAttributes, int allowedDatasetMaxNumber, int maxLengthDatasetName = Util.Constants.DEFAULT_MAX_LENGTH_DATASET_NAME, bool allowOrderedQualityOnFastGoose = false, bool loadLN0 = true)
        {
            this.activeConfiguration = activeConfiguration;
            this.device = device;
            this.defaultDatasetName = defaultDatasetName;
            this.allowedDatasetMaxAttributes = allowedDatasetMaxAttributes;
            this.allowedDatasetMaxNumber = allowedDatasetMaxNumber;
            this.maxLengthDatasetName = maxLengthDatasetName;
            this.allowOrderedQualityOnFastGoose = allowOrderedQualityOnFastGoose;
            this.loadLN0 = loadLN0;

            Load();
        }

        private void Load()
        {
            // Clearing stops a rejected edit from restoring text that belonged to a previously
            // loaded dataset.
            previousText.Clear();

            // A new view model is built on every call, and the handlers below are attached to that
            // new instance.
            dsViewModel = new DatasetViewModel(activeConfiguration, device, defaultDatasetName, allowedDatasetMaxAttributes, allowedDatasetMaxNumber, maxLengthDatasetName, allowOrderedQualityOnFastGoose, loadLN0);

            dsViewModel.FocusRequested += new EventHandler<ParameterEventArgs>(SetFocusEvent);
            dsViewModel.EditStarted += new EventHandler<EventArgs>(RaiseEditStarted);
            dsViewModel.EditEnded += new EventHandler<EventArgs>(RaiseEditEnded);
            dsViewModel.UpdateStatusRequested += new EventHandler<ParameterEventArgs>(RaiseUpdateStatus);
                                                
            this.DataContext = dsViewModel;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model is built here only when Load(...) was not called first. In that
                // case the fields still hold their defaults: null references, zero limits and
                // false flags.
                if (dsViewModel == null)
                {
                    Load();
                }
            }
            catch (Exception ex)
            {
                // The error is shown only if a message box service is registered; otherwise the
                // exception is silently dropped.
                if (ServiceContainer.Instance.GetService<IMessageBoxService>() != null)
                {
                    ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
                }
            }
        }

        /// <summary>
        /// Aggiorna il testo solo se è alfanumerico ed è separato con underscore, non accetta simboli e caratteri di controllo
        /// </summary>
        /// <param name="sender">TextBox</param>
        /// <param name="e"></param>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;

            Regex regex;

            bool emptyOrWrongUpdate = false;

            // The description box rejects any text containing '<', ',' or '>'. Every other box
            // that uses this handler must start with a letter followed by letters, digits or
            // underscores, so "Ds_1" is accepted and "1Ds" is reverted. Empty text is always
            // accepted.
            if(textbox.Name == textbox_DatasetDesc.Name)
            {
                regex = new Regex("[<,>]");
                emptyOrWrongUpdate = !string.IsNullOrEmpty(textbox.Text) && regex.IsMatch(textbox.Text);
            }
            else
            {
                regex = new Regex("^([a-zA-Z]+[a-zA-Z0-9_]*)${1}");
                emptyOrWrongUpdate = !string.IsNullOrEmpty(textbox.Text) && !regex.IsMatch(textbox.Text);
            }

            if (emptyOrWrongUpdate)
            {
                // Setting Text raises this handler again, and the restored value was stored only
                // after passing the same check, so that second pass accepts it.
                textbox.Text = previousText.ContainsKey(textbox.Name) ? previousText[textbox.Name] : string.Empty;
                // Moves the caret to the end of the restored text.
                textbox.SelectionStart = textbox.Text.Length;
                e.Handled = true;
            }
            else
            {
                previousText[textbox.Name] = textbox.Text;
            }
        }

        private void button_AddFcda_Click(object sender, RoutedEventArgs e)
        {
            List<FCDAObjectViewModel> listTmp = new List<FCDAObjectViewModel>();
            //Non è possibile lavorare sulla listbox direttamente perché cambiano gli elementi
            foreach (FCDAObjectViewModel fcda in listBox_FCDA.SelectedItems)
            {
                listTmp.Add(fcda);
            }

            // The view model receives a snapshot of the selection, not the live SelectedItems
            // collection.
            dsViewModel.AddFCDAClick(listTmp);

            listBox_FCDA.SelectedItems.Clear();
        }

        private void button_RemoveFcda_Click(object sender, RoutedEventArgs e)
        {
            List<FCDAObjectViewModel> listTmp = new List<FCDAObjectViewModel>();
            //Non è possibile lavorare sulla listbox direttamente perché cambiano gli elementi
            foreach (FCDAObjectViewModel fcda in listBox_SelectedFCDA.SelectedItems)
            {
                listTmp.Add(fcda);
            }
            dsViewModel.RemoveFCDAClick(listTmp);

            listBox_SelectedFCDA.SelectedItem = null;
        }

        private void SetFocusEvent(object sender, ParameterEventArgs e)
        {
            //Parameters[0] deve contenere il nome del textbox su cui settare il focus
            string textBoxName = (e.Parameters as object[])[0].ToString();

            // Only the name and description boxes are recognised; any other name is ignored.
            if (textBoxName == textbox_DatasetName.Name)
                textbox_DatasetName.Focus();
            else if (textBoxName == textbox_DatasetDesc.Name)
                textbox_DatasetDesc.Focus();
        }

        protected void RaiseEditEnded(object sender, EventArgs e)
        {
            // The view model's sender is replaced by this control, so subscribers see the user
            // control as the source.
            EditEnded?.Invoke(this, new EventArgs());
        }

        protected void RaiseEditStarted(object sender, EventArgs e)
        {
            EditStarted?.Invoke(this, new EventArgs());
        }

        protected void RaiseUpdateStatus(object sender, EventArgs e)
        {
            // Raised without a null check. The event is initialised with a no-op handler, so it
            // has a subscriber, but ParameterEventArgs from the view model are not passed on.
            UpdateStatusRequested(this, new EventArgs());
        }

        /// <summary>
        /// SelectionChanged di tutte le listbox
        /// </summary>
        /// <param name="sender">ListBox o ComboBox</param>
        /// <param name="e"></param>
        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marked handled so the shared handler does not also run for selection changes
            // bubbling up from child controls.
            e.Handled = true;

            // True only when exactly one entry is selected in the selected-FCDA list, whichever
            // list raised the event.
            dsViewModel.OnlyOneSelected = listBox_SelectedFCDA.SelectedItems != null && listBox_SelectedFCDA.SelectedItems.Count == 1 ? true : false;
        }

        private void Button_Up_Click(object sender, RoutedEventArgs e)
        {
            int currentPosition = listBox_SelectedFCDA.SelectedIndex;

            // SelectedIndex is -1 when nothing is selected, and the first item cannot move up, so
            // only indices of 1 or more are passed on.
            if (currentPosition > 0)
                dsViewModel.MoveItemSelectedFCDAList(currentPosition, currentPosition - 1);
        }

        private void Button_Down_Click(object sender, RoutedEventArgs e)
        {
            int currentPosition = listBox_SelectedFCDA.SelectedIndex;

            // With 3 items, indices 0 and 1 can move down, while index 2 (the last) or -1 (no
            // selection) does nothing.
            if (currentPosition >= 0 && currentPosition < (listBox_SelectedFCDA.Items.Count - 1))
                dsViewModel.MoveItemSelectedFCDAList(currentPosition, currentPosition + 1);
        }

        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Because the handler already runs on the UI thread, Invoke runs EditDataset
            // synchronously.
            Dispatcher.Invoke(() =>
            {
                dsViewModel.EditDataset();
            });
        }
    }
}
