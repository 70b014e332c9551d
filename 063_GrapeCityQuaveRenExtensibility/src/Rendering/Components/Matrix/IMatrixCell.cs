using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
    using Definition.Components;

    /// <summary>
    /// Represents a matrix cell.
    /// </summary>
    public interface IMatrixCell : IRenderComponent, IServiceProvider, IReportItemContainer
    {
        /// <summary>
        /// Gets the cell label.
        /// </summary>
        string CellLabel { get; }

        /// <summary>
        /// Gets the data element name.
        /// </summary>
        string DataElementName { get; }

        /// <summary>
        /// Gets the output for the data element.
        /// </summary>
        DataElementOutput DataElementOutput { get; }

        /// <summary>
        /// Gets the report item of the cell.
        /// </summary>
        IReportItem ReportItem { get; }

        /// <summary>
        /// Gets the cell width.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Width { get; }

        /// <summary>
        /// Gets the cell height.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Height { get; }
    }
}
