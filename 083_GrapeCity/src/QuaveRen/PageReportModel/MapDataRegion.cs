/*
 * Names a map data region and its dataset, with a filter list and an optional MapMember.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapDataRegion
    {
        private readonly IList<Filter> _filters = new List<Filter>();

        public MapDataRegion()
        {
        }

        public string Name { get; set; }

        public string DataSetName { get; set; }

        /// <summary>
        /// A get-only list created per instance, so filters are added in place.
        /// </summary>
        public IList<Filter> Filters => _filters;

        public MapMember MapMember { get; set; }
    }
}
