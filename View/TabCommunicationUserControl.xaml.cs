/*
 * Builds the communication tab page with seven inner tabs: network settings, datasets, GOOSE
 * publishing, GOOSE subscribing, report control blocks, PMU communication and DNP3. Each child
 * control is created in the constructor, and its EditStarted and EditEnded events go to this
 * control's EditStarted and EditEnded handlers. The data each child needs comes from the shared
 * TabCommunicationViewModel inside the lambda given to AddInnerTab. Those calls happen when the
 * lambda runs, not at construction. Child requests for a status refresh pass through UpdateStatus
 * to the same view model.
 */
using Components.Base.View;
using Components.Base.ViewModel;
using Components.Communication.Util;
using Components.Communication.View;
using Components.Dataset.View;
using Components.GOOSE.View;
using Components.ReportControlBlock.View;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DR60Configurator.View
{
    public partial class TabCommunicationUserControl : AbstractTabControlUserControl
    {
        /// <summary>
        /// Supplies the TabControl that holds the inner tabs added below; it is declared in XAML
        /// and created by InitializeComponent.
        /// </summary>
        protected override TabControl TabController { get { return tabControlCommunication; } }

        /// <summary>
        /// ViewModel object
        /// </summary>
        TabCommunicationViewModel viewModel = new TabCommunicationViewModel();

        /// <summary>
        /// Constructor
        /// </summary>
        public TabCommunicationUserControl()
        {
            InitializeComponent();
            DataContext = viewModel;

            #region Create tabs

            CommunicationUserControl communicationControl = new CommunicationUserControl();
            communicationControl.EditEnded += EditEnded;
            communicationControl.EditStarted += EditStarted;
            // Saving the LCCH settings comes first, so the configuration check and the status
            // refresh both run after the save.
            communicationControl.DataUpdated +=
                (sender, e) =>
                {
                    viewModel.SaveLCCHSettings();
                    viewModel.CheckConfiguration();
                    viewModel.UpdateStatus();
                };
            AddInnerTab(InnerTabType.Val.CommunicationTab, communicationControl,
                () =>
                {
                    // The SCL object, its default copy and the PRP and failover flags are read
                    // from the view model at the moment this lambda runs; the last two arguments
                    // are fixed.
                    communicationControl.Load(
                        viewModel.GetSCLObject(), viewModel.GetDefaultSCLObject(),
                        viewModel.HasPRP, viewModel.HasFailover,
                        false, "SUB02");
                    // After loading, redundancy is enabled with the two LCCH lists from the view
                    // model, and the allowed types are limited to FailOver and PRP.
                    communicationControl.EnableNetworkRedundancy(
                        viewModel.NoNetworkRedundancyLCCHs(),
                        viewModel.Redundancy_LCCHs(),
                        new List<NetworkRedundancyType>() { NetworkRedundancyType.FailOver, NetworkRedundancyType.PRP });
                }
                );
            SetTabItemHeaderBinding(InnerTabType.Val.CommunicationTab, "PhysicalLabel");

            DatasetUserControl datasetControl = new DatasetUserControl();
            datasetControl.EditEnded += EditEnded;
            datasetControl.EditStarted += EditStarted;
            // The dataset, GOOSE subscriber and report controls also raise UpdateStatusRequested,
            // which UpdateStatus forwards to the view model.
            datasetControl.UpdateStatusRequested += UpdateStatus;
            // The limits on dataset attributes and dataset count come from the view model; the
            // remaining arguments are fixed values.
            AddInnerTab(InnerTabType.Val.DatasetTab, datasetControl,
                () => datasetControl
                            .Load(viewModel.GetSCLObject(), viewModel.GetDevice("BSE"),
                                string.Empty, viewModel.AllowedDatasetMaxAttributes, viewModel.AllowedDatasetMaxNumber, 32, false, true));
            SetTabItemHeaderBinding(InnerTabType.Val.DatasetTab, "DatasetsLabel");

            GoosePublisherUserControl goosePublisherControl = new GoosePublisherUserControl();
            goosePublisherControl.EditEnded += EditEnded;
            goosePublisherControl.EditStarted += EditStarted;
            AddInnerTab(InnerTabType.Val.GOOSEPublisherTab, goosePublisherControl,
                () => goosePublisherControl.Load());
            SetTabItemHeaderBinding(InnerTabType.Val.GOOSEPublisherTab, "GOOSEPublisherLabel");

            GooseSubscriberUserControl gooseSubscriberControl = new GooseSubscriberUserControl();
            gooseSubscriberControl.EditEnded += EditEnded;
            gooseSubscriberControl.EditStarted += EditStarted;
            gooseSubscriberControl.UpdateStatusRequested += UpdateStatus;
            // Named arguments: the BSE and DIG devices, the external reference and the
            // subnetwork-name support come from the view model, while quality and FCD support are
            // switched off.
            AddInnerTab(InnerTabType.Val.GOOSESubscriberTab, gooseSubscriberControl,
                () => gooseSubscriberControl
                            .Load(
                                bseDevice: viewModel.GetDevice("BSE"),
                                digDevice: viewModel.GetDevice("DIG"),
                                externalReference: viewModel.GetExternalReference(),
                                model: "DR60",
                                hasQuality: false,
                                supportSubNetworkName: viewModel.SupportSubNetworkName(),
                                supportFCD: false));
            SetTabItemHeaderBinding(InnerTabType.Val.GOOSESubscriberTab, "GOOSESubscriberLabel");

            // Built with both constructor arguments null, unlike the other child controls, which
            // take none.
            ReportControlBlockUserControl reportControl = new ReportControlBlockUserControl(null, null);
            reportControl.EditEnded += EditEnded;
            reportControl.EditStarted += EditStarted;
            reportControl.UpdateStatusRequested += UpdateStatus;
            AddInnerTab(InnerTabType.Val.ReportControlBlockTab, reportControl,
                () =>
                {
                    reportControl
                        .Load(viewModel.GetDevice("BSE"), viewModel.GetConfReportControl());
                }
                );
            SetTabItemHeaderBinding(InnerTabType.Val.ReportControlBlockTab, "ReportsLabel");

            PMUCommunicationUserControl pmuCommunicationControl = new PMUCommunicationUserControl();
            pmuCommunicationControl.EditEnded += EditEnded;
            pmuCommunicationControl.EditStarted += EditStarted;
            AddInnerTab(InnerTabType.Val.PMUCommunicationTab, pmuCommunicationControl,
                () => pmuCommunicationControl.Load());
            SetTabItemHeaderBinding(InnerTabType.Val.PMUCommunicationTab, "PMUCommunicationLabel");
            // The PMU tab is the only one here whose visibility is bound as well as its header, so
            // it can be hidden through IsPMUCommunicationTabVisible.
            SetTabItemVisibilityBinding(InnerTabType.Val.PMUCommunicationTab, "IsPMUCommunicationTabVisible");

            Components.DNP3.View.DNP3UserControl dnp3Control = new Components.DNP3.View.DNP3UserControl();
            dnp3Control.EditEnded += EditEnded;
            dnp3Control.EditStarted += EditStarted;
            AddInnerTab(InnerTabType.Val.DNP3Tab, dnp3Control,
                () =>
                {
                    // The configuration is copied into a local because Load takes it by ref, and
                    // C# can pass only a variable by ref, not a method result. Owner is read when
                    // the lambda runs.
                    Components.DNP3.Model.DNP3Configuration dnp3Configuration = viewModel.GetDnp3Configuration();
                    dnp3Control
                        .Load(ref dnp3Configuration, viewModel.GetSCLObject(), Owner);
                }
                );
            SetTabItemHeaderBinding(InnerTabType.Val.DNP3Tab, "DNP3Label");
            #endregion

            // The view model's own edit events feed the same handlers as the child controls.
            viewModel.EditStarted += EditStarted;
            viewModel.EditEnded += EditEnded;
        }

        /// <summary>
        /// Shared handler for the children's UpdateStatusRequested events; it ignores the sender
        /// and the arguments.
        /// </summary>
        private void UpdateStatus(object sender, System.EventArgs e)
        {
            viewModel.UpdateStatus();
        }

        /// <summary>
        /// Refresh requests are passed on to the view model.
        /// </summary>
        protected override void RaisePropertiesChanged()
        {
            viewModel.RaisePropertiesChanged();
        }
    }
}
