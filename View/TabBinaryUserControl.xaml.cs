/*
 * Hosts the binary section as a tab control with binary inputs and GOOSE inputs tabs, added
 * through the base class helpers. Each child control's edit events are passed to this control's
 * EditStarted and EditEnded members. Its Load call is registered as the tab's action, and the
 * headers are bound by property name to TabBinaryViewModel.
 */
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using DR60Configurator.ViewModel;
using System;
using InnerTabType = DR60Configurator.Util.InnerTabType.Val;


namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for TabBinaryUserControl.xaml
    /// </summary>
    public partial class TabBinaryUserControl : AbstractTabControlUserControl
    {
        private TabBinaryViewModel viewModel = new TabBinaryViewModel();

        protected override System.Windows.Controls.TabControl TabController => tabBinary;

        public TabBinaryUserControl()
        {
            InitializeComponent();
    
            this.DataContext = viewModel;

            /*
             * Binary Inputs
             */
            {
                InnerTabType binaryInputsTabType = InnerTabType.BinaryInputs;
                BinaryInputsUserControl binaryInputsUserControl = new BinaryInputsUserControl();
                binaryInputsUserControl.EditEnded += this.EditEnded;
                binaryInputsUserControl.EditStarted += this.EditStarted;
                Action binaryInputsAction = () => { binaryInputsUserControl.Load(); };

                this.AddInnerTab(binaryInputsTabType, binaryInputsUserControl, binaryInputsAction);
                // nameof keeps the binding paths in step with the view model's property names.
                this.SetTabItemHeaderBinding(binaryInputsTabType, nameof(viewModel.BinaryInputsLabel));
                this.SetTabItemVisibilityBinding(binaryInputsTabType, nameof(viewModel.IsBinaryInputsTabVisible));
            }

            /*
             * GOOSE Inputs
             */
            {
                // Unlike the binary inputs tab, this one gets a header binding but no visibility
                // binding, so no view-model property controls whether it is shown.
                InnerTabType gooseTabType = InnerTabType.GooseInputs;
                GooseInputsUserControl gooseInputsUserControl = new GooseInputsUserControl();
                gooseInputsUserControl.EditEnded += this.EditEnded;
                gooseInputsUserControl.EditStarted += this.EditStarted;
                Action gooseInputsAction = () => { gooseInputsUserControl.Load(); };

                this.AddInnerTab(gooseTabType, gooseInputsUserControl, gooseInputsAction);
                this.SetTabItemHeaderBinding(gooseTabType, nameof(viewModel.GooseInputsLabel));
            }
        }

        /// <summary>
        /// Passes property-change notification on to this tab's view model.
        /// </summary>
        protected override void RaisePropertiesChanged()
        {
            this.viewModel.RaisePropertiesChanged();
        }
    }
}
