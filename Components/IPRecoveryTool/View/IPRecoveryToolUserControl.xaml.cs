/*
 * Creates its own IPRecoveryToolViewModel and makes it the DataContext; the public field lets the
 * owner push discovered devices into it through SetData.
 */
using System.Windows.Controls;

namespace Components.IPRecoveryTool.View
{
    /// <summary>
    /// Lógica interna para IPRecoveryToolUserControl.xaml
    /// </summary>
    public partial class IPRecoveryToolUserControl : UserControl
    {
        public ViewModel.IPRecoveryToolViewModel ipRecoveryToolViewModel;

        public IPRecoveryToolUserControl()
        {
            InitializeComponent();
            ipRecoveryToolViewModel = new ViewModel.IPRecoveryToolViewModel();
            this.DataContext = ipRecoveryToolViewModel;
        }
    }
}
