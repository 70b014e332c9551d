/*
 * A cell format proxy built over existing format data that passes null for both remaining base
 * constructor arguments and overrides its change infos and worksheet to return null, leaving the
 * cell-format change type.
 */
namespace Infragistics.Documents.Excel
{
	using System.Diagnostics.CodeAnalysis;





	/// <summary>
	/// A specialized <see cref="WorksheetCellFormatProxy"/> implementation that can never become live.
	/// </summary>
	internal sealed class WorksheetDummyCellFormatProxy : WorksheetCellFormatProxy
	{
		#region Constructor

		
		public WorksheetDummyCellFormatProxy( WorksheetCellFormatData data )
			: base( data, null, null ) { }

		#endregion  // Constructor

		#region Base class overrides

		
		
		
		protected override ChangeInfo[] ChangeInfos
		{
			get { return null;  }
		}

		protected internal override ExcelChangeAction ChangeType
		{
			get { return ExcelChangeAction.CellFormat; }
		}

		
		/// <summary>
		/// Returns null, so no worksheet is associated with this proxy.
		/// </summary>
		protected internal override Worksheet Worksheet
		{
			get { return null; }
		}
		#endregion  // Base class overrides
	}
}
