using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// The main body of the report which holds report items.
    /// </summary>
    public interface IBody : IReportItemContainer
    {
        /// <summary>
        /// Gets the parent report.
        /// </summary>
        IReport ParentReport { get; }
        /// <summary>
        /// Gets the body height.
        /// </summary>
        Length Height { get; }
        /// <summary>
        /// Gets the number of Columns (populated only in rendering Object model).
        /// </summary>
        int Columns { get; }
        /// <summary>
        /// Gets the spacing in between columns (populated only in rendering Object model).
        /// </summary>
        Length ColumnSpacing { get; }
        /// <summary>
        /// Gets the style to be applied to the body.
        /// </summary>
        IStyle Style { get; }
    }
}
