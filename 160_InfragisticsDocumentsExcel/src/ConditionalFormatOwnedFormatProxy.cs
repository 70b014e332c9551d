/*
 * Binds a conditional format's cell format data to the cached collection of worksheet cell
 * formats, so that edits go through the shared proxy machinery and then land back on the owning
 * conditional format. The owner passed to the base constructor is the conditional format itself.
 * Reads of Element always go to the owner's CellFormatData rather than to a cached copy. Before a
 * change, the element the base proxy settles on is written to the owner. After a change, the owner
 * tells its workbook that the conditional format changed. Change records are tagged with the
 * conditional format action and the format cells permission.
 */
namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A cached collection element proxy for a worksheet conditional format.
	/// </summary>
	internal sealed class ConditionalFormatOwnedFormatProxy : WorksheetCellFormatProxy
	{
		#region Member Variables

        /// <summary>
        /// Built once for the type and shared by every instance; ChangeInfos returns this array.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = WorksheetCellFormatProxy.CreateChangeInfos(ExcelChangeAction.ConditionalFormat, WorksheetPermissions.FormatCells);

		#endregion // Member Variables

		#region Constructor

		public ConditionalFormatOwnedFormatProxy(GenericCachedCollectionEx<WorksheetCellFormatData> collection,
			Infragistics.Documents.Excel.ConditionalFormatting.ConditionalFormatBase conditionalFormat)
			: base(conditionalFormat.CellFormatData, collection, conditionalFormat)
		{
		}

		#endregion // Constructor

		#region Base class overrides

		#region AfterSet

		/// <summary>
		/// The base work runs first, so the workbook is notified only after the collection has
		/// taken the new element.
		/// </summary>
		public override void AfterSet(GenericCachedCollection<WorksheetCellFormatData> collection)
		{
			base.AfterSet(collection);
            ((Infragistics.Documents.Excel.ConditionalFormatting.ConditionalFormatBase)this.Owner).NotifyWorkbookOnConditonalFormatChanged();
		}

		#endregion // AfterSet

		#region BeforeSet

		/// <summary>
		/// The base call may swap the element this proxy points at, so the owner is updated
		/// afterwards to hold that same element.
		/// </summary>
		public override GenericCachedCollection<WorksheetCellFormatData> BeforeSet(bool willModifyElement)
		{
			Infragistics.Documents.Excel.ConditionalFormatting.ConditionalFormatBase conditionalFmt = Owner as Infragistics.Documents.Excel.ConditionalFormatting.ConditionalFormatBase;
			GenericCachedCollection<WorksheetCellFormatData> result = base.BeforeSet( willModifyElement );
			conditionalFmt.CellFormatData = this.element;
			return result;
		}

		#endregion // BeforeSet

		#region ChangeInfos

		protected override ChangeInfo[] ChangeInfos
		{
			get { return ConditionalFormatOwnedFormatProxy._ChangeInfos; }
		}

		#endregion ChangeInfos

		#region ChangeType

		protected internal override ExcelChangeAction ChangeType
		{
			get { return ExcelChangeAction.ConditionalFormat; }
		}

		#endregion // ChangeType

		#region Element

		/// <summary>
		/// Reads through the owner, so the value always matches whatever BeforeSet last stored on
		/// the conditional format.
		/// </summary>
		public override WorksheetCellFormatData Element
		{
			get 
			{
				Infragistics.Documents.Excel.ConditionalFormatting.ConditionalFormatBase conditionalFmt = Owner as Infragistics.Documents.Excel.ConditionalFormatting.ConditionalFormatBase;
				return conditionalFmt.CellFormatData;			  
			}
		}

		#endregion // Element

		#region Worksheet

		/// <summary>
		/// Returns null when the owner is not a conditional format, instead of throwing.
		/// </summary>
		protected internal override Worksheet Worksheet
		{
			get
			{
				Infragistics.Documents.Excel.ConditionalFormatting.ConditionalFormatBase conditionalFmt = Owner as Infragistics.Documents.Excel.ConditionalFormatting.ConditionalFormatBase;
				if ( null == conditionalFmt )
					return null;
				return conditionalFmt.Worksheet;
			}
		}

		#endregion // Worksheet

		#endregion // Base class overrides
	}
}
