/*
 * Passes the annotation kind between view and model unchanged, except that AnnotationKind.None
 * shows as no selection (null) and a null coming back from the view becomes None again.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.QuaveRen.Converters
{
    internal class SelectedAnnotationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AnnotationKind && (AnnotationKind)value == AnnotationKind.None)
            {
                return null;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ?? AnnotationKind.None;
        }
    }
}
