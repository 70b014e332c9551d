/*
 * Turns a viewer-model Size into a WPF Size by multiplying both sides by 96, the number of WPF
 * device-independent units per inch. For example, 8.5 x 11 becomes 816 x 1056. The conversion is
 * one-way: ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GrapeCity.Viewer.Common;
using SizeF = System.Drawing.SizeF;

namespace GrapeCity.QuaveRen.Converters
{
    public class SizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var size = (GrapeCity.Viewer.Common.Size)value; 
            return new System.Windows.Size(size.Width * 96, size.Height * 96);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
