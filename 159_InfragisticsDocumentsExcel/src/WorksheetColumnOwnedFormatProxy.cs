/*
 * Keeps a column's cell format on the worksheet's column block instead of on the proxy. BeforeSet
 * lets the column prepare for the change, loads the element from the returned block and, after the
 * base class runs, writes its element back to that block. AfterSet stores the edited element on
 * the current block, lets the column finish the change, reloads from the block it returns and
 * marks measured row heights dirty.
 */
namespace Infragistics.Documents.Excel
{
	internal sealed class WorksheetColumnOwnedFormatProxy : WorksheetCellFormatProxy
	{
		static readonly ChangeInfo[ ] _ChangeInfos = CreateChangeInfos( ExcelChangeAction.ColumnFormat, WorksheetPermissions.FormatColumns );

		#region Constructor

		/// <summary>
		/// The starting element is the format already on this column's block.
		/// </summary>
		public WorksheetColumnOwnedFormatProxy( GenericCachedCollectionEx<WorksheetCellFormatData> collection, WorksheetColumn column )
			: base( column.Worksheet.GetColumnBlock( column.IndexInternal ).CellFormat, collection, column )
		{ }

		#endregion // Constructor

		#region Base Class Overrides

        #region AfterSet

        public override void AfterSet( GenericCachedCollection<WorksheetCellFormatData> collection )
		{
			base.AfterSet( collection );

			this.GetColumnBlock( ).CellFormat = this.element;
			// The column may return a different block after the change, so the element is
			// refreshed from that block rather than kept.
			var columnBlock = ((WorksheetColumn)this.Owner).OnAfterColumnChange( );
			this.element = columnBlock.CellFormat;
			((WorksheetColumn)this.Owner).Worksheet.DirtyMeasuredRowHeight( );
		}

		#endregion // AfterSet
        
        #region BeforeSet

		public override GenericCachedCollection<WorksheetCellFormatData> BeforeSet( bool willModifyElement )
		{
			var columnBlock = ((WorksheetColumn)this.Owner).OnBeforeColumnChange( );
			this.element = columnBlock.CellFormat;
			var result = base.BeforeSet( willModifyElement );

			// if there isn't a block for this column put on the element for creating the block.
			columnBlock.CellFormat = this.element;

			return result;
		}

		#endregion // BeforeSet

		#region ChangeInfos

		protected override ChangeInfo[ ] ChangeInfos { get { return _ChangeInfos; } }

		#endregion //ChangeInfos

		#region ChangeType

		protected internal override ExcelChangeAction ChangeType
		{
			get { return ExcelChangeAction.ColumnFormat; }
		}


		#endregion // ChangeType

		#region Element

		public override WorksheetCellFormatData Element
		{
			get
			{
				// The block is re-read on every access, so the cached field matches it.
				this.element = this.GetColumnBlock().CellFormat;
				return this.element;
			}
		}

		#endregion // Element

		#region Worksheet

		protected internal override Worksheet Worksheet
		{
			get
			{
                WorksheetColumn column = this.Owner as WorksheetColumn;
                // Unlike GetColumnBlock, a null or non-column owner gives null instead of an
                // invalid cast.
                if ( column == null )
                    return null;

                return column.Worksheet;
			}
		}

		#endregion // Worksheet

		#endregion // Base Class Overrides

		#region Private Methods

		private WorksheetColumnBlock GetColumnBlock () 
		{
            var column = (WorksheetColumn)this.Owner;
            return column.Worksheet.GetColumnBlock( column.IndexInternal );
		}

		#endregion // Private Methods
	}
}
