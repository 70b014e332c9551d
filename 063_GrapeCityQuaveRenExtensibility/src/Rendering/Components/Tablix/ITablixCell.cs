using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents a tablix cell.
    /// </summary>
    public interface ITablixCell : IRenderComponent, IServiceProvider
    {
        /// <summary>
        /// Gets the cell contents.
        /// </summary>
        ICellContents CellContents { get; }

        /// <summary>
        /// Gets the data element name.
        /// </summary>
        string DataElementName { get; }

        /// <summary>
        /// Gets the output for the data element.
        /// </summary>
        DataElementOutput DataElementOutput { get; }

        /// <summary>
        /// How the cell merges with the cell above that shows the same value.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.MergePolicy AutoMerge { get; }
    }
}
