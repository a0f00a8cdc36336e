/*
 * Maps the update window's state to a taskbar progress state. The static using lets the bare names
 * below refer to TaskbarItemProgressState members.
 */
using System;
using System.Windows;
using System.Windows.Data;

using static System.Windows.Shell.TaskbarItemProgressState;

namespace HeicConverter.Converters
{
    public sealed class UpdateWindowStateConverter : IValueConverter
    {
        #region Methods (Funcs)

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is Windows.UpdateWindowState state))
            {
                return null;
            }

            // Checking and verifying have no measurable progress, so the taskbar shows an
            // indeterminate bar.
            if (state == Windows.UpdateWindowState.Checking || state == Windows.UpdateWindowState.Verifying)
            {
                return Indeterminate;
            }

            if (state == Windows.UpdateWindowState.Downloading)
            {
                return Normal;
            }

            if (state == Windows.UpdateWindowState.ErrorOccurred)
            {
                return Error;
            }

            // NoUpdates and UpdateAvailable reach this line and clear the taskbar progress; a
            // non-state value has already returned null.
            return None;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion Methods (Funcs)
    }
}
