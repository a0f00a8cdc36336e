/*
 * Shows an element when the bound value equals the converter parameter, as when a value matches
 * one chosen enum member.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace HeicConverter.Converters
{
    public sealed class EnumToVisibleConverter : IValueConverter
    {
        #region Methods (Funcs)

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return null;
            }

            // Equals on a boxed enum is false for a parameter of another type, such as a plain
            // string, so the parameter must be the enum value itself. Null input returns null
            // instead of a visibility.
            return value.Equals(parameter)
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion Methods (Funcs)
    }
}
