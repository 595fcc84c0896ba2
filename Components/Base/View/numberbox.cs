/*
 * Closes the generic number boxes over int, double and decimal so XAML can use them as ordinary,
 * non-generic controls.
 */
namespace Components.Base.View
{
    public class NumberBox : GenericNumberBox<int> { }

    public class DoubleNumberBox : GenericDecimalNumberBox<double> { }

    public class DecimalNumberBox : GenericDecimalNumberBox<decimal> { }
}
