/*
 * Hosts the RADIUS server table and connects the WPF view to a RadiusConfigViewModel.
 * SetRadiusConnectionService builds a fresh view model, subscribes to its edit, dialog, status and
 * property-change events, and makes it the DataContext. The Loaded handler does the same only when
 * no view model exists yet. View model events are re-raised from this control with the control as
 * sender, while button clicks call straight into the view model. Row text boxes are filtered
 * keystroke by keystroke and pushed to their bindings at once.
 */
using Components.Base.ViewModel;
using Components.Radius.Properties;
using Components.Radius.Service;
using Components.Radius.Util;
using Components.Radius.View.Util;
using Components.Radius.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Components.Radius.View
{
	public partial class RadiusConfigUserControl : UserControl
	{
		// Standard Events
		public event EventHandler<EventArgs> EditStarted;
		public event EventHandler<EventArgs> EditEnded;
		public event EventHandler<ParameterEventArgs> OpenDialogStarted;
		public event EventHandler<ParameterEventArgs> UpdateStatus;

		// ViewModel
		private RadiusConfigViewModel radiusConfigViewModel;

		// Services
		private IRadiusConnectionService radiusConnectionService;

        /// <summary>
        /// Last accepted text per TextBox, restored when a keystroke introduces a disallowed
        /// character. Keyed by the box itself, so each server cell keeps its own entry.
        /// </summary>
        private readonly Dictionary<TextBox, String> previousText;

		#region Constructors

		public RadiusConfigUserControl()
		{
		    previousText = new Dictionary<TextBox, string>();
			InitializeComponent();
		}

		#endregion Constructors

		#region Initialization

		/// <summary>
		/// Each call replaces the view model with a new one built on this service, so earlier rows
		/// and state are discarded.
		/// </summary>
		public void SetRadiusConnectionService(IRadiusConnectionService radiusConnectionService)
		{
			this.radiusConnectionService = radiusConnectionService;
			Load();
		}

		#endregion Initialization

		#region File Operations

		public void Load()
		{
			radiusConfigViewModel = new RadiusConfigViewModel(radiusConnectionService);
			radiusConfigViewModel.EditStarted += (RaiseEditStarted);
			radiusConfigViewModel.EditEnded += (RaiseEditEnded);
			radiusConfigViewModel.OpenDialogRequested += OpenDlgEvent;
			radiusConfigViewModel.UpdateStatusRequested += RaiseUpdateStatus;
			radiusConfigViewModel.PropertyChanged += UpdateList;

			DataContext = radiusConfigViewModel;
		}

		/// <summary>
		/// If the control is shown before a service was supplied, a view model is still created
		/// with whatever service is set, so bindings have a DataContext. Errors here go to a
		/// message box instead of propagating.
		/// </summary>
		private void UserControl_Loaded(Object sender, RoutedEventArgs e)
		{
			try
			{
				if (radiusConfigViewModel == null)
				{
					Load();
				}
			}
			catch(Exception ex) 
			{
				Services.ServiceContainer.Instance.GetService<Services.IMessageBoxService>().ShowErrorMessage(ex.Message);
			}
		}

		#endregion File Operations

		#region Events

		/// <summary>
		/// The relays re-raise with this control as sender, so hosts see the control rather than
		/// the view model. The edit relays create fresh EventArgs, while the status and dialog
		/// relays pass the view model's arguments through.
		/// </summary>
		private void RaiseEditStarted(Object sender, EventArgs e)
		{
			if (EditStarted != null)
			{
				EditStarted(this, new EventArgs());
			}
		}

		private void RaiseEditEnded(Object sender, EventArgs e)
		{
			if (EditEnded != null)
			{
				EditEnded(this, new EventArgs());
			}
		}

		private void RaiseUpdateStatus(Object sender, ParameterEventArgs e)
		{
			if (UpdateStatus != null)
				UpdateStatus(this, e);
		}

		private void OpenDlgEvent(Object sender, ParameterEventArgs e)
		{
			RaiseOpenDialogStarted(e);
		}

		private void RaiseOpenDialogStarted(ParameterEventArgs e)
		{
			if (OpenDialogStarted != null)
			{
				OpenDialogStarted(this, e);
			}
		}
		#endregion Events 

		#region Button Click

		private void Button_Click_Add_Server(Object sender, RoutedEventArgs e)
		{
			radiusConfigViewModel.Add();
		}

		private void Button_Click_Remove_Server(Object sender, RoutedEventArgs e)
		{
			// The remove button sits inside a row template, so its DataContext is the row view
			// model to delete.
			RadiusConfigRowViewModel model = (RadiusConfigRowViewModel) (sender as Button).DataContext;
			radiusConfigViewModel.Remove(model);
		}

		private void Button_CLick_Apply(Object sender, RoutedEventArgs e)
		{
			radiusConfigViewModel.Save();
		}

		private void Button_Click_Refresh(Object sender, RoutedEventArgs e)
		{
			radiusConfigViewModel.Reload();
		}

		#endregion Button Click

		private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;


            System.Text.RegularExpressions.Regex regEx;
            if (textBox.Name == "textbox_Name")
			{
                regEx = new System.Text.RegularExpressions.Regex(@"[^0-9A-Z-a-z\ ]"); // No special chars
            }
			else
			{
                regEx = new System.Text.RegularExpressions.Regex(@"[^0-9\.]"); // No letters
            }

            // Empty text is always accepted, so clearing a box stores an empty string as its last
            // accepted text. Assigning Text raises TextChanged again, and the restored text passes
            // the check and is stored once more.
            if (!String.IsNullOrEmpty(textBox.Text) && regEx.IsMatch(textBox.Text))
            {
                textBox.Text = (previousText.ContainsKey(textBox) ? previousText[textBox] : String.Empty);
                textBox.SelectionStart = textBox.Text.Length;
                e.Handled = true;
            }
            else
            {
                previousText[textBox] = textBox.Text;
            }

			//Force binding update, because  UpdateSourceTrigger="PropertyChanged" is not working in Style triggers
            BindingExpression bx = textBox.GetBindingExpression(TextBox.TextProperty);
            if (bx != null)
			{
                bx.UpdateSource();
            }
        }

		/// <summary>
		/// Subscribed to the view model's PropertyChanged in Load; other property names are
		/// ignored.
		/// </summary>
		private void UpdateList(object sender, System.EventArgs e)
		{
			if (e is PropertyChangedEventArgs && (e as PropertyChangedEventArgs).PropertyName == "Rows")
			{
				// To update widths after columns elements count has changed.
				CollectionViewSource.GetDefaultView(listview_data.ItemsSource).Refresh();
			}
		}
	}
}
