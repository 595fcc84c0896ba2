/*
 * Holds the text for the change-description dialog: the title, the two button labels, the prompt
 * label and the user's Message. The constructor fills the title and button labels, and each one
 * falls back to a resource default when its argument is null, empty or whitespace. Each setter
 * raises PropertyChanged, even when the value is unchanged. The OK and Cancel handlers call
 * RaiseCloseRequested with true or false, and the owning window reads that value and the Message.
 */
using Components.Base.ViewModel;
using Components.LanguageResources.Properties;
using NLog;
using System.Diagnostics;
using System.Reflection;

namespace Components.ConfigurationHistory.ViewModel
{
    /// <summary>
    /// This class is the view model for the window which asks the user
    /// to describe what has been changed in the configuration
    /// </summary>
    public class ConfigurationHistoryViewModel : ControlViewModelBase
    {
        private static readonly Logger logger =
            LogManager.GetLogger(new StackTrace().GetFrame(0).GetMethod().DeclaringType.FullName);

        private string windowTitle;
        private string cancelButton;
        private string genericButton;
        /// <summary>
        /// Backs Message and stays null until the bound view sets it. The window then copies it out
        /// when closing.
        /// </summary>
        private string message;

        public string MessageLabel
        {
            get { return Resources.What_has_been_changed; }
        }

        public string WindowTitle
        {
            get { return this.windowTitle; }
            set
            {
                this.windowTitle = value;
                this.RaisePropertyChanged(nameof(WindowTitle));
            }
        }

        public string CancelButton
        {
            get { return this.cancelButton; }
            set
            {
                this.cancelButton = value;
                this.RaisePropertyChanged(nameof(CancelButton));
            }
        }

        public string GenericButton
        {
            get { return this.genericButton; }
            set
            {
                this.genericButton = value;
                this.RaisePropertyChanged(nameof(GenericButton));
            }
        }

        public string Message
        {
            get { return this.message; }
            set
            {
                this.message = value;
                this.RaisePropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// For example, a genericButtonLabel of "  " gives GenericButton the value Resources.Ok,
        /// while "Send" is kept as given.
        /// </summary>
        public ConfigurationHistoryViewModel(string windowTitle, string cancelButtonLabel, string genericButtonLabel)
        {

            /*
             * Initialize the labels of the window
             */
            WindowTitle = string.IsNullOrWhiteSpace(windowTitle) ? Resources.Configuration_History : windowTitle;

            CancelButton = string.IsNullOrWhiteSpace(cancelButtonLabel) ? Resources.Cancel : cancelButtonLabel;

            GenericButton = string.IsNullOrWhiteSpace(genericButtonLabel) ? Resources.Ok : genericButtonLabel;
        }

        /// <summary>
        /// The true value becomes the first CloseRequested parameter, which the window assigns to
        /// DialogResult.
        /// </summary>
        protected override void OkClick()
        {
            RaiseCloseRequested(true);
        }

        /// <summary>
        /// The false value makes the window's DialogResult false, but the Message is still copied
        /// out.
        /// </summary>
        protected override void CancelClick()
        {
            RaiseCloseRequested(false);
        }
    }
}
