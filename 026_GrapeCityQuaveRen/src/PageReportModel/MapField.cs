namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines field details of a map.
    /// </summary>
    public sealed class MapField
    {
        /// <summary>
        /// Initializes a new instance of the MapField class.
        /// </summary>
        public MapField()
        {
        }

        /// <summary>
        /// The name of the field.
        /// </summary>
        public string Name
        {
            // No default is set, so Name stays null until assigned.
            get;
            set;
        }

        /// <summary>
        /// Defines the source of the field value for the map data element. The expression defining the value can contain reference only to fields defined in the dataset that provides the data for the map.
        /// </summary>
        public string Value
        {
            // Held as a plain string rather than an ExpressionInfo, so it is not yielded by any
            // GetExpressions shown here.
            get;
            set;
        }
    }
}
