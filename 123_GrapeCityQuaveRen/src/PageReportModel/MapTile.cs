using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents bing map tile.
    /// </summary>
    public sealed class MapTile
    {
        /// <summary>
        /// Create new instance of <see cref="MapTile"/>.
        /// </summary>
        public MapTile()
        {
        }

        /// <summary>
        /// Inline map tile string.
        /// </summary>
        public string Name {get;set;}
        
        /// <summary>
        /// Inline map tile encoded string in base 64.
        /// </summary>
        public string TileData { get; set; }

        /// <summary>
        /// Mime type of tile.
        /// </summary>
        public string MIMEType { get; set; }

    }
}
