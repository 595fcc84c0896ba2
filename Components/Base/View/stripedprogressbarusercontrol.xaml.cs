/*
 * Code-behind that only loads the control's XAML-defined content in its constructor.
 */
using System.Windows.Controls;

namespace Components.Base.View
{

    public partial class StripedProgressBarUserControl : UserControl
    {

        public StripedProgressBarUserControl()
        {
            InitializeComponent();
        }
    }
}
