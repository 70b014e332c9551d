/*
 * Declares a map field by name together with its MapDataType.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapFieldDefinition
    {
        public MapFieldDefinition()
        {
        }

        public string Name { get; set; }

        public MapDataType DataType { get; set; }
    }
}
