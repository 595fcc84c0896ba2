/*
 * Provides a single-line integer text box without range limits. Each edit is checked by a
 * digit-and-minus filter and int.Parse, rejected text is reverted to previousText, and on focus
 * loss the parsed integer is stored in ValueProperty. TransformPositiveToNegative negates positive
 * input on commit and shows a "< 0" tooltip. The Value setter only writes Text, and OnValueChanged
 * copies the stored value back into Text. Subscriptions are remade on each Loaded.
 */
namespace DR60Configurator.ViewModel.UI
{
	using System;
	using System.ComponentModel;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using DR60Configurator.Extra;

	public class NoRangeNumberBox : TextBox
	{
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register(nameof(Value), typeof(int?), typeof(NoRangeNumberBox), new PropertyMetadata(null));

		public static readonly DependencyProperty NameValueProperty =
			DependencyProperty.Register(nameof(NameValue), typeof(string), typeof(NoRangeNumberBox), new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty ThresholdNameProperty =
			DependencyProperty.Register(nameof(ThresholdName), typeof(string), typeof(NoRangeNumberBox), new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty CanEmptyProperty =
			DependencyProperty.Register(nameof(CanEmpty), typeof(bool), typeof(NoRangeNumberBox), new PropertyMetadata(true));

		public static readonly DependencyProperty TransformPositiveToNegativeProperty =
			DependencyProperty.Register(nameof(TransformPositiveToNegative), typeof(bool), typeof(NoRangeNumberBox), new PropertyMetadata(false));

		public enum Error
		{
			None,
			InvalidText
		}

		/// <summary>
		/// Matches any run of characters other than digits and '-'. Misplaced minus signs, as in
		/// "5-", pass here and are rejected by int.Parse.
		/// </summary>
		readonly Regex numberRegex = new Regex(@"[^-0-9]+");

		private Error error;
		private Brush defaultForeground;
		private Brush defaultBorderBrush;

		/// <summary>
		/// Revert target for rejected edits. IsTextValid sets it before parsing, so a lone "-" can
		/// become it.
		/// </summary>
		private string previousText = string.Empty;

		public event EventHandler<ValueChangedArgs> ValueChanged = delegate { };

		static NoRangeNumberBox()
		{
		}

		public NoRangeNumberBox()
		{
			MaxLines = 1;

			defaultForeground = Foreground;
			defaultBorderBrush = BorderBrush = Utility.GetTextBoxDefaultBorderBrush();

			GotKeyboardFocus += OnEditStart;
			LostKeyboardFocus += OnEditEnd;
			TextChanged += OnTextChanged;
			LostFocus += OnLostFocus;
			Loaded += OnLoaded;
			Unloaded += OnUnloaded;

			// Each subscription runs its handler once: Text is synced from Value, and the tooltip
			// is set or cleared.
			AddPropertyChangeEvent(ValueProperty, OnValueChanged);
			AddPropertyChangeEvent(TransformPositiveToNegativeProperty, OnTransformPositiveToNegativeChanged);
		}

		/// <summary>
		/// Value only writes Text, so ValueProperty remains null until focus leaves or a binding
		/// sets it.
		/// </summary>
		public NoRangeNumberBox(int? value, string nameValue, string thresholdName) : this()
		{
			Value = value;
			NameValue = nameValue;
			ThresholdName = thresholdName;
		}

		~NoRangeNumberBox()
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

		public int? Value
		{
			get
			{
				return (int?)GetValue(ValueProperty);
			}

			set
			{
				// Writes only Text; ValueProperty is set in OnLostFocus.
				Text = value.HasValue ? value.Value.ToString() : string.Empty;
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
			// The descriptor is looked up against this type. Add and remove
			// must use the same type so the handlers pair up.
			DependencyPropertyDescriptor desc = DependencyPropertyDescriptor.FromProperty(property, typeof(NoRangeNumberBox));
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

			int? oldValue = Value;
			int? newValue = null;

			if (Text != string.Empty)
			{
				try
				{
					int value = int.Parse(Text);

					// With TransformPositiveToNegative set, "42" is stored as -42, while "-7" and
					// "0" stay as they are. Negating a positive int cannot overflow.
					newValue = TransformPositiveToNegative && value > 0
								? -value
								: value;
				}
				catch
				{
					// Unparseable text commits null, like empty text.
					newValue = null;
				}
			}

			// Triggers OnValueChanged, which writes the committed number back into Text, such as
			// "-42".
			SetValue(ValueProperty, newValue);
			ValueChanged(this, new ValueChangedArgs(oldValue, Value));
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Removing first prevents a second subscription after the constructor's; adding runs
			// each handler once.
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
			DependencyPropertyDescriptor desc = DependencyPropertyDescriptor.FromProperty(property, typeof(NoRangeNumberBox));
			desc.RemoveValueChanged(this, handler);
		}

		private void UpdateToolTip()
		{
			if (!TransformPositiveToNegative)
			{
				ToolTip = null;
				return;
			}

			ToolTip tooltip = new ToolTip();
			tooltip.Content = "< 0";

			ToolTip = tooltip;
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			// Passes the stored property to the setter, which only writes Text, so a bound change
			// appears in the box.
			Value = Value;
		}

		public Error IsTextValid(string text)
		{
			// Empty text is always valid here; CanEmpty is not consulted.
			if (text != string.Empty)
			{
				if (numberRegex.IsMatch(Text))
				{
					return Error.InvalidText;
				}

				previousText = Text;
				try
				{
					// Overflow fails as well: "3000000000" exceeds int.MaxValue and yields
					// InvalidText.
					int.Parse(Text);
				}
				catch
				{
					return Error.InvalidText;
				}
			}

			return Error.None;
		}

		/// <summary>
		/// Carries Value from before and after a focus-loss commit; either may be null.
		/// </summary>
		public class ValueChangedArgs : EventArgs
		{
			public readonly int? OldValue;
			public readonly int? NewValue;

			public ValueChangedArgs(int? old, int? new_)
			{
				OldValue = old;
				NewValue = new_;
			}
		}
	}
}
