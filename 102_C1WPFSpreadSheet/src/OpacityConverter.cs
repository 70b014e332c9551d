using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Converts a Boolean to its corresponding Opacity value.
    /// This class is used in <see cref="C1ScrollViewer" /> styles.
    /// </summary>
    public class OpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True gives 1 and false gives 0, both as a boxed double. A null or non-bool value throws
            // on the cast.
            return (bool)value ? 1.0 : 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
