namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// What owns a workbook to show it, such as a spreadsheet control: it is told of the
	/// workbook's changes and may record them for undo. The owner hands itself in; this library
	/// implements none.
	/// </summary>
	internal interface IWorkbookOwner
	{
		bool IsUndoEnabled { get; }

		void OnCellValueChange(WorksheetRow row, int columnIndex);

		void OnChange<TContext, TValue>(TContext context, bool createUndoUnitIfUndoable, TValue oldValue, TValue newValue, ChangeInfo<TContext, TValue> changeInfo)
			where TContext : IChangeInfoContext;

		void OnConditionalFormatChange(WorksheetRegion region);

		void OnCustomViewApplied(CustomView view);

		void OnSheetRemoving(Sheet sheet);

		object OnTransactionalChangeBegin(ExcelChangeAction changeType, string name);

		void OnTransactionalChangeEnd(object beginReturnValue);

		void OnTransactionalChangeRollback(object beginReturnValue);
	}
}
