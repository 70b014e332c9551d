using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    using Definition.Components;

    /// <summary>
    /// Represents a tablix row.
    /// </summary>
    public interface ITablixRow : IRenderComponent, IServiceProvider
    {
        /// <summary>
        /// Gets the cells.
        /// </summary>
        IItemCollection<ITablixCell> Cells { get; }

        /// <summary>
        /// Gets the row height.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Height { get; }
    }
}
