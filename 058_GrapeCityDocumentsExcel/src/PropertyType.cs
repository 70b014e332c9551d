namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents the type of a custom document property.
    /// </summary>
    public enum PropertyType
    {
        /// <summary>
        /// A numeric property value.
        /// </summary>
        Number,
        /// <summary>
        /// A true or false property value.
        /// </summary>
        Boolean,
        /// <summary>
        /// A date and time property value.
        /// </summary>
        DateTime,
        /// <summary>
        /// A text property value.
        /// </summary>
        String,
        /// <summary>
        /// A double-precision property value, listed apart from Number.
        /// </summary>
        Double
    }
}
