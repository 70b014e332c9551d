namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Drawing container using.
    /// </summary>
    internal interface IValueHolder<T>
    {
        /// <summary>
        /// Settable link to the owning parent.
        /// </summary>
        T Parent { get; set; }
    }
}
