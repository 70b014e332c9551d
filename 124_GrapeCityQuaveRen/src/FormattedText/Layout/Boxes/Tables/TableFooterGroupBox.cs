/*
 * A row group for footer rows that adds nothing to TableRowGroupBox.
 */
namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	using SharpVectors.Dom.Css;

	internal class TableFooterGroupBox : TableRowGroupBox
	{
		public TableFooterGroupBox(CssXmlElement element, IContainer container, CreateBoxContext context)
			: base(element, container, context)
		{
		}
	}
}
