using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The workbook as the drawing code sees it (DrawingContext.Workbook; WorkbookDocument
    /// implements it). Members as the callers use them; the shapes also hand it on as the
    /// WorkbookContext3 their models are read and written with.
    /// </summary>
    internal interface IWorkbookDrawing : WorkbookContext3
    {
        /// <summary>The sheets, each as a drawing context (signature checks walk them).</summary>
        IEnumerable<DrawingContext> Worksheets { get; }

        /// <summary>Finds a slicer cache by name (WorkbookDocument answers null when none).</summary>
        AutoShapeKind aoy(string name);

        /// <summary>
        /// True when signature lines can be added without validation
        /// (SignatureCollection.SkipValidation). WorkbookDocument does not implement it yet.
        /// </summary>
        bool vk { get; }

        bool EnableCalculation { get; }

        InvariantFormats Culture { get; }
    }
}
