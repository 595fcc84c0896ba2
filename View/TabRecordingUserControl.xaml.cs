/*
 * Builds the recording tab page with a single inner tab that hosts a RecorderUserControl, loaded
 * by the lambda given to AddInnerTab. Edit events from that control and from the
 * TabRecordingViewModel both go to this control's EditStarted and EditEnded handlers.
 */
using Components.Base.View;
using Components.Base.ViewModel;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System.Windows.Controls;

namespace DR60Configurator.View
{
    /// <summary>
    /// Logica di interazione per TabRecordingUserControl.xaml
    /// </summary>
    public partial class TabRecordingUserControl : AbstractTabControlUserControl
    {
        protected override TabControl TabController { get { return tabRecording; } }

        /// <summary>
        /// ViewModel object
        /// </summary>
        TabRecordingViewModel viewModel= new TabRecordingViewModel();

        /// <summary>
        /// Constructor
        /// </summary>
        public TabRecordingUserControl()
        {
            InitializeComponent();
            DataContext = viewModel;

            #region Create tabs

            // Owner is read here in the constructor and passed to the recorder, unlike controls
            // that read it only when their load lambda runs.
            RecorderUserControl recorderControl = new RecorderUserControl(Owner);
            recorderControl.EditEnded += EditEnded;
            recorderControl.EditStarted += EditStarted;
            AddInnerTab(InnerTabType.Val.RecordingTab, recorderControl,
                () => recorderControl
                            .Load());
            SetTabItemHeaderBinding(InnerTabType.Val.RecordingTab, "RecordingLabel");

            #endregion

            viewModel.EditStarted += EditStarted;
            viewModel.EditEnded += EditEnded;
        }
    }
}
