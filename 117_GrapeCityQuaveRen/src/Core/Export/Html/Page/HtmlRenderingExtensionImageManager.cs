/*
 * Turns report images, backgrounds and data visualizer output into src values for HTML,
 * remembering them by content so each distinct image is stored once. The key methods get an
 * image's bytes and pass any content whose format isn't recognized, or is SVG, through the
 * layout's image renderer. They then hash the bytes into a key. CreateStream and GetImageSrc
 * either embed the bytes as a base64 data URI or copy them into an output stream supplied by the
 * rendering context, recording the src and size under that key. GetImageSrc(key) and GetImageSize
 * read those records back, and both dictionaries live as long as the manager.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    /// <summary>
    /// Provides the default implementation of <see cref="IImageManager"/>.
    /// </summary>
    internal sealed class HtmlRenderingExtensionImageManager : IImageManager
    {
        public const string MimeTypePng = "image/png";
        public const string MimeTypeSvg = "image/svg+xml";

        /// <summary>
        /// Maps a key to its src string, which is either a data URI or the URI of a written stream.
        /// For data visualizers outside email mode the key is itself the data URI.
        /// </summary>
        private readonly IDictionary _images;
        /// <summary>
        /// Maps a key to the image size recorded for it, which may be SizeF.Empty when it could not
        /// be measured.
        /// </summary>
        private readonly IDictionary _imageSizes;

        internal HtmlRenderingExtensionImageManager()
        {
            _images = new HybridDictionary();
            _imageSizes = new HybridDictionary();
        }

        /// <summary>
        /// Returns an empty string for a null image or context, and for a data visualizer with no
        /// layout area. Returns null when no image data or stream is found.
        /// </summary>
        public string GetImageKey(IImage image, ILayoutArea layoutArea, IPageRenderingContext context)
        {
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
                return GetDviImageKey(layoutArea, context);
            }

            // Uses an ImageInfo already held in Value; only when there is none is the image data
            // loaded through the extension helper.
            ImageInfo imageInfo = image.Value as ImageInfo ?? ImageExtensions.GetImageData(image, false);
            if (imageInfo == null || imageInfo.Stream == null)
            {
                return null;
            }

            return GetImageKeyInternal(imageInfo.Stream, layoutArea, context);
        }

        /// <summary>
        /// An unknown key yields SizeF.Empty instead of throwing.
        /// </summary>
        public SizeF GetImageSize(string key)
        {
            if (!_imageSizes.Contains(key))
            {
                return System.Drawing.SizeF.Empty;
            }
            return (SizeF)_imageSizes[key];
        }

        public string GetBackgroundImageKey(string mimeType, ILayoutArea layoutArea, IPageRenderingContext context)
        {
            if (layoutArea == null || context == null)
            {
                return string.Empty;
            }

            if (DataVisualizerRenderer.IsDataVisualizer(layoutArea))
            {
                return GetDviImageKey(layoutArea, context);
            }

            // A section resolves services from its report, and any other area resolves them from
            // its report item. If neither supplies an image locator, the key is empty.
            var section = layoutArea as ILayoutSection;
            IServiceProvider serviceProvider = section?.Report ?? (IServiceProvider)layoutArea.ReportItem;
            var service = serviceProvider?.GetService(typeof(IImageLocatorService)) as IImageLocatorService;
            if (service == null)
            {
                return string.Empty;
            }

            var imageInfo = service.GetImageData(layoutArea, false);
            if (imageInfo == null || imageInfo.Stream == null)
            {
                return string.Empty;
            }

            return GetImageKeyInternal(imageInfo.Stream, layoutArea, context);
        }

        private string GetImageKeyInternal(Stream drawImage, ILayoutArea layoutArea, IPageRenderingContext context)
        {
            SizeF imageSize = SizeF.Empty;
            // Sniffing the type reads from the stream, so it is rewound before hashing or copying.
            var imageMimeType = ImageHelper.GetMimeType(drawImage);
            drawImage.Position = 0;
            // Content that isn't recognized, or is SVG, is rendered through the area's image
            // renderer in the MIME type the context selects. Its size is then taken from the
            // area's width and height rather than measured.
            if (string.IsNullOrEmpty(imageMimeType) || imageMimeType == MimeTypeSvg)
            {
                var imageRenderer = layoutArea == null ? null : context.MainContext.GetImageRenderer(layoutArea);
                if (imageRenderer == null)
                {
                    return string.Empty;
                }
                imageMimeType = HtmlUtils.GetMimeType(context);
                var imageInfo = imageRenderer.RenderBackground(layoutArea, imageMimeType, new SizeF(96, 96));
                drawImage = imageInfo.Stream;
                imageMimeType = imageInfo.MimeType;
                imageSize = new SizeF(layoutArea.Width, layoutArea.Height);
            }

            // The content hash is the key, so two areas with identical bytes share one key and one
            // stored image. The stream is rewound after hashing.
            var imageName = HashCalculator.ComputeSimpleStringHash(drawImage);
            drawImage.Position = 0;
            if (_images.Contains(imageName))
            {
                return imageName;
            }

            CreateStream(imageName, drawImage, imageMimeType, imageSize, context);

            return imageName;
        }

        private string GetDviImageKey(ILayoutArea layoutArea, IPageRenderingContext context)
        {
            var imageRenderer = context.MainContext.GetImageRenderer(layoutArea);
            if (imageRenderer == null)
            {
                return string.Empty;
            }
            var imageInfo = imageRenderer.RenderBackground(layoutArea, HtmlUtils.GetMimeType(context), new SizeF(96, 96));
            if (imageInfo == null || imageInfo.Stream == null)
            {
                return string.Empty;
            }

            string drawingName;
            // Outside email mode the data URI serves as both key and src and is stored mapped to
            // itself, so GetImageSrc(key) returns it unchanged. In email mode it is hashed and
            // written out like any other image.
            if (!context.MainContext.IsMailMessageMode)
            {
                drawingName = ConvertImageData(imageInfo.Stream, imageInfo.MimeType);
                _images[drawingName] = drawingName;
            }
            else
            {
                drawingName = HashCalculator.ComputeSimpleStringHash(imageInfo.Stream);
                imageInfo.Stream.Position = 0;
                CreateStream(drawingName, imageInfo.Stream, imageInfo.MimeType, System.Drawing.SizeF.Empty, context);
            }

            return drawingName;
        }

        /// <summary>
        /// Embeds outside email mode when HtmlSettings is null, or when EmbedImages is set without
        /// MhtOutput (&amp;&amp; binds before ||). Every other case writes to a stream from the
        /// context.
        /// </summary>
        private void CreateStream(string imageName, Stream drawImage, string mimeType, SizeF imageSize,
          IPageRenderingContext context)
        {
            if (!context.MainContext.IsMailMessageMode)
            {
                // embed images by default for HTML
                if (context.MainContext.HtmlSettings == null ||
                  context.MainContext.HtmlSettings.EmbedImages && !context.MainContext.HtmlSettings.MhtOutput)
                {
                    _imageSizes[imageName] = CheckImageSize(imageSize, mimeType, drawImage);
                    _images[imageName] = ConvertImageData(drawImage, mimeType);
                    return;
                }
            }

            string streamName = GenerateImageFileNamePrefix(imageName);
            // The stream name is the file-safe prefix of the hash. If the callback returns null or
            // an unwritable stream, nothing is recorded and GetImageSrc(key) later returns an
            // empty string.
            HtmlStream htmlStream = context.MainContext.GetImageStream.Invoke(streamName, mimeType);
            if (htmlStream == null)
            {
                return;
            }

            Stream stream = null;
            try
            {
                stream = htmlStream.Stream;
                if (stream == null || !stream.CanWrite)
                {
                    return;
                }

                // CheckImageSize rewinds the stream after measuring it, so CopyTo copies from the
                // first byte.
                _imageSizes[imageName] = CheckImageSize(imageSize, mimeType, drawImage);

                drawImage.CopyTo(stream);
            }
            finally
            {
                // The output stream is flushed and closed even when the copy throws.
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }

            _images[imageName] = HtmlUtils.GetSrcUri(htmlStream.Uri, context);
        }

        /// <summary>
        /// Measures only when no size was supplied and the type isn't SVG. A format that
        /// GetDimensions rejects with NotSupportedException leaves the size Empty. In that branch
        /// the stream is rewound either way.
        /// </summary>
        private static SizeF CheckImageSize(SizeF imageSize, string mimeType, Stream data)
        {
            if (imageSize.IsEmpty && mimeType != MimeTypeSvg)
            {
                SizeF size = imageSize;

                try
                {
                    size = ImageHelper.GetDimensions(data);
                }
                catch (NotSupportedException)
                {
                }
                data.Position = 0;
                return size;
            }
            return imageSize;
        }

        /// <summary>
        /// A cache hit returns the stored src, while a miss stores and returns the new src.
        /// </summary>
        public string GetImageSrc(ImageInfo drawImage, SizeF imageSize, IPageRenderingContext context)
        {
            string imageName = HashCalculator.ComputeSimpleStringHash(drawImage.Stream);
            drawImage.Stream.Position = 0;
            if (_images.Contains(imageName))
            {
                return (string)_images[imageName];
            }

            if (!context.MainContext.IsMailMessageMode)
            {
                // embed images by default for HTML
                if (context.MainContext.HtmlSettings == null ||
                  context.MainContext.HtmlSettings.EmbedImages && !context.MainContext.HtmlSettings.MhtOutput)
                {
                    _imageSizes[imageName] = imageSize;
                    return (string)(_images[imageName] = ConvertImageData(drawImage.Stream, drawImage.MimeType));
                }
            }

            string streamName = GenerateImageFileNamePrefix(imageName);
            HtmlStream htmlStream = context.MainContext.GetImageStream.Invoke(streamName, drawImage.MimeType);
            if (htmlStream == null)
            {
                return null;
            }

            Stream stream = null; 
            try
            {
                stream = htmlStream.Stream;
                if (stream == null || !stream.CanWrite)
                {
                    return null;
                }

                drawImage.Stream.Position = 0;
                drawImage.Stream.CopyTo(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }

            _imageSizes[imageName] = imageSize;
            return (string)(_images[imageName] = HtmlUtils.GetSrcUri(htmlStream.Uri, context));
        }

        /// <summary>
        /// Requires a MemoryStream, since ToArray returns every byte regardless of Position. With
        /// image/png, for example, the result is "data:image/png;base64," followed by the base64 of
        /// the whole buffer. The stream is rewound for its next reader.
        /// </summary>
        internal static string ConvertImageData(Stream imageData, string mimeType)
        {
            string moduleOutputData = "data:" + mimeType + ";" + "base64" + "," +
              Convert.ToBase64String(((MemoryStream)imageData).ToArray());
            imageData.Position = 0;
            return moduleOutputData;
        }

        /// <summary>
        /// Reduces a key to its last path segment and strips characters that aren't valid in file
        /// names.
        /// </summary>
        internal static string GenerateImageFileNamePrefix(string imageKey)
        {
            // The SharePoint web part does not allow using characters like /, \, :, ; to pass URL.
            // So, we use the last file name as the file prefix to get rid of those characters.
            Uri uri;
            // An absolute URI is first reduced to its local path, dropping the scheme.
            if (Uri.TryCreate(imageKey, UriKind.Absolute, out uri))
            {
                imageKey = uri.LocalPath;
            }
            int dirIndex = imageKey.LastIndexOf(Path.DirectorySeparatorChar);
            int altDirIndex = imageKey.LastIndexOf(Path.AltDirectorySeparatorChar);
            dirIndex = Math.Max(dirIndex, altDirIndex);
            string imageNamePrefix;
            // A separator in the last position keeps the whole key. For example, "dir/" stays
            // "dir/" here and becomes "dir" once '/' is removed below as an invalid file name
            // character.
            if (dirIndex >= 0 && dirIndex < imageKey.Length - 1)
            {
                imageNamePrefix = imageKey.Substring(dirIndex + 1);
            }
            else
            {
                imageNamePrefix = imageKey;
            }

            // Removes invalid characters one at a time until none remain. The invalid set comes
            // from the platform, so results can differ between systems.
            int invalidIndex = imageNamePrefix.IndexOfAny(Path.GetInvalidFileNameChars());
            while (invalidIndex >= 0)
            {
                imageNamePrefix = imageNamePrefix.Remove(invalidIndex, 1);
                invalidIndex = imageNamePrefix.IndexOfAny(Path.GetInvalidFileNameChars());
            }

            return imageNamePrefix;
        }

        /// <summary>
        /// Returns an empty string for a key that was never stored.
        /// </summary>
        public string GetImageSrc(string key)
        {
            if (!_images.Contains(key))
            {
                return string.Empty;
            }
            return _images[key] as string;
        }
    }
}
