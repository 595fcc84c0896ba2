/*
 * Code-behind for an equation editor that turns operator buttons, operand list clicks and compile
 * requests into calls on an EquationViewModel. The view model is created and bound as DataContext
 * only in Load, so Load must run before any of the click handlers. The view model's edit start and
 * end events are re-raised from this control. Operator buttons are told apart by their XAML names,
 * and each one maps to a fixed token or an edit flag passed to EditExpressionText.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DR60Configurator.ViewModel;

namespace DR60Configurator.View
{
    public partial class EquationUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Null until Load runs; every handler below dereferences it.
        /// </summary>
        private EquationViewModel equationViewModel;
        public event EventHandler<EventArgs> EditStarted = delegate { };
        public event EventHandler<EventArgs> EditEnded = delegate { };

        public EquationUserControl()
        {
            InitializeComponent();
        }

        public void Load()
        {
            // Each Load builds a new view model and rebinds DataContext, so the view shows only
            // what that fresh instance holds.
            equationViewModel = new EquationViewModel();
            equationViewModel.EditStarted += new EventHandler<EventArgs>(this.RaiseEditStarted);
            equationViewModel.EditEnded += new EventHandler<EventArgs>(this.RaiseEditEnded);
            this.DataContext = equationViewModel;
        }

        //event handler of sub view model
        private void RaiseEditStarted(Object sender, EventArgs e)
        {
            // Re-raised with this control as sender, so listeners see the control rather than the
            // view model.
            this.EditStarted(this, new EventArgs());
        }
        //event handler of sub view model
        private void RaiseEditEnded(Object sender, EventArgs e)
        {
            this.EditEnded(this, new EventArgs());
        }

        //Operators Define : NOT RISE FALL AND OR XOR LATCH ( )
        private void button_Operators(object sender, RoutedEventArgs e)
        {
            // Dispatch depends on the buttons' x:Name values in XAML; a renamed button falls to
            // default and does nothing. A sender that is not a Button makes the cast null, and
            // reading Name then throws.
            String sButtonName = (sender as System.Windows.Controls.Button).Name;
            switch (sButtonName)
            {                
                case "button_Not":
                    // Operator tokens are passed with both flags false; only the delete and
                    // backspace cases below set a flag.
                    this.equationViewModel.EditExpressionText("NOT", false, false);
                    break;
                case "button_Rise":
                    this.equationViewModel.EditExpressionText("RISE", false, false);
                    break;
                case "button_Fall":
                    this.equationViewModel.EditExpressionText("FALL", false, false);
                    break;
                case "button_And":
                    this.equationViewModel.EditExpressionText("AND", false, false);
                    break;
                case "button_Or":
                    this.equationViewModel.EditExpressionText("OR", false, false);
                    break;
                case "button_Xor":
                    this.equationViewModel.EditExpressionText("XOR", false, false);
                    break;
                case "button_Latch":
                    this.equationViewModel.EditExpressionText("LATCH", false, false);
                    break;
                case "button_ParenthesisOpen":
                    this.equationViewModel.EditExpressionText("(", false, false);
                    break;
                case "button_ParenthesisClose":
                    this.equationViewModel.EditExpressionText(")", false, false);
                    break;
                case "button_DeleteExpression":
                    // Empty text with only the second flag set, used by this button alone;
                    // backspace sets only the third flag instead.
                    this.equationViewModel.EditExpressionText(String.Empty, true, false);
                    break;
                case "button_Backspace":
                    this.equationViewModel.EditExpressionText(String.Empty, false, true);
                    break;
                default:
                    break;
            }
        }
        //compile button click event handler.
        private void button_Compile_Click(object sender, RoutedEventArgs e)
        {
            // Compiles the expression held by the view model; no text is passed from the view.
            this.equationViewModel.CompileExpression();
        }
        private void listBox_Operands_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Inserts the selected operand's ToString text in the same way as an operator token;
            // with nothing selected, the double-click does nothing.
            if (this.listBox_Operands.SelectedItem != null)
            {
                this.equationViewModel.EditExpressionText(this.listBox_Operands.SelectedItem.ToString(), false, false);
            }
        }

        private void button_AddOperand_Click(object sender, RoutedEventArgs e)
        {
            // Same insertion as the double-click handler above, for users who prefer a button.
            if (this.listBox_Operands.SelectedItem != null)
            {
                this.equationViewModel.EditExpressionText(this.listBox_Operands.SelectedItem.ToString(), false, false);
            }
        }

        private void listView_Equation_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The selected item is not passed on; this check only keeps a double-click with no
            // selection from calling EditEquationClick.
            if (this.listView_Equation.SelectedItem != null)
            {
                this.equationViewModel.EditEquationClick();
            }
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the routed event handled so list selection changes do not bubble to containing
            // elements.
            e.Handled = true;
        }
    }
}
