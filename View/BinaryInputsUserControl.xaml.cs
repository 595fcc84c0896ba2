using Components.Base.ViewModel;
using DR60Configurator.ViewModel;
using Services;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DR60Configurator.View
{
	/// <summary>
	/// Interaction logic for BinaryInputsUserControl.xaml
	/// </summary>
	public partial class BinaryInputsUserControl : UserControl
    {
        #region Fields
        /// <summary>
        /// Last accepted text per TextBox instance, so each row's box keeps its own value.
        /// </summary>
        private readonly Dictionary<TextBox, string> previousText = new Dictionary<TextBox, string>();
        #endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="BinaryInputsUserControl"/> class.
		/// </summary>
		public BinaryInputsUserControl()
        {
			this.InitializeComponent();

			// Subscribed before DataContext is set so view model events always reach this control.
			this.binaryInputsViewModel.EditStarted += this.RaiseEditStarted;
			this.binaryInputsViewModel.EditEnded += this.RaiseEditEnded;
			this.binaryInputsViewModel.FocusRequested += this.OnFocusRequested;
			this.DataContext = this.binaryInputsViewModel;
		}

        #endregion

        #region View model

        /// <summary>
        /// The binary inputs view model.
        /// </summary>
		private BinaryInputsViewModel binaryInputsViewModel = new BinaryInputsViewModel();
		#endregion

		#region Events

		/// <summary>
		/// Occurs when [edit started].
		/// </summary>
		public event EventHandler<EventArgs> EditStarted = (d, e) => { };

        /// <summary>
        /// Occurs when [edit ended].
        /// </summary>
        public event EventHandler<EventArgs> EditEnded = (d, e) => { };
        #endregion

        #region Events handlers

        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;

			Regex regex;
            if (textBox.Name == "textbox_Name")
			{
                regex = new Regex("[^a-zA-Z0-9_]");
            }
            else
			{
                regex = new Regex("[^0-9]");
            }

            // Empty text is always accepted. Otherwise one disallowed character rejects the whole
            // edit. Name allows letters, digits and underscore; other boxes allow digits only.
            if ((!string.IsNullOrEmpty(textBox.Text)) && (regex.IsMatch(textBox.Text)))
            {
                // Restores the last accepted text for this box, or clears it if none was accepted
                // yet. Assigning Text re-raises TextChanged, which then stores the restored value.
                textBox.Text = this.previousText.ContainsKey(textBox) ? this.previousText[textBox] : string.Empty;
                // Puts the caret at the end after the text is replaced.
                textBox.SelectionStart = textBox.Text.Length;
                e.Handled = true;
            }
            else
            {
                // Accepted text becomes the value to fall back to on the next rejected edit.
                this.previousText[textBox] = textBox.Text;
            }
        }

        private void button_ApplyClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;

			// CommandParameter is the column to copy ("Debouncing" or "Polarity"); DataContext is
			// the row whose value is copied.
			this.binaryInputsViewModel.ApplyAll(button.DataContext, button.CommandParameter.ToString());
        }

        /// <summary>
        /// Call the viewmodel internal method to load all required information.
        /// </summary>
        public void Load()
        {
            // Forgets stored fallbacks so values from an earlier load can't come back on the next
            // rejected edit.
            this.previousText.Clear();
            this.binaryInputsViewModel.Load();
        }

        private void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            try
            {
                ((object[])e.Parameters)[0].ToString();
            }
            catch (Exception exception)
            {
                ServiceContainer.Instance.GetService<IMessageBoxService>().ShowErrorMessage(exception.Message);
            }
        }

        /// <summary>
        /// Send edit ended event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaiseEditEnded(object sender, EventArgs e)
        {
			// OK and Cancel are only enabled between edit start and edit end.
			this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = false;
			this.EditEnded.Invoke(sender, e);
        }

        /// <summary>
        /// Send edit started event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RaiseEditStarted(object sender, EventArgs e)
        {
			this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = true;
			this.EditStarted.Invoke(sender, e);
        }

		private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Any keyboard focus inside the control counts as the start of an edit.
			this.RaiseEditStarted(sender, e);
		}

		private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Stops selection changes from bubbling to parent selectors.
			e.Handled = true;
		}
		#endregion
	}
}
