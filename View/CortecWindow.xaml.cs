/*
 * Drives the Cortec entry window: the CortecViewModel is its data context and asks it to close or
 * to focus a field. A shared TextChanged handler keeps the last accepted text per box name and
 * reverts input its pattern rejects. OK first validates through CheckCortecInputs, then builds the
 * config version list from the selected firmware and hardware. Only when that list has entries
 * does it open ConfigVersionWindow as a modal child, which on its own OK calls this view model's
 * Close.
 */
using Components.Base.ViewModel;
using DR60Configurator.Util.Properties;
using DR60Configurator.ViewModel;
using Services;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace DR60Configurator.View
{
	/// <summary>
	/// Interaction logic for CortecWindow.xaml
	/// </summary>
	public partial class CortecWindow : Window
	{
		#region Fields 
		private CortecViewModel cortecViewModel;
		private readonly Dictionary<string, string> previousText;
		#endregion

		#region Constructor 
		public CortecWindow()
		{
			this.InitializeComponent();

			this.cortecViewModel = new CortecViewModel();
			this.cortecViewModel.CloseRequested += this.CloseRequested;
			this.cortecViewModel.FocusRequested += this.OnFocusRequested;
			this.DataContext = this.cortecViewModel;
			this.previousText = new Dictionary<string, string>();
		}
		#endregion

		#region Events handlers 
		private void CloseRequested(object sender, ParameterEventArgs e)
		{
			if (((object[])e.Parameters).Length > 0 && ((object[])e.Parameters)[0] != null)
			{
				this.DialogResult = (bool?)((object[])e.Parameters)[0];
			}
			else
			{
				this.Close();
			}
		}

		private void checkBox_PrimaryFunctionsEvent(object sender, RoutedEventArgs e)
		{
			// Primary check box changes reach the view model only while it allows list updates;
			// secondary changes always do.
			if (this.cortecViewModel.CanUpdateCheckBoxList)
			{
				this.cortecViewModel.UpdatePrimaryList();
			}
		}

		private void checkBox_SecondaryFunctionsEvent(object sender, RoutedEventArgs e)
		{
			this.cortecViewModel.UpdateSecondaryList();
		}

		private void textBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			var textBox = sender as TextBox;

			// The default pattern checks only the first character, so "A7" is kept and "G1" is
			// reverted. The two binary boxes instead keep text containing at least one 0 or 1
			// anywhere, so "12" is kept and "22" is reverted.
			var regex = new Regex("^[a-fA-F0-9]");
			switch (textBox.Name)
			{
				case "textBox_SelectedPrimaryFunctionsPart1":
				case "textBox_SelectedSecondaryFunctions":
					{
						regex = new Regex("[0-1]");
						break;
					}				
			}

			if ((!string.IsNullOrEmpty(textBox.Text)) && (!regex.IsMatch(textBox.Text)))
			{
				textBox.Text = this.previousText.ContainsKey(textBox.Name) ? this.previousText[textBox.Name] : string.Empty;
				textBox.SelectionStart = textBox.Text.Length;
				e.Handled = true;
			}
			else
			{
				this.previousText[textBox.Name] = textBox.Text;
			}
		}

		private void OnFocusRequested(object sender, ParameterEventArgs e)
		{
			try
			{
				// Unknown keys focus nothing; a missing or null first parameter throws and is
				// reported as an error message instead.
				string content = ((object[])e.Parameters)[0].ToString();
				switch (content)
				{
					case "PRIMARY_FUNCTIONS_PART1":
					{
						this.textBox_SelectedPrimaryFunctionsPart1.Focus();
						break;
					}
					case "PRIMARY_FUNCTIONS_PART2":
					{
						this.textBox_SelectedPrimaryFunctionsPart2.Focus();
						break;
					}
					case "SECONDARY_FUNCTIONS":
					{
						this.textBox_SelectedSecondaryFunctions.Focus();
						break;
					}
				}
			}
			catch (Exception _exception)
			{
				ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(_exception.Message);
			}
		}

		private void button_Ok_Click(object sender, RoutedEventArgs e)
		{
            if (this.cortecViewModel.CheckCortecInputs())
            {
                Dictionary<decimal, string> configVersionItems = this.GetConfigVersionFromCortec(this.cortecViewModel.SelectedPartNumber, this.cortecViewModel.HardwareB);
                if (configVersionItems.Count > 0)
                {
                    ConfigVersionWindow configVersionWindow = new ConfigVersionWindow(configVersionItems, cortecViewModel) { Owner = this };
                    configVersionWindow.ShowDialog();
                }
            }
		}

		private Dictionary<decimal, string> GetConfigVersionFromCortec(string cortec, bool isHardwareB)
		{ 
			string firmwareVersion = this.cortecViewModel.SelectedFirmwareVersion;
			Dictionary<decimal, string> configVersionItems = new Dictionary<decimal, string>();

			string fwLabel = "FW";

			// Only firmware "02" produces entries; any other value returns an empty list and no
			// dialog opens. Non-B hardware gets five versions, 2.0 to 2.4, while hardware B starts
			// at 2.2 and gets three.
			if (this.cortecViewModel.SelectedFirmwareVersion == "02")
            {
				if (!isHardwareB)
				{
					// Each label starts with the key formatted to one decimal place, e.g. "2.0 -
					// FW 02A02" under a culture that uses a dot.
					configVersionItems.Add(2.0m, string.Format("{0:0.0} - {1} 02A02", 2.0m, fwLabel));
					configVersionItems.Add(2.1m, string.Format("{0:0.0} - {1} 02A03, 02A04, 02A04.1", 2.1m, fwLabel));
				}
				configVersionItems.Add(2.2m, string.Format("{0:0.0} - {1} 02A05, 02A05.1", 2.2m, fwLabel));
				configVersionItems.Add(2.3m, string.Format("{0:0.0} - {1} 02A06, 02A06.1, 02A06.2", 2.3m, fwLabel));
				configVersionItems.Add(2.4m, string.Format("{0:0.0} - {1} 02A07 {2}", 2.4m, fwLabel, DR60Configurator.Util.Properties.Resources.Or_higher_Check_compatibility_on_FW_release_notes));
			}
			return configVersionItems;
		}

		#endregion
	}
}
