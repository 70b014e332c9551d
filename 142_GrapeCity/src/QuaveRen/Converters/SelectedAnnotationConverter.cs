/*
 * ConvertBack passes any non-null value through unchanged and turns null into AnnotationKind.None,
 * so the source never receives null.
 */
using System;
using System.Windows.Data;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.QuaveRen.Converters
{
    internal class SelectedAnnotationConverter : IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value ?? AnnotationKind.None;
        }
    }
}
