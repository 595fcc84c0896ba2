/*
 * Adds a decimal-places limit to the generic number box. Precision is an int dependency property
 * that defaults to 2. When Precision changes, the accepted-text pattern, parse style and display
 * format are rebuilt, and the text is then rewritten from Value so it is checked again. A
 * Precision of 0 falls back to the base integer rules.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;

namespace Components.Base.View
{
    public class GenericDecimalNumberBox<T> : GenericNumberBox<T> where T : struct, IComparable, IFormattable
    {
        #region - Dependency Properties -

        public static readonly DependencyProperty PrecisionProperty;

        public int Precision
        {
            get
            {
                return (int)GetValue(PrecisionProperty);
            }
            set
            {
                // Negative precision is stored as 0, which selects the integer rules in
                // UpdateNumberRegex.
                if (value < 0)
                {
                    value = 0;
                }

                SetValue(PrecisionProperty, value);
            }
        }

        #endregion

        #region - Static -

        static GenericDecimalNumberBox()
        {
            // Registered in the static constructor, so each closed type such as DoubleNumberBox
            // gets its own property with a default of two decimals.
            PrecisionProperty = DependencyProperty.Register("Precision", typeof(int), typeof(GenericDecimalNumberBox<T>), new PropertyMetadata(2));
        }

        #endregion

        #region - Constructor / Destructor -

        public GenericDecimalNumberBox()
        {
            AddPropertyChangeEvent(PrecisionProperty, OnPrecisionChanged);
        }

        ~GenericDecimalNumberBox()
        {
            RemovePropertyChangeEvent(PrecisionProperty, OnPrecisionChanged);
        }

        #endregion - Constructor / Destructor -

        #region - Private Methods -

        private void OnPrecisionChanged(object sender, EventArgs e)
        {
            UpdateNumberRegex();
            // Rewrites Text from Value so the shown digits match the new format; for example 1.5
            // becomes "1.50" at Precision 2.
            UpdateErrorStatus(sender, e);
        }

        protected override void UpdateNumberRegex()
        {
            if (Precision > 0)
            {
                // With Precision 2 the pattern is ^-?\d*\.?\d{0,2}$, which accepts partial input
                // such as "-", "12." or ".5" while typing, and numberFormat becomes "0.00".
                string precisionPattern = "{0," + Precision.ToString() + "}";
                string pattern = @"^-?\d*\.?\d" + precisionPattern + "$";
                numberRegex = new Regex(pattern);
                numberStyles = NumberStyles.Float;
                numberFormat = "0.";

                for (int i = 0; i < Precision; i++)
                {
                    numberFormat += "0";
                }
            }
            else
            {
                // The base rules accept only integers, parse with NumberStyles.Integer and format
                // with "0".
                base.UpdateNumberRegex();
            }
        }

        #endregion
    }
}
