/*
 * Provides a single-line decimal text box without range limits that accepts a leading minus,
 * reverts malformed edits to previousText, and commits the parsed, rounded number to ValueProperty
 * when focus leaves. When TransformPositiveToNegative is set, positive input is negated on commit
 * and the tooltip reads "< 0". The Value setter only writes Text. The stored property changes in
 * OnLostFocus or through a binding, and OnValueChanged copies it back into Text. Property-change
 * subscriptions are made in the constructor and remade on each Loaded.
 */
namespace DR60Configurator.ViewModel.UI
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using DR60Configurator.Extra;

	public class NoRangeDecimalNumberBox : TextBox
	{
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register(nameof(Value), typeof(decimal?), typeof(NoRangeDecimalNumberBox), new PropertyMetadata(null));

		public static readonly DependencyProperty PrecisionProperty =
			DependencyProperty.Register(nameof(Precision), typeof(int), typeof(NoRangeDecimalNumberBox), new PropertyMetadata(1));

		public static readonly DependencyProperty NameValueProperty =
			DependencyProperty.Register(nameof(NameValue), typeof(string), typeof(NoRangeDecimalNumberBox), new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty ThresholdNameProperty =
			DependencyProperty.Register(nameof(ThresholdName), typeof(string), typeof(NoRangeDecimalNumberBox), new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty CanEmptyProperty =
			DependencyProperty.Register(nameof(CanEmpty), typeof(bool), typeof(NoRangeDecimalNumberBox), new PropertyMetadata(true));

		public static readonly DependencyProperty TransformPositiveToNegativeProperty =
			DependencyProperty.Register(nameof(TransformPositiveToNegative), typeof(bool), typeof(NoRangeDecimalNumberBox), new PropertyMetadata(false));

		/// <summary>
		/// There is no range here, so IsTextValid only separates parseable text from rejected text.
		/// </summary>
		public enum Error
		{
			None,
			InvalidText
		}

		/// <summary>
		/// Matches any character other than a digit, minus or dot, a run of minus signs followed by
		/// a non-digit, non-dot character, and a second dot. Any other rejection falls to
		/// decimal.Parse in IsTextValid.
		/// </summary>
		readonly Regex numberRegex = new Regex(@"[^-0-9.]|-+[^0-9.]|\..*\.");

		private Error error;
		private Brush defaultForeground;
		private Brush defaultBorderBrush;

		/// <summary>
		/// Revert target for rejected edits; IsTextValid sets it whenever text passes the filter.
		/// </summary>
		private string previousText = string.Empty;

		public event EventHandler<ValueChangedArgs> ValueChanged = delegate { };

		static NoRangeDecimalNumberBox()
		{
		}

		public NoRangeDecimalNumberBox()
		{
			MaxLines = 1;

			defaultForeground = Foreground;
			defaultBorderBrush = BorderBrush = Utility.GetTextBoxDefaultBorderBrush();

			GotKeyboardFocus += OnEditStart;
			LostKeyboardFocus += OnEditEnd;
			TextChanged += OnTextChanged;
			KeyDown += KeyPress;
			LostFocus += OnLostFocus;
			Loaded += OnLoaded;
			Unloaded += OnUnloaded;

			// Running OnTransformPositiveToNegativeChanged here sets the initial tooltip, which is
			// none unless TransformPositiveToNegative is already true.
			AddPropertyChangeEvent(ValueProperty, OnValueChanged);
			AddPropertyChangeEvent(TransformPositiveToNegativeProperty, OnTransformPositiveToNegativeChanged);
		}

		/// <summary>
		/// Value only sets Text here, so ValueProperty stays null until focus leaves or a binding
		/// sets it.
		/// </summary>
		public NoRangeDecimalNumberBox(decimal? value, string nameValue, string thresholdName) : this()
		{
			Value = value;
			NameValue = nameValue;
			ThresholdName = thresholdName;
		}

		~NoRangeDecimalNumberBox()
		{
			RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
			RemovePropertyChangeEvent(TransformPositiveToNegativeProperty, OnTransformPositiveToNegativeChanged);
		}

		public bool IsInputValid
		{
			get
			{
				return error == Error.None;
			}
		}

		public decimal? Value
		{
			get
			{
				return (decimal?)GetValue(ValueProperty);
			}

			set
			{
				// Writes only Text, not ValueProperty. OnTextChanged then validates the text, and
				// OnLostFocus commits it.
				Text = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
			}
		}

		public int Precision
		{
			get
			{
				return (int)GetValue(PrecisionProperty);
			}

			set
			{
				// Clamped so the decimals argument to Math.Round in OnLostFocus is never negative;
				// bindings bypass this setter.
				if (value < 0)
				{
					value = 0;
				}

				SetValue(PrecisionProperty, value);
			}
		}

		public string NameValue
		{
			get
			{
				return (string)GetValue(NameValueProperty);
			}

			set
			{
				SetValue(NameValueProperty, value);
			}
		}

		public string ThresholdName
		{
			get
			{
				return (string)GetValue(ThresholdNameProperty);
			}

			set
			{
				SetValue(ThresholdNameProperty, value);
			}
		}

		public bool CanEmpty
		{
			get
			{
				return (bool)GetValue(CanEmptyProperty);
			}

			set
			{
				SetValue(CanEmptyProperty, value);
			}
		}

		public bool TransformPositiveToNegative
		{
			get
			{
				return (bool)GetValue(TransformPositiveToNegativeProperty);
			}

			set
			{
				SetValue(TransformPositiveToNegativeProperty, value);
			}
		}

		private void AddPropertyChangeEvent(DependencyProperty property, EventHandler handler)
		{
			DependencyPropertyDescriptor desc = DependencyPropertyDescriptor.FromProperty(property, typeof(NoRangeDecimalNumberBox));
			desc.AddValueChanged(this, handler);
			handler(this, new EventArgs());
		}

		private void OnEditEnd(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (!IsInputValid)
			{
				BorderBrush = Brushes.Red;
			}
		}

		private void OnEditStart(object sender, KeyboardFocusChangedEventArgs e)
		{
			BorderBrush = defaultBorderBrush;
			// Selects all text only when focus arrived with Tab held.
			if (e.KeyboardDevice.IsKeyDown(Key.Tab))
			{
				SelectAll();
			}
		}

		private void OnTransformPositiveToNegativeChanged(object sender, EventArgs e)
		{
			UpdateToolTip();
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			error = IsTextValid(Text);

			// Rejected text is restored from previousText, which raises TextChanged again for the
			// restored text.
			if (error == Error.InvalidText)
			{
				Text = previousText;
				SelectionStart = Text.Length;
				Foreground = Brushes.Red;
				e.Handled = true;
			}
			else if (error == Error.None)
			{
				Foreground = defaultForeground;
				BorderBrush = defaultBorderBrush;
			}
		}

		private void OnLostFocus(object sender, EventArgs e)
		{
			error = IsTextValid(Text);

			decimal? oldValue = Value;
			decimal? newValue = null;

			if (Text != string.Empty)
			{
				try
				{
					// Rounding happens before negation. With Precision 1 and
					// TransformPositiveToNegative set, "3.14" becomes -3.1, while "-2" and "0" are
					// stored unchanged.
					decimal value = Math.Round(decimal.Parse(Text, CultureInfo.InvariantCulture), Precision);

					newValue = TransformPositiveToNegative && value > 0
						? -value
						: value;
				}
				catch
				{
					// Unparseable text commits null, the same as empty text.
					newValue = null;
				}
			}

			// The property change runs OnValueChanged, which rewrites Text with the committed
			// number, such as "-3.1".
			SetValue(ValueProperty, newValue);
			ValueChanged(this, new ValueChangedArgs(oldValue, Value));
		}

		private void KeyPress(object sender, KeyEventArgs e)
		{
			string text = (sender as TextBox).Text;
			// Only the AbntC2 key is blocked here. A second dot from other keys is caught by the
			// filter's two-dot alternative.
			e.Handled = e.Key == Key.AbntC2 && text.Contains(".");
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Removing first keeps the handlers from being attached twice, since the constructor
			// already subscribed before the first Loaded. Re-adding runs each handler once.
			RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
			RemovePropertyChangeEvent(TransformPositiveToNegativeProperty, OnTransformPositiveToNegativeChanged);
			AddPropertyChangeEvent(ValueProperty, OnValueChanged);
			AddPropertyChangeEvent(TransformPositiveToNegativeProperty, OnTransformPositiveToNegativeChanged);
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
			RemovePropertyChangeEvent(TransformPositiveToNegativeProperty, OnTransformPositiveToNegativeChanged);
		}

		private void RemovePropertyChangeEvent(DependencyProperty property, EventHandler handler)
		{
			DependencyPropertyDescriptor desc = DependencyPropertyDescriptor.FromProperty(property, typeof(NoRangeDecimalNumberBox));
			desc.RemoveValueChanged(this, handler);
		}

		private void UpdateToolTip()
		{
			if (!TransformPositiveToNegative)
			{
				// With no sign rule the tooltip is cleared rather than left empty.
				ToolTip = null;
				return;
			}

			ToolTip tooltip = new ToolTip();
			tooltip.Content = "< 0";

			ToolTip = tooltip;
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			// Reads the property and passes it to the setter, which only writes Text, so a bound
			// change shows in the box without writing ValueProperty again.
			Value = Value;
		}

		public Error IsTextValid(string text)
		{
			// With CanEmpty false, empty text goes on to the filter and parse and ends as
			// InvalidText.
			if (CanEmpty && text == string.Empty)
			{
				return Error.None;
			}

			if (numberRegex.IsMatch(Text))
			{
				return Error.InvalidText;
			}

			// previousText is updated before parsing, so text that passes the regex but fails to
			// parse, such as a lone "-", still becomes the revert target.
			previousText = Text;
			try
			{
				decimal.Parse(Text, CultureInfo.InvariantCulture);
			}
			catch
			{
				return Error.InvalidText;
			}

			return Error.None;
		}

		/// <summary>
		/// Carries Value from before and after a focus-loss commit; either may be null.
		/// </summary>
		public class ValueChangedArgs : EventArgs
		{
			public readonly decimal? OldValue;
			public readonly decimal? NewValue;

			public ValueChangedArgs(decimal? old, decimal? new_)
			{
				OldValue = old;
				NewValue = new_;
			}
		}
	}
}
