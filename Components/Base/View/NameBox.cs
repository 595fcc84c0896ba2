/*
 * Text box for names that keeps a Value dependency property alongside Text and classifies the text
 * as empty, containing a disallowed character, or acceptable. Each user edit revalidates, copies
 * non-empty text into Value, and recolours foreground, border and tooltip. Programmatic writes to
 * Value flow the other way, through a text update unhooked from TextChanged so it is not echoed
 * back. A descriptor handler catches changes that bindings make to Value and re-runs the Value
 * setter; it is detached while unloaded and reattached with a resync on Loaded. Subclasses can
 * swap the regex, and callers can add custom tooltip messages per error type.
 */
using Components.Base.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Prop = Components.Base.Properties.Resources;
using static Components.Base.Util.Constants;

namespace Components.Base.View
{
    /// <summary>
    /// Base class to deal with component naming conventions.
    /// <para/>
    /// Note that other components extend this class to cover specific functionality.
    /// </summary>
    public class NameBox : TextBox
    {
        #region Projection Value
        /// <summary>
        /// Holds the committed name; kept in step with Text by the Value setter and the text-change
        /// handler.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
                nameof(Value),
                typeof(string),
                typeof(NameBox),
                new PropertyMetadata(string.Empty)
            );
        #endregion

        #region TextToolTip Value
        /// <summary>
        /// Tooltip shown while the text has no error; when it is empty, text from
        /// Common.GetNameWithSpaceToolTip is used instead.
        /// </summary>
        public static readonly DependencyProperty TextToolTipProperty = DependencyProperty.Register(
                nameof(TextToolTip),
                typeof(string),
                typeof(NameBox),
                new PropertyMetadata(string.Empty)
            );
        #endregion

        #region Coloring
        /// <summary>
        /// Created in the constructor from the shared colour constants; the enabled error brush
        /// serves both foreground and border.
        /// </summary>
        private Brush defaultForeground,
                      enabledErrorColor,
                      disabledColor,
                      disabledErrorColor;
        #endregion

        #region Validation
        /// <summary>
        /// Castable type to check retrieve value returned from IsTextValid().
        /// </summary>
        public enum ErrorType
        {
            /// <summary>
            /// Only None counts as valid input; Empty and InvalidText both make IsInputValid false.
            /// </summary>
            None,
            Empty,
            InvalidText
        }

        private ErrorType error;
        /// <summary>
        /// Raises IsInputValidChanged only when validity flips, so going from Empty to InvalidText
        /// raises nothing because both are invalid.
        /// </summary>
        private ErrorType Error
        {
            get => error;
            set
            {
                bool oldIsValid = IsInputValid;
                error = value;
                if (oldIsValid != IsInputValid)
                {
                    IsInputValidChanged(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Reflection Static Variables
        public static MethodInfo TryParse;
        protected string numberFormat;
        /// <summary>
        /// Matches any single character that is not allowed; protected so derived boxes can install
        /// their own rule.
        /// </summary>
        protected Regex nameRegex;
        #endregion

        #region Value Changed Class
        public class ValueChangedArgs : EventArgs
        {
            public readonly string OldValue;
            public readonly string NewValue;

            public ValueChangedArgs(string old, string new_)
            {
                OldValue = old;
                NewValue = new_;
            }
        }
        #endregion

        #region Properties
        public bool IsInputValid => Error == ErrorType.None;

        /// <summary>
        /// Stores the value first, then pushes it into Text, which also revalidates and restyles.
        /// </summary>
        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set
            {
                SetValueProperty(value);
                SetTextProperty(value);
            }
        }

        public string TextToolTip
        {
            get => (string)GetValue(TextToolTipProperty);
            set
            {
                // Null or empty input is ignored, so this setter cannot clear the tooltip text.
                if (!string.IsNullOrEmpty(value)) {
                    SetValue(TextToolTipProperty, value);
                    UpdateToolTip();
                }
            }
        }
        #endregion

        #region Events
        public event EventHandler<ValueChangedArgs> ValueChanged = (e, __) => { };
        public event EventHandler<EventArgs> IsInputValidChanged = (e, __) => { };
        /// <summary>
        /// True while OnValueChanged is attached: it starts true because the constructor attaches
        /// the handler, and Unloaded clears it.
        /// </summary>
        private bool valueChangeHooked = true;
        #endregion

        public NameBox()
        {
            // A match means at least one character outside letters, digits, underscore, hyphen and
            // whitespace; for example "my-name 1" passes and "a.b" fails.
            nameRegex = new Regex(@"[^a-zA-Z0-9_\-\s]");
            ToolTip = new ToolTip() { };
            MaxLines = 1;
            defaultForeground = new SolidColorBrush(NIGHT_COLOR);
            VerticalContentAlignment = VerticalAlignment.Center;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            TextAlignment = TextAlignment.Center;
            Focusable = true;
            Height = 23;
            enabledErrorColor = new SolidColorBrush(PRIMARY_RED_DARK_COLOR);
            disabledColor = new SolidColorBrush(GRAY_3_COLOR);
            disabledErrorColor = new SolidColorBrush(GRAY_1_COLOR);
            #region Event Handling
            GotKeyboardFocus += OnEditStart;
            LostKeyboardFocus += OnEditEnd;
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
            TextChanged += OnTextChanged;
            IsEnabledChanged += OnIsEnabledChanged;
            // Attached here so bindings to Value reach Text even before Loaded; OnLoaded only
            // reattaches after an Unloaded.
            AddPropertyChangeEvent(ValueProperty, OnValueChanged);
            #endregion
        }
        ~NameBox()
        {
            RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
        }

        #region Events Handling
        /// <summary>
        /// Method for adding a property change event handler to 
        /// a given DependencyProperty. Note that it is not intended
        /// for outside /coupling.
        /// </summary>
        protected void AddPropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            var descriptor = DependencyPropertyDescriptor.FromProperty(property, GetType());
            descriptor.AddValueChanged(this, handler);
        }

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
            // Selects all only when focus arrived with Tab held, so a mouse click places the caret
            // normally.
            if (e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                SelectAll();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Value may have changed while the handler was detached, so after reattaching, Value
            // is pushed back into Text and the border refreshed.
            if (!valueChangeHooked)
            {
                AddPropertyChangeEvent(ValueProperty, OnValueChanged);
                valueChangeHooked = true;
                UpdateErrorStatus(this, EventArgs.Empty);
            }
            UpdateToolTip();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
            valueChangeHooked = false;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Empty or invalid text leaves Value unchanged when focus is lost; valid text is
            // committed, which also re-applies it to Text.
            if (Error == ErrorType.None)
            {
                Value = Text;
            }
        }

        private void OnTextChanged(Action updater)
        {
            // Empty text stops here, so Value keeps its previous content and the colours, border
            // and tooltip are not refreshed. Invalid text still reaches the updater, so a user
            // edit copies it into Value while it is shown in error colours.
            Error = IsTextValid(Text);
            if (error == ErrorType.Empty) return;
            updater();
            UpdateForeground();
            UpdateBorderBrush();
            UpdateToolTip();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // User edits write Text into Value; SetTextProperty passes an empty updater instead.
            OnTextChanged(() => SetValueProperty(Text));
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            // Re-running the setter with the stored value pushes a change made by a binding into
            // Text; the setter's own write does not recurse because SetValueProperty detaches this
            // handler around it.
            Value = Value;
        }

        /// <summary>
        /// Method for removing a property change event handler to 
        /// a given DependencyProperty. Note that it is not intended
        /// for outside /coupling.
        /// </summary>
        protected void RemovePropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            var descriptor = DependencyPropertyDescriptor.FromProperty(property, GetType());
            descriptor.RemoveValueChanged(this, handler);
        }
        #endregion

        #region UI Error Customization
        /// <summary>
        /// Per-error messages that take priority over TextToolTip and the built-in messages in
        /// UpdateToolTip.
        /// </summary>
        private Dictionary<ErrorType, string> customErrorMsg = new Dictionary<ErrorType, string>();
        /// <summary>
        /// Sets a ToolTip message when the type is ocurring.
        /// Note that it has priority over TextToolTip.
        /// </summary>
        public void SetCustomErrorMsg(ErrorType type, string msg)
        {
            customErrorMsg[type] = msg;
        }
        #endregion

        #region UI Event Handling
        private void SetTextProperty(string value)
        {
            // A null value is shown as empty text.
            string text = value ?? string.Empty;
            // TextChanged is unhooked around the write so the new text is not copied back into
            // Value; validation and restyling run directly through the empty updater instead.
            TextChanged -= OnTextChanged;
            SetValue(TextProperty, text);
            OnTextChanged(() => { });
            TextChanged += OnTextChanged;
        }
        /// <summary>
        /// General method to handle requests to set value
        /// property. Note that this method handles calling
        /// the control setter and only setting the property
        /// if attempt was successful.
        /// </summary>
        private void SetValueProperty(string value)
        {
            // The old value is captured before the write so ValueChanged reports both previous and
            // new values; the event is raised even when they are equal.
            var args = new ValueChangedArgs(Value, value);
            RemovePropertyChangeEvent(ValueProperty, OnValueChanged);
            SetValue(ValueProperty, value);
            // The handler is reattached only while loaded, so an unloaded control stays detached
            // until OnLoaded.
            if (valueChangeHooked)
            {
                AddPropertyChangeEvent(ValueProperty, OnValueChanged);
            }
            ValueChanged(this, args);
        }
        /// <summary>
        /// Re-applies Value to Text to rerun validation, then refreshes the border; it has the
        /// event-handler shape so it can be hooked to events.
        /// </summary>
        protected void UpdateErrorStatus(object sender, EventArgs e)
        {
            SetTextProperty(Value);
            OnEditEnd();
        }
        /// <summary>
        /// Updates the underlying Border's BorderBrush to
        /// reflect error state.
        /// </summary>
        private void UpdateBorderBrush()
        {
            // The error border appears only when the box is unfocused, so it shows once editing
            // ends; ClearValue returns the brush to its style or default.
            if (!IsInputValid && !IsFocused)
            {
                BorderBrush = enabledErrorColor;
            }
            else
            {
                ClearValue(BorderBrushProperty);
            }
        }
        /// <summary>
        /// Updates the textbox's Foreground to reflect
        /// input validity state.
        /// </summary>
        private void UpdateForeground()
        {
            // Enabled and valid uses the default brush and enabled and invalid the enabled error
            // brush; when disabled, the two grey brushes separate valid from invalid.
            if (IsEnabled)
            {
                Foreground = IsInputValid ? defaultForeground : enabledErrorColor;
            }
            else
            {
                Foreground = IsInputValid ? disabledColor : disabledErrorColor;
            }
        }
        /// <summary>
        /// Updates ToolTip information to reflect current string
        /// input.
        /// </summary>
        private void UpdateToolTip()
        {
            ToolTip tip = ToolTip as ToolTip;
            // A custom message for the current error wins over everything else.
            if (customErrorMsg.ContainsKey(Error))
            {
                tip.Content = customErrorMsg[Error];
                return;
            }
            switch (Error)
            {
                case ErrorType.None:
                case ErrorType.Empty:
                    {
                        if (String.IsNullOrEmpty(TextToolTip))
                        {
                            tip.Content = Common.GetNameWithSpaceToolTip();
                        }
                        else
                        {
                            tip.Content = TextToolTip;
                        }
                        break;
                    }
                case ErrorType.InvalidText:
                    {
                        tip.Content = Prop.Invalid_characters;
                        break;
                    }
            }
        }
        /// <summary>
        /// Castable method to return a regex check upon a
        /// given string.
        /// </summary>
        public ErrorType IsTextValid(string text)
        {
            // Empty is checked first, so an empty string is reported as Empty rather than None.
            if (text.Length == 0) return ErrorType.Empty;
            if (nameRegex.IsMatch(text)) return ErrorType.InvalidText;
            return ErrorType.None;
        }
        #endregion
        /// <summary>
        /// Foreground colours depend on IsEnabled, so they are recomputed whenever it changes.
        /// </summary>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateForeground();
        }
    }
}
