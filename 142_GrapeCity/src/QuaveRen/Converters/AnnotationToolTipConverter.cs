/*
 * ConvertBack throws NotSupportedException for every input, so this converter can only be used in
 * the source-to-target direction.
 */
using System;
using System.Windows.Data;
using GrapeCity.QuaveRen.Properties;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.QuaveRen.Converters
{
    internal class AnnotationToolTipConverter : IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
