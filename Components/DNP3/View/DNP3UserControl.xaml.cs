/*
 * Code behind a WPF control for editing a DNP3 configuration. The constructor builds a
 * DNP3ViewModel over the grid, passes its edit events on to the control's own EditStarted and
 * EditEnded, and makes it the DataContext. Load fills the binary and analog point lists from an
 * SCL object, stores the owner window and configuration, and hands the configuration to the view
 * model. The per-class controls hold their class number in Tag; each handler parses it and calls
 * the matching view-model getter or setter. The OK button checks the inputs, then saves and raises
 * EditEnded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using OpenSCL;
using Object = OpenSCL.Object;
using Components.DNP3.Model;
using Components.DNP3.Util;
using Components.LanguageResources.Properties;
using Components.Base.View;

namespace Components.DNP3.View
{
    /// <summary>
    /// Interaction logic for DNP3UserControl.xaml
    /// </summary>
    public partial class DNP3UserControl : UserControl
    {
        /// <summary>
        /// Both events start with an empty lambda, so Invoke in the raise methods works even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler<System.EventArgs> EditStarted = (e, o) => {};
        public event EventHandler<System.EventArgs> EditEnded = (e, o) => {};

        private Components.DNP3.ViewModel.DNP3ViewModel dnp3ViewModel;

        /// <summary>
        /// These four fields are set only by Load, so they are null until Load runs.
        /// </summary>
        private List<DataPointObject> binaryDataPoints;
        private List<DataPointObject> analogicDataPoints;
        private Window owner;
        private DNP3Configuration dnp3Config;

        public DNP3UserControl()
        {
            InitializeComponent();
            dnp3ViewModel = new Components.DNP3.ViewModel.DNP3ViewModel(grid);
            dnp3ViewModel.EditStarted += new EventHandler<EventArgs>(RaiseEditStarted);
            dnp3ViewModel.EditEnded += new EventHandler<EventArgs>(RaiseEditEnded);
            DataContext = dnp3ViewModel;
        }

        private void Button_OkClick(object sender, RoutedEventArgs e)
        {  
            // This covers the named number boxes, the IP box and every NumberBox inside
            // grid_Classes.
            bool allNumberBoxesValid =  numberBox_UnsolicitedMsgServerAddr.IsInputValid &&
                                        numberBox_OutstationAddr.IsInputValid &&
                                        numberBox_OutstationPort.IsInputValid &&
                                        numberBox_LinkLayerTimeout.IsInputValid &&
                                        numberBox_SBOTimeout.IsInputValid &&
                                        numberBox_ApplConfirmTimeout.IsInputValid &&
                                        ipNumberBox_MasterIpAddr.IsInputValid &&
                                        IsGridClassesValid();

            // The channel check runs before the validity check, so a form with no channel selected
            // shows only the channel message, even if some inputs are also invalid.
            if (!(dnp3ViewModel.IsEthernetEnabled || dnp3ViewModel.IsSerial1Enabled || dnp3ViewModel.IsSerial2Enabled))
            {
                dnp3ViewModel.TryToShowErrorMsg(Components.LanguageResources.Properties.Resources.Please_select_at_least_one_DNP3_Communication);
                return;
            }

            if (!allNumberBoxesValid)
            {
                dnp3ViewModel.TryToShowErrorMsg(Components.LanguageResources.Properties.Resources.Error_Input_Data);
                return;
            }

            // The unsolicited-message server address must differ from the outstation address; for
            // example, entering 4 in both boxes is rejected.
            if (numberBox_UnsolicitedMsgServerAddr.Value == numberBox_OutstationAddr.Value)
            {
                dnp3ViewModel.TryToShowErrorMsg(Components.LanguageResources.Properties.Resources.Error_Equal_Addresses);
                return;
            }

            // Save runs before RaiseEditEnded, so OK and Cancel are disabled only after the data
            // has been saved.
            dnp3ViewModel.Save();
            RaiseEditEnded(this, new EventArgs());
        }

        private void Button_AnalogClick(object sender, RoutedEventArgs e)
        {
            // The dnp3Config field is passed by ref, so the window can replace the configuration
            // this control holds; the points are the analog list filled by Load.
            DNP3PointsSelectionWindow dnp3AnalogicWindow = new DNP3PointsSelectionWindow(ref dnp3Config, DNP3ObjectType.AnalogInput, analogicDataPoints);
            dnp3AnalogicWindow.Owner = owner;
            dnp3AnalogicWindow.ShowDialog();
        }

        private void Button_BinaryClick(object sender, RoutedEventArgs e)
        {
            // This is the same dialog as the analog button, opened with the binary object type and
            // the digital points from Load.
            DNP3PointsSelectionWindow dnp3AnalogicWindow = new DNP3PointsSelectionWindow(ref dnp3Config, DNP3ObjectType.BinaryInput, binaryDataPoints);
            dnp3AnalogicWindow.Owner = owner;
            dnp3AnalogicWindow.ShowDialog();
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            // OK and Cancel are enabled here and disabled again in RaiseEditEnded, so they are
            // usable only while an edit is open.
            button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
            EditStarted.Invoke(this, new EventArgs());
        }

        private void RaiseEditEnded(object sender, EventArgs e)
        {
            button_Cancel.IsEnabled = button_Ok.IsEnabled = false;
            EditEnded.Invoke(this, new EventArgs());
        }

        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Each time focus moves into the control, an edit counts as started and EditStarted is
            // raised again.
            RaiseEditStarted(sender, e);
        }

        private void Label_ClassLoaded(object sender, EventArgs e)
        {
            Label label = sender as Label;

            // Tag must hold integer text, because Int32.Parse turns it into the class number.
            int classNumber = Int32.Parse(label.Tag.ToString());

            label.Content = Components.DNP3.ViewModel.DNP3ViewModel.LabelClass(classNumber);
        }

        private void CheckBox_UnsolicitedMsgStateChanged(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            int classNumber = Int32.Parse(checkBox.Tag.ToString());

            // IsChecked is a nullable bool, and it is passed on as it is, including null for an
            // indeterminate check box.
            dnp3ViewModel.SetUnsolicitedMsgEnabled(classNumber, checkBox.IsChecked);
        }

        private void CheckBox_UnsolicitedMsgVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The check box reloads its state from the view model only when it becomes visible.
            if (!MustUpdate(e))
                return;

            CheckBox checkBox = sender as CheckBox;

            int classNumber = Int32.Parse(checkBox.Tag.ToString());

            checkBox.IsChecked = dnp3ViewModel.IsUnsolicitedMsgEnabled(classNumber);
        }

        private void NumberBox_MaxDelayChanged(object sender, GenericNumberBox<int>.ValueChangedArgs args)
        {
            NumberBox numberBox = sender as NumberBox;

            int classNumber = Int32.Parse(numberBox.Tag.ToString());
            
            dnp3ViewModel.SetMaxDelay(classNumber, args.NewValue);
        }

        private void NumberBox_MaxEventsChanged(object sender, GenericNumberBox<int>.ValueChangedArgs args)
        {
            NumberBox numberBox = sender as NumberBox;

            int classNumber = Int32.Parse(numberBox.Tag.ToString());

            dnp3ViewModel.SetMaxEvents(classNumber, args.NewValue);
        }

        private void NumberBox_MaxDelayVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!MustUpdate(e))
                return;

            NumberBox numberBox = sender as NumberBox;

            int classNumber = Int32.Parse(numberBox.Tag.ToString());

            // A box that is shown again takes its value from the view model, so values held per
            // class appear in the box.
            numberBox.Value = dnp3ViewModel.MaxDelay(classNumber);
        }

        private void NumberBox_MaxEventsVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!MustUpdate(e))
                return;

            NumberBox numberBox = sender as NumberBox;

            int classNumber = Int32.Parse(numberBox.Tag.ToString());

            numberBox.Value = dnp3ViewModel.MaxEvents(classNumber);
        }

        public void Load(ref DNP3Configuration dnp3Config, Object sclObject, Window owner)
        {
            binaryDataPoints = DataPoint.LoadDigitalDataPoints(sclObject);
            analogicDataPoints = DataPoint.LoadAnalogicDataPoints(sclObject);

            this.owner = owner;
            this.dnp3Config = dnp3Config;

            // The view model receives the ref parameter, not the field, so it sees any replacement
            // the caller's variable gets through this call.
            dnp3ViewModel.Load(ref dnp3Config);
        }

        private bool MustUpdate(DependencyPropertyChangedEventArgs e)
        {
            // Both casts need a bool property such as IsVisible; other properties would fail here.
            bool oldIsVisible = (bool)e.OldValue;
            bool newIsVisible = (bool)e.NewValue;

            // This is true only when the control changes from hidden to visible; visible to
            // hidden, or no change, gives false.
            if (!oldIsVisible && newIsVisible)
                return true;

            return false;
        }

        private bool IsGridClassesValid()
        {
            // All returns true when grid_Classes has no NumberBox children.
            return grid_Classes.Children.OfType<NumberBox>().All(numberBox => numberBox.IsInputValid);
        }
    }


}
