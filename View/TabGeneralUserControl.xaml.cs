/*
 * Builds the general tab with two inner tabs, identification and configuration history. Each tab
 * is wired so that editing inside it locks the other tabs, and each is loaded when it is selected.
 * Tab headers bind to label properties of TabGeneralViewModel.
 */
using DR60Configurator.Util;
using DR60Configurator.ViewModel;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for TabGeneralUserControl.xaml
    /// </summary>
    public partial class TabGeneralUserControl
    {
        private TabGeneralViewModel viewModel;
        protected override System.Windows.Controls.TabControl TabController { get { return this.tabControlGeneral; } }
        
        public TabGeneralUserControl()
        {
            this.viewModel = new TabGeneralViewModel();

            this.InitializeComponent();

            // Must come before SetTabItemHeaderBinding, because those bindings take the
            // DataContext as their fixed source.
            this.DataContext = viewModel;

            {
                var userControl = new IdentificationUserControl();
                userControl.EditEnded += this.EditEnded;
                userControl.EditStarted += this.EditStarted;
            
                this.AddInnerTab(InnerTabType.Val.PHYSICAL_DEVICE_LPHD, userControl, () => userControl.Load());
                this.SetTabItemHeaderBinding(InnerTabType.Val.PHYSICAL_DEVICE_LPHD, "PhysicalDeviceLPHDLabel");
            }

            {
                Components.ConfigurationHistory.View.ConfigurationHistoryViewerUserControl userControl = new Components.ConfigurationHistory.View.ConfigurationHistoryViewerUserControl();

                userControl.EditEnded += this.EditEnded;
                userControl.EditStarted += this.EditStarted;
            
                // GetHeader is evaluated each time the tab is selected, not once at construction.
                this.AddInnerTab(InnerTabType.Val.CONFIG_DIFFERENCES, userControl, () => userControl.Load(viewModel.GetHeader()));
                this.SetTabItemHeaderBinding(InnerTabType.Val.CONFIG_DIFFERENCES, "ConfigurationHistoryLabel");
            }
        }

        public void ReloadIdentification()
        {
            // The loader runs only if this actually changes the selection, for example after Clear
            // has set it to null.
            this.SelectDefaultTab();
        }
    }
}
