using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A chart model a host attaches to a chart object (Factory.CreateEmptyChart makes it; the
    /// default factory makes none and the chart object paints itself). The chart object hands
    /// it its painting, bounds, moves, copies, undo state, selection and file import/export.
    /// </summary>
    public interface IGraphicAssociatedObject
    {
        /// <summary>Gets or sets the chart object the model is attached to.</summary>
        GraphicObject GraphicObject { get; set; }

        IGraphicAssociatedObject Clone();

        bool Paste(IGraphicAssociatedObject source);

        void Delete();

        void MoveTo(Worksheet worksheet);

        void SetBounds(Rectangle bounds);

        void UpdateName(string name);

        void Deselect(bool notify);

        void NotifyUI();

        object SaveState();

        void Undo(object state);

        void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect);

        /// <summary>Paints the border; false leaves it to the chart object.</summary>
        bool PaintBorder(Workbook workbook, IDrawingContext drawingContext, Rectangle rect);

        void InflatePaintingRectangle(ref Rectangle paintingRectangle);

        void Import(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet);

        bool CanExport(ExportContext context);

        string GetExportUri(ExportContext context);

        void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rId);
    }
}
