/*
 * A name and value pair, both plain strings, left null on construction.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapField
    {
        public MapField()
        {
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
