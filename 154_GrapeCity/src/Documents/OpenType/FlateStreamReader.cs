using System;
using System.IO;
using BitMiracle.LibJpeg.Classic;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.SixLabors.Metadata;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Decodes the baseline or progressive JPEG data of the DCTDecode filter into its colour
    /// components as they are coded (Y Cb Cr, YCCK, gray, RGB or CMYK), leaving the colour
    /// transform to the caller, through LibJpeg.Net. <see cref="q"/> tells whether the data has an
    /// Adobe APP14 marker, whose transform (0 none, 1 YCbCr, 2 YCCK) is <see cref="r"/>.i.
    /// </summary>
    internal class FlateStreamReader : IDisposable
    {
        private const int AdobeMarker = 0xEE; // APP14

        /// <summary>Whether the data has an Adobe APP14 marker.</summary>
        public bool q;

        /// <summary>The Adobe marker's values.</summary>
        public AdobeInfo r = new AdobeInfo();

        internal class AdobeInfo
        {
            /// <summary>The colour transform of the Adobe marker.</summary>
            public int i;
        }

        public FlateStreamReader(bool unused)
        {
        }

        /// <summary>Decodes the image: its components and the resolution of its JFIF header.</summary>
        public DecodedImage3 b(Stream stream, int width, int height, out ImageMetadataInfo metadata)
        {
            var cinfo = new jpeg_decompress_struct(new jpeg_error_mgr());
            cinfo.jpeg_save_markers(AdobeMarker, 0xFFFF);
            cinfo.jpeg_stdio_src(stream);
            cinfo.jpeg_read_header(true);
            foreach (var marker in cinfo.Marker_list)
            {
                var data = marker.Data;
                if (marker.Marker == AdobeMarker && data != null && data.Length >= 12 && data[0] == 'A' && data[1] == 'd' && data[2] == 'o' && data[3] == 'b' && data[4] == 'e')
                {
                    q = true;
                    r.i = data[11];
                }
            }
            // No colour conversion: the components come out as they are coded.
            cinfo.Out_color_space = cinfo.Jpeg_color_space;
            cinfo.jpeg_start_decompress();
            int components = cinfo.Output_components;
            int stride = cinfo.Output_width * components;
            var pixels = new byte[stride * cinfo.Output_height];
            var row = new byte[1][] { new byte[stride] };
            while (cinfo.Output_scanline < cinfo.Output_height)
            {
                int y = cinfo.Output_scanline;
                if (cinfo.jpeg_read_scanlines(row, 1) <= 0)
                    break;
                Buffer.BlockCopy(row[0], 0, pixels, y * stride, stride);
            }
            cinfo.jpeg_finish_decompress();

            metadata = new ImageMetadataInfo();
            if (cinfo.X_density > 0 && cinfo.Y_density > 0)
            {
                if (cinfo.Density_unit == DensityUnit.DotsInch)
                {
                    metadata.l = PixelResolutionUnit.PixelsPerInch;
                    metadata.j = cinfo.X_density;
                    metadata.k = cinfo.Y_density;
                }
                else if (cinfo.Density_unit == DensityUnit.DotsCm)
                {
                    metadata.l = PixelResolutionUnit.PixelsPerCentimeter;
                    metadata.j = cinfo.X_density;
                    metadata.k = cinfo.Y_density;
                }
            }
            return new DecodedImage3(components, pixels, stride);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A decoded image: h components a pixel, rows of stride bytes.</summary>
    internal class DecodedImage3
    {
        /// <summary>The number of components a pixel.</summary>
        public readonly int h;
        private readonly byte[] m_Data;
        private readonly int m_Stride;

        public DecodedImage3(int components, byte[] data, int stride)
        {
            h = components;
            m_Data = data;
            m_Stride = stride;
        }

        /// <summary>The pixel data and the length of a row in bytes.</summary>
        public void c(out byte[] data, out int stride)
        {
            data = m_Data;
            stride = m_Stride;
        }
    }

    /// <summary>The YCbCr to RGB (JFIF, ITU-R BT.601) conversion of JPEG data.</summary>
    internal static class YccConverter
    {
        private static int Clamp(int v) => v < 0 ? 0 : v > 255 ? 255 : v;

        /// <summary>YCbCr to RGB.</summary>
        public static void e(int y, int cb, int cr, out int red, out int green, out int blue)
        {
            cb -= 128;
            cr -= 128;
            red = Clamp(y + ((91881 * cr + 32768) >> 16));
            green = Clamp(y - ((22554 * cb + 46802 * cr - 32768) >> 16));
            blue = Clamp(y + ((116130 * cb + 32768) >> 16));
        }

        /// <summary>YCCK to CMY (K is kept by the caller): the inverse of the RGB of the YCbCr part.</summary>
        public static void d(int y, int cb, int cr, int k, out int cyan, out int magenta, out int yellow)
        {
            e(y, cb, cr, out int red, out int green, out int blue);
            cyan = 255 - red;
            magenta = 255 - green;
            yellow = 255 - blue;
        }
    }
}
