namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies how data is sorted when using the text sort.
    /// </summary>
    public enum SortDataOption
    {
        /// <summary>
        /// Indicates that numbers stored as text sort as text, such as 1, 10, 100, 2, 20, 200.
        /// </summary>
        TextAsNumbers,
        /// <summary>
        /// Indicates that numbers stored as text do not sort as text, such as 1, 2, 10, 20, 100, 200.
        /// </summary>
        Normal
    }
}
