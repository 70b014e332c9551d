namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Object that creates new instance of layout engine.
    /// </summary>
    /// <remarks>
    /// Original QuaveRen layout engine is not designed to be reentrant.
    /// </remarks>
    public interface ILayoutEngineFactory
    {
        /// <summary>
        /// Get a layout engine instance.
        /// </summary>
        /// <returns>An instance of layout engine.</returns>
        ILayoutEngine GetLayoutEngine();
    }
}
