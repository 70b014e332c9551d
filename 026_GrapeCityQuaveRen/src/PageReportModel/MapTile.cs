namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the tile of Maps.
    /// </summary>
    public sealed class MapTile
    {
        /// <summary>
        /// Gets or sets the name of the tile.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a Base64-encoded string representing the image associated with a tile.
        /// </summary>
        public string TileData { get; set; }

        /// <summary>
        /// Gets or sets a MIME-Type for the image file associated with a tile.
        /// </summary>
        public string MIMEType { get; set; }
    }
}
