/*
 * Presents an IPv4 address as four small digit boxes separated by read-only dots inside a bordered
 * one-row grid. The Address dependency property is the joined text of the cells: setting it splits
 * a matching string into the cells, and every cell edit writes the rejoined cell texts back
 * through SetCurrentValue. Each cell checks its own text against a regex and the 0 to 255 range,
 * with AcceptMask allowing a lone asterisk. The whole box is valid only when every cell is;
 * otherwise the border turns red and a tooltip appears. Descriptor handlers catch property changes
 * that bypass the CLR setters and re-run those setters; they are attached in the constructor,
 * re-attached on Loaded and removed on Unloaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Text.RegularExpressions;
using Components.Base.Util;
using Res = Components.Base.Properties.Resources;
using System.ComponentModel;

namespace Components.Base.View
{
    /// <summary>
    /// Number box tailored to hold IPv4 addresses.
    /// </summary>
    public class IPv4NumberBox : Border
    {
        #region Columns Definitions
        private Grid grid = new Grid();
        #endregion
        #region Calling UI
        private ToolTip toolTip = new ToolTip();
        #endregion
        #region Cells
        /// <summary>
        /// Holds the four cells in left-to-right order; cell i carries the i-th dot-separated part
        /// of Address.
        /// </summary>
        private List<CellNumberBox> cells = new List<CellNumberBox>();
        /// <summary>
        /// Private type tailored to hold the little
        /// number boxes that require.
        /// </summary>
        private class CellNumberBox : TextBox
        {
            #region Constraints
            /// <summary>
            /// Bounds used by IsNumberValid; Max also sizes each cell through its initial text and
            /// builds the default address.
            /// </summary>
            private static int Min = 0;
            public static int Max = 255;
            #endregion
            #region Validations
            public bool IsInputValid { get; private set; }
            #endregion
            #region Matching
            private bool acceptMask = false;
            private Regex numberRegex;
            /// <summary>
            /// Changing the mask swaps the regex and revalidates the current text immediately, so a
            /// cell holding "*" becomes invalid as soon as the mask is turned off.
            /// </summary>
            public bool AcceptMask
            {
                get => acceptMask;
                set
                {
                    acceptMask = value;
                    numberRegex = AcceptMask ? new Regex(@"^([0-9]{1,3}|\*)$") : new Regex(@"^[0-9]{1,3}$");
                    IsInputValid = IsTextValid(Text) && ((AcceptMask && Text == "*") || IsNumberValid(Text)); // cause revalidation
                }
            }
            /// <summary>
            /// Exposed so the outer control can compose its whole-address regex from the cells'
            /// patterns.
            /// </summary>
            public string RegexPattern
            {
                get => numberRegex.ToString();
            }
            #endregion
            #region Event Handling
            /// <summary>
            /// Starts with an empty handler so it can be raised without a null check.
            /// </summary>
            public event EventHandler<EventArgs> ValueChanged = (e, __) => { };
            #endregion
            /// <summary>
            /// Text restored when an edit produces text the regex rejects.
            /// </summary>
            private string lastValidInput = "0";
            /// <summary>
            /// The mask must be set before TextChanged is hooked and Text assigned, because the
            /// handler relies on the regex. Assigning "255" sets MaxLength to 3, the width of the
            /// widest octet.
            /// </summary>
            public CellNumberBox()
            {
                AcceptMask = false;
                TextChanged += OnTextChanged;
                Text = Max.ToString();
                MaxLength = Text.Length;
            }
            /// <summary>
            /// Selecting everything on focus lets typing replace the whole octet.
            /// </summary>
            protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
            {
                base.OnGotKeyboardFocus(e);
                this.SelectAll();
            }
            protected override void OnLostFocus(RoutedEventArgs e)
            {
                base.OnLostFocus(e);
                // Strips leading zeros once editing ends, for example "007" becomes "7"; a mask
                // asterisk or an out-of-range value is left as typed.
                if (IsInputValid && IsNumberValid(Text))
                {
                    Text = int.Parse(Text).ToString();
                }
            }
            /// <summary>
            /// Keeps two checks apart. Text matching the regex is kept even when out of range, so
            /// "300" stays visible but marks the cell invalid. Text failing the regex, such as
            /// "1a", is replaced by the last kept text.
            /// </summary>
            private void OnTextChanged(object sender, TextChangedEventArgs e)
            {
                bool isTextValid = IsTextValid(Text);
                IsInputValid = isTextValid;
                // a lone mask character skips the range check
                if(!(AcceptMask && Text == "*"))
                {
                    IsInputValid &= IsNumberValid(Text);
                }
                // keep valid input, revert invalid input
                if (isTextValid || Text.Length == 0)
                {
                    // save up
                    lastValidInput = Text;
                } else
                {
                    // clean out junk
                    int newIndex = CaretIndex;
                    if (Text.Length == 0)
                    {
                        ++newIndex;
                    }
                    else if (newIndex != 0)
                    {
                        // Moves the caret back one place so it sits where the rejected character
                        // was typed: typing "a" after "12" gives "12a" with caret 3, which is
                        // restored to "12" with caret 2.
                        --newIndex;
                    }
                    // Assigning Text re-enters this handler with the restored text, which passes
                    // and raises ValueChanged; the outer call then raises it again below.
                    Text = lastValidInput;
                    CaretIndex = newIndex;
                }
                // Raised for every text change, rejected ones included, so the parent recomputes
                // validity and Address each time.
                ValueChanged(this, new EventArgs());
            }
            /// <summary>
            /// Parses with the invariant culture and accepts only Min to Max inclusive, so "255" is
            /// valid and "256" is not.
            /// </summary>
            public bool IsNumberValid(string text)
            {
                int value = 0;
                return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && value >= Min && value <= Max;
            }
            /// <summary>
            /// Empty text never matches, whatever the mask.
            /// </summary>
            public bool IsTextValid(string text)
            {
                return text.Length > 0 && numberRegex.IsMatch(text);
            }
        }
        #endregion
        #region Building UI
        /// <summary>
        /// Constructs a little cell number box.
        /// </summary>
        private static CellNumberBox CreateCellNumberBox()
        {
            return new CellNumberBox()
            {
                BorderThickness = new Thickness(1),
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
            };
        }
        /// <summary>
        /// Constructs a dot UI element to be placed between cells.
        /// </summary>
        private static TextBox CreateDot()
        {
            // Read-only and skipped by Tab, so it matches the cells visually while Tab moves
            // straight from one cell to the next.
            return new TextBox()
            {
                Text = ".",
                IsReadOnly = true,
                BorderThickness = new Thickness(0),
                Margin = new Thickness(5, 0, 5, 0),
                Padding = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                IsTabStop = false
            };
        }
        /// <summary>
        /// Helper for setting column and row of an element
        /// and adding it to the grid.
        /// </summary>
        private void AddUIElement(int row, int col, UIElement element)
        {
            grid.Children.Add(element);
            Grid.SetRow(element, row);
            Grid.SetColumn(element, col);
        }
        #endregion
        #region Events Handling
        /// <summary>
        /// Method for adding a property change event handler to
        /// a given DependencyProperty. Note that it is not intended
        /// for outside /coupling.
        /// </summary>
        protected void AddPropertyChangeEvent(DependencyProperty property, EventHandler handler)
        {
            // Uses the descriptor for the runtime type, so the handler fires for any change to the
            // property on this instance, including those made by bindings or SetValue, which skip
            // the CLR setter.
            var descriptor = DependencyPropertyDescriptor.FromProperty(property, GetType());
            descriptor.AddValueChanged(this, handler);
        }
        private void OnAddressChanged(object sender, EventArgs e)
        {
            // Re-running the CLR setter with the stored value copies it into the cells and
            // refreshes the border, which a binding update alone would not do.
            Address = Address;
        }

        private void OnAcceptMaskChanged(object sender, EventArgs e)
        {
            // Same re-run for the mask, pushing it into each cell.
            AcceptMask = AcceptMask;
        }
        private void OnCellValueChanged(object sender, EventArgs e)
        {
            UpdateBorder();
            // SetCurrentValue publishes the joined cell text while leaving any binding on Address
            // in place. That change triggers OnAddressChanged, whose setter ignores text of the
            // wrong shape, such as "1..2.3" with an empty cell. IsInputValidChanged is raised on
            // every cell edit, whether or not validity changed.
            SetCurrentValue(AddressProperty, GetAddress());
            this.IsInputValidChanged(this, EventArgs.Empty);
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
        #region Expressions Handling
        private Regex Validator
        {
            get
            {
                var patterns = new List<string>();
                cells.ForEach(cell =>
                {
                    string pattern = cell.RegexPattern;
                    pattern = pattern.Replace("^", string.Empty).Replace("$", string.Empty);
                    patterns.Add(pattern);
                });
                return new Regex("^" + string.Join(@"\.", patterns) + "$");
            }
        }
        #endregion
        #region Valid Input Handling
        public bool IsInputValid
        {
            get => cells.All(cell => cell.IsInputValid);
        }
        public event EventHandler<EventArgs> IsInputValidChanged = (e, __) => { };
        #endregion
        #region AcceptMask
        public static readonly DependencyProperty AcceptMaskProperty = DependencyProperty.Register(
                nameof(AcceptMask),
                typeof(bool),
                typeof(IPv4NumberBox),
                new PropertyMetadata(false)
            );
        public bool AcceptMask
        {
            get => (bool)GetValue(AcceptMaskProperty);
            // Cells get the new mask before the property is stored and the border refreshed, so
            // UpdateBorder sees validity under the new regex.
            set
            {
                cells.ForEach(cell => cell.AcceptMask = value);
                SetValue(AcceptMaskProperty, value);
                UpdateBorder();
            }
        }
        #endregion
        #region Address
        /// <summary>
        /// The default puts Max in each of the four parts, giving 255.255.255.255.
        /// </summary>
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
                nameof(Address),
                typeof(string),
                typeof(IPv4NumberBox),
                new PropertyMetadata($"{CellNumberBox.Max}.{CellNumberBox.Max}.{CellNumberBox.Max}.{CellNumberBox.Max}")
            );
        public string Address
        {
            get => GetValue(AddressProperty) as string;
            set
            {
                // Null or text not matching Validator is dropped silently, leaving cells and
                // property unchanged. A match always has four parts, so numbers lines up with
                // cells. Each cell assignment raises that cell's ValueChanged, which rewrites
                // Address from the cells during the loop; the final SetValue stores the full
                // input.
                if (value == null) return;
                if (!Validator.IsMatch(value)) return;
                var numbers = value.Split('.').ToList();
                for (int i = 0; i < numbers.Count; ++i)
                {
                    cells[i].Text = numbers[i];
                }
                SetValue(AddressProperty, value);
                UpdateBorder();
            }
        }
        #endregion
        #region Border Handling
        /// <summary>
        /// The red border and tooltip appear exactly when some cell is invalid.
        /// </summary>
        private void UpdateBorder()
        {
            if (IsInputValid)
            {
                this.BorderBrush = Brushes.Transparent;
                ToolTip = null;
            }
            else
            {
                this.BorderBrush = Brushes.Red;
                ToolTip = toolTip;
            }
        }
        #endregion
        #region Initialization
        private static int CellsCount = 4;
        /// <summary>
        /// SetupGrid must run before the mask and address are applied, because both setters and
        /// Validator iterate the cells. The handlers are attached only after those initial
        /// assignments.
        /// </summary>
        public IPv4NumberBox()
        {
            Child = grid;
            Margin = new Thickness(0);
            this.BorderThickness = new Thickness(1);
            toolTip.Content = Res.IPNumberBox_Invalid;
            SetupGrid();
            AcceptMask = (bool)AcceptMaskProperty.DefaultMetadata.DefaultValue;
            Address = AddressProperty.DefaultMetadata.DefaultValue as string;
            AddPropertyChangeEvent(AddressProperty, OnAddressChanged);
            AddPropertyChangeEvent(AcceptMaskProperty, OnAcceptMaskChanged);
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }
        /// <summary>
        /// Removing before adding keeps exactly one copy of each handler, whether or not an earlier
        /// attachment is still present. The two checks then resync the cells with property values
        /// that may have changed while the handlers were detached.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            RemovePropertyChangeEvent(AddressProperty, OnAddressChanged);
            RemovePropertyChangeEvent(AcceptMaskProperty, OnAcceptMaskChanged);
            AddPropertyChangeEvent(AddressProperty, OnAddressChanged);
            AddPropertyChangeEvent(AcceptMaskProperty, OnAcceptMaskChanged);
            if (cells.Any(cell => cell.AcceptMask != AcceptMask)) AcceptMask = AcceptMask;
            if (GetAddress() != Address) Address = Address;
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            RemovePropertyChangeEvent(AddressProperty, OnAddressChanged);
            RemovePropertyChangeEvent(AcceptMaskProperty, OnAcceptMaskChanged);
        }
        ~IPv4NumberBox()
        {
            RemovePropertyChangeEvent(AddressProperty, OnAddressChanged);
            RemovePropertyChangeEvent(AcceptMaskProperty, OnAcceptMaskChanged);
        }
        /// <summary>
        /// Builds 2*CellsCount-1 = 7 columns: even indexes hold cells and odd ones hold dots capped
        /// at 15 units wide.
        /// </summary>
        private void SetupGrid()
        {
            grid.RowDefinitions.Add(new RowDefinition());
            int dotsCount = CellsCount - 1;
            for (int i = 0; i < CellsCount + dotsCount; ++i)
            {
                var def = new ColumnDefinition();
                if (i % 2 != 0)
                {
                    def.MaxWidth = 15;
                }
                grid.ColumnDefinitions.Add(def);
            }
            for (int i = 0; i < CellsCount; ++i)
            {
                CellNumberBox cell = CreateCellNumberBox();
                cell.ValueChanged += OnCellValueChanged;
                cells.Add(cell);
            }
            for (int i = 0; i < dotsCount; ++i)
            {
                // Cell i goes to column 2i and its dot to 2i+1 for the first three cells; the last
                // cell has no following dot and is placed after the loop.
                int col = i * 2;
                AddUIElement(0, col + 0, cells[i]);
                AddUIElement(0, col + 1, CreateDot());
            }
            // add last cell stride
            AddUIElement(0, grid.ColumnDefinitions.Count - 1, cells.Last());
        }
        #endregion
        #region Query
        /// <summary>
        /// Joins raw cell texts without validation, so it can return incomplete or out-of-range
        /// text such as "10..0.300".
        /// </summary>
        private string GetAddress()
        {
            List<string> values = new List<string>();
            cells.ForEach(cell => values.Add(cell.Text));
            return string.Join(".", values);
        }
        #endregion
    }
}
