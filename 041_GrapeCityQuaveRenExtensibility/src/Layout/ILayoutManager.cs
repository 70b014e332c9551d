using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents layout manager for report item class.
    /// </summary>
    public interface ILayoutManager
    {
        /// <summary>
        /// Initializes layout manager.
        /// </summary>
        /// <param name="forReportItem">Report item this manager is initialized for.</param>
        /// <param name="targetDevice">Target device we're preparing layout for.</param>
        void Initialize(IReportItem forReportItem, ITargetDevice targetDevice);

        /// <summary>
        /// Gets manager capabilities.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This property denotes class shrink ability, horizontal and vertical split ability.
        /// </para>
        /// </remarks>
        LayoutCapabilities Capabilities { get; }

        /// <summary>
        /// Measures current report item.
        /// </summary>
        /// <param name="context">Layout context.</param>
        /// <returns>Measurement result.</returns>
        /// <remarks>
        /// Measurement is used to determine max possible size of item. In follow-up call to <see cref="Layout"/> report item can shrink or split but not grow at all.
        /// </remarks>
        LayoutResult Measure(LayoutContext context);

        /// <summary>
        /// Performs actual layout of the report item.
        /// </summary>
        /// <param name="context">Layout context.</param>
        /// <returns>Layout result.</returns>
        LayoutResult Layout(LayoutContext context);
    }
    /// <summary>
    /// Represent layout manager for report item class.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ILayoutManagerEx : ILayoutManager
    {
        /// <summary>
        /// Determine if this the first query for the overflow rollback scenario
        /// </summary>
        bool IsOverflowLayout { get; set; }
        /// <summary>
        /// Rolls back laid-out content for which the condition returns true on the report item; the
        /// result tells whether a rollback took place.
        /// </summary>
        bool ConditionalRollback(System.Func<IReportItem, bool> condition);
    }
}
