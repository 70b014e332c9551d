using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
    /// <summary>
    /// Represents a table detail.
    /// </summary>
    public interface ITableDetail : IRenderComponent, IServiceProvider, IToggleReceiver, ISectionRegion
    {
        /// <summary>
        /// Gets the detail rows.
        /// </summary>
        IItemCollection<ITableRow> Rows { get; }

        /// <summary>
        /// Gets a value indicating whether a page break is inserted at the start.
        /// </summary>
        bool PageBreakAtStart { get; }

        /// <summary>
        /// Gets a value indicating whether a page break is inserted at the end.
        /// </summary>
        bool PageBreakAtEnd { get; }

        /// <summary>
        /// Gets a value indicating whether the detail rows are kept together on one page (the table layout reads it).
        /// </summary>
        bool KeepTogether { get; }
    }
}
