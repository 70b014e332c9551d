namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents layout area that is may have collapsed nested areas.
    /// </summary>
    public interface ILayoutAreaCollapsible : ILayoutArea
    {
        /// <summary>
        /// Initiates processing of nested layout areas.
        /// </summary>
        void ProcessDescendants();

        /// <summary>
        /// Determines that nested layout areas should be processed.
        /// </summary>
        bool Visible { get; }
    }
}
