/*
 * Hosts a firmware-update view model in a WPF user control. On first load it creates the view
 * model, subscribes to its four events and binds it as DataContext. Each event is re-raised with
 * the control as sender, so parent views listen to the control.
 */
using Components.Base.ViewModel;
using DR60Configurator.ViewModel;
using Services;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateUserControl.xaml
    /// </summary>
    public partial class FirmwareUpdateUserControl : UserControl
    {
        /// <summary>
        /// Null until Load runs; UserControl_Loaded checks it, so repeated Loaded events create and
        /// subscribe only one view model.
        /// </summary>
        FirmwareUpdateViewModel fwUpdateViewModel;

        public event EventHandler<EventArgs> EditStarted;
        public event EventHandler<EventArgs> EditEnded;
        public event EventHandler<ParameterEventArgs> OpenDialogStarted;
        public event EventHandler<ParameterEventArgs> UpdateStatus;

        public FirmwareUpdateUserControl()
        {
            InitializeComponent();
        }

        public void Load()
        {
            // Calling Load again would replace this instance while the old one's handlers stay
            // attached.
            fwUpdateViewModel = new FirmwareUpdateViewModel();
            fwUpdateViewModel.EditStarted += RaiseEditStarted;
            fwUpdateViewModel.EditEnded += RaiseEditEnded;
            fwUpdateViewModel.OpenDialogRequested += OpenDlgEvent;
            fwUpdateViewModel.UpdateStatusRequested += RaiseUpdateStatus;
            DataContext = fwUpdateViewModel;
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            // The view model's argument is dropped here and a fresh EventArgs is sent; status and
            // dialog events forward theirs unchanged.
            if (EditStarted != null) EditStarted(this, new EventArgs());
        }

        private void RaiseEditEnded(object sender, EventArgs e)
        {
            if (EditEnded != null) EditEnded(this, new EventArgs());
        }

        private void RaiseUpdateStatus(object sender, ParameterEventArgs e)
        {
            if (UpdateStatus != null) UpdateStatus(this, e);
        }

        private void OpenDlgEvent(object sender, ParameterEventArgs e)
        {
            RaiseOpenDialogStarted(e);
        }

        private void RaiseOpenDialogStarted(ParameterEventArgs e)
        {
            if (OpenDialogStarted != null) OpenDialogStarted(this, e);
        }



        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (fwUpdateViewModel == null)
                {
                    Load();
                }
            }
            catch (Exception ex)
            {
                // Failures while creating or wiring the view model are shown to the user instead
                // of escaping the Loaded handler.
                IMessageBoxService service = ServiceContainer.Instance.GetService<IMessageBoxService>();
                service.ShowErrorMessage(ex.Message);
            }
        }
    }
}
