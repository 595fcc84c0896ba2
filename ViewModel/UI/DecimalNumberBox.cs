/*
 * Provides a single-line decimal text box that checks every edit against a character filter,
 * decimal parsing and the Min..Max range, and commits the text as a rounded Value when focus
 * leaves. OnTextChanged reverts rejected text to previousText, while out-of-range text is kept and
 * only coloured red. IsTextValid sets the shared error field, which IsInputValid, the border
 * handlers and UpdateToolTip all read. Value-change subscriptions made through
 * DependencyPropertyDescriptor are attached in the constructor, dropped on Unloaded and attached
 * again on the next Loaded. Each attach runs its handler once, so Text and the tooltip match the
 * current properties.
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
	using DR60Configurator.Util;

	public class DecimalNumberBox : TextBox
	{
		public static readonly DependencyProperty MaxProperty =
			DependencyProperty.Register(nameof(Max), typeof(decimal), typeof(DecimalNumberBox), new PropertyMetadata(0m));

		public static readonly DependencyProperty MinProperty =
			DependencyProperty.Register(nameof(Min), typeof(decimal), typeof(DecimalNumberBox), new PropertyMetadata(0m));

		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register(nameof(Value), typeof(decimal?), typeof(DecimalNumberBox), new PropertyMetadata(null));

		public static readonly DependencyProperty PrecisionProperty =
			DependencyProperty.Register(nameof(Precision), typeof(int), typeof(DecimalNumberBox), new PropertyMetadata(1));

		public static readonly DependencyProperty NameValueProperty =
			DependencyProperty.Register(nameof(NameValue), typeof(string), typeof(DecimalNumberBox), new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty ThresholdNameProperty =
			DependencyProperty.Register(nameof(ThresholdName), typeof(string), typeof(DecimalNumberBox), new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty CanEmptyProperty =
			DependencyProperty.Register(nameof(CanEmpty), typeof(bool), typeof(DecimalNumberBox), new PropertyMetadata(true));

		/// <summary>
		/// Result of IsTextValid. OutOfRange means the text parses but lies outside Min..Max and is
		/// kept; InvalidText means the text is rejected and reverted.
		/// </summary>
		public enum Error
		{
			None,
			OutOfRange,
			InvalidText
		}

		/// <summary>
		/// Matches any character other than a digit or '.', so a minus sign is rejected and
		/// negative numbers cannot be typed. Several dots pass here and are then rejected by
		/// decimal.Parse.
		/// </summary>
		readonly Regex numberRegex = new Regex(@"[^0-9.]");

		/// <summary>
		/// Outcome of the last IsTextValid call. OnTextChanged and OnLostFocus write it;
		/// IsInputValid, OnEditEnd and UpdateToolTip read it.
		/// </summary>
		private Error error;
		private Brush defaultForeground;
		private Brush defaultBorderBrush;

		/// <summary>
		/// Last text that passed both the filter and parsing. IsTextValid sets it before the range
		/// check, so out-of-range text such as "12" with Max 10 also becomes the revert target.
		/// </summary>
		private string previousText = string.Empty;
		/// <summary>
		/// Starts true because the constructor subscribes. OnUnloaded clears it, and OnLoaded
		/// subscribes again only when it is false, so the first Loaded does not add the handlers
		/// twice.
		/// </summary>
		private bool propertyChangeEventsAttached = true;

		/// <summary>
		/// Initialised with an empty delegate so it can be raised without a null check.
		/// </summary>
		public event EventHandler<ValueChangedArgs> ValueChanged = delegate { };

		static DecimalNumberBox()
		{
		}

		public DecimalNumberBox()
		{
			// UpdateToolTip casts ToolTip to ToolTip and sets its Content, so an instance must
			// exist before the first property handler runs below.
			ToolTip = new ToolTip();
			MaxLines = 1;

			defaultForeground = Foreground;
			defaultBorderBrush = BorderBrush = Utility.GetTextBoxDefaultBorderBrush();

			GotKeyboardFocus += OnEditStart;
			LostKeyboardFocus += OnEditEnd;
			Loaded += OnLoaded;
			Unloaded += OnUnloaded;
			TextChanged += OnTextChanged;
			KeyDown += KeyPress;
			LostFocus += OnLostFocus;

			// Each call also runs its handler once, so the tooltip is built and Text is synced
			// from Value during construction.
			AddPropertyChangeEvent(MaxProperty, OnMaxChanged);
			AddPropertyChangeEvent(MinProperty, OnMinChanged);
			AddPropertyChangeEvent(ValueProperty, OnValueChanged);
			AddPropertyChangeEvent(PrecisionProperty, OnPrecisionChanged);
			AddPropertyChangeEvent(NameProperty, OnNameValueChanged);
			AddPropertyChangeEvent(CanEmptyProperty, OnCanEmptyChanged);
		}

		/// <summary>
		/// Max and Min are assigned before Value, so the Text written by the Value setter is
		/// validated against the final range rather than the 0..0 defaults.
		/// </summary>
		public DecimalNumberBox(decimal? value, decimal min, decimal max, string nameValue, string thresholdName) : this()
		{
			Max = max;
			Min = min;
			Value = value;
			NameValue = nameValue;
			ThresholdName = thresholdName;
		}

		~DecimalNumberBox()
		{
			RemovePropertyChangeEvent(MaxProperty, OnMaxChanged);
			RemovePropertyChangeEvent(MinProperty, OnMinChanged);
			RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
			RemovePropertyChangeEvent(PrecisionProperty, OnPrecisionChanged);
			RemovePropertyChangeEvent(NameValueProperty, OnNameValueChanged);
			RemovePropertyChangeEvent(CanEmptyProperty, OnCanEmptyChanged);
		}

		public bool IsInputValid
		{
			get
			{
				return error == Error.None;
			}
		}

		public decimal Max
		{
			get
			{
				return (decimal)GetValue(MaxProperty);
			}

			set
			{
				SetValue(MaxProperty, value);
			}
		}

		public decimal Min
		{
			get
			{
				return (decimal)GetValue(MinProperty);
			}

			set
			{
				SetValue(MinProperty, value);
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
				SetValue(ValueProperty, value);
				// Writes Text as well, in invariant form such as "1.5", which matches the '.'-only
				// filter and the invariant parse in OnLostFocus.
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
				// Clamped because Math.Round in OnLostFocus rejects a negative decimals count.
				// Only this setter clamps; a value set through a binding or SetValue is stored as
				// given.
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

		/// <summary>
		/// Subscribes handler to changes of property on this instance, then calls it once so the
		/// current state is applied without waiting for a change.
		/// </summary>
		private void AddPropertyChangeEvent(DependencyProperty property, EventHandler handler)
		{
			DependencyPropertyDescriptor desc = DependencyPropertyDescriptor.FromProperty(property, typeof(DecimalNumberBox));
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
			// Selects all text only when focus arrived with Tab held, so clicking into the box
			// places the caret instead.
			if (e.KeyboardDevice.IsKeyDown(Key.Tab))
			{
				SelectAll();
			}
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (!propertyChangeEventsAttached)
			{
				propertyChangeEventsAttached = true;
				AddPropertyChangeEvent(MaxProperty, OnMaxChanged);
				AddPropertyChangeEvent(MinProperty, OnMinChanged);
				AddPropertyChangeEvent(ValueProperty, OnValueChanged);
				AddPropertyChangeEvent(PrecisionProperty, OnPrecisionChanged);
				AddPropertyChangeEvent(NameProperty, OnNameValueChanged);
				AddPropertyChangeEvent(CanEmptyProperty, OnCanEmptyChanged);
			}

			UpdateToolTip();
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			propertyChangeEventsAttached = false;
			RemovePropertyChangeEvent(MaxProperty, OnMaxChanged);
			RemovePropertyChangeEvent(MinProperty, OnMinChanged);
			RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
			RemovePropertyChangeEvent(PrecisionProperty, OnPrecisionChanged);
			RemovePropertyChangeEvent(NameProperty, OnNameValueChanged);
			RemovePropertyChangeEvent(CanEmptyProperty, OnCanEmptyChanged);
		}

		private void OnMaxChanged(object sender, EventArgs e)
		{
			UpdateToolTip();
		}

		private void OnMinChanged(object sender, EventArgs e)
		{
			UpdateToolTip();
		}

		private void OnPrecisionChanged(object sender, EventArgs e)
		{
		}

		private void OnNameValueChanged(object sender, EventArgs e)
		{
			UpdateToolTip();
		}

		private void OnCanEmptyChanged(object sender, EventArgs e)
		{
			UpdateToolTip();
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			error = IsTextValid(Text);

			if (error == Error.InvalidText)
			{
				// Assigning previousText raises TextChanged again, which revalidates the restored
				// text and overwrites error with its result. The red foreground set afterwards
				// still flags the rejected edit.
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
			else if (error == Error.OutOfRange)
			{
				// Out-of-range text is kept so the user can finish editing. Only the foreground
				// turns red; the border waits for OnEditEnd.
				Foreground = Brushes.Red;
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
					// Math.Round uses its default to-even midpoint rule: with Precision 1, "2.25"
					// gives 2.2 and "2.36" gives 2.4.
					newValue = Math.Round(decimal.Parse(Text, CultureInfo.InvariantCulture), Precision);
				}
				catch
				{
					// If parsing throws, Max is stored.
					newValue = Max;
				}
			}

			// The property change runs OnValueChanged, which rewrites Text with the rounded value,
			// so "2.25" becomes "2.2". Out-of-range values are stored too, so callers check
			// IsInputValid.
			SetValue(ValueProperty, newValue);
			// Value is read back after SetValue so that NewValue carries what the property now
			// holds.
			ValueChanged(this, new ValueChangedArgs(oldValue, Value));
			UpdateToolTip();
		}

		private void KeyPress(object sender, KeyEventArgs e)
		{
			string text = (sender as TextBox).Text;
			// Swallows the AbntC2 key when the text already has a dot. A second dot from any other
			// key gets past here and fails parsing in IsTextValid.
			e.Handled = (e.Key == Key.AbntC2 && text.Contains("."));
		}

		private void RemovePropertyChangeEvent(DependencyProperty property, EventHandler handler)
		{
			DependencyPropertyDescriptor desc = DependencyPropertyDescriptor.FromProperty(property, typeof(DecimalNumberBox));
			desc.RemoveValueChanged(this, handler);
		}

		private void UpdateToolTip()
		{
			ToolTip tooltip = ToolTip as ToolTip;
			var minFormat = GetFormat(Min);
			var maxFormat = GetFormat(Max);

			switch (error)
			{
				case Error.None:
					// With Max at decimal.MaxValue only the lower bound is shown, such as "> 0".
					// Otherwise the range is shown: Min 0.5 and Max 10 give "0.5 - 10".
					tooltip.Content = Max == decimal.MaxValue ? "> " + Min.ToString(minFormat) : Min.ToString(minFormat) + " - " + Max.ToString(maxFormat);
					break;

				case Error.OutOfRange:
					tooltip.Content = string.Format(DR60Configurator.Util.Properties.Resources.The_value_of_must_not_be_less_than_or_greater_than, NameValue, Min.ToString(minFormat), Max.ToString(maxFormat));
					break;

				default:
					// InvalidText leaves the previous tooltip content in place.
					break;
			}
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			// Only Text: a SetValue here (also run by the constructor) would shadow the cell's binding.
			Text = Value.HasValue ? Value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
		}

		/// <summary>
		/// Builds a fixed-point format with as many decimals as value.ToString() shows after a '.'.
		/// For example, 12.50m prints "12.50" and gives "F2", while 10m gives "F0".
		/// </summary>
		private string GetFormat(decimal value)
		{
			var precision = 0;
			var split = value.ToString().Split('.');
			if (split.Length > 1)
			{
				precision = split[1].Length;
			}

			return "F" + precision + string.Empty;
		}

		public Error IsTextValid(string text)
		{
			// Empty text is accepted only when CanEmpty is set. Otherwise it fails to parse, so
			// clearing the box reverts it to previousText.
			if (CanEmpty && text == string.Empty)
			{
				return Error.None;
			}

			decimal newValue = 0;

			// The checks from here on read the Text property; both callers pass Text as text.
			if (numberRegex.IsMatch(Text))
			{
				return Error.InvalidText;
			}

			try
			{
				newValue = decimal.Parse(Text, CultureInfo.InvariantCulture);
			}
			catch
			{
				return Error.InvalidText;
			}

			previousText = Text;

			// The bounds are inclusive: with Min 1 and Max 5, "5" is None and "7" is OutOfRange.
			if (newValue < Min || newValue > Max)
			{
				return Error.OutOfRange;
			}

			return Error.None;
		}

		/// <summary>
		/// Carries Value from before and after a focus-loss commit. Either may be null when the box
		/// is or was empty.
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
