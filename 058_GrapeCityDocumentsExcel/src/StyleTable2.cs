/*
 * Holds a list of style names next to a separately stored integer count.
 */
namespace GrapeCity.Documents.Excel
{
	internal class StyleTable2
	{
		public System.Collections.Generic.List<GrapeCity.Documents.Excel.Core.Style.StyleName> Styles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Core.Style.StyleName>();

		public int Count;
	}
}
