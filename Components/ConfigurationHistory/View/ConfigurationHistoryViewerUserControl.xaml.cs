using Components.ConfigurationHistory.ViewModel;
using Components.LanguageResources.Properties;
using IEC61850.SCL;
using System;
using System.Windows.Controls;

namespace Components.ConfigurationHistory.View
{
    /// <summary>
    /// This public class is responsible for displaying the Configuration History History
    /// within a user control.
    /// The following files specifies the User Control used for this interface:
    /// - ConfigurationHistoryViewerUserControl.xaml
    /// - ConfigurationHistoryViewerUserControl.xaml.cs (this file)
    /// - ConfigurationHistoryViewerViewModel.cs
    /// </summary>
    public partial class ConfigurationHistoryViewerUserControl : UserControl
    {
        private ConfigurationHistoryViewerViewModel configHistoryViewerViewModel;

        /// <summary>
        /// The event attaches a method to be called which will update the application 
        /// UndoRedo mechanism. 
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = delegate { };

        /// <summary>
        /// The event attaches a method to be called when the user has finished making changes
        /// in the Configuration History Viewer User Control. The method invoked updates the history of
        /// the application in the UndoRedo Service.
        /// </summary>
        public event EventHandler<EventArgs> EditEnded = delegate { };

        /// <summary>
        /// This method calls the InitializeComponent method which builds 
        /// the the ConfigurationHistoryViewerUserControl and initializes the view model for the 
        /// interface.
        /// </summary>
        /// <returns>void</returns>
        public ConfigurationHistoryViewerUserControl()
        {
            this.InitializeComponent();
            
            // The view model is created after InitializeComponent so the bindings resolve once
            // DataContext is set below; its edit events are forwarded so subscribers only ever see
            // this control as the sender.
            this.configHistoryViewerViewModel = new ConfigurationHistoryViewerViewModel();
            this.configHistoryViewerViewModel.EditStarted += this.RaiseEditStarted;
            this.configHistoryViewerViewModel.EditEnded += this.RaiseEditEnded;

            //bind to the datasource
            this.DataContext = this.configHistoryViewerViewModel;
        }

        /// <summary>
        /// This method loads the Configuration History.
        /// Based on the header.
        /// </summary>
        /// <param name="header">Is the header of the SCL, and is used to load only the history of this SCL.</param>
        public void Load(tHeader header)
        {
            this.configHistoryViewerViewModel.Load(header);
        }

        protected void RaiseEditEnded(object sender, EventArgs e)
        {
            // Re-raised with this control as sender, so listeners never hold a reference to the
            // view model.
            this.EditEnded(this, new EventArgs());
        }

        protected void RaiseEditStarted(object sender, EventArgs e)
        {
            // notify subscribers
            this.EditStarted(this, new EventArgs());
        }

        /// <summary>
        /// Marking the event handled stops it bubbling to parent selectors, but the ListView itself
        /// still changes its selection.
        /// </summary>
        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // prevent the selection from being changed
            e.Handled = true;
        }
    }
}
