using System;
using Commands;
using Components.LanguageResources;
using Services;

namespace Components.Base.ViewModel
{
    public class ControlViewModelBase : ViewModelBase
    {
        private Action<object> updateLanguageAction;
        public ControlViewModelBase()
        {
            updateLanguageAction = obj =>
            {
                UpdateLanguage();
            };
            Mediator.Register(ViewModelMessages.LanguageChanged, updateLanguageAction, false);
        }

        #region EventHandler

        public event EventHandler<EventArgs> EditStarted;
        public event EventHandler<EventArgs> EditEnded;
        public event EventHandler<EventArgs> LanguageUpdated;
        public event EventHandler<ParameterEventArgs> CloseRequested;
        public event EventHandler<ParameterEventArgs> FocusRequested;
        public event EventHandler<ParameterEventArgs> OpenDialogRequested;
        public event EventHandler<ParameterEventArgs> UpdateStatusRequested;
        public event EventHandler<ParameterEventArgs> DataUpdated = (e, x) => { };
        #endregion
        #region Properties

        public string Cancel { get { return Properties.Resources.Cancel; } }

        public string Ok { get { return Properties.Resources.Ok; } }

        public string Close { get { return Properties.Resources.Close; } }

        // icommand for ok leave page button
        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new RelayCommand(param => { OkClick(); }));
            }
        }

        private System.Windows.Input.ICommand okCommand;

        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(param => { CancelClick(); }));
            }
        }

        private System.Windows.Input.ICommand cancelCommand;

        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new RelayCommand(param => { CloseClick(); }));
            }
        }

        private System.Windows.Input.ICommand closeCommand;

        private bool? progressBarVisibility;
        public virtual bool? ProgressBarVisibility
        {
            get { return progressBarVisibility; }
            set
            {
                if (progressBarVisibility != value)
                {
                    progressBarVisibility = value;
                    RaisePropertyChanged("ProgressBarVisibility");
                }
            }
        }
        #endregion

        public TServiceContract GetService<TServiceContract>() where TServiceContract : class
        {
            return ServiceContainer.Instance.GetService<TServiceContract>();
        }

        public Mediator<ViewModelMessages> Mediator
        {
            get
            {
                return Mediator<ViewModelMessages>.Instance;
            }
        }

        /// <summary>
        /// Raise the close message in order to close the user control and open another one
        /// </summary>
        /// <param name="dialogResult"></param>
        protected virtual void RaiseCloseRequested(bool? dialogResult = null)
        {
            if (CloseRequested != null)
            {
                CloseRequested(this, new ParameterEventArgs(new object[] { dialogResult }));
            }
        }

        /// <summary>
        /// Event raised to lunch a dialog with a message to user.
        /// </summary>
        /// <param name="param">Object Array</param>
        protected virtual void RaiseOpenDialog(params Object[] param)
        {
            if (OpenDialogRequested != null)
            {
                OpenDialogRequested(this, new ParameterEventArgs(param));
            }
        }

        protected virtual void RaiseSetFocusRequested(string controlName)
        {
            if (FocusRequested != null)
            {
                FocusRequested(this, new ParameterEventArgs(new object[] { controlName }));
            }
        }

        #region Methods

        /// <summary>
        /// Unregister events from mediator
        /// </summary>
        public virtual void UnregisterEvents()
        {
            Mediator.Unregister(ViewModelMessages.LanguageChanged, updateLanguageAction);
        }

        /// <summary>
        /// Update language related properties
        /// </summary>
        protected virtual void UpdateLanguage()
        {
            RaisePropertyChanged(string.Empty);

            RaiseUpdatedLanguage();
        }

        /// <summary>
        /// Raise the message that the data has been updated
        /// </summary>
        /// <param name="updated"></param>
        protected virtual void RaiseDataUpdated(bool? updated = null)
        {
            DataUpdated(this, new ParameterEventArgs(new object[] { updated }));
        }

        /// <summary>
        /// Raise the message to the main view model to update the status view
        /// </summary>
        /// <param name="message"></param>
        protected virtual void RaiseUpdateStatus(string message)
        {
            if (UpdateStatusRequested != null)
            {
                UpdateStatusRequested(this, new ParameterEventArgs(new object[] { message }));
            }
        }

        /// <summary>
        /// Raise edit started
        /// </summary>
        protected virtual void RaiseEditStarted()
        {
            if (EditStarted != null)
            {
                EditStarted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raise edit ended
        /// </summary>
        protected virtual void RaiseEditEnded()
        {
            if (EditEnded != null)
            {
                EditEnded(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raise updated language
        /// </summary>
        protected virtual void RaiseUpdatedLanguage()
        {
            if (LanguageUpdated != null)
            {
                LanguageUpdated(this, new EventArgs());
            }
        }
        #endregion

        #region Corner Buttons
        /// <summary>
        /// Actions when the user click the Ok button
        /// </summary>
        protected virtual void OkClick()
        {
            RaiseEditEnded();
        }

        /// <summary>
        /// Actions when the user click the cancel button
        /// </summary>
        protected virtual void CancelClick()
        {
            if (GetService<IMessageBoxService>().ShowQuestionMessage(Properties.Resources.Cancel_Edition, false) == MessageBoxResult.Yes)
                RaiseEditEnded();
        }

        /// <summary>
        /// Actions when the user click the close button
        /// </summary>
        protected virtual void CloseClick()
        {
            RaiseEditEnded();
        }
        #endregion
    }
}
