/*
 * Converts values written back from a binding target, turning null into AnnotationKind.None.
 */
using System;
using System.Windows.Data;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal partial class AnnotationKindDefaultConverter : IValueConverter
	{
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Any non-null value passes through unchanged and is not checked against the enum.
			return value ?? AnnotationKind.None;
		}
	}
}
