using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the MapDataRegion
    /// </summary>
    public sealed class MapDataRegion
    {
        /// <summary>
        /// The filter list is created eagerly and is read-only by reference, so Filters is never
        /// null and is changed only through its contents.
        /// </summary>
        private readonly IList<Filter> _filters = new List<Filter>();
        /// <summary>
        /// Initializes a new instance of the <see cref="MapDataRegion"/> class.
        /// </summary>
        public MapDataRegion()
        {
        }

        /// <summary>
        /// The name of the map data region
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The dataset name for the map
        /// </summary>
        public string DataSetName { get; set; }

        /// <summary>
        /// Filters that are applied to the dataset before data is processed for the map
        /// </summary>
        public IList<Filter> Filters
        {
            get { return _filters; }
        }

        /// <summary>
        /// A map member that represents a top level group of map points within the dataset.
        /// Non joined query results that represent points do not have a parent group.
        /// On&#58; Dataset -> Points...
        /// </summary>
        public MapMember MapMember { get; set; }
    }
}
