/*
 * A single-line WPF text box for whole numbers. It accepts only digits that parse as an int and
 * checks them against the Min and Max dependency properties. OnTextChanged runs IsTextValid on
 * every edit, storing the result in the shared error field and rolling invalid edits back to
 * previousText. Out-of-range text is kept but shown in red. When focus leaves, the text is written
 * to the Value property and ValueChanged is raised. Property-change handlers are attached in the
 * constructor, detached on Unloaded and re-attached on Loaded, and each one refreshes the tooltip
 * from the current error.
 */
using DR60Configurator.Extra;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DR60Configurator.ViewModel.UI
{
    public class NumberBox : TextBox
    {
        /// <summary>
        /// Starting with an empty handler lets OnLostFocus raise the event without a null check.
        /// </summary>
        public event EventHandler<ValueChangedArgs> ValueChanged = (c, e) => { };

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

        /// <summary>
        /// OutOfRange means the text parsed but lies outside Min..Max; InvalidText means it
        /// contains a non-digit or does not parse as an int.
        /// </summary>
        public enum Error : int
        {
            None,
            OutOfRange,
            InvalidText
        }

        /// <summary>
        /// The result of the last validation, None by default; IsInputValid, OnEditEnd and
        /// UpdateToolTip all read it.
        /// </summary>
        private Error error;

        /// <summary>
        /// Matches any character other than 0-9, so a match means rejection; minus signs, spaces
        /// and separators are refused, and negative numbers cannot be typed.
        /// </summary>
        private readonly Regex numberRegex = new Regex("[^0-9]");
        /// <summary>
        /// The last text that passed both the regex and int.Parse; an invalid edit restores it.
        /// </summary>
        private string previousText = string.Empty;

        private Brush defaultForeground;
        private Brush defaultBorderBrush;
        /// <summary>
        /// Starts true because the constructor attaches the handlers itself.
        /// </summary>
        private bool propertyEventsAttached = true;

        public bool IsInputValid
        {
            get { return error == Error.None; }
        }

        #region Dependency Properties
        public static readonly DependencyProperty MaxProperty;
        public static readonly DependencyProperty MinProperty;
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty NameValueProperty;
        public static readonly DependencyProperty ThresholdNameProperty;
        public static readonly DependencyProperty CanEmptyProperty;

        static NumberBox()
        {
            PropertyMetadata defaultMaxMetadata = new PropertyMetadata(decimal.Zero);
            PropertyMetadata defaultMinMetadata = new PropertyMetadata(decimal.Zero);
            // Casting null selects the callback overload, so the default stays null for int?.
            PropertyMetadata defaultValueMetadata = new PropertyMetadata((PropertyChangedCallback)null);
            PropertyMetadata defaultNameValueMetadata = new PropertyMetadata(string.Empty);
            PropertyMetadata defaultThresholdNameMetadata = new PropertyMetadata(string.Empty);
            PropertyMetadata defaultBoolMetadata = new PropertyMetadata(true);

            MaxProperty = DependencyProperty.Register(nameof(Max), typeof(decimal), typeof(NumberBox), defaultMaxMetadata);
            MinProperty = DependencyProperty.Register(nameof(Min), typeof(decimal), typeof(NumberBox), defaultMinMetadata);
            ValueProperty = DependencyProperty.Register(nameof(Value), typeof(int?), typeof(NumberBox), defaultValueMetadata);
            NameValueProperty = DependencyProperty.Register(nameof(NameValue), typeof(string), typeof(NumberBox), defaultNameValueMetadata);
            ThresholdNameProperty = DependencyProperty.Register(nameof(ThresholdName), typeof(string), typeof(NumberBox), defaultThresholdNameMetadata);
            CanEmptyProperty = DependencyProperty.Register(nameof(CanEmpty), typeof(bool), typeof(NumberBox), defaultBoolMetadata);
        }

        public decimal Max
        {
            get { return (decimal)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        public decimal Min
        {
            get { return (decimal)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            // The setter writes Text only, not the dependency property, so it triggers validation
            // but Value itself changes only through SetValue in OnLostFocus.
            set { Text = value.HasValue ? value.Value.ToString() : string.Empty; }
        }

        public string NameValue
        {
            get { return (string)GetValue(NameValueProperty); }
            set { SetValue(NameValueProperty, value); }
        }

        public string ThresholdName
        {
            get { return (string)GetValue(ThresholdNameProperty); }
            set { SetValue(ThresholdNameProperty, value); }
        }

        public bool CanEmpty
        {
            get { return (bool)GetValue(CanEmptyProperty); }
            set { SetValue(CanEmptyProperty, value); }
        }
        #endregion Dependency Properties

        public NumberBox() : base()
        {
            // UpdateToolTip casts this object back to ToolTip, so it must stay a ToolTip.
            ToolTip = new ToolTip();
            MaxLines = 1;
            defaultForeground = Foreground;
            defaultBorderBrush = BorderBrush = Utility.GetTextBoxDefaultBorderBrush();
            GotKeyboardFocus += OnEditStart;
            LostKeyboardFocus += OnEditEnd;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            TextChanged += OnTextChanged;
            LostFocus += OnLostFocus;

            // Each call also invokes its handler at once; for Value this copies the current null
            // into Text.
            AddPropertyChangeEvent(MaxProperty, OnMaxChanged);
            AddPropertyChangeEvent(MinProperty, OnMinChanged);
            AddPropertyChangeEvent(ValueProperty, OnValueChanged);
            AddPropertyChangeEvent(NameValueProperty, OnNameValueChanged);
            AddPropertyChangeEvent(CanEmptyProperty, OnCanEmptyChanged);
        }

        /// <summary>
        /// Max and Min are set before Value, so the text written by Value is validated against the
        /// given range; Value itself stays null until focus is lost.
        /// </summary>
        public NumberBox(int? value, decimal min, decimal max, string nameValue, string thresholdName) : this()
        {
            Max = max;
            Min = min;
            Value = value;
            NameValue = nameValue;
            ThresholdName = thresholdName;
        }

        ~NumberBox()
        {
            // The handlers are removed on Unloaded. The descriptor keeps a reference to this
            // instance, so while they stay attached the finalizer may never run.
            RemovePropertyChangeEvent(MaxProperty, OnMaxChanged);
            RemovePropertyChangeEvent(MinProperty, OnMinChanged);
            RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
            RemovePropertyChangeEvent(NameValueProperty, OnNameValueChanged);
            RemovePropertyChangeEvent(CanEmptyProperty, OnCanEmptyChanged);
        }

        private void AddPropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            DependencyPropertyDescriptor.FromProperty(property, typeof(NumberBox)).AddValueChanged(this, handler);
            // The immediate invoke brings the tooltip and text in line with the current property
            // values.
            handler.Invoke(this, new EventArgs());
        }

        private void OnEditEnd(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!IsInputValid)
            {
                // The red border appears only when leaving invalid input, and OnEditStart clears
                // it again.
                BorderBrush = Brushes.Red;
            }
        }

        private void OnEditStart(object sender, KeyboardFocusChangedEventArgs e)
        {
            BorderBrush = defaultBorderBrush;
            // Selecting all when the box is entered with Tab lets typing replace the old number.
            if (e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                SelectAll();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can follow an Unloaded; the flag keeps handlers from being attached twice.
            if (!propertyEventsAttached)
            {
                propertyEventsAttached = true;
                AddPropertyChangeEvent(MaxProperty, OnMaxChanged);
                AddPropertyChangeEvent(MinProperty, OnMinChanged);
                AddPropertyChangeEvent(ValueProperty, OnValueChanged);
                AddPropertyChangeEvent(NameValueProperty, OnNameValueChanged);
                AddPropertyChangeEvent(CanEmptyProperty, OnCanEmptyChanged);
            }
            UpdateToolTip();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (propertyEventsAttached)
            {
                propertyEventsAttached = false;
                RemovePropertyChangeEvent(MaxProperty, OnMaxChanged);
                RemovePropertyChangeEvent(MinProperty, OnMinChanged);
                RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
                RemovePropertyChangeEvent(NameValueProperty, OnNameValueChanged);
                RemovePropertyChangeEvent(CanEmptyProperty, OnCanEmptyChanged);
            }
        }

        private void OnMaxChanged(object sender, EventArgs e)
        {
            UpdateToolTip();
        }

        private void OnMinChanged(object sender, EventArgs e)
        {
            UpdateToolTip();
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
            // Typing re-runs validation on every change, and IsTextValid also refreshes
            // previousText, so only text that passes the regex and parses as an int becomes the
            // rollback point.
            error = IsTextValid(Text);
            if (error == Error.InvalidText)
            {
                // Assigning Text raises OnTextChanged again, so error ends up describing the
                // restored text. Example: range 0-100, text "12", typing "a" gives "12a", the
                // regex matches, "12" is restored and revalidated as None, and this branch still
                // sets the foreground red.
                Text = previousText;
                SelectionStart = Text.Length;
                Foreground = Brushes.Red;
                e.Handled = true;
                return;
            }
            
            else if (error == Error.None)
            {
                Foreground = defaultForeground;
                BorderBrush = defaultBorderBrush;
                return;
            }

            else if (error == Error.OutOfRange)
            {
                // Out-of-range text stays in the box; only the foreground turns red here, and the
                // border turns red on focus loss.
                Foreground = Brushes.Red;
            }
        }

        private void OnLostFocus(object sender, EventArgs e)
        {
            error = IsTextValid(Text);
            int? oldValue = Value; 
            int? newValue = null;

            // Invalid edits were rolled back in OnTextChanged, so Text is either empty or an int
            // here. Out-of-range numbers are still committed: with range 1-10, "50" becomes Value
            // 50 and the tooltip shows the range message.
            if (Text != string.Empty)
            {
                newValue = int.Parse(Text);
            }

            // Writing the dependency property directly fires OnValueChanged when the value
            // changes, which rewrites Text in its plain form, so "007" becomes "7".
            SetValue(ValueProperty, newValue);
            // Raised on every focus loss, even when the old and new values are equal.
            ValueChanged(this, new ValueChangedArgs(oldValue, Value));
            UpdateToolTip();
        }

        private void RemovePropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            DependencyPropertyDescriptor.FromProperty(property, typeof(NumberBox)).RemoveValueChanged(this, handler);
        }

        private void UpdateToolTip()
        {
            // This local name hides the ToolTip property within the method.
            ToolTip ToolTip = (this.ToolTip as ToolTip);
            // InvalidText has no case, so the tooltip keeps its previous content.
            switch (error)
            {
                case Error.None:
                    // Max equal to decimal.MaxValue shows "> 0". Otherwise Max is formatted with
                    // "###", which prints integer digits and nothing for zero: Min 1, Max 250
                    // gives "1 - 250", and Min 0, Max 0 gives "0 - ".
                    ToolTip.Content = Max == decimal.MaxValue ?
                                      "> 0" :
                                      string.Format("{0} - {1:###}", Min, Max);
                    break;
                case Error.OutOfRange:
                    ToolTip.Content = string.Format(DR60Configurator.Util.Properties.Resources.The_value_of_must_not_be_less_than_or_greater_than, NameValue, Min, string.Format("{0:###}", Max));
                    break;
            }
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            // Reading the dependency property and passing it to the setter writes it into Text, so
            // changes from a binding appear in the box; null becomes empty text.
            Value = Value;
        }

        /// <summary>
        /// Only the emptiness test uses the parameter; the later checks read the Text property,
        /// which every caller here passes as text.
        /// </summary>
        public Error IsTextValid(string text)
        {
            if (text != string.Empty)
            {
                int actual = 0;
                if (numberRegex.IsMatch(Text))
                {
                    return Error.InvalidText;
                }

                try
                {
                    // Digits-only text can still overflow int, such as "99999999999", and the
                    // catch turns that into InvalidText.
                    actual = int.Parse(Text);
                }
                catch
                {
                    return Error.InvalidText;
                }

                // Updated before the range check, so an out-of-range number also becomes the
                // rollback point.
                previousText = Text;

                // The int is compared with the decimal bounds through implicit conversion; empty
                // text skips every check and returns None.
                if (actual < Min || actual > Max)
                {
                    return Error.OutOfRange;
                }
            }

            return Error.None;
        }
    }
}
