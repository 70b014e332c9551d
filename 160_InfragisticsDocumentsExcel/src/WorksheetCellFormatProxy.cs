using System;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The format of an owner (a cell, a row, a column, a conditional format) as the owner's
	/// users see it. The owner holds a format the workbook shares; a change goes to a copy of it
	/// (<see cref="BeforeSet"/>), which is then shared again (<see cref="AfterSet"/>), so other
	/// users of the format are not changed.
	/// </summary>
	internal abstract class WorksheetCellFormatProxy : IWorksheetCellFormat
	{
		#region Member Variables

		protected WorksheetCellFormatData element;
		private readonly GenericCachedCollectionEx<WorksheetCellFormatData> _collection;
		private readonly object _owner;

		#endregion // Member Variables

		#region Constructor

		protected WorksheetCellFormatProxy(WorksheetCellFormatData element, GenericCachedCollectionEx<WorksheetCellFormatData> collection, object owner)
		{
			this.element = element;
			_collection = collection;
			_owner = owner;
		}

		#endregion // Constructor

		#region Properties

		/// <summary>The change infos a change through the proxy is reported with; null for none.</summary>
		protected abstract ChangeInfo[] ChangeInfos { get; }

		protected internal abstract ExcelChangeAction ChangeType { get; }

		protected internal abstract Worksheet Worksheet { get; }

		/// <summary>The owner's format as it is now.</summary>
		public virtual WorksheetCellFormatData Element { get { return this.element; } }

		/// <summary>True where the format sets nothing of its own.</summary>
		internal bool IsEmpty { get { WorksheetCellFormatData format = this.Element; return format == null || format.IsEmpty; } }

		internal object Owner { get { return _owner; } }

		internal GenericCachedCollectionEx<WorksheetCellFormatData> Collection { get { return _collection; } }

		public CellBorderLineStyle BottomBorderStyle
		{
			get { return this.Element.BottomBorderStyle; }
			set { this.SetValue(CellFormatValue.BottomBorderStyle, value); }
		}

		public CellFill Fill
		{
			get { return this.Element.Fill; }
			set { this.SetValue(CellFormatValue.Fill, value); }
		}

		public string FormatString
		{
			get { return this.Element.FormatString; }
			set { this.SetValue(CellFormatValue.FormatString, value); }
		}

		public WorksheetCellFormatOptions FormatOptions
		{
			get { return this.Element.FormatOptions; }
			set
			{
				IWorksheetCellFormatProxyOwner owner = _owner as IWorksheetCellFormatProxyOwner;
				if (owner != null)
					owner.VerifyFormatOptions(this, value);

				this.SetValue(CellFormatValue.FormatOptions, value);
			}
		}

		public WorkbookStyle Style
		{
			get { return this.Element.Style; }
			set { this.SetValue(CellFormatValue.Style, value); }
		}

		public CellBorderLineStyle TopBorderStyle
		{
			get { return this.Element.TopBorderStyle; }
			set { this.SetValue(CellFormatValue.TopBorderStyle, value); }
		}

		#endregion // Properties

		#region Methods

		/// <summary>Change infos for a kind of owner: one that reports a change of its format.</summary>
		internal static ChangeInfo[] CreateChangeInfos(ExcelChangeAction changeType, WorksheetPermissions permissionsRequired)
		{
			ChangeInfo[] changeInfos = new ChangeInfo[1];
			ChangeInfo.PopulateArray(changeInfos, 0, new ChangeInfo<FormatChangeContext, CellFormatValue>(
				"CellFormat", changeType, context => context.Value, null, null, true, permissionsRequired));
			return changeInfos;
		}

		/// <summary>
		/// Makes the element safe to change: a shared element is released and replaced by a copy.
		/// Returns the collection the element was shared through.
		/// </summary>
		public virtual GenericCachedCollection<WorksheetCellFormatData> BeforeSet(bool willModifyElement)
		{
			if (this.element == null)
			{
				this.element = _collection != null ? _collection.DefaultElement : new WorksheetCellFormatData(null, WorksheetCellFormatType.CellFormat);
				return _collection;
			}

			if (willModifyElement == false || this.element.Collection == null)
				return _collection;

			GenericCachedCollection<WorksheetCellFormatData> collection = this.element.ReleaseEx<WorksheetCellFormatData>();
			this.element = this.element.CloneInternal();
			return collection ?? _collection;
		}

		/// <summary>Shares the changed element through the collection again.</summary>
		public virtual void AfterSet(GenericCachedCollection<WorksheetCellFormatData> collection)
		{
			if (collection != null && this.element.Collection == null)
				this.element = this.element.FindExistingOrAddToCacheEx(collection);
		}

		/// <summary>The owner no longer uses the format: the reference it held is released.</summary>
		internal void OnUnrooted()
		{
			WorksheetCellFormatData format = this.Element;
			if (format != null && format.Collection != null)
				format.OnUnrooted();
		}

		/// <summary>Gives the owner's format all the settings of another format.</summary>
		public void SetFormatting(IWorksheetCellFormat source)
		{
			GenericCachedCollection<WorksheetCellFormatData> collection = this.BeforeSet(true);
			this.element.SetFormatting(source);
			this.AfterSet(collection);
		}

		/// <summary>Changes a setting of the owner's format and tells the owner.</summary>
		internal void SetValue(CellFormatValue value, object newValue)
		{
			if (object.Equals(this.Element.GetValue(value), newValue))
				return;

			IWorksheetCellFormatProxyOwner owner = _owner as IWorksheetCellFormatProxyOwner;
			if (owner != null)
				owner.OnCellFormatValueChanging(this, value);

			GenericCachedCollection<WorksheetCellFormatData> collection = this.BeforeSet(true);
			this.element.SetValue(value, newValue);
			this.AfterSet(collection);

			if (owner != null)
				owner.OnCellFormatValueChanged(this, value, CellFormatValueChangedOptions.DefaultBehavior);

			ChangeInfo[] changeInfos = this.ChangeInfos;
			Worksheet worksheet = this.Worksheet;
			if (changeInfos != null && worksheet != null)
				changeInfos[0].OnChangeProcessed(new FormatChangeContext(worksheet, _owner, value), value, value);
		}

		#endregion // Methods

		#region FormatChangeContext struct

		/// <summary>The change of one setting of an owner's format.</summary>
		internal struct FormatChangeContext : IChangeInfoContext
		{
			private readonly Worksheet _worksheet;
			private readonly object _source;
			internal readonly CellFormatValue Value;

			internal FormatChangeContext(Worksheet worksheet, object source, CellFormatValue value)
			{
				_worksheet = worksheet;
				_source = source;
				this.Value = value;
			}

			public Workbook Workbook { get { return _worksheet.Workbook; } }

			public Sheet Sheet { get { return _worksheet; } }

			public object Source { get { return _source; } }
		}

		#endregion // FormatChangeContext struct
	}

	/// <summary>
	/// The format of a cell, a row or a merged region: the owner keeps the format, which the
	/// proxy reads and writes back through the given accessors.
	/// </summary>
	internal sealed class WorksheetOwnedFormatProxy : WorksheetCellFormatProxy
	{
		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos(ExcelChangeAction.FormatCell, WorksheetPermissions.FormatCells);

		private readonly Func<WorksheetCellFormatData> _getFormat;
		private readonly Action<WorksheetCellFormatData> _setFormat;
		private readonly Worksheet _worksheet;

		internal WorksheetOwnedFormatProxy(Worksheet worksheet, object owner, Func<WorksheetCellFormatData> getFormat, Action<WorksheetCellFormatData> setFormat)
			: base(getFormat(), worksheet != null && worksheet.Workbook != null ? worksheet.Workbook.CellFormats : null, owner)
		{
			_worksheet = worksheet;
			_getFormat = getFormat;
			_setFormat = setFormat;
		}

		protected override ChangeInfo[] ChangeInfos { get { return _ChangeInfos; } }

		protected internal override ExcelChangeAction ChangeType { get { return ExcelChangeAction.FormatCell; } }

		protected internal override Worksheet Worksheet { get { return _worksheet; } }

		public override WorksheetCellFormatData Element
		{
			get
			{
				this.element = _getFormat() ?? (this.Collection != null ? this.Collection.DefaultElementInternal : this.element);
				return this.element;
			}
		}

		public override GenericCachedCollection<WorksheetCellFormatData> BeforeSet(bool willModifyElement)
		{
			this.element = _getFormat();
			return base.BeforeSet(willModifyElement);
		}

		public override void AfterSet(GenericCachedCollection<WorksheetCellFormatData> collection)
		{
			base.AfterSet(collection);
			_setFormat(this.element);
		}
	}
}
