/*
 * Shows an element only when a bound Boolean equals the Boolean passed as the converter parameter;
 * it converts one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace HeicConverter.Converters
{
    public sealed class BoolCompareToVisibleConverter : IValueConverter
    {
        #region Methods (Funcs)

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            var val = value as Boolean?;
            // The parameter must be a boxed Boolean. Text such as "True" yields null here, and
            // null matches only a null value.
            var check = parameter as Boolean?;

            return (val == check) ? Visibility.Visible : Visibility.Collapsed;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion Methods (Funcs)
    }
}
