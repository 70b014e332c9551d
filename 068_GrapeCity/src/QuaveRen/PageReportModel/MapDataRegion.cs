/*
 * Names a map data region and its dataset and holds one member. The filter list is created with
 * each instance and has no setter, so callers edit it in place.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;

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

        public IList<Filter> Filters => this._filters;

        public MapMember MapMember { get; set; }
    }
}
