/*
 * Shows the config version choices built by the caller and applies the pick to the Cortec view
 * model. OK asks the local view model to close. Its CloseRequested, given a non-null first
 * parameter, stores the selected key, closes this window and then closes the Cortec view model.
 */
using DR60Configurator.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DR60Configurator.View
{
	/// <summary>
	/// Interaction logic for ConfigVersionWindow.xaml
	/// </summary>
	public partial class ConfigVersionWindow : Window
	{
		private ConfigVersionViewModel configVersionViewModel;
		private CortecViewModel cortecViewModel;

		public ConfigVersionWindow(Dictionary<decimal, string> configVersionItems, CortecViewModel cortecViewModel)
		{
			this.InitializeComponent();
			this.configVersionViewModel = new ConfigVersionViewModel(configVersionItems);
			this.configVersionViewModel.CloseRequested += this.CloseRequested;
			this.DataContext = this.configVersionViewModel;
			this.cortecViewModel = cortecViewModel;
		}

		private void CloseRequested(object sender, Components.Base.ViewModel.ParameterEventArgs e)
		{
			if (((object[])e.Parameters).Length > 0 && ((object[])e.Parameters)[0] != null)
			{
				// The key is stored before either close runs.
				cortecViewModel.SetSelectedConfigVersion(configVersionViewModel.ConfigVersion.Key);
				this.Close();
				cortecViewModel.Close();
			}
		}
		private void button_Ok_Click(object sender, RoutedEventArgs e)
		{
			this.configVersionViewModel.Close();
		}

		private void button_Cancel_Click(object sender, RoutedEventArgs e)
		{
			// Cancel closes only this window, leaving the Cortec view model's selection untouched.
			this.Close();
		}
	}
}
