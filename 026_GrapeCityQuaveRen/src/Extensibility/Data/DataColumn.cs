/*
 * Immutable pair of a column name and its data type, with the type stored as a string.
 */
namespace GrapeCity.QuaveRen.Extensibility.Data
{
    public struct DataColumn
    {
        public readonly string Name;
        public readonly string DataType;
        public DataColumn(string name, string dataType)
        {
            Name = name;
            DataType = dataType;
        }
    }
}
