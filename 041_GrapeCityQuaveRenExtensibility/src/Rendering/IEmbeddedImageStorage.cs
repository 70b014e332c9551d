namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Storage of embedded images.
    /// </summary>
    public interface IEmbeddedImageStorage
    {
        /// <summary>
        /// Gets the image data by its key.
        /// </summary>
        byte[] GetImageData(string key);
    }
}
