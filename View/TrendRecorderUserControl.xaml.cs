/*
 * A trend recorder settings view that loads and saves through its own TrendRecorderViewModel. It
 * opens a modal measures window that gets the same view model instance, so changes made there act
 * on the object that Save later uses.
 */
using System.Windows.Controls;
using DR60Configurator.ViewModel;

namespace DR60Configurator.View
{
    /// <summary>
    /// Lógica de interacción para TrendRecorderUserControl.xaml
    /// </summary>
    public partial class TrendRecorderUserControl : UserControl
    {
        private TrendRecorderViewModel trendRecorderViewModel = new TrendRecorderViewModel();
        
        public TrendRecorderUserControl()
        {
            this.InitializeComponent();
            this.DataContext = trendRecorderViewModel;
        }

        public void Load()
        {
            trendRecorderViewModel.Load();
        }
        private void button_SelectMeasures_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var window = new MeasuresSettingWindow(trendRecorderViewModel);

            // ShowDialog blocks until the measures window closes.
            window.ShowDialog();
            e.Handled = true;
        }

        public void OkClick()
        {
            // Saving happens only when a caller invokes OkClick.
            trendRecorderViewModel.Save();
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops the event from bubbling to ancestors such as an enclosing TabControl.
            e.Handled = true;
        }

        private void UserControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Marks text changes handled so they stop here instead of bubbling further up.
            e.Handled = true;
        }
    }
}
