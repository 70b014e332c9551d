/*
 * A row group for header rows that adds nothing to TableRowGroupBox.
 */
namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	using SharpVectors.Dom.Css;

	internal class TableHeaderGroupBox : TableRowGroupBox
	{
		public TableHeaderGroupBox(CssXmlElement element, IContainer container, CreateBoxContext context)
			: base(element, container, context)
		{
		}
	}
}
