/*
 * Translates between the model's ZoomMode and the multi-page view's ViewMode: Custom zoom maps to
 * ViewMode.Zoom, and every other zoom mode maps to ScaleToFit.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.Viewer.Common.Model;
using ZoomMode = GrapeCity.Viewer.Common.Model.ZoomMode;

namespace GrapeCity.QuaveRen.Converters
{
    public sealed class ZoomModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var zoomMode = (ZoomMode)value;
            return zoomMode == ZoomMode.Custom
                ? ViewMode.Zoom
                : ViewMode.ScaleToFit;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var viewMode = (ViewMode)value;
            // The mapping back loses detail: ScaleToFit always returns FitWholePage, so after a
            // round trip any non-Custom zoom mode ends up as FitWholePage.
            return viewMode == ViewMode.ScaleToFit
                ? ZoomMode.FitWholePage
                : ZoomMode.Custom;
        }
    }
}
