using GrapeCity.Documents.Core;
using System;
using System.IO;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents the image contained in a <see cref="GrapeCity.Documents.Word.Shape"/> object.
	/// </summary>
	public class VectorGraphicImageData
	{
		readonly EmbeddedImageData _data;

        /// <summary>
        /// Shares the store and root key of file and keeps its picture-bullet flag.
        /// </summary>
        internal VectorGraphicImageData(ImageData file)
        {
            _data = new EmbeddedImageData(file.Store, file.RootKey, file.IsPictureBullet);
        }
        internal VectorGraphicImageData(ImageData file, VectorGraphicImageData src)
        {
            // The image is taken from src's embedded data rather than the file's picture-bullet
            // flag.
            _data = new EmbeddedImageData(file.Store, file.RootKey, src.EmbeddedImage);
        }

        /// <summary>
        /// Gets the image content type, such as 'image/jpeg' or 'image/x-png'.
        /// </summary>
        public string? ContentType => _data.ContentType;
        /// <summary>
        /// Gets the image bytes.
        /// </summary>
        [Navigation]
        public byte[]? ImageBytes => _data.ImageBytes;
        /// <summary>
        /// Gets the source of the image.
        /// </summary>
        public Uri? Source => _data.SourceUri == null ? null : new Uri(_data.SourceUri.OriginalString, UriKind.RelativeOrAbsolute);

	    /// <summary>
	    /// Saves the raw image to a specified stream.
	    /// </summary>
	    /// <param name="stream">The stream to save the image to.</param>
	    public void Save(Stream stream)
	    {
		    // Writes the raw image from the embedded data as is.
		    _data.Save(stream);
	    }

        /// <summary>
        /// Exposed so the copying constructor can reuse another instance's embedded image.
        /// </summary>
        internal EmbeddedImageData EmbeddedImage => _data;
    }
}
