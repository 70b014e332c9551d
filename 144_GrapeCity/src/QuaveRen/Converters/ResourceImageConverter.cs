/*
 * Turns a bound Stream into a WPF BitmapImage for display. A null value yields an empty
 * BitmapImage that was never initialised, not null.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace GrapeCity.QuaveRen.Converters
{
    public sealed class ResourceImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a Stream or null, because any other type fails this cast.
            var stream = (Stream)value;

            var bmp = new BitmapImage();
            if (stream != null)
            {
                bmp.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the picture no longer depends
                // on the stream afterwards.
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.StreamSource = stream;
                bmp.EndInit();
            }

            return bmp;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
