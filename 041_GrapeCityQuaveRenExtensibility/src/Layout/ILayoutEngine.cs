using System;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Report layout engine.
    /// </summary>
    public interface ILayoutEngine : IDisposable
    {
        /// <summary>
        /// Process report document to build layout tree.
        /// </summary>
        /// <param name="report">Report document.</param>
        /// <param name="targetDevice">Target rendering device.</param>
        /// <returns>Complete layout tree.</returns>
        ILayoutTree BuildLayout(IReport report, ITargetDevice targetDevice);

        /// <summary>
        /// Build a layout tree.
        /// </summary>
        /// <param name="layoutInfo">Layout information object.</param>
        /// <returns>Complete layout tree.</returns>
        ILayoutTree BuildLayout(LayoutInfo layoutInfo);
    }
}
