/*
 * Hosts the GOOSE subscription editor. It builds a GooseSubscriberViewModel from the devices,
 * external reference and option flags passed to Load, and uses it as the data context. The view
 * model's edit, status and data events are re-raised with this control as sender. Tree selections
 * are turned into the view model's selected GOOSE or subscriber. Adding an SCL file may open the
 * IEDSelection dialog first, so the user can narrow which IEDs are loaded. Size changes pass
 * layout widths back to the view model for the bound layout. Load must run before any handler that
 * uses gsViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using IEC61850.SCL;
using Components.Base.ViewModel;
using Components.GOOSE.ViewModel;
using Services;
using Components.GOOSE.Objects;
using Components.GOOSE.Model;

namespace Components.GOOSE.View
{
    /// <summary>
    /// Interaction logic for GooseSubscriberUserControl.xaml
    /// </summary>
    public partial class GooseSubscriberUserControl : UserControl
    {
        #region Members

        public event EventHandler<EventArgs> EditStarted;
        public event EventHandler<EventArgs> EditEnded;
        public event EventHandler<EventArgs> GooseReceiveUpdated;
        public event EventHandler<EventArgs> UpdateStatusRequested;
        public event EventHandler<EventArgs> DataUpdated;

        private GooseSubscriberViewModel gsViewModel;

        private tLDevice bseDevice;
        private tLDevice digDevice;

        private ExternalReference externalReference;

        private bool hasQuality;

        private bool supportSubNetworkName;

        private bool supportFCD;

        private string model;

        #endregion Members

        #region Methods

        public GooseSubscriberUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores every argument in a field before building the view model, so that the
        /// parameterless Load can later rebuild it from the same values.
        /// </summary>
        public void Load(tLDevice bseDevice,
                         tLDevice digDevice,
                         ExternalReference externalReference,
                         string model,
                         bool hasQuality = true,
                         bool supportSubNetworkName = false,
                         bool supportFCD = true)
        {
            this.bseDevice = bseDevice;
            this.digDevice = digDevice;
            this.externalReference = externalReference;
            this.model = model;
            this.hasQuality = hasQuality;
            this.supportSubNetworkName = supportSubNetworkName;
            this.supportFCD = supportFCD;
            

            Load();
        }

        /// <summary>
        /// Each call creates a new view model and subscribes to it, then replaces the data context.
        /// Any bindings then point at the new instance.
        /// </summary>
        private void Load()
        {
            gsViewModel = new GooseSubscriberViewModel(bseDevice, digDevice, externalReference, model, hasQuality, supportSubNetworkName, supportFCD);
            gsViewModel.EditStarted += RaiseEditStarted;
            gsViewModel.EditEnded += RaiseEditEnded;
            gsViewModel.UpdateStatusRequested += RaiseUpdateStatus;

            gsViewModel.DataUpdated += RaiseDataUpdated;

            DataContext = gsViewModel;
        }

        /// <summary>
        /// Detaches the forwarding handlers and asks the view model to unregister its own events.
        /// It expects gsViewModel to have been created by Load.
        /// </summary>
        public void Dispose()
        {
            gsViewModel.EditEnded -= RaiseEditEnded;
            gsViewModel.DataUpdated -= RaiseDataUpdated;
            gsViewModel.UpdateStatusRequested -= RaiseUpdateStatus;
            gsViewModel.UnregisterEvents();
        }

        #endregion Methods

        #region Events

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true when the control becomes visible.
            if ((bool)e.NewValue) //visible
            {
                try
                {
                    // The view model is only built here if Load has not run yet. Creation is
                    // queued on the dispatcher at Normal priority rather than done inline, so it
                    // happens after the current visibility change has finished.
                    if (gsViewModel == null)
                    {
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(
                        delegate ()
                        {
                            Load();
                        }));
                    }
                }
                catch (Exception error)
                {
                    if (ServiceContainer.Instance.GetService<IMessageBoxService>() != null)
                        ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(error.Message);
                }
            }
        }

        private void treeview_Goose_Selected(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            if (treeview_Goose.SelectedItem == null)
                return;

            // Types are matched by their simple name, so any other node type in the tree is
            // ignored.
            if (treeview_Goose.SelectedItem.GetType().Name == typeof(GooseHierarchicalObjectViewModel).Name)
            {
                GooseHierarchicalObjectViewModel gooseObject = (GooseHierarchicalObjectViewModel)treeview_Goose.SelectedItem;
                gsViewModel.SelectedGoose = gooseObject;

                // Removal is enabled only when the node's grandparent is the node whose text
                // equals the SubNetworks resource, i.e. a GOOSE two levels below that heading.
                // Top-level nodes and nodes with no grandparent disable it.
                if (gooseObject.Parent != null
                    && gooseObject.Parent.Parent != null
                    && gooseObject.Parent.Parent.Text == Properties.Resources.SubNetworks)
                {
                    gsViewModel.RemoveSCLEnabled = true;
                }
                else
                    gsViewModel.RemoveSCLEnabled = false;
            }
        }

        private void treeview_Inputs_Selected(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            if (treeview_Inputs.SelectedItem == null)
                return;

            if (treeview_Inputs.SelectedItem.GetType().Name == typeof(GooseSubscriberObjectViewModel).Name)
            {
                // Picking the subscriber node itself marks it as expanded and as a top-level
                // selection, not a quality selection.
                GooseSubscriberObjectViewModel gsubObject = (GooseSubscriberObjectViewModel)treeview_Inputs.SelectedItem;
                gsubObject.IsExpanded = true;
                gsubObject.IsQualitySelected = false;
                gsubObject.IsChild = false;

                gsViewModel.SelectedGooseSubscriber = gsubObject;
            }
            else if (treeview_Inputs.SelectedItem.GetType().Name == typeof(DAAssociation).Name)
            {
                DAAssociation daAssociation = (DAAssociation)treeview_Inputs.SelectedItem;

                // A data attribute node is mapped back to the subscriber with the same Input. That
                // subscriber becomes the selection, flagged as a child selection.
                var gsub = gsViewModel.GooseSubscriberItemSource.ToList().Find(o => o.Input == daAssociation.Input);
                // The literal is lowercased before a case-sensitive Contains. So a DAName such as
                // "ind1.quality" sets IsQualitySelected, but "ind1.Quality" does not.
                gsub.IsQualitySelected = daAssociation.DAName.Contains("QUALITY".ToLower()) == true;
                gsub.IsChild = true;
                gsViewModel.SelectedGooseSubscriber = gsub;
            }
        }

        protected void RaiseEditEnded(Object sender, EventArgs e)
        {
            if (EditEnded != null)
                EditEnded(this, new EventArgs());

            // Every end of an edit also raises GooseReceiveUpdated, after EditEnded.
            RaiseGooseReceiveUpdated();
        }

        protected void RaiseEditStarted(Object sender, EventArgs e)
        {
            if (EditStarted != null)
                EditStarted(this, new EventArgs());
        }

        protected void RaiseGooseReceiveUpdated()
        {
            if (GooseReceiveUpdated != null)
                GooseReceiveUpdated(this, new EventArgs());
        }

        protected void RaiseUpdateStatus(Object sender, EventArgs e)
        {
            if (UpdateStatusRequested != null)
                UpdateStatusRequested(this, new EventArgs());
        }

        /// <summary>
        /// The ParameterEventArgs payload is not forwarded; listeners get a plain EventArgs with
        /// this control as sender.
        /// </summary>
        protected void RaiseDataUpdated(Object sender, ParameterEventArgs e)
        {
            if (DataUpdated != null)
                DataUpdated(this, new EventArgs());
        }

        private void button_AddSCLFile_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // A null result means no file was loaded, and nothing further happens.
            SCLFileObject content = gsViewModel.AddSCLFile();

            if (content != null)
            {
                List<string> iednames = ExternalReference.GetIEDNames(content);
                // With two or more IED names the user picks a subset in a modal dialog, and only
                // that list is loaded. With one name, or none, the list goes straight to LoadData.
                // For example, names A and B with only B ticked load just B.
                if (iednames.Count > 1) //more than one ied, select names for subscription
                {
                    IEDSelection selection = new IEDSelection(iednames);
                    // Setting Owner ties the dialog to this control's window.
                    selection.Owner = Window.GetWindow(this);
                    selection.ShowDialog();
                    iednames = selection.SelectedIeds;
                }

                gsViewModel.LoadData(content, iednames);
            }
        }

        private void button_RemoveSCLReference_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (gsViewModel.SelectedGoose != null)
            {
                gsViewModel.RemoveSCLFile();
            }
        }

        private void treeview_Goose_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            e.Handled = true;
            TreeView treeview = sender as TreeView;
            gsViewModel.Treeview_GooseWidth = treeview.ActualWidth;
            // The space after the Add button is the label width minus the button width and its
            // left and right margins. For example, a 200 label, 80 button and margins of 5 and 5
            // give 110.
            gsViewModel.Treeview_SpaceAfter = SCLImported_Label.ActualWidth - button_Add.ActualWidth - button_Add.Margin.Left - button_Add.Margin.Right;
        }

        private void SCLImported_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same formula as in the tree's size handler, so a resize of either element refreshes
            // the value.
            gsViewModel.Treeview_SpaceAfter = SCLImported_Label.ActualWidth - button_Add.ActualWidth - button_Add.Margin.Left - button_Add.Margin.Right;
        }

        #endregion Events
    }
}
