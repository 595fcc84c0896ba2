/*
 * A WPF user control that builds a CommunicationViewModel from an SCL object, binds it as the
 * DataContext and re-raises the view model's data-updated, edit-started and edit-ended events to
 * its own subscribers. Load replaces the view model and detaches handlers from the old one first,
 * so the control can be reloaded many times. The redundancy and serial-config methods pass
 * straight to the current view model and return early until Load has created one. Text boxes are
 * filtered by restoring the last accepted text, stored per box name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Components.Communication.ViewModel;
using OpenSCL;
using Components.Base.ViewModel;
using Components.Communication.Util;
using IEC61850.SCL;

namespace Components.Communication.View
{
	public partial class CommunicationUserControl : UserControl
	{
		private CommunicationViewModel etViewModel;

		/// <summary>
		/// The events start with an empty delegate, so they can be raised without a null check.
		/// </summary>
		public event EventHandler<ParameterEventArgs> DataUpdated = delegate { };
		public event EventHandler<EventArgs> EditStarted = delegate { };
		public event EventHandler<EventArgs> EditEnded = delegate { };
		/// <summary>
		/// Holds the last accepted text of each filtered text box, keyed by control Name. Load
		/// clears it so values from an earlier configuration are never restored.
		/// </summary>
		Dictionary<string, string> previousText = new Dictionary<string, string>();

		public CommunicationUserControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CommunicationUserControl"/> class.
		/// </summary>
		/// <param name="sclObj">The scl obj.</param>
		public CommunicationUserControl(OpenSCL.Object sclObj)
		{
			InitializeComponent();
			Load(sclObj);
		}

		public void DisableNetworkRedundancy()
		{
			if (etViewModel == null) return;

			etViewModel.ClearLCCHMap();
		}
		public void EnableNetworkRedundancy(tLN[] noRedundancy_LLCH, tLN[] prp_LLCH)
		{
			if (etViewModel == null) return;
			etViewModel.SetLCCH(NetworkRedundancyType.None, noRedundancy_LLCH);
			etViewModel.SetLCCH(NetworkRedundancyType.PRP, prp_LLCH);
		}
		/// <summary>
		/// The same redundancy array is assigned to every listed type. An empty list sets only the
		/// None entry.
		/// </summary>
		public void EnableNetworkRedundancy(tLN[] noRedundancy_LLCH, tLN[] redundancy_LLCH, List<NetworkRedundancyType> redundancyTypes)
		{
			if (etViewModel == null) return;
			etViewModel.SetLCCH(NetworkRedundancyType.None, noRedundancy_LLCH);
			foreach (NetworkRedundancyType nr in redundancyTypes)
			{
				etViewModel.SetLCCH(nr, redundancy_LLCH);
			}
		}

		private void RaiseDataUpdated(object sender, ParameterEventArgs e)
		{
			DataUpdated(sender, e);
		}

		public void Load(OpenSCL.Object sclObj, OpenSCL.Object defaultSclObj = null, bool hasPRP = true, bool hasFailover = false, bool showEthernet2 = true, string subNetwork2Name = "")
		{
			previousText.Clear();
			if (etViewModel != null)
			{
				// Removing a new delegate instance works because delegate equality compares target
				// and method. Without these lines the old view model would still raise events into
				// this control.
				etViewModel.DataUpdated -= new EventHandler<ParameterEventArgs>(RaiseDataUpdated);
				etViewModel.EditStarted -= new EventHandler<EventArgs>(RaiseEditStarted);
				etViewModel.EditEnded -= new EventHandler<EventArgs>(RaiseEditEnded);
				etViewModel.FocusRequested -= new EventHandler<ParameterEventArgs>(SetFocusEvent);
			}

			etViewModel = new CommunicationViewModel(sclObj, defaultSclObj, hasPRP, hasFailover, showEthernet2, subNetwork2Name);
			etViewModel.DataUpdated += new EventHandler<ParameterEventArgs>(RaiseDataUpdated);
			etViewModel.EditStarted += new EventHandler<EventArgs>(RaiseEditStarted);
			etViewModel.EditEnded += new EventHandler<EventArgs>(RaiseEditEnded);
			etViewModel.FocusRequested += new EventHandler<ParameterEventArgs>(SetFocusEvent);
			DataContext = etViewModel;
		}

		public void ChangeSerialConfigEnabled(bool rs232Enabled, bool rs485Enabled)
		{
			if(etViewModel == null)
				return;

			etViewModel.IsRS232ConfigEnabled = rs232Enabled;
			etViewModel.IsRS485ConfigEnabled = rs485Enabled;
		}

		public void SetDefaultConfiguration(OpenSCL.Object sclDefault)
		{
			etViewModel.LoadDefaultConfig(sclDefault);
		}

		private void RaiseEditStarted(object sender, EventArgs e)
		{
			// OK and Cancel are enabled only between edit start and edit end.
			button_Cancel.IsEnabled = button_Ok.IsEnabled = true;
			this.EditStarted(this, new EventArgs());
		}

		private void RaiseEditEnded(object sender, EventArgs e)
		{
			button_Cancel.IsEnabled = button_Ok.IsEnabled = false;
			this.EditEnded(this, new EventArgs());
		}

		private void textbox_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox ctxt = sender as TextBox;
			// The default filter matches any character other than a digit or a dot, so
			// "192.168.1.a" is rejected.
			Regex digitsOnly = new Regex(@"[^0-9.]");

			// Timeout boxes also reject dots, so "1.5" is rejected there.
			if(ctxt.Name == "textbox_PortTimeout1" || ctxt.Name == "textbox_PortTimeout2")
				digitsOnly = new Regex(@"[^0-9]");

			if(!string.IsNullOrEmpty(ctxt.Text) && digitsOnly.IsMatch(ctxt.Text))
			{
				// Setting Text raises TextChanged again. The restored value then passes the filter
				// and is stored once more. The caret is moved to the end.
				ctxt.Text = previousText.ContainsKey(ctxt.Name) ? previousText[ctxt.Name] : string.Empty;
				ctxt.SelectionStart = ctxt.Text.Length;
				e.Handled = true;
			}
			else
				previousText[ctxt.Name] = ctxt.Text;
		}

		/// <summary>
		/// Any keyboard focus inside the control counts as the start of an edit.
		/// </summary>
		private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			RaiseEditStarted(sender, e);
		}

		private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Stops the selection change from bubbling to parent elements.
			e.Handled = true;
		}

		private void SetFocusEvent(object sender, ParameterEventArgs e)
		{
			// The first parameter names a field, for example "IpAddress_SubNet0". Suffix 0 maps to
			// the boxes ending in 1 and suffix 1 to those ending in 2. Any other name leaves focus
			// unchanged.
			string focusedControl = ((object[])e.Parameters)[0].ToString();

			if (focusedControl == string.Format("{0}{1}0", "IpAddress", "_SubNet"))
				textbox_Ip1.Focus();
			else if (focusedControl == string.Format("{0}{1}0", "NetworkMask", "_SubNet"))
				textbox_NetworkMask1.Focus();
			else if (focusedControl == string.Format("{0}{1}0", "Gateway", "_SubNet"))
				textbox_IpGateway1.Focus();
			else if (focusedControl == string.Format("{0}{1}1", "IpAddress", "_SubNet"))
				textbox_Ip2.Focus();
			else if (focusedControl == string.Format("{0}{1}1", "NetworkMask", "_SubNet"))
				textbox_NetworkMask2.Focus();
			else if (focusedControl == string.Format("{0}{1}1", "Gateway", "_SubNet"))
				textbox_IpGateway2.Focus();
		}
    }
}
