using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Util.Properties;
using Services;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Manages the "Administrative Tools" Window
    /// </summary>
    public class AdminToolsWindowViewModel : ControlViewModelBase
    {
        private string statusBarText;
        private string connectedDevice;

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string AccessControlLabel 
        { 
            get
            { 
                return Resources.Access_Control; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string RadiusConfigLabel 
        { 
            get
            { 
                return Resources.Radius_Configuration;
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string FirmwareUpdateLabel 
        { 
            get
            { 
                return Resources.Firmware_Update; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string LicenseUpdateLabel 
        { 
            get
            { 
                return Resources.License_Update; 
            }
        }

        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string WindowTitle 
        { 
            get
            { 
                return Resources.Administrative_Tools; 
            }
        }

        /// <summary>
        /// Returns the status bar text
        /// </summary>
        public string StatusBarText
        {
            get
            {
                return statusBarText;
            }
            set
            {
                if (statusBarText != value)
                {
                    statusBarText = value;
                    RaisePropertyChanged("StatusBarText");
                }
            }
        }

        /// <summary>
        /// Gets the name of the connected device
        /// </summary>
        public string ConnectedDevice
        {
            get
            {
                return connectedDevice;
            }
            set
            {
                if (connectedDevice != value)
                {
                    connectedDevice = value;
                    RaisePropertyChanged("ConnectedDevice");
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AdminToolsWindowViewModel()
        {
            // Both connection change and disconnect refresh the device name shown in the window.
            Mediator.Register(ViewModelMessages.ConnectionChanged, s =>
            {
                UpdateConnectedDevice();
            });

            Mediator.Register(ViewModelMessages.Disconnect, s =>
            {
                UpdateConnectedDevice();
            });

            UpdateConnectedDevice();
            // The status bar starts with the window title until another message replaces it.
            StatusBarText = WindowTitle;
        }

        /// <summary>
        /// Updates the connected device string
        /// </summary>
        private void UpdateConnectedDevice()
        {
            ConnectedDevice = Parameters.ConnectedString;
        }

        /// <summary>
        /// Returns true when the close must be cancelled, that is while a password change or other
        /// process is running.
        /// </summary>
        public bool ClosingWindow()
        {
            //If there is a process running
            if (Parameters.ProcessRunning == true)
            {
                //Show a message and do not close
                GetService<IMessageBoxService>().ShowInfoMessage(string.Format("{0} {1}", Resources.Unable_to_exit, Resources.There_are_some_process_in_running));
            }

            return Parameters.ProcessRunning;
        }
    }
}
