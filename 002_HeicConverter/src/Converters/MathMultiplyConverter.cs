using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace HeicConverter.Converters
{
    public sealed class MathMultiplyConverter : IValueConverter
    {
        #region Methods (Funcs)

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // A failed parse leaves 0, so missing or non-numeric input yields 0. Example: 200 with
            // parameter "0.5" gives 100. The parameter is written in XAML, so it is read in the
            // invariant culture whatever the system's decimal separator.
            Double.TryParse(value?.ToString(), out var originValue);
            Double.TryParse(System.Convert.ToString(parameter, CultureInfo.InvariantCulture), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var multiplier);

            return originValue * multiplier;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion Methods (Funcs)
    }
}
