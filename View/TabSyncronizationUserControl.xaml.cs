/*
 * Builds the synchronization tab page with one inner tab hosting a SynchronizationUserControl.
 * Edit events from that control and from the view model go to this control's edit handlers. The
 * child is kept in a field so that refresh requests can reload it directly.
 */
using Components.Base.View;
using Components.Base.ViewModel;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System.Windows.Controls;


namespace DR60Configurator.View
{
    public partial class TabSyncronizationUserControl : AbstractTabControlUserControl
    {
        /// <summary>
        /// Kept as a field because RaisePropertiesChanged reloads this control after construction.
        /// </summary>
        SynchronizationUserControl userControl;
        protected override TabControl TabController { get { return tabSynchronization; } }

        /// <summary>
        /// ViewModel object
        /// </summary>
        TabSyncronizationViewModel viewModel = new TabSyncronizationViewModel();

        /// <summary>
        /// Constructor
        /// </summary>
        public TabSyncronizationUserControl()
        {
            InitializeComponent();
            DataContext = viewModel;

            #region Create tabs

            userControl = new SynchronizationUserControl();
            userControl.EditEnded += new System.EventHandler<System.EventArgs>(EditEnded);
            userControl.EditStarted += new System.EventHandler<System.EventArgs>(EditStarted);
            AddInnerTab(InnerTabType.Val.SynchronizationTab, userControl,
                () =>
                {
                    userControl.Load();
                }
                );
            SetTabItemHeaderBinding(InnerTabType.Val.SynchronizationTab, "SynchronizationLabel");

            #endregion

            viewModel.EditStarted += EditStarted;
            viewModel.EditEnded += EditEnded;
        }

        /// <summary>
        /// Here a refresh reloads the child control instead of raising property changes on the view
        /// model.
        /// </summary>
        protected override void RaisePropertiesChanged()
        {
            userControl.Load();
        }
    }
}
