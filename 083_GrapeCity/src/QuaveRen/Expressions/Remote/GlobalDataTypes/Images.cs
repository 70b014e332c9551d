using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Exposes a simple indexable collection of image data that can be used from a standard dot-notation scripting expression. 
    /// </summary>
    /// <example>Source data for a piece of chart data.
    /// <code lang="vbnet">MyChart.DefineValueData(5, Images("greenline").ImageData)
    /// </code>
    /// </example>
    [Serializable]
    public class Images : IEnumerable<Image>, IEnumerable
    {
        /// <summary>
        /// Static and shared by every Images instance. It is loaded once, on the first lookup that
        /// misses.
        /// </summary>
        internal static Image NoImage { get; private set; }

        private readonly Dictionary<string, Image> _images = new Dictionary<string, Image>();

        /// <summary>
        /// Constructor for Image Collection.
        /// </summary>
        public Images()
        {
        }

        /// <summary>
        /// Clears the image collection.
        /// </summary>
        public void Clear() => _images.Clear();

        /// <summary>
        /// Adds a new image into the collection.
        /// </summary>
        public void Add(Image image)
        {
            if (image == null) DiagContext.RaiseException("image cannot be null", new ArgumentNullException("image"));
            if (string.IsNullOrEmpty(image.Name))
                DiagContext.Data.Fail("Image must have a Name");

            // Names must be unique. The dictionary uses the default comparer, so "Logo" and "logo"
            // are different keys.
            if (_images.ContainsKey(image.Name))
                DiagContext.RaiseException("image already exists", new ArgumentException("Image named '" + image.Name + "' already exists"));

            _images.Add(image.Name, image);
        }

        /// <summary>
        /// Lookup an image by its name.
        /// </summary>
        /// <param name="name">Name of the image.</param>
        /// <returns>Image object found.</returns>
        public Image this[string name]
        {
            get
            {
                // A miss never gives null unless the fallback resource cannot be loaded; it gives
                // the shared fallback image instead.
                if (_images.ContainsKey(name))
                    return _images[name];
                if (NoImage == null)
                {
                    var stream = GetType().Module.Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.ReportsCore.AssemblyResources.NoImage.bmp");
                    DiagContext.Data.Assert(stream != null, "Unable to locate resource.");
                    if (stream != null)
                    {
                        using (var bitmap = new Bitmap(stream, false))
                        {
                            // The fallback has an empty Name and MIMEType, so callers can tell it
                            // apart from a named image.
                            NoImage = new Image
                            {
                                ImageData = ImageToByteArray(bitmap)
                            };
                        }
                    }
                }
                return NoImage;
            }
        }

        /// <summary>
        /// Remove an image.
        /// </summary>
        public void Remove(Image image)
        {
            if (image == null) throw new ArgumentNullException("image");
            // Removal is by name, so any image with the same Name is removed.
            _images.Remove(image.Name);
        }

        /// <summary>
        /// Image count in the collection.
        /// </summary>
        public int Count { get { return _images.Count; } }

        public IEnumerator<Image> GetEnumerator() => _images.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _images.Values.GetEnumerator();


        private static byte[] ImageToByteArray(System.Drawing.Image image)
        {
            try
            {
                if (image != null)
                {
                    var str = new MemoryStream();
                    // Saves in the bitmap's own format, so the bytes keep the resource's encoding.
                    image.Save(str, image.RawFormat);
                    return str.ToArray();
                }
            }
            catch (FormatException e)
            {
                DiagContext.Data.TraceError("Unable to convert image to string : " + e);
            }
            return null;
        }
    }
}
