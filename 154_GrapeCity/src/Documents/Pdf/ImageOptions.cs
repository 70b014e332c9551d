/*
 * Holds image-encoding settings in four private fields, each starting from its own default
 * constant. Reset restores those defaults, and AssignFrom copies every field from another
 * instance. The obsolete boolean property is a view of Format, and JpegQuality rejects values
 * outside 0..100.
 */
using System;
using System.Drawing.Imaging;
using System.Linq;

namespace GrapeCity.Documents.Pdf
{
    public class ImageOptions
    {
        public enum ImageFormat
        {
            Auto = 0,
            Jpeg = 1,
            Raw = 2,
        }

        /// <summary>
        /// The field initializers and Reset both use these defaults, so changing one here changes
        /// both.
        /// </summary>
        private const int DEF_JpegQuality = 75;
        private const byte DEF_AlphaThreshold = 255;
        private const bool DEF_CompressColors = false;
        private const ImageFormat DEF_Format = ImageFormat.Auto;

        private int _jpegQuality = DEF_JpegQuality;
        private byte _alphaThreshold = DEF_AlphaThreshold;
        private bool _compressColors = DEF_CompressColors;
        private ImageFormat _format = DEF_Format;

        public void Reset()
        {
            _jpegQuality = DEF_JpegQuality;
            _alphaThreshold = DEF_AlphaThreshold;
            _compressColors = DEF_CompressColors;
            _format = DEF_Format;
        }

        /// <summary>
        /// A null source throws on the first field access, so no fields are copied.
        /// </summary>
        public void AssignFrom(ImageOptions source)
        {
            _jpegQuality = source._jpegQuality;
            _alphaThreshold = source._alphaThreshold;
            _compressColors = source._compressColors;
            _format = source._format;
        }

        public ImageFormat Format
        {
            get { return _format; }
            set { _format = value; }
        }


        [Obsolete("Use Format instead.")]
        public bool SaveAllImagesAsJpeg
        {
            get { return _format == ImageFormat.Jpeg; }
            // Setting true forces Jpeg. Setting false reverts to the default only when the format
            // is currently Jpeg, so Raw stays Raw.
            set { _format = value ? ImageFormat.Jpeg : (_format == ImageFormat.Jpeg ? DEF_Format : _format); }
        }

        /// <summary>
        /// 0..100
        /// </summary>
        public int JpegQuality
        {
            get
            {
                return _jpegQuality;
            }
            set
            {
                // Both ends are inclusive: 0 and 100 are stored, while -1 or 101 throw and leave
                // the previous value in place.
                if (value < 0 || value > 100)
                {
                    throw new Exception("Invalid value (must be from 0 to 100)");
                }
                _jpegQuality = value;
            }
        }

        public byte AlphaThreshold
        {
            get { return _alphaThreshold; }
            set
            {
                _alphaThreshold = value;
            }
        }

        public bool CompressColors
        {
            get { return _compressColors; }
            set { _compressColors = value; }
        }

    }
}
