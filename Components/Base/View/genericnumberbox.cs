/*
 * A WPF TextBox that edits a number of type T and keeps its Text and its Value dependency property
 * in step. Each text change is checked by IsTextValid, which sets Error. Rejected characters are
 * reverted to the last accepted text, and accepted text is parsed into Value without rewriting
 * Text. Setting Value goes the other way: it stores the number, formats it into Text with
 * numberFormat and runs the same validation. Foreground, border and tooltip follow Error. Parsing
 * calls T's static TryParse through reflection. Min, Max and Value change listeners are attached
 * in the constructor, removed on Unloaded and attached again on Loaded.
 */
using Components.Base.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Components.Base.View
{
    public class GenericNumberBox<T> : TextBox where T : struct, IComparable, IFormattable
    {
        #region - Events -
        /// <summary>
        /// Both events start with an empty handler so they can be raised without a null check.
        /// </summary>
        public event EventHandler<EventArgs> IsInputValidChanged = (e, a) => { };
        public event EventHandler<ValueChangedArgs> ValueChanged = (e, a) => { };

        public class ValueChangedArgs : EventArgs
        {
            public readonly T OldValue;
            public readonly T NewValue;

            public ValueChangedArgs(T old, T new_)
            {
                OldValue = old;
                NewValue = new_;
            }
        }

        #endregion

        #region - Types -

        public enum ErrorType
        {
            None = 0,
            Empty,
            OutOfRange,
            InvalidText,
            InvalidRange,
        }
        #endregion

        #region - Private Properties -

        protected string numberFormat;
        protected Regex numberRegex;
        protected NumberStyles numberStyles;
        private ErrorType error;

        private Dictionary<ErrorType, string> customErrorMsg = new Dictionary<ErrorType, string>();

        private Brush defaultForeground;
        private Brush enabledErrorColor;
        private Brush disabledColor;
        private Brush disabledErrorColor;
        private string lastValidInput = "0";
        private bool propertyEventsAttached = true;

        private ErrorType Error
        {
            get
            {
                return error;
            }
            set
            {
                // Holds the validity before the change, so IsInputValidChanged fires only when
                // validity flips; going from Empty to OutOfRange raises nothing.
                bool hasChanged = IsInputValid;
                error = value;

                if (hasChanged != IsInputValid)
                {
                    IsInputValidChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region - Public Properties -

        public bool IsInputValid
        {
            get
            {
                return Error == ErrorType.None;
            }
        }

        #region - Dependency Properties -

        public static readonly DependencyProperty MaxProperty;
        public static readonly DependencyProperty MinProperty;
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty TextToolTipProperty;

        public T Max
        {
            get
            {
                return (T)GetValue(MaxProperty);
            }
            set
            {
                SetValue(MaxProperty, value);
            }
        }

        public T Min
        {
            get
            {
                return (T)GetValue(MinProperty);
            }
            set
            {
                SetValue(MinProperty, value);
            }
        }

        public T Value
        {
            get
            {
                return (T)GetValue(ValueProperty);
            }
            set
            {
                // Value is stored first, then formatted into Text, which also re-runs validation
                // and refreshes the visuals.
                SetValueProperty(value);
                SetTextProperty(value);
            }
        }

        public string TextToolTip
        {
            get
            {
                return (string)GetValue(TextToolTipProperty);
            }
            set
            {
                // Null or empty input is ignored, so this setter cannot clear a tooltip text once
                // it is set.
                if (!string.IsNullOrEmpty(value))
                {
                    SetValue(TextToolTipProperty, value);
                    UpdateToolTip();
                }
            }
        }
        #endregion

        #endregion

        #region - Static -

        public static MethodInfo TryParse;

        static GenericNumberBox()
        {
            // This local T is the Type object for the type parameter and shadows its name inside
            // the constructor.
            var T = typeof(T);
            Type[] types = { typeof(string), typeof(NumberStyles), typeof(IFormatProvider), T.MakeByRefType() };

            // Looks for a public static TryParse(string, NumberStyles, IFormatProvider, out T);
            // int, double and decimal all provide one.
            TryParse = T.GetMethod("TryParse", types);

            // T must expose a public static MaxValue field; its value becomes the default Max.
            var defaultMaxValue = (T)T.GetField("MaxValue").GetValue(null);
            // The default Min and Value are 0 converted to T, for example 0 for int and 0.0 for
            // double.
            var defaultMinValue = (T)Convert.ChangeType(0, T);

            var maxMetadata = new PropertyMetadata(defaultMaxValue);
            var minMetadata = new PropertyMetadata(defaultMinValue);
            var valueMetadata = new PropertyMetadata(defaultMinValue);

            MaxProperty = DependencyProperty.Register("Max", T, typeof(GenericNumberBox<T>), maxMetadata);
            MinProperty = DependencyProperty.Register("Min", T, typeof(GenericNumberBox<T>), minMetadata);
            ValueProperty = DependencyProperty.Register("Value", T, typeof(GenericNumberBox<T>), valueMetadata);
            TextToolTipProperty = DependencyProperty.Register("TextToolTip", typeof(string), typeof(GenericNumberBox<T>), new PropertyMetadata(string.Empty));
        }

        #endregion

        #region - Constructor / Destructor -

        public GenericNumberBox() : base()
        {
            // This virtual call runs a derived override before the derived constructor body runs,
            // so that override sees only registered defaults such as Precision 2.
            UpdateNumberRegex();
            ToolTip = new ToolTip();
            MaxLines = 1;
            // Captures the brush in effect at construction; valid input while enabled goes back to
            // this brush.
            defaultForeground = Foreground;
            VerticalContentAlignment = VerticalAlignment.Center;
            enabledErrorColor = Brushes.Red;
            disabledColor = SystemColors.GrayTextBrush;
            disabledErrorColor = Brushes.Tomato;

            GotKeyboardFocus += OnEditStart;
            LostKeyboardFocus += OnEditEnd;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            TextChanged += OnTextChanged;
            IsEnabledChanged += OnIsEnabledChanged;

            // These subscriptions match propertyEventsAttached starting as true.
            AddPropertyChangeEvent(MaxProperty, UpdateErrorStatus);
            AddPropertyChangeEvent(MinProperty, UpdateErrorStatus);
            AddPropertyChangeEvent(ValueProperty, OnValueChanged);
        }

        ~GenericNumberBox()
        {
            RemovePropertyChangeEvent(MaxProperty, UpdateErrorStatus);
            RemovePropertyChangeEvent(MinProperty, UpdateErrorStatus);
            RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
        }
        #endregion - Constructor / Destructor -

        #region - Protected / Virtual Methods -

        protected void AddPropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            // Uses the runtime type, for example DoubleNumberBox, rather than the generic base.
            var descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(property, GetType());
            descriptor.AddValueChanged(this, handler);
        }

        #endregion - Protected Methods -

        #region - Private Methods -

        private void OnEditEnd()
        {
            UpdateBorderBrush();
        }

        private void OnEditEnd(object sender, KeyboardFocusChangedEventArgs e)
        {
            OnEditEnd();
        }

        private void OnEditStart(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateBorderBrush();

            // Text is selected only when focus arrives by Tab, so a mouse click keeps its caret
            // position.
            if (e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                SelectAll();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Changes made while unloaded went unobserved, so after re-attaching, the text is
            // rebuilt from Value and checked against the current limits.
            if (!propertyEventsAttached)
            {
                AddPropertyChangeEvent(MaxProperty, UpdateErrorStatus);
                AddPropertyChangeEvent(MinProperty, UpdateErrorStatus);
                AddPropertyChangeEvent(ValueProperty, OnValueChanged);
                propertyEventsAttached = true;
                UpdateErrorStatus(this, EventArgs.Empty);
            }
            UpdateToolTip();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (propertyEventsAttached)
            {
                RemovePropertyChangeEvent(MaxProperty, UpdateErrorStatus);
                RemovePropertyChangeEvent(MinProperty, UpdateErrorStatus);
                RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
                propertyEventsAttached = false;
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            // Valid and out-of-range text is committed through the Value setter, which also
            // normalises the text, for example "3" becomes "3.00" at Precision 2. Empty,
            // InvalidText and InvalidRange text is left as typed.
            if (Error == ErrorType.None || Error == ErrorType.OutOfRange)
            {
                Value = Parse(Text);
            }
        }

        private void OnTextChanged(Action updater)
        {
            Error = IsTextValid(Text);

            // Empty text leaves Value, lastValidInput, colours and tooltip as they were.
            if (error == ErrorType.Empty)
            {
                return;
            }

            if (Error == ErrorType.InvalidText)
            {
                // Restores the last accepted text and steps the caret back one place for the
                // rejected character; typing "a" after "12" puts the caret at 2. Assigning Text
                // raises TextChanged again, which checks the restored text.
                var tmpCaretIndex = CaretIndex;

                if (Text.Length == 0)
                {
                    tmpCaretIndex++;
                }
                else if (tmpCaretIndex != 0)
                {
                    tmpCaretIndex--;
                }
                Text = lastValidInput;
                CaretIndex = tmpCaretIndex;
            }
            else
            {
                // OutOfRange and InvalidRange text is also kept as lastValidInput and pushed to
                // Value; only InvalidText is reverted.
                lastValidInput = Text;
                updater();

                UpdateForeground();
                UpdateBorderBrush();
                UpdateToolTip();
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The updater sets only Value, so partial text such as "1." is not reformatted while
            // the user types.
            OnTextChanged(() =>
            {
                //Don't call the SetTextProperty, otherwise there will always be an infinite chan reaction of events
                SetValueProperty(Parse(Text));
            });
        }

        /// <summary>
        /// Runs when Value is set from outside, for example by a binding. Assigning Value to itself
        /// reformats Text and checks it against Min and Max. SetValueProperty removes this listener
        /// during its own writes, so it does not re-enter.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            //Reload the value to check if it is out of range
            Value = Value;
        }

        protected void RemovePropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            var descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(property, GetType());
            descriptor.RemoveValueChanged(this, handler);
        }

        public void SetCustomErrorMsg(ErrorType type, string msg)
        {
            customErrorMsg[type] = msg;
        }

        private void SetTextProperty(T value)
        {
            // Formats with the invariant culture, so the text always uses "." as the decimal
            // separator; 3.14159 with "0.00" gives "3.14".
            var newText = value.ToString(numberFormat, CultureInfo.InvariantCulture);
            // is being accessed by couple elements, must unreagister it while is updating
            TextChanged -= OnTextChanged;
            // set without test i/o checking
            SetValue(TextProperty, newText);
            //set erros status
            OnTextChanged(() => { });

            TextChanged += OnTextChanged;
        }

        private void SetValueProperty(T value)
        {
            // The old value is captured before the write so handlers see both values.
            var args = new ValueChangedArgs(Value, value);

            // The listener is removed for this write so OnValueChanged does not react to the box's
            // own updates. It is added back only while loaded, which keeps OnUnloaded's detached
            // state.
            RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
            SetValue(ValueProperty, value);
            if (propertyEventsAttached)
            {
                AddPropertyChangeEvent(ValueProperty, OnValueChanged);
            }

            // Raised on every call, even when the new value equals the old one.
            ValueChanged(this, args);
        }

        /// <summary>
        /// Forces the textbox to be updated
        /// </summary>
        protected void UpdateErrorStatus(object sender, EventArgs e)
        {
            // Rebuilds Text from Value so a new Min, Max or Precision is checked at once, then
            // refreshes the border.
            SetTextProperty(Value);
            OnEditEnd();
        }

        private void UpdateBorderBrush()
        {
            // The red border appears only after focus leaves, so it does not show while the user
            // is typing.
            if (!IsInputValid && !IsFocused)
            {
                BorderBrush = enabledErrorColor;
            }
            else
            {
                // ClearValue hands the border back to the style or default value instead of
                // setting a fixed brush.
                ClearValue(BorderBrushProperty);
            }
        }

        private void UpdateForeground()
        {
            if (IsEnabled)
            {
                Foreground = IsInputValid ? defaultForeground : enabledErrorColor;
            }
            else
            {
                Foreground = IsInputValid ? disabledColor : disabledErrorColor;
            }
        }

        protected virtual void UpdateNumberRegex()
        {
            // Accepts an optional minus sign followed by one or more digits.
            numberRegex = new Regex(@"^-?[0-9]+$");
            numberStyles = NumberStyles.Integer;
            numberFormat = "0";
        }

        private void UpdateToolTip()
        {
            var tooltip = ToolTip as ToolTip;
            // A custom message replaces the built-in text for its error type, including None.
            if (customErrorMsg.ContainsKey(Error))
            {
                tooltip.Content = customErrorMsg[Error];
            }
            else
            {
                // The limits use the same format as Text, so at Precision 2 a Max of 100 shows as
                // "100.00".
                var minValueAsText = Min.ToString(numberFormat, CultureInfo.InvariantCulture);
                var maxValueAsText = Max.ToString(numberFormat, CultureInfo.InvariantCulture);

                switch (Error)
                {
                    case ErrorType.None:
                        if (string.IsNullOrEmpty(TextToolTip))
                        {
                            tooltip.Content = String.Format("{0} - {1}", minValueAsText, maxValueAsText);
                        }
                        else
                        {
                            tooltip.Content = TextToolTip;
                        }
                        break;
                    case ErrorType.Empty:
                        // Each resource format string receives {0} as the minimum and {1} as the
                        // maximum.
                        tooltip.Content = String.Format(Components.Base.Properties.Resources.NumberBox_Empty, minValueAsText, maxValueAsText);
                        break;
                    case ErrorType.OutOfRange:
                        tooltip.Content = String.Format(Components.Base.Properties.Resources.NumberBox_Out_Of_Range, minValueAsText, maxValueAsText);
                        break;
                    case ErrorType.InvalidRange:
                        tooltip.Content = String.Format(Components.Base.Properties.Resources.NumberBox_Invalid_Range, minValueAsText, maxValueAsText);
                        break;
                    case ErrorType.InvalidText:
                        // InvalidText keeps the previous tooltip, since the text is reverted
                        // straight away.
                        break;
                }
            }
        }

        public ErrorType IsTextValid(string text)
        {
            // The checks run in order: empty, pattern, Min not above Max, then parse and range.
            // With Min 10 and Max 5, any matching text reports InvalidRange.
            if (text.Length == 0)
            {
                return ErrorType.Empty;
            }
            else if (!numberRegex.IsMatch(text))
            {
                return ErrorType.InvalidText;
            }
            else if (Max.CompareTo(Min) < 0)
            {
                return ErrorType.InvalidRange;
            }
            else
            {
                T parsedText = TryToParse(text, out bool isOk);

                // A failed parse counts as OutOfRange. In a decimal box "-" or "." match the
                // pattern but do not parse, so they stay typed with an OutOfRange error.
                if (!isOk || (parsedText).CompareTo(Min) < 0 || parsedText.CompareTo(Max) > 0)
                {
                    return ErrorType.OutOfRange;
                }
                else
                {
                    return ErrorType.None;
                }
            }

        }

        private T Parse(string text)
        {
            // The success flag is ignored; the result is whatever TryParse wrote to its out
            // argument.
            return TryToParse(text, out bool isOk);
        }

        private T TryToParse(string text, out bool isOk)
        {
            // The fourth slot is the out argument, seeded with Value's default. Invoke writes the
            // parsed result back into this array, which is why element 3 is returned.
            object[] TryParseParameters = { text, numberStyles, CultureInfo.InvariantCulture, ValueProperty.DefaultMetadata.DefaultValue };

            isOk = (bool)TryParse.Invoke(null, TryParseParameters);

            return (T)TryParseParameters[3];
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the foreground depends on IsEnabled; the border does not.
            UpdateForeground();
        }
        #endregion
    }
}
