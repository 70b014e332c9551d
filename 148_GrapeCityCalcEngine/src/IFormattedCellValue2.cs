namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// This interface is deprecated.
    /// <para>This interface will be scheduled to be removed on a future.</para>
    /// </summary>
    public interface IFormattedCellValue2 : IFormattedCellValue
    {
        /// <summary>
        /// The value rendered with Format.
        /// </summary>
        string FormattedText { get; }
    }
}
