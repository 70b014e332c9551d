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
        /// True in DigitalSignatureOnly mode (WorkbookDocument.HasSheetData: the package is kept as
        /// read); SignatureCollection.SkipValidation then refuses new signature lines and countersigning.
        /// </summary>
        bool vk { get; }

        bool EnableCalculation { get; }

        InvariantFormats Culture { get; }
    }
}
