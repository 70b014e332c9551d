/*
 * Mutable bag of style settings that CellStyle copies in its constructor. Font, fill and borders
 * start as fresh default objects rather than null.
 */
using DocumentFormat.OpenXml.Spreadsheet;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal sealed class StyleInfo
	{
		public VerticalAlignmentValues VerticalAlignment;
		public HorizontalAlignmentValues HorizontalAlignment;
		public int TextRotation;
		public int NumberFormatIndex;
		public int Indent;
		public bool WrapText;
		public int ReadingOrder;

		public IFont2 Font { get; set; } = new FontDefinition();

		public IFill Fill { get; set; } = new FillRecord();

		public ICellBorders CellBorders { get; set; } = new BorderSet();
	}
}
