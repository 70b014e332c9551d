/*
 * Wraps at most one ReportItem for a tablix cell or header, with row and column spans that default
 * to 1 so an untouched cell covers only itself.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[EditorBrowsable( EditorBrowsableState.Never ), ToolboxItem( false )]
	public sealed class CellContents : ReportComponent, IReportComponentContainer
	{
		private ReportItem _reportItem;

		private int _colSpan = 1;
		public int ColSpan
		{
			get
			{
				return _colSpan;
			}
			set
			{
				_colSpan = value;
			}
		}

		private int _rowSpan = 1;
		public int RowSpan
		{
			get
			{
				return _rowSpan;
			}
			set
			{
				_rowSpan = value;
			}
		}

		public ReportItem ReportItem
		{
			get
			{
				return _reportItem;
			}
			set
			{
				_reportItem = value;
			}
		}

		public ReportComponentCollection Components
		{
			// Builds a new collection on each read, empty when no ReportItem is set.
			get
			{
				return ReportItem == null
					? new ReportComponentCollection( new IReportComponent[ 0 ] )
					: new ReportComponentCollection( new IReportComponent[] { ReportItem } );
			}
		}
	}
}
