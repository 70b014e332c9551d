using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Drawing.Core
{
    /// <summary>
    /// Manager for helping to cache images. Use it only to working with GC images.
    /// </summary>
    public class ImageManager : IDisposable
    {
        private readonly IImageConverterService _converterService;

        private readonly IDictionary<string, IImage> _images =
            new Dictionary<string, IImage>();

        /// <summary>
        /// Creates new instance of <see cref="ImageManager"/> with supported converter service.
        /// </summary>
        /// <param name="converterService">Service that converts unsupported images to GC friendly.</param>
        public ImageManager(IImageConverterService converterService = null)
        {
            _converterService = converterService;
        }

        /// <summary>
        /// Dispose all cached images.
        /// </summary>
        public virtual void Dispose()
        {
            // Entries may hold null, so each value is checked before disposing. The dictionary is
            // cleared so a second Dispose does not release images twice.
            foreach (var image in _images)
            {
                image.Value?.Dispose();
            }
            _images.Clear();
        }

        /// <summary>
        /// An empty cacheId is replaced by a hash of the stream, so identical image data shares one
        /// entry. If loading fails with NotSupportedException, nothing is cached and the error is
        /// only traced.
        /// </summary>
        internal void CacheImage(ImageInfo image, ref string cacheId)
        {
            EnsureId(image.Stream, ref cacheId);

            // The first image cached under an id wins, and later images with the same id are not
            // loaded.
            if (_images.ContainsKey(cacheId))
            {
                return;
            }

            try
            {
                var gcImage = LoadGcImage(image, cacheId);
                _images[cacheId] = gcImage;
            }
            catch (NotSupportedException )
            {
                var format = image.MimeType;
                System.Diagnostics.Trace.TraceError(@"Unsupported MimeType '" + format + @"'");
            }
        }

        internal IImage GetImage(string cacheId)
        {
            // Returns null both for an unknown id and for one whose format failed to load.
            if (_images.TryGetValue(cacheId, out var cachedImage))
            {
                return cachedImage;
            }
            return null;
        }

        /// <summary>
        /// Loads and convert the image to a <see cref="IImage"/> that accept DrawingLib.
        /// </summary>
        protected virtual IImage LoadGcImage(ImageInfo image, string cacheId)
        {
            // If there is no converter, or it returns null, the original image is loaded
            // unchanged.
            image = _converterService?.Convert(image) ?? image;

            // Load image, converting to a format GcImage can handle.
            return GrapeCity.Documents.Drawing.Image.FromStream(image.Stream);
        }

        private static void EnsureId(Stream image, ref string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                return;
            }

            var stream = image;

            // Rewinds the stream so the hash covers the whole image, then rewinds again so the
            // loader reads from the start.
            stream.Position = 0;
            id = GrapeCity.QuaveRen.Rendering.Tools.HashCalculator.ComputeSimpleStringHash(image);

            image.Position = 0;
        }
    }
}
