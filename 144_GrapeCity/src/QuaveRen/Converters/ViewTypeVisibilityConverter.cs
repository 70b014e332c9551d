/*
 * Shows or collapses an element depending on whether the bound ViewType agrees with the
 * ConverterParameter about being SinglePage.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Converters
{
    public sealed class ViewTypeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var viewType = (ViewType)value;
            // The result is Visible when the value and the parameter both name SinglePage, or, by
            // the next check, when neither does. For example, value SinglePage with parameter
            // "singlepage" is Visible, but the same value with no parameter is Collapsed.
            if (viewType == ViewType.SinglePage && IsSinglePage(parameter))
            {
                return Visibility.Visible;
            }
            if (viewType != ViewType.SinglePage && !IsSinglePage(parameter))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static bool IsSinglePage(object parameter)
        {
            // A missing parameter counts as not single page, so without one the element shows for
            // every view type except SinglePage.
            if (parameter is null)
            {
                return false;
            }

            try
            {
                // Parsing ignores case. A FormatException from it is rethrown with a message that
                // names the ConverterParameter as the source.
                var paramViewType = (ViewType)Enum.Parse(typeof(ViewType), parameter.ToString(), true);
                return paramViewType == ViewType.SinglePage;
            }
            catch (FormatException ex)
            {
                throw new FormatException("Invalid ViewType specified as the ConverterParameter.", ex);
            }
        }
    }
}
