using System;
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
            // parameter "0.5" gives 100.
            Double.TryParse(value?.ToString(), out var originValue);
            Double.TryParse(parameter?.ToString(), out var multiplier);

            return originValue * multiplier;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion Methods (Funcs)
    }
}
