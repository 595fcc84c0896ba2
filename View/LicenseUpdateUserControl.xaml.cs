/*
 * Hosts a license-update view whose view model is built on first load and set as the data context.
 * The control re-raises the view model's edit, dialog and status events as its own events with
 * itself as sender, so parent views subscribe to the control rather than the view model. Errors
 * during loading are shown in a message box instead of propagating.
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
    /// Interaction logic for LicenseUpdateUserControl.xaml
    /// </summary>
    public partial class LicenseUpdateUserControl : UserControl
    {
        /// <summary>
        /// Null until Load runs; UserControl_Loaded checks this so the view model is built only
        /// once, even if the control is loaded again.
        /// </summary>
        private LicenseUpdateViewModel licenseUpdateViewModel;

        public event EventHandler<EventArgs> EditStarted;
   
        public event EventHandler<EventArgs> EditEnded;

        public event EventHandler<ParameterEventArgs> OpenDialogStarted;

        public event EventHandler<ParameterEventArgs> UpdateStatus;

        public LicenseUpdateUserControl()
        {
            InitializeComponent();
        }

        public void Load()
        {
            licenseUpdateViewModel = new LicenseUpdateViewModel();
            licenseUpdateViewModel.EditStarted += RaiseEditStarted;
            licenseUpdateViewModel.EditEnded += RaiseEditEnded;
            licenseUpdateViewModel.OpenDialogRequested += OpenDlgEvent;
            licenseUpdateViewModel.UpdateStatusRequested += RaiseUpdateStatus;
            this.DataContext = licenseUpdateViewModel;
        }

        private void RaiseEditStarted(object sender, EventArgs e)
        {
            if (EditStarted != null)
            {
                // A new EventArgs is sent instead of the view model's, so listeners see only this
                // control as the source.
                EditStarted(this, new EventArgs());
            }
        }

        private void RaiseEditEnded(object sender, EventArgs e)
        {
            if (EditEnded != null)
            {
                EditEnded(this, new EventArgs());
            }
        }

        private void RaiseUpdateStatus(object sender, ParameterEventArgs e)
        {
            if (UpdateStatus != null)
            {
                // Unlike the edit events, the view model's ParameterEventArgs is passed through
                // unchanged.
                UpdateStatus(this, e);
            }
        }

        private void OpenDlgEvent(object sender, ParameterEventArgs e)
        {
            RaiseOpenDialogStarted(e);
        }

        private void RaiseOpenDialogStarted(ParameterEventArgs e)
        {
            if (OpenDialogStarted != null)
            {
                OpenDialogStarted(this, e);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.licenseUpdateViewModel == null)
                {
                    Load();
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown; if the view model constructor threw, the
                // field stays null and a later Loaded event tries Load again.
                ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
            }
        }
    }
}
