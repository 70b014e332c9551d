namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents fixed page report fragment.
    /// </summary>
    public interface IFixedPageLayoutRange : ICompositeLayoutRange
    {
        /// <summary>
        /// Fixed page group index.
        /// </summary>
        int GroupIndex { get; }

        /// <summary>
        /// Fixed page physical page index inside of group;
        /// </summary>
        int PageIndex { get; }
    }
}
