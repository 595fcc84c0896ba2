/*
 * Hosts the analog section as a tab control with two inner tabs, analog circuits and transducer
 * channels, built through the base class helpers. Each inner control's edit notifications are
 * passed to this control's EditStarted and EditEnded members, and its Load call is registered with
 * its tab. Each tab's header and visibility are bound by property name to TabAnalogViewModel, and
 * Clear runs once both tabs are added.
 */
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using DR60Configurator.ViewModel;
using System;

namespace DR60Configurator.View
{
    /// <summary>
    /// Interaction logic for TabAnalogUserControl.xaml
    /// </summary>
    public partial class TabAnalogUserControl : AbstractTabControlUserControl
    {
        private TabAnalogViewModel viewModel = new TabAnalogViewModel();

        protected override System.Windows.Controls.TabControl TabController => tabControlAnalog;

        public TabAnalogUserControl()
        {
            InitializeComponent();

            this.DataContext = viewModel;

            /*
             * Analog Circuits
             */
            {
                // Each block is scoped in braces so its locals stay separate; the action given to
                // AddInnerTab calls this child control's Load.
                InnerTabType.Val powerTabType = InnerTabType.Val.AnalogCircuits;
                AnalogCircuitsUserControl powerUserControl = new AnalogCircuitsUserControl(this.Owner);
                powerUserControl.EditEnded += this.EditEnded;
                powerUserControl.EditStarted += this.EditStarted;
                Action powerAction = () => { powerUserControl.Load(); };

                this.AddInnerTab(powerTabType, powerUserControl, powerAction);
                // nameof keeps the binding paths in step with the view model's property names.
                this.SetTabItemHeaderBinding(powerTabType, nameof(viewModel.AnalogCircuitsLabel));
                this.SetTabItemVisibilityBinding(powerTabType, nameof(viewModel.IsAnalogCircuitsTabVisible));
            }

            /*
             * Analog Transducer
             */
            {
                InnerTabType.Val analogTabType = InnerTabType.Val.TransducerChannels;
                TransducerChannelsUserControl analogUserControl = new TransducerChannelsUserControl();
                analogUserControl.EditEnded += this.EditEnded;
                analogUserControl.EditStarted += this.EditStarted;
                Action analogAction = () => { analogUserControl.Load(); };

                this.AddInnerTab(analogTabType, analogUserControl, analogAction);
                this.SetTabItemHeaderBinding(analogTabType, nameof(viewModel.TransducerChannelsLabel));
                this.SetTabItemVisibilityBinding(analogTabType, nameof(viewModel.IsTransducerChannelsTabVisible));
            }

            this.Clear();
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
