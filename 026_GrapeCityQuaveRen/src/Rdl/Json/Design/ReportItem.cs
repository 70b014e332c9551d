/*
 * Base of the design-time report items, plus two small id-and-name records for styles and
 * palettes.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	/// <summary>
	/// Type is abstract, so each derived item supplies its own string. This constructor runs before
	/// any derived constructor, so every item starts with a fresh Style and Visibility. Left and
	/// Top are nullable, while Width and Height are not.
	/// </summary>
	abstract class ReportItem
	{
		public abstract string Type { get; }

		protected ReportItem()
		{
			Style = new PageReportModel.Style();
			Visibility = new PageReportModel.Visibility();
		}

		public string Name { get; set; }
		public PageReportModel.Length? Left { get; set; }
		public PageReportModel.Length? Top { get; set; }
		public PageReportModel.Length Width { get; set; }
		public PageReportModel.Length Height { get; set; }
		public int? ZIndex { get; set; }
		public PageReportModel.Style Style { get; set; }
		public PageReportModel.Visibility Visibility { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Label { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Bookmark { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo ToolTip { get; set; }
		public string LayerName { get; set; }
		public bool? KeepTogether { get; set; }
		public string DataElementName { get; set; }
		public PageReportModel.DataElementOutput? DataElementOutput { get; set; }
		public Action Action { get; set; }
		public ReportStyle ReportStyle { get; set; }
	}

	sealed internal class ReportStyle
	{
		/// <summary>
		/// Both strings start empty rather than null, and the same holds for CustomPaletteInfo
		/// below.
		/// </summary>
		public ReportStyle()
		{
			StyleId = string.Empty;
			StyleName = string.Empty;
		}

		public string StyleId { get; set; }
		public string StyleName { get; set; }
	}

	sealed internal class CustomPaletteInfo
	{
		public CustomPaletteInfo()
		{
			PaletteId = string.Empty;
			PaletteName = string.Empty;
		}

		public string PaletteId { get; set; }
		public string PaletteName { get; set; }
	}
}
