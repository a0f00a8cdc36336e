/*
 * Inverts a Boolean into visibility: true collapses the element, while false or null shows it.
 * ConvertBack returns UnsetValue, so it works one way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace HeicConverter.Converters
{
    public sealed class BoolToInvisibleConverter : IValueConverter
    {
        #region Methods (Funcs)

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value that is not a Boolean throws InvalidCastException here.
            return value != null && (Boolean)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion Methods (Funcs)
    }
}
