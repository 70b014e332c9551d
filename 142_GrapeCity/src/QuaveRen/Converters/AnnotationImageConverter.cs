/*
 * ConvertBack ignores its value, target type, parameter and culture, and always returns null for
 * whatever the binding hands back.
 */
using System;
using System.Windows.Data;
using GrapeCity.QuaveRen.Viewer.Wpf.Model;
using GrapeCity.QuaveRen.Viewer.Wpf.Model.Annotations;
using GrapeCity.QuaveRen.Viewer.Wpf.Tools;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.QuaveRen.Converters
{
    internal class AnnotationImageConverter : IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
