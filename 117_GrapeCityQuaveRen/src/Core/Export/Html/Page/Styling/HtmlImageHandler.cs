/*
 * Turns report images into HTML image sources and stores them in two tables that every method
 * shares, keyed by a hash of the image bytes. One table maps a key to a src, which is either a
 * base64 data URI or the URI of a separately written file. The other maps a key to a size.
 * GetImageKey and GetBackgroundImageKey send ordinary and background images through RegisterImage,
 * which converts SVG or unknown formats with the page's image renderer, hashes the bytes and, for
 * a new key, calls StoreImage to choose between embedding and writing a file. Data visualizer
 * items go to RenderDataVisualizerImage instead. Callers then resolve a key with GetImageSrc and
 * GetImageSize.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal sealed class HtmlImageHandler : IImageManager
    {
        public const string MimeTypePng = "image/png";
        public const string MimeTypeSvg = "image/svg+xml";

        /// <summary>
        /// Keys are content hashes, except outside mail mode in RenderDataVisualizerImage, where
        /// the data URI itself is the key and maps to itself.
        /// </summary>
        private readonly IDictionary _imageSources;
        /// <summary>
        /// Holds a size only for keys that StoreImage or GetImageSrc reached, so GetImageSize
        /// returns SizeF.Empty for any other key.
        /// </summary>
        private readonly IDictionary _imageSizes;

        internal HtmlImageHandler()
        {
            _imageSources = new HybridDictionary();
            _imageSizes = new HybridDictionary();
        }

        #region IImageManager

        public string GetImageKey(IImage image, ILayoutArea layoutArea, IPageContext context)
        {
            // A null image or context gives an empty key, but a missing image stream further down
            // gives null, so callers can receive either.
            if (image == null || context == null)
            {
                return string.Empty;
            }

            if (DataVisualizerRenderer.IsDataVisualizer(image))
            {
                if (layoutArea == null)
                {
                    return string.Empty;
                }
                return RenderDataVisualizerImage(layoutArea, context);
            }

            // An ImageInfo already held as the image value is used first, and only if there is
            // none is the image asked for its data.
            var imageInfo = image.Value as ImageInfo ?? image.GetImageData(false);
            if (imageInfo == null || imageInfo.Stream == null)
            {
                return null;
            }
            return RegisterImage(imageInfo.Stream, layoutArea, context);
        }

        public SizeF GetImageSize(string key)
        {
            if (!_imageSizes.Contains(key))
            {
                return SizeF.Empty;
            }
            return (SizeF)_imageSizes[key];
        }

        public string GetBackgroundImageKey(string mimeType, ILayoutArea layoutArea, IPageContext context)
        {
            if (layoutArea == null || context == null)
            {
                return string.Empty;
            }
            if (DataVisualizerRenderer.IsDataVisualizer(layoutArea))
            {
                return RenderDataVisualizerImage(layoutArea, context);
            }
            // The image locator service is looked up on the report for sections and on the report
            // item for any other layout area.
            IServiceProvider itemContext = (layoutArea as ILayoutSection)?.Report;
            if (itemContext == null)
            {
                itemContext = layoutArea.ReportItem;
            }
            var imageLocatorService = itemContext?.GetService(typeof(IImageLocatorService)) as IImageLocatorService;
            if (imageLocatorService == null)
            {
                return string.Empty;
            }

            var backgroundImage = imageLocatorService.GetImageData(layoutArea, false);
            if (backgroundImage == null || backgroundImage.Stream == null)
            {
                return string.Empty;
            }

            return RegisterImage(backgroundImage.Stream, layoutArea, context);
        }

        #endregion

        private string RegisterImage(Stream stream, ILayoutArea layoutArea, IPageContext context)
        {
            SizeF size = SizeF.Empty;
            // Reading the MIME type moves the stream position, so the stream is rewound before it
            // is rendered, hashed or copied.
            var mimeType = ImageHelper.GetMimeType(stream);
            stream.Position = 0;
            if (string.IsNullOrEmpty(mimeType) || mimeType == MimeTypeSvg)
            { // Svg image can't be rendered to HTml
                // Such an image is re-rendered in the page's content MIME type, and without a
                // layout area or renderer an empty key is returned. The size is taken from the
                // layout area because ResolveImageSize does not measure SVG.
                var renderer = layoutArea == null ? null : context.MainContext.GetImageRenderer(layoutArea);
                if (renderer == null)
                {
                    return string.Empty;
                }
                mimeType = HtmlStyleHelper.GetContentMimeType(context);
                var renderedImage = renderer.RenderBackground(layoutArea, mimeType, new SizeF(96, 96));
                stream = renderedImage.Stream;
                mimeType = renderedImage.MimeType;
                size = new SizeF(layoutArea.Width, layoutArea.Height);
            }
            // Identical bytes give the same key, so an image repeated across pages is stored once.
            // Hashing reads the stream, hence the rewind.
            var key = HashCalculator.ComputeSimpleStringHash(stream);
            stream.Position = 0;
            if (_imageSources.Contains(key))
            {
                return key;
            }
            // When StoreImage gets no writable output stream it stores no src, yet the key is
            // still returned, and GetImageSrc(key) then yields an empty string.
            StoreImage(key, stream, mimeType, size, context);
            return key;
        }

        private string RenderDataVisualizerImage(ILayoutArea layoutArea, IPageContext context)
        {
            var renderer = context.MainContext.GetImageRenderer(layoutArea);
            if (renderer == null)
            {
                return string.Empty;
            }
            var renderedImage = renderer.RenderBackground(layoutArea, HtmlStyleHelper.GetContentMimeType(context), new SizeF(96, 96));
            if (renderedImage == null || renderedImage.Stream == null)
            {
                return string.Empty;
            }
            string key;
            // Outside mail mode the data URI is both key and source and no size is recorded, so
            // GetImageSize returns SizeF.Empty for it.
            if (!context.MainContext.IsMailMessageMode)
            {
                key = ToDataUri(renderedImage.Stream, renderedImage.MimeType);
                _imageSources[key] = key;
            }
            else
            {
                // in email mode we have to attach image
                key = HashCalculator.ComputeSimpleStringHash(renderedImage.Stream);
                renderedImage.Stream.Position = 0;
                StoreImage(key, renderedImage.Stream, renderedImage.MimeType, SizeF.Empty, context);
            }

            return key;
        }

        private void StoreImage(string key, Stream imageStream, string mimeType, SizeF size, IPageContext context)
        {
            // An image is embedded as a data URI only outside mail mode, and only when there are
            // no HTML settings or the settings ask for embedded images without MHT output. Every
            // other case writes a separate file.
            if (!context.MainContext.IsMailMessageMode)
            {
                if (context.MainContext.HtmlSettings == null || (context.MainContext.HtmlSettings.EmbedImages && !context.MainContext.HtmlSettings.MhtOutput))
                {
                    _imageSizes[key] = ResolveImageSize(size, mimeType, imageStream);
                    _imageSources[key] = ToDataUri(imageStream, mimeType);
                    return;
                }
            }

            // The file name is built from the content hash, so the same image always maps to the
            // same file name.
            string fileName = GetSafeFileName(key);
            HtmlStream htmlStream = context.MainContext.GetImageStream.Invoke(fileName, mimeType);
            if (htmlStream == null)
            {
                return;
            }

            Stream output = null;
            try
            {
                output = htmlStream.Stream;
                if (output == null || !output.CanWrite)
                {
                    return;
                }

                // The size is recorded before the copy because ResolveImageSize reads the stream
                // and rewinds it, leaving it ready to be copied.
                _imageSizes[key] = ResolveImageSize(size, mimeType, imageStream);
                imageStream.CopyTo(output);
            }
            finally
            {
                // The output is flushed and closed here on every path, including the early return
                // and an exception during the copy.
                if (output != null)
                {
                    output.Flush();
                    output.Close();
                }
            }
            _imageSources[key] = HtmlStyleHelper.GetSrcUri(htmlStream.Uri, context);
        }

        private static SizeF ResolveImageSize(SizeF size, string mimeType, Stream stream)
        {
            // For example, a PNG passed with SizeF.Empty is measured from its bytes, while an SVG,
            // or a size already set such as the layout area size from RegisterImage, is returned
            // unchanged.
            if (size.IsEmpty && mimeType != MimeTypeSvg)
            { // unable to get image size from svg
                var result = size;
                try
                {
                    result = ImageHelper.GetDimensions(stream);
                }
                catch (NotSupportedException)
                { // ignore wrong/not-supported image format
                }
                stream.Position = 0;
                return result;
            }
            return size;
        }

        /// <summary>
        /// Returns the data URI or src both on first registration and on a repeat hit.
        /// </summary>
        public string GetImageSrc(ImageInfo drawImage, SizeF imageSize, IPageContext context)
        {
            // Unlike GetImageKey, this returns the source itself and records the size the caller
            // gives instead of measuring the image.
            string key = HashCalculator.ComputeSimpleStringHash(drawImage.Stream);
            drawImage.Stream.Position = 0;
            if (_imageSources.Contains(key))
            {
                return _imageSources[key] as string;
            }

            // The same choice between embedding and writing a file as in StoreImage.
            if (!context.MainContext.IsMailMessageMode && (context.MainContext.HtmlSettings == null || (context.MainContext.HtmlSettings.EmbedImages && !context.MainContext.HtmlSettings.MhtOutput)))
            {
                _imageSizes[key] = imageSize;
                string dataUri = ToDataUri(drawImage.Stream, drawImage.MimeType);
                _imageSources[key] = dataUri;
                return dataUri;
            }

            string fileName = GetSafeFileName(key);
            HtmlStream htmlStream = context.MainContext.GetImageStream.Invoke(fileName, drawImage.MimeType);
            if (htmlStream == null)
            {
                // Returning null stores nothing, so a later call with the same image tries again.
                return null;
            }

            Stream output = null;
            try
            {
                output = htmlStream.Stream;
                if (output == null || !output.CanWrite)
                {
                    return null;
                }

                drawImage.Stream.Position = 0;
                drawImage.Stream.CopyTo(output);
            }
            finally
            {
                if (output != null)
                {
                    output.Flush();
                    output.Close();
                }
            }
            _imageSizes[key] = imageSize;
            string src = HtmlStyleHelper.GetSrcUri(htmlStream.Uri, context);
            _imageSources[key] = src;
            return src;
        }

        internal static string ToDataUri(Stream stream, string mimeType)
        {
            // The stream must be a MemoryStream or the cast throws. ToArray encodes the whole
            // buffer whatever the current position is, and the stream is rewound afterwards.
            var result = "data:" + mimeType + ";base64," + Convert.ToBase64String(((MemoryStream)stream).ToArray());
            stream.Position = 0;
            return result;
        }

        internal static string GetSafeFileName(string path)
        {
            Uri uri;
            // An absolute URI is reduced to its local path before the file name is taken from it.
            if (Uri.TryCreate(path, UriKind.Absolute, out uri))
            {
                path = uri.LocalPath;
            }

            var separatorIndex = path.LastIndexOf(Path.DirectorySeparatorChar);
            var altSeparatorIndex = path.LastIndexOf(Path.AltDirectorySeparatorChar);
            separatorIndex = Math.Max(separatorIndex, altSeparatorIndex);
            string fileName;
            // The text after the last slash or backslash is kept, so "img/a.png" gives "a.png". A
            // path that ends in a separator is kept whole and cleaned below.
            if (separatorIndex >= 0 && separatorIndex < path.Length - 1)
            {
                fileName = path.Substring(separatorIndex + 1);
            }
            else
            {
                fileName = path;
            }

            // Invalid file-name characters are removed one at a time until none are left.
            var invalidIndex = fileName.IndexOfAny(Path.GetInvalidFileNameChars());
            while (invalidIndex >= 0)
            {
                fileName = fileName.Remove(invalidIndex, 1);
                invalidIndex = fileName.IndexOfAny(Path.GetInvalidFileNameChars());
            }
            return fileName;
        }

        public string GetImageSrc(string key)
        {
            // An unknown key gives an empty string rather than null.
            if (!_imageSources.Contains(key))
            {
                return string.Empty;
            }
            return _imageSources[key] as string;
        }
    }
}
