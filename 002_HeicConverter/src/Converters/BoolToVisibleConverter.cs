/*
 * Maps a Boolean to visibility: true shows the element, while false or null collapses it; it
 * converts one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace HeicConverter.Converters
{
    public sealed class BoolToVisibleConverter : IValueConverter
    {
        #region Methods (Funcs)

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value that is not a Boolean throws InvalidCastException.
            return value != null && (Boolean)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion Methods (Funcs)
    }
}
