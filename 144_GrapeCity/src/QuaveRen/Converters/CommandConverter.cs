/*
 * Converts a bound viewer-command object into a CommandAdapter that WPF controls can bind to, and
 * the conversion runs one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace GrapeCity.QuaveRen.Converters
{
    public class CommandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is GrapeCity.Viewer.Common.ICommand)
            {
                GrapeCity.Viewer.Common.ICommand command = (GrapeCity.Viewer.Common.ICommand)value;
                return new CommandAdapter(command);
            }
            // Any value that is not a viewer command yields null rather than an error, and that
            // includes null itself.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
