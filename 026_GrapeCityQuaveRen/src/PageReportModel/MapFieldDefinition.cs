namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines a field of a map.
    /// </summary>
    public sealed class MapFieldDefinition
    {
        /// <summary>
        /// DataType keeps the first member of MapDataType until it is set.
        /// </summary>
        public MapFieldDefinition()
        {
        }

        /// <summary>
        /// The name of the field.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The expected data type for the field.
        /// </summary>
        public MapDataType DataType
        {
            get;
            set;
        }
    }
}
