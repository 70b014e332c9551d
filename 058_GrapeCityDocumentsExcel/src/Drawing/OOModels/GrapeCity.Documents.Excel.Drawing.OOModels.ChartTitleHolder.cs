/*
 * Wraps a single FillKind value behind a Title property, with no constructor or copy logic.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartTitleHolder
	{
		private FillKind title;

		public FillKind Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}
	}
}
