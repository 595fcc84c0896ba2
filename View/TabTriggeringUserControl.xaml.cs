/*
 * Builds the triggering tab page with three inner tabs: thresholds, equations and logic matrix.
 * The thresholds tab is added with empty content. Its ThresholdsUserControl is created, wired for
 * edit events and assigned only when the lambda given to AddInnerTab runs. The equation and logic
 * matrix controls are created here, and their lambdas only load them. Edits from all children and
 * from TabTriggeringViewModel reach this control's EditStarted and EditEnded handlers.
 */
using Components.Base.View;
using Components.Base.ViewModel;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using System.Windows.Controls;

namespace DR60Configurator.View
{
    public partial class TabTriggeringUserControl : AbstractTabControlUserControl
    {
        protected override TabControl TabController { get { return tabTriggering; } }

        /// <summary>
        /// ViewModel object
        /// </summary>
        TabTriggeringViewModel viewModel= new TabTriggeringViewModel();

        /// <summary>
        /// Constructor
        /// </summary>
        public TabTriggeringUserControl()
        {
            InitializeComponent();
            DataContext = viewModel;

            #region Create tabs

            InnerTabType.Val tabType = InnerTabType.Val.ThresholdsTab;
            // The InnerTabItem is created here and captured by the lambda below, which fills its
            // Content; until then the tab has no content.
            InnerTabItem tabItem = new InnerTabItem
            {
                TabType = tabType,
                Content = null
            };
            AddInnerTab(tabItem,
                () =>
                {
                    // Each run of this lambda creates a new ThresholdsUserControl and replaces the
                    // tab's content, and Owner is read at that time.
                    ThresholdsUserControl control = new ThresholdsUserControl(Owner);
                    control.EditEnded += EditEnded;
                    control.EditStarted += EditStarted;
                    tabItem.Content = control;
                });
            SetTabItemHeaderBinding(InnerTabType.Val.ThresholdsTab, "ThresholdsLabel");
            // Besides its header, the thresholds tab's visibility is bound to
            // IsThresholdsTabVisible.
            SetTabItemVisibilityBinding(InnerTabType.Val.ThresholdsTab, "IsThresholdsTabVisible");

            EquationUserControl equationControl = new EquationUserControl();
            equationControl.EditEnded += EditEnded;
            equationControl.EditStarted += EditStarted;
            AddInnerTab(InnerTabType.Val.EquationsTab, equationControl,
                () => equationControl
                            .Load());
            SetTabItemHeaderBinding(InnerTabType.Val.EquationsTab, "EquationsLabel");

            // Unlike the equation control, the logic matrix control takes Owner, which is read
            // here at construction.
            LogicMatrixUserControl logicMatrixControl = new LogicMatrixUserControl(Owner);
            logicMatrixControl.EditEnded += EditEnded;
            logicMatrixControl.EditStarted += EditStarted;
            AddInnerTab(InnerTabType.Val.LogicMatrixTab, logicMatrixControl,
                () => logicMatrixControl
                            .Load());
            SetTabItemHeaderBinding(InnerTabType.Val.LogicMatrixTab, "LogicMatrixLabel");

            #endregion

            viewModel.EditStarted += EditStarted;
            viewModel.EditEnded += EditEnded;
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
