using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Converters
{
    /// <summary>
    /// Convertor for <see cref="ErrorInfo.Level"/> to <see cref="BitmapImage"/>.
    /// </summary>
    public sealed class ErrorInfoIconConverter : IValueConverter
    {
        #region Implementation of IValueConverter
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns><see cref="BitmapImage"/> of image Info, Attention or Error.</returns>
        /// <param name="parameter">Not suppoted.</param>
        /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every branch below assigns this, so it is never read unset.
            UnmanagedMemoryStream image;

            // Values of any other type, including null, fall through to the error icon.
            if (value is ErrorInfo.Level)
            {
                var level = (ErrorInfo.Level)value;
                switch (level)
                {
                    case ErrorInfo.Level.Info:
                        image = Viewer.Wpf.WpfResources.Info;
                        break;
                    case ErrorInfo.Level.Warning:
                        image = Viewer.Wpf.WpfResources.Attention;
                        break;
                    // Error and any level not listed also show the error icon.
                    default:
                        image = Viewer.Wpf.WpfResources.Error;
                        break;
                }
            }
            else
            {
                image = Viewer.Wpf.WpfResources.Error;
            }

            // A new image is built on every call, so each binding gets its own instance.
            var src = new BitmapImage();
            // If the resource is null, an uninitialized BitmapImage is returned and nothing is
            // shown.
            if (image != null)
            {
                src.BeginInit();
                // OnLoad reads the whole resource stream during EndInit, so the image does not
                // depend on the stream later.
                src.CacheOption = BitmapCacheOption.OnLoad;
                src.StreamSource = image;
                src.EndInit();
            }

            return src;
        }

        /// <summary>
        /// Works as <see cref="Convert(object,System.Type,object,System.Globalization.CultureInfo)"/>.
        /// </summary>
        /// <returns><see cref="BitmapImage"/> of image Info, Attention or Error.</returns>
        /// <param name="parameter">Not suppoted.</param>
        /// <param name="value">The target property as the source of the binding.</param><param name="targetType">The type of the object to convert to.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way; UnsetValue tells the binding that no source value is
            // produced.
            return System.Windows.DependencyProperty.UnsetValue;
        }
        #endregion
    }
}
