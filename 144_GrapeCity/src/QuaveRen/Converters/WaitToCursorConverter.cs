/*
 * Shows the wait cursor while a bound flag is true and the arrow cursor while it is false. It is
 * one-way only, because ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace GrapeCity.QuaveRen.Converters
{
    public class WaitToCursorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                var isWaiting = (bool)value;
                return isWaiting ?  System.Windows.Input.Cursors.Wait: System.Windows.Input.Cursors.Arrow;
            }

            // Any value that is not a bool, including null, gives no cursor.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
