using Components.Base.ViewModel;
using Components.ConfigurationHistory.Model;
using Components.ConfigurationHistory.Objects;
using Components.LanguageResources.Properties;
using IEC61850.SCL;
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Components.ConfigurationHistory.ViewModel
{
    /// <summary>
    /// This class defines each row item being displayed in the ConfigurationHistory History
    /// list box within the Configuration History interface. 
    /// 
    /// See the following files for more details:
    /// 
    /// - ConfigurationHistoryViewerUserControl.xaml ... defines the view UI for the interface
    /// - ConfigurationHistoryViewerUserControl.xaml.cs .. defines the view behavior (OOP c# logic)
    /// - ConfigurationHistoryViewerViewModel.cs .. defines the view model for the interface
    /// 
    /// </summary>
    public class RowConfigurationHistoryViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Rows wrap the model object directly, so setter edits change the shared
        /// ConfigurationHistoryObject rather than a copy.
        /// </summary>
        private ConfigurationHistoryObject Data;

        /// <summary>
        /// Gets or sets the Version of the SCL at the time of the Revision.
        /// </summary>
        public string Version
        {
            get { return this.Data.Version; }
            set
            {
                if (value != this.Data.Version)
                {
                    this.Data.Version = value;
                    RaisePropertyChanged(nameof(Version));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Date when the change was made.
        /// </summary>
        public string When
        {
            get { return this.Data.When; }
            set
            {
                if (value != this.Data.When)
                {
                    this.Data.When = value;
                    RaisePropertyChanged(nameof(When));
                }
            }
        }

        /// <summary>
        /// Gets the Date when the change was made, as a short date of the current UI culture.
        /// </summary>
        public string WhenFormatted
        {
            // When must match DATETIME_FORMAT exactly or ParseExact throws during binding; for
            // example "03/14/2021 09:05:00" shows as "3/14/2021" under en-US.
            get { return DateTime.ParseExact(this.Data.When, ConfigurationHistory.Util.Constants.DATETIME_FORMAT, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern); }
        }

        /// <summary>
        /// Gets or sets the Description of the change.
        /// </summary>
        public string What
        {
            get { return this.Data.What; }
            set
            {
                if (value != this.Data.What)
                {
                    this.Data.What = value;
                    RaisePropertyChanged(nameof(What));
                }
            }
        }

        /// <summary>
        /// Gets or sets the User who made this change.
        /// </summary>
        /// <value>
        /// The Who.
        /// </value>
        public string Who
        {
            get { return this.Data.Who; }
            set
            {
                if (value != this.Data.Who)
                {
                    this.Data.Who = value;
                    RaisePropertyChanged(nameof(Who));
                }
            }
        }

        public RowConfigurationHistoryViewModel(ConfigurationHistoryObject data)
        {
            this.Data = data;
        }
    }

    /// <summary>
    /// This public class is the View Model for the List of Configuration History.
    /// 
    /// See the following files for more details:
    /// - ConfigurationHistoryViewerUserControl.xaml ... defines the view UI for the interface
    /// - ConfigurationHistoryViewerUserControl.xaml.cs .. defines the view behavior (OOP c# logic)
    /// - ConfigurationHistoryViewerViewModel.cs .. defines the view model for the interface
    /// 
    /// See RowConfigurationHistoryViewModel for a description of how each 
    /// ConfigurationHistory item is displayed in the interface's listbox UI.
    /// </summary>
    public class ConfigurationHistoryViewerViewModel : ControlViewModelBase
    {
        /// <summary>
        /// The header of the SCL file.
        /// </summary>
        private tHeader header;

        /// <summary>
        /// the collection of strings of each ConfigurationHistory History item
        /// to be bound to the UI 
        /// </summary>
        private ObservableCollection<RowConfigurationHistoryViewModel> rows;

        public string VersionLabel
        {
            get { return Resources.Version; }
        }

        public string WhenLabel
        {
            get { return Resources.When; }
        }

        public string WhatLabel
        {
            get { return Resources.What; }
        }

        public string WhoLabel
        {
            get { return Resources.Who; }
        }

        /// <summary>
        /// A collection containing each ConfigurationHistory History item
        /// to be bound to the user interface
        /// </summary>
        public ObservableCollection<RowConfigurationHistoryViewModel> Rows
        {
            get
            {
                return this.rows;
            }
            set
            {
                // A null assignment is ignored, so Rows is never null after construction and
                // LoadItems can call Clear safely.
                if (value != null)
                {
                    this.rows = value;
                    this.RaisePropertyChanged(nameof(Rows));
                }
            }
        }

        /// <summary>
        /// Loads the items to be displayed in the interface (ConfigurationHistoryViewerUserControl).
        /// </summary>
        /// <param name="header">The header of the SCL file.</param>
        public void Load(tHeader header)
        {
            this.header = header;
            this.LoadItems();
        }

        /// <summary>
        /// Constructor for the ConfigurationHistoryViewerViewModel
        /// </summary>
        /// <returns>void</returns>
        public ConfigurationHistoryViewerViewModel()
        {
            // Both registrations rebuild or refresh the list whenever another component broadcasts
            // a history or data change, so the list tracks edits made elsewhere.
            this.Mediator.Register(ViewModelMessages.ConfigurationHistory, s =>
            {
                this.LoadItems();
            }, false);

            this.Mediator.Register(ViewModelMessages.DataChanging, s =>
            {
                this.UpdateData();
            }, false);

            // Created after registration; a message arriving before this line would reach
            // LoadItems with rows still null.
            this.Rows = new ObservableCollection<RowConfigurationHistoryViewModel>();
        }

        /// <summary>
        /// Private method to load all the Items from the Model.
        /// </summary>
        /// <returns>void</returns>
        private void LoadItems()
        {
            // The list is rebuilt from scratch each time, so row view models from an earlier load
            // are discarded along with any pending edits.
            Rows.Clear();
            foreach (ConfigurationHistoryObject value in ConfigurationHistoryManager.GetItems(this.header))
            {
                this.Rows.Add(new RowConfigurationHistoryViewModel(value));
            }

            // The Rows notification is raised even though the collection already reports its own
            // changes, so bindings refresh after a bulk reload.
            this.UpdateData();
        }

        private void UpdateData()
        {
            this.RaisePropertyChanged(nameof(Rows));
        }
    }
}
