namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
    /// <summary>
    /// Specifies TableType whether it is a table or a view.
    /// </summary>
    public enum TableType
    {
        /// <summary>
        /// Table
        /// </summary>
        Table,
        /// <summary>
        /// View
        /// </summary>
        View
    }
}
