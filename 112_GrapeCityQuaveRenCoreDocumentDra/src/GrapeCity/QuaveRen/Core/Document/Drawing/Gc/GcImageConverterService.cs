/*
 * Converts an image stream into one of the caller's allowed formats. It first reads the header to
 * detect the format. A format that is already allowed is passed through, except that a JPEG with
 * fixRotation set is re-encoded when its orientation needs adjusting. Metafiles can only become
 * PNG, through the optional injected converter or else built-in rasterization, with fonts supplied
 * through DocumentFontsAdapter. Any other image is decoded and saved in the first allowed format.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi;
using GrapeCity.QuaveRen.Core.Document.Utility;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;
using ImageFormat = GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat;
using DocumentFont = GrapeCity.QuaveRen.Document.Drawing.Font;
using DocumentFontStyle = System.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
    /// <inheritdoc />
    public sealed class GcImageConverterService : IImageConverterService
    {
        private readonly IDocumentFontsFactory _fontsFactory;
        /// <summary>
        /// Stays null when the single-argument constructor is used, so metafiles then go straight
        /// to built-in rasterization.
        /// </summary>
        private readonly Func<MemoryStream, MemoryStream> _emfToPngConverter;

        /// <summary>
        /// Creates converter with the specified fonts.
        /// </summary>
        /// <param name="fontsFactory">Fonts factory.</param>
        public GcImageConverterService(IDocumentFontsFactory fontsFactory)
        {
            _fontsFactory = fontsFactory;
        }

        /// <summary>
        /// Creates converter with the specified fonts factory and <see cref="MemoryStream"/> to <see cref="MemoryStream"/> EMF to PNG converter.
        /// </summary>
        /// <param name="fontsFactory">Fonts factory.</param>
        /// <param name="emfToPngConverter">Function used to convert EMF <see cref="MemoryStream"/> to PNG <see cref="MemoryStream"/>.</param>
        public GcImageConverterService(IDocumentFontsFactory fontsFactory, Func<MemoryStream, MemoryStream> emfToPngConverter)
        {
            _fontsFactory = fontsFactory;
            _emfToPngConverter = emfToPngConverter;
        }

        /// <inheritdoc />
        public ImageData Convert(MemoryStream imageStream, ImageFormat[] allowedFormats, bool fixRotation)
        {
            var rawFormat = ImageHelper.GetImageFormat(new BinaryReader(imageStream));
            // Header detection advanced the stream, and the same stream may be returned or decoded
            // next, so it is rewound.
            imageStream.Position = 0;

            if (allowedFormats.Any(allowedFormat => allowedFormat.Guid == rawFormat.Guid))
            {
                if (rawFormat.Guid == ImageFormat.Jpeg.Guid && fixRotation)
                {
                    using (var rawBitmap = BitmapLoader.Load(imageStream))
                    {
                        // Rewound again because the original stream is returned unchanged when no
                        // rotation is needed.
                        imageStream.Position = 0;
                        using (var fixedBitmap = BitmapLoader.AdjustOrientation(rawBitmap))
                        {
                            // Reference equality: AdjustOrientation handing back the same instance
                            // means nothing changed, so the stream is returned without
                            // re-encoding.
                            if (rawBitmap == fixedBitmap)
                                return new ImageData(imageStream, ImageFormat.Jpeg);

                            var newStream = new MemoryStream();
                            // Re-encodes at quality 95, so the returned JPEG bytes differ from the
                            // input.
                            fixedBitmap.SaveAsJpeg(newStream, null, 95);
                            newStream.Position = 0;
                            return new ImageData(newStream, ImageFormat.Jpeg);
                        }
                    }
                }
                return new ImageData(imageStream, rawFormat);
            }

            if (BitmapLoader.IsMetafile(rawFormat))
            {
                // Throws when PNG is not among the allowed formats; an empty allowedFormats array
                // also lands here for a metafile.
                if (allowedFormats.All(x => x.Guid != ImageFormat.Png.Guid))
                    throw new NotSupportedException("Metafile can be converted to PNG only.");

                if (_emfToPngConverter != null)
                {
                    var png = _emfToPngConverter(imageStream);
                    // A null result from the injected converter falls back to built-in
                    // rasterization.
                    if (png != null)
                        return new ImageData(png, ImageFormat.Png);
                }

                return new ImageData(MetafileImageExtensions.ConvertToPngIfMetafile(imageStream, Color.Transparent,
                    _fontsFactory == null ? null : new DocumentFontsAdapter(_fontsFactory)) as MemoryStream,
                    ImageFormat.Png);
            }

            var result = new MemoryStream();
            // An empty allowedFormats array throws here for a non-metafile.
            var desiredFormat = allowedFormats[0];
            BitmapLoader.SaveAs(BitmapLoader.Load(imageStream), result, desiredFormat);
            result.Position = 0;
            return new ImageData(result, desiredFormat);
        }
    }
}

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
    internal sealed class DocumentFontsAdapter : FontProviderBase
    {
        private readonly IDocumentFontsFactory _fontsFactory;

        public DocumentFontsAdapter(IDocumentFontsFactory fonts)
        {
            _fontsFactory = fonts;
        }

        public FontCollection GetFonts(string familyName, bool isBold, bool isItalic)
        {
            // Combines flag values, e.g. bold and italic gives Bold (1) + Italic (2) = 3; neither
            // gives Regular (0).
            var style = (DocumentFontStyle)(isBold || isItalic ? (isBold ? (int)DocumentFontStyle.Bold : 0) + (isItalic ? (int)DocumentFontStyle.Italic : 0) : 0);
            // Size is fixed at 9; only family and style come from the caller.
            var font = new DocumentFont(familyName, 9, style);
            return _fontsFactory.GetFonts(font);
        }

        public FontFallbackScope Scope => _fontsFactory.Scope;
    }
}
