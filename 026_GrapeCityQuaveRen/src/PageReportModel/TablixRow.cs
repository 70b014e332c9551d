/*
 * Holds one body row: a height checked by Validator2.ValidateLength on each set, and the row's
 * cells in a TablixItems collection created with this row and exposed as its child components.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem( false )]
	public sealed class TablixRow : ReportComponent, IReportComponentContainer
	{
		private Length _height;
		private readonly TablixItems<TablixCell> _tablixCells;

		public TablixRow()
		{
			_tablixCells = new TablixItems<TablixCell>( this );
		}

		public Length Height
		{
			get
			{
				return _height;
			}
			set
			{
				Validator2.ValidateLength( value );
				_height = value;
			}
		}

		public TablixItems<TablixCell> TablixCells
		{
			get
			{
				return _tablixCells;
			}
		}

		public ReportComponentCollection Components
		{
			get
			{
				// Snapshots the cells into a new array on each read.
				IReportComponent[] components = TablixCells.ToArray();
				return new ReportComponentCollection( components );
			}
		}
	}
}
