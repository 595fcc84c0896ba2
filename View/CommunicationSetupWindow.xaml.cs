/*
 * Hosts the communication setup form. The constructor creates a CommunicationSetupViewModel,
 * routes its close and focus requests back to this window, gives it the embedded IP recovery
 * tool's view model and starts a scan. A shared TextChanged handler filters each box's characters
 * and pushes every change straight to its bound source.
 */
using Components.Communication;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Components.Base.ViewModel;
using DR60Configurator.ViewModel;
using Services;
using Components.IPRecoveryTool.View;

namespace DR60Configurator.View
{
	/// <summary>
	/// Interaction logic for CommunicationSetupWindow.xaml
	/// </summary>
	public partial class CommunicationSetupWindow : Window
	{
		private readonly Dictionary<string, string> previousText;

		public CommunicationSetupWindow()
		{
			this.InitializeComponent();

			this.previousText = new Dictionary<string, string>();
			// Failures while building the view model or scanning are shown as an error message
			// instead of stopping the window from opening.
			try
			{
				CommunicationSetupViewModel viewModel = new CommunicationSetupViewModel();
				viewModel.CloseRequested += this.OnCloseRequested;
				viewModel.FocusRequested += this.OnFocusRequested;
				this.DataContext = viewModel;
				this.IPRecoveryTool.ipRecoveryToolViewModel.GatewayVisibility = false;
				viewModel.SetIPRecoveryToolInstance(this.IPRecoveryTool.ipRecoveryToolViewModel);
				viewModel.Scan(false);
			}
			catch (Exception ex)
			{
				ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
			}
		}
 
		private void textbox_TextChanged(object sender, TextChangedEventArgs e)
		{
			var textBox = sender as TextBox;

			Regex regex;
			if (textBox.Name == "textbox_Name")
			{
				regex = new Regex("[^0-9A-Z-a-z\\ ]");
			}
			else
			{
				regex = new Regex("[^0-9\\.]");
			}

			// Empty text is always accepted; otherwise a disallowed character restores that box's
			// last accepted text, or empty text, with the caret at the end.
			if ((!string.IsNullOrEmpty(textBox.Text)) && (regex.IsMatch(textBox.Text)))
			{
				textBox.Text = this.previousText.ContainsKey(textBox.Name) ? this.previousText[textBox.Name] : string.Empty;
				textBox.SelectionStart = textBox.Text.Length;
				e.Handled = true;
			}
			else
			{
				this.previousText[textBox.Name] = textBox.Text;
			}

			// This runs after a revert too, so the bound source gets the restored text.
			System.Windows.Data.BindingExpression bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);

			if (bindingExpression != null)
			{
				bindingExpression.UpdateSource();
			}
		}
		private void OnCloseRequested(object sender, ParameterEventArgs e)
		{
			// A non-null first parameter becomes the DialogResult, which closes the dialog;
			// otherwise the window is simply closed.
			if (((object[])e.Parameters).Length > 0 && ((object[])e.Parameters)[0] != null)
			{
				this.DialogResult = (bool?)((object[])e.Parameters)[0];
			}
			else
			{
				this.Close();
			}
		}
		private void OnFocusRequested(object sender, ParameterEventArgs e)
		{
			var content = ((object[])e.Parameters)[0].ToString();
			if (content == "IpAddress")
			{
				this.textbox_Ip.Focus();
			}
			else if (content == "DataBits")
			{
				this.combobox_DataBits.Focus();
			}
		}
	}
}
