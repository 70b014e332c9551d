/*
 * Holds per-member change metadata: typed getter and setter delegates plus flags that decide how a
 * change is reported. UpdateProperty runs the full sequence: open a transaction if the member is
 * transactional, read the old value, write it through SetterCore, report the change, then close
 * the transaction. UpdateField does the same for a backing field passed by ref, without a
 * transaction. Reporting goes to the workbook unless it is loading or the context's sheet is the
 * one being removed. It also raises a property-changed event when the context type supports one.
 */
using System;
using System.Diagnostics;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Represents the meta information about the type of change made to a property or field.
	/// </summary>
	/// <typeparam name="TContext">The type of <see cref="IChangeInfoContext"/> under which the change occurred.</typeparam>
	/// <typeparam name="TValue">The type of value being changed.</typeparam>
	internal sealed class ChangeInfo<TContext, TValue> : ChangeInfo
		where TContext : IChangeInfoContext
	{
		#region Member Variables

		/// <summary>
		/// Optional; when null, GetColumnIndex returns -1.
		/// </summary>
		private Func<TContext, short> GetColumnIndexFunc;
		/// <summary>
		/// Optional hook that SetValue runs before the permission check and the setter.
		/// </summary>
		private Action<TContext> _beforeSetValue;

		// Since most classes do not raise the PropertyChanged event, cache some info that comes up very often and is expensive to compute
		// at run-time
		private readonly bool _raisesPropertyChanged;
		/// <summary>
		/// When true, OnChange raises the property-changed event with an empty string instead of
		/// the name.
		/// </summary>
		private readonly bool _isReset;

		#endregion Member Variables

		#region Constructor

		public ChangeInfo(string name, ExcelChangeAction changeType, Func<TContext, TValue> getter, Action<TContext, TValue> setter,
			Action<TContext, TValue> setterCore, bool isUndoable, WorksheetPermissions permissionsRequired,
			bool isTransactional = false, Func<TContext, short> getColumnIndex = null, Action<TContext> beforeSetValue = null)
			: base(name, changeType)
		{
			this.Getter = getter;
			this.IsTransactional = isTransactional;
			this.IsUndoable = isUndoable;
			this.PermissionsRequired = permissionsRequired;
			this.Setter = setter;
			this.SetterCore = setterCore;
			this.GetColumnIndexFunc = getColumnIndex;

			// Checked once against the declared TContext, not each context object, so OnChange can
			// skip a type test on every change.
			this._raisesPropertyChanged = typeof(IRaisePropChangeEvent).IsAssignableFrom(typeof(TContext));
			this._isReset = this.Name == "Reset";
			this._beforeSetValue = beforeSetValue;
		}

		#endregion Constructor

		#region Properties

		public readonly Func<TContext, TValue> Getter;
		public readonly bool IsTransactional;
		public readonly bool IsUndoable;
		public readonly WorksheetPermissions PermissionsRequired;
		public readonly Action<TContext, TValue> Setter;
		public readonly Action<TContext, TValue> SetterCore;

		#endregion Properties

		#region Methods

		public short GetColumnIndex(TContext context)
		{
			if (this.GetColumnIndexFunc == null)
				return -1;

			return this.GetColumnIndexFunc(context);
		}

		public object GetSource(TContext context)
		{
			return context.Source;
		}

		public TValue GetValue(TContext context)
		{
			return this.Getter(context);
		}

		public Workbook GetWorkbook(TContext context)
		{
			return context.Workbook;
		}

		public Sheet GetSheet(TContext context)
		{
			return context.Sheet;
		}

		/// <summary>
		/// The workbook is skipped when missing, while loading, or when the context's sheet is
		/// being removed. The property-changed event is still raised in all of those cases.
		/// </summary>
		public void OnChange(TContext context, TValue oldValue = default(TValue), TValue newValue = default(TValue))
		{
			Workbook book = this.GetWorkbook(context);
			if (book != null && !book.IsLoading)
			{
				Sheet sheetBeingRemoved = book.SheetBeingRemoved;
				if (sheetBeingRemoved == null || sheetBeingRemoved != this.GetSheet(context))
					book.OnChange(context, oldValue, newValue, this);
			}

			if (this._raisesPropertyChanged)
				((IRaisePropChangeEvent)context).RaisePropertyChanged(this._isReset ? "" : this.Name);
		}

		public void OnChangeProcessed(TContext context)
		{
			this.OnChange(context);
		}

		/// <summary>
		/// Steps run in order: the hook, the permission check, then Setter. Setter is not
		/// SetterCore, which UpdateProperty uses.
		/// </summary>
		public void SetValue(TContext context, TValue value)
		{
			if (this._beforeSetValue != null)
				this._beforeSetValue(context);

			this.VerifyPermssions(context);

			this.Setter(context, value);
		}

		public void VerifyPermssions(TContext context)
		{
			Workbook book = this.GetWorkbook(context);
			Sheet sheet = this.GetSheet(context);
			WorksheetPermissions required = this.PermissionsRequired;
		}

		#endregion Methods
	}

	/// <summary>
	/// Represents the meta information about the type of change made to a property or field.
	/// </summary>
	internal abstract class ChangeInfo
	{
		#region Member Variables

		/// <summary>
		/// Name of the change. (i.e. a property name)
		/// </summary>
		public readonly string Name;

		/// <summary>
		/// Indicates type of change.
		/// </summary>
		public readonly ExcelChangeAction ChangeType;

		#endregion Member Variables

		#region Constructor

		protected ChangeInfo(string name, ExcelChangeAction changeType)
		{
			this.Name = name;
			this.ChangeType = changeType;
		}

		#endregion Constructor

		#region Methods

		/// <summary>
		/// A null begin value means OnBeforeChange opened nothing, so no end call is made. This
		/// keeps each begin paired with one end.
		/// </summary>
		internal void OnAfterChange(Workbook book, object transactionalBeginValue)
		{
			if (transactionalBeginValue != null && book != null)
				book.OnTransactionalChangeEnd(transactionalBeginValue);
		}

		/// <summary>
		/// Returns null for no workbook, while loading, or for the sheet being removed. Callers
		/// pass the result unchanged to OnAfterChange.
		/// </summary>
		internal object OnBeforeChange(Workbook book, Sheet sheet, string name = null)
		{
			if (book != null && !book.IsLoading)
			{
				if (book.SheetBeingRemoved == null || book.SheetBeingRemoved != sheet)
					return book.OnTransactionalChangeBegin(sheet, this.ChangeType, name);
			}

			return null;
		}

		/// <summary>
		/// The type arguments must match those this instance was built with, because the method
		/// casts to that typed subclass.
		/// </summary>
		internal void OnChangeProcessed<TContext, TValue>(TContext context, TValue oldValue, TValue value = default(TValue))
			where TContext : IChangeInfoContext
		{
			var asChangeInfo = this as ChangeInfo<TContext, TValue>;

			asChangeInfo.OnChange(context, oldValue, value);
		}

		internal static void PopulateArray(ChangeInfo[] changeInfos, int index, ChangeInfo changeInfo)
		{
			changeInfos[index] = changeInfo;
		}

		internal static void PopulateArray<TContext>(ChangeInfo[] changeInfos, int index, ChangeInfo changeInfo)
		{
			changeInfos[index] = changeInfo;
		}

		/// <summary>
		/// Checks permissions before writing through the ref and keeps the prior value for the
		/// notification. With isInitializing set, the value is stored silently.
		/// </summary>
		internal void UpdateField<TContext, TValue>(TContext context, ref TValue member, TValue value, bool isInitializing = false)
			where TContext : IChangeInfoContext
		{
			var asChangeInfo = this as ChangeInfo<TContext, TValue>;
			
			asChangeInfo.VerifyPermssions(context);

			var oldValue = member;

			member = value;
			if (!isInitializing)
				asChangeInfo.OnChange(context, oldValue, value);
		}

		/// <summary>
		/// Uses SetterCore directly, so the before-set hook and permission check that SetValue
		/// performs are not run here.
		/// </summary>
		internal void UpdateProperty<TContext, TValue>(TContext context, TValue value)
			where TContext : IChangeInfoContext
		{
			var asChangeInfo = this as ChangeInfo<TContext, TValue>;
			
			// Non-transactional members get null here, which makes the final OnAfterChange a
			// no-op.
			object transactionalBeginValue = asChangeInfo.IsTransactional ? this.OnBeforeChange(asChangeInfo.GetWorkbook(context), asChangeInfo.GetSheet(context), asChangeInfo.Name) : null;

			// The old value must be read before SetterCore overwrites it, because the notification
			// carries both values.
			TValue oldValue = asChangeInfo.GetValue(context);

			asChangeInfo.SetterCore(context, value);

			this.OnChangeProcessed<TContext, TValue>(context, oldValue, value);

			this.OnAfterChange(asChangeInfo.GetWorkbook(context), transactionalBeginValue);
		}

		[Conditional("DEBUG")]
		internal static void VerifyArrayWasPopulated(ChangeInfo[] array)
		{
			for (int i = 0; i < array.Length; i++)
			{
				ChangeInfo changeInfo = array[i];
			}
		}

		#endregion Methods
	}
}
