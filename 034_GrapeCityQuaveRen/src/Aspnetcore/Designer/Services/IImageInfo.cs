namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Services
{
    /// <summary>
    /// Represents an image information.
    /// </summary>
    public interface IImageInfo
    {
        /// <summary>
        /// Gets or sets the image identifier.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Gets or sets the image name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the thumbnail.
        /// </summary>
        byte[] Thumbnail { get; set; }

        /// <summary>
        /// Gets or sets the content type.
        /// </summary>
        string ContentType { get; set; }
    }
}
