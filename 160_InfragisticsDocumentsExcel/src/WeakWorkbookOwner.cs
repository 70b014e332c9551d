/*
 * Forwards each workbook-owner notification to an owner held only through a WeakReference, so this
 * forwarder does not keep that owner alive. Each member resolves the target again on every call.
 * When it comes back null, notifications are dropped, IsUndoEnabled reports false and
 * OnTransactionalChangeBegin returns null, which is then what the end and rollback calls receive.
 */
namespace Infragistics.Documents.Excel
{
	using System;
	internal class WeakWorkbookOwner : Infragistics.Documents.Excel.IWorkbookOwner
	{
		internal WeakWorkbookOwner(Infragistics.Documents.Excel.IWorkbookOwner owner)
		{
			// Only the weak reference is kept; the owner must stay reachable elsewhere for calls
			// to keep reaching it.
			_owner = new WeakReference(owner);
		}

		internal Infragistics.Documents.Excel.IWorkbookOwner ActualOwner
		{
			get
			{
				// Can be null once the owner has been collected, so callers should read it once
				// into a local and test that.
				return Utilities.GetWeakReferenceTarget(_owner) as Infragistics.Documents.Excel.IWorkbookOwner;
			}
		}

		public bool IsUndoEnabled
		{
			get
			{				
				Infragistics.Documents.Excel.IWorkbookOwner owner = Utilities.GetWeakReferenceTarget(_owner) as Infragistics.Documents.Excel.IWorkbookOwner;
				// Reading the target once into a local means the null test and the call use the
				// same object even if collection happens in between.
				return owner != null && owner.IsUndoEnabled;
			}
		}

		public void OnCellValueChange(Infragistics.Documents.Excel.WorksheetRow row, int columnIndex)
		{
			Infragistics.Documents.Excel.IWorkbookOwner owner = Utilities.GetWeakReferenceTarget(_owner) as Infragistics.Documents.Excel.IWorkbookOwner;
			if (owner != null)
				owner.OnCellValueChange(row, columnIndex);
		}

		/// <summary>
		/// Implemented explicitly, so it is reachable only through an IWorkbookOwner reference; the
		/// generic arguments pass through unchanged.
		/// </summary>
		void Infragistics.Documents.Excel.IWorkbookOwner.OnChange<TContext, TValue>(TContext context, bool createUndoUnitIfUndoable, TValue oldValue, TValue newValue, Infragistics.Documents.Excel.ChangeInfo<TContext, TValue> changeInfo)
		{
			IWorkbookOwner owner = (IWorkbookOwner)Utilities.GetWeakReferenceTarget(_owner);
			if (owner != null)
				owner.OnChange(context, createUndoUnitIfUndoable, oldValue, newValue, changeInfo);
		}

		public void OnConditionalFormatChange(Infragistics.Documents.Excel.WorksheetRegion region)
		{
			Infragistics.Documents.Excel.IWorkbookOwner owner = Utilities.GetWeakReferenceTarget(_owner) as Infragistics.Documents.Excel.IWorkbookOwner;
			if (owner != null)
				owner.OnConditionalFormatChange(region);
		}

		public void OnCustomViewApplied(CustomView view)
		{
			Infragistics.Documents.Excel.IWorkbookOwner owner = Utilities.GetWeakReferenceTarget(_owner) as Infragistics.Documents.Excel.IWorkbookOwner;
			if (owner != null)
				owner.OnCustomViewApplied(view);
		}

		public void OnSheetRemoving(Sheet sheet)
		{
			Infragistics.Documents.Excel.IWorkbookOwner owner = Utilities.GetWeakReferenceTarget(_owner) as Infragistics.Documents.Excel.IWorkbookOwner;
			if (owner != null)
				owner.OnSheetRemoving(sheet);
		}

		public object OnTransactionalChangeBegin(Infragistics.Documents.Excel.ExcelChangeAction changeType, string name)
		{
			Infragistics.Documents.Excel.IWorkbookOwner owner = Utilities.GetWeakReferenceTarget(_owner) as Infragistics.Documents.Excel.IWorkbookOwner;
			if (owner == null)
				return null;

			// The returned object is what callers pass back as beginReturnValue to the end or
			// rollback method.
			return owner.OnTransactionalChangeBegin(changeType, name);
		}

		public void OnTransactionalChangeEnd(object beginReturnValue)
		{
			Infragistics.Documents.Excel.IWorkbookOwner owner = Utilities.GetWeakReferenceTarget(_owner) as Infragistics.Documents.Excel.IWorkbookOwner;
			if (owner != null)
				owner.OnTransactionalChangeEnd(beginReturnValue);
		}

		public void OnTransactionalChangeRollback(object beginReturnValue)
		{
			Infragistics.Documents.Excel.IWorkbookOwner owner = Utilities.GetWeakReferenceTarget(_owner) as Infragistics.Documents.Excel.IWorkbookOwner;
			if (owner != null)
				owner.OnTransactionalChangeRollback(beginReturnValue);
		}

		private readonly WeakReference _owner;
	}
}
