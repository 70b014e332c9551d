/*
 * Exposes a workbook named style through IStyle by reading and writing its NamedStyleData record,
 * found by id in the workbook's NamedStyleDataStorage. Each setter that passes its range check
 * fetches the record, changes one field, writes it back with Update, and then invalidates the
 * active sheet of every workbook when a UI manager is attached. Font, fill and borders are wrapped
 * by nested classes that reload the record only when the workbook storage version changes. The
 * nested NamedStyleModifier merges a named style into cell style data and strips from table-row
 * differential formats the parts the named style supplies. Delete hides built-in styles but
 * removes custom ones outright.
 */
#nullable disable

namespace GrapeCity.Spreadsheet.API
{
	using System.Drawing;
	using Font = GrapeCity.Spreadsheet.Font;
	using System.Diagnostics;
	using System.Collections.Generic;

	using GrapeCity.Documents.Common;
	using GrapeCity.Spreadsheet.UI;
	using GrapeCity.Spreadsheet.Data;

	[DebuggerDisplay("{Name, nq}")]
	internal class NamedStyleImpl : IStyle
	{
		#region NamedStyleModifier
		/// <summary>
		/// Style modifier that points a cell style at the named style _namedXfId and merges that
		/// style's data into it.
		/// </summary>
		internal sealed class NamedStyleModifier : StyleModifier
		{
			private int _namedXfId;

			public NamedStyleModifier(WorksheetStyleStorage worksheetStyleStorage, int namedXfId) : base(worksheetStyleStorage)
				=> _namedXfId = namedXfId;

			/// <summary>
			/// The modified entry is removed only when its reference count has reached zero, so an
			/// entry still used by cells is kept.
			/// </summary>
			private protected override void CleanTemporaryIntern(int modifiedStyleDataId, ref StyleData cellStyleData)
			{
				if (this._styleDataStorage._refCounts[modifiedStyleDataId] == 0)
					_styleDataStorage.RemoveUnused(modifiedStyleDataId);
			}

			/// <summary>
			/// Builds the cell's style data and interns it in the worksheet storage, returning the
			/// interned id. Example: a cell on named style 3 being given style 5 first has style 3
			/// applied with false, then gets xf id 5 and has style 5 applied with true.
			/// </summary>
			override internal int Intern(ref StyleData styleData, bool updateApplyment)
			{
				var styleDataStorage = _styleDataStorage;
				// Empty style data starts from the workbook's normal style data, so the result has
				// a complete base before the named style is laid over it.
				if (styleData.IsEmpty())
				{
					styleData = _workbookStyleStorage._normalStyleData;
					// The assignment inside the argument sets the xf id before the lookup uses it.
					var namedStyleData1 = _workbookStyleStorage._namedStyleDatas.Get(styleData._xfId = _namedXfId);
					namedStyleData1._styleData.ApplyTo(ref styleData, true);
				}
				else
				{
					var namedStyleDataStorage = _workbookStyleStorage._namedStyleDatas;
					var oldXfId = styleData._xfId;
					if (oldXfId != _namedXfId)
					{
						// An unset xf id is looked up as named style 0.
						var namedStyleData2 = namedStyleDataStorage.Get(oldXfId == UNSET_ID ? 0 : oldXfId);
						namedStyleData2._styleData.ApplyTo(ref styleData, false);
					}
					var namedStyleData = namedStyleDataStorage.Get(styleData._xfId = _namedXfId);
					namedStyleData._styleData.ApplyTo(ref styleData, true);
				}
				return styleDataStorage.Intern(ref styleData);
			}
			
			/// <summary>
			/// Clears from the column's data-row dxf the parts the named style covers, then records
			/// the style name on the table; the other ApplyTable overloads follow the same pattern
			/// for their row.
			/// </summary>
			override internal void ApplyTableDataRow(int tableColumnIndex, ref TableColumn tableColumn)
			{
				var cellStyleData = _workbookStyleStorage._namedStyleDatas._valueLookup[_namedXfId]._styleData;
				// A negative dxf id means the row has no differential format, so there is nothing
				// to trim.
				if (tableColumn.DataRowDxfId >= 0)
					tableColumn.DataRowDxfId = ClearRedundentDataInDxf(cellStyleData._applyment, tableColumn.DataRowDxfId);
				tableColumn._table.SetDataRowStyle(tableColumnIndex, cellStyleData._name);
			}

			override internal void ApplyTableTotalsRow(int tableColumnIndex, ref TableColumn tableColumn)
			{
				var cellStyleData = _workbookStyleStorage._namedStyleDatas._valueLookup[_namedXfId]._styleData;
				if (tableColumn.TotalsRowDxfId >= 0)
					tableColumn.TotalsRowDxfId = ClearRedundentDataInDxf(cellStyleData._applyment, tableColumn.TotalsRowDxfId);
				tableColumn._table.SetTotalsRowStyle(tableColumnIndex, cellStyleData._name);
			}

			override internal void ApplyTableHeaderRow(Table table)
			{
				var cellStyleData = _workbookStyleStorage._namedStyleDatas._valueLookup[_namedXfId]._styleData;
				if (table.HeaderRowDxfId >= 0)
					table.HeaderRowDxfId = ClearRedundentDataInDxf(cellStyleData._applyment, table.HeaderRowDxfId);
				table.SetHeaderRowStyle(cellStyleData._name);
			}

			override internal void ApplyTableTotalsRow(Table table)
			{
				var cellStyleData = _workbookStyleStorage._namedStyleDatas._valueLookup[_namedXfId]._styleData;
				if (table.TotalsRowDxfId >= 0)
					table.TotalsRowDxfId = ClearRedundentDataInDxf(cellStyleData._applyment, table.TotalsRowDxfId);
				table.SetTotalsRowStyle(cellStyleData._name);
			}

			override internal void ApplyTableDataRow(Table table)
			{
				var cellStyleData = _workbookStyleStorage._namedStyleDatas._valueLookup[_namedXfId]._styleData;
				if (table.DataRowDxfId >= 0)
					table.DataRowDxfId = ClearRedundentDataInDxf(cellStyleData._applyment, table.DataRowDxfId);
				table.SetDataRowStyle(cellStyleData._name);
			}

			/// <summary>
			/// For each group flagged in namedApplyment, empties the matching part of the
			/// differential format: alignment and protection are reset to Empty, and fill, font,
			/// border and number format ids are set to UNSET_ID. Example: Font|Fill on a dxf that
			/// holds only a font and a fill leaves it empty, so UNSET_ID is returned and the row
			/// drops its dxf. Otherwise the trimmed data is interned and its id is returned.
			/// </summary>
			private int ClearRedundentDataInDxf(StyleFormatApplyment namedApplyment, int rowDxfId)
			{
				var differentialFormatStorage = _workbookStyleStorage._differentialFormats;
				var styeData = differentialFormatStorage.Get(rowDxfId);
				if ((namedApplyment & StyleFormatApplyment.Alignment) != 0)
					styeData._alignment = Alignment.Empty;
				if ((namedApplyment & StyleFormatApplyment.Protection) != 0)
					styeData._protection = CellProtection.Empty;
				if ((namedApplyment & StyleFormatApplyment.Fill) != 0)
					styeData._fillID = UNSET_ID;
				if ((namedApplyment & StyleFormatApplyment.Font) != 0)
					styeData._fontID = UNSET_ID;
				if ((namedApplyment & StyleFormatApplyment.Border) != 0)
					styeData._borderID = UNSET_ID;
				if ((namedApplyment & StyleFormatApplyment.NumberFormat) != 0)
					styeData._numberFormatID = UNSET_ID;
				return styeData.IsEmpty() ? UNSET_ID : differentialFormatStorage.Intern(ref styeData, 1);
			}

			override internal void Modify(ref NamedStyleData namedStyleData)
			{
				//何もしない
			}
		}
		#endregion
		#region NamedStyleFillImpl
		/// <summary>
		/// Fill wrapper bound to a named style id rather than to a cell range.
		/// </summary>
		internal sealed class NamedStyleFillImpl : FillImpl
		{
			private NamedStyleData _namedStyleData;

			public NamedStyleFillImpl(WorkbookStyleStorage workbookStyleStorage, int namedStyleDataId) : base(workbookStyleStorage)
				=> _namedStyleDataId = namedStyleDataId;

			/// <summary>
			/// Reloads lazily. An UNSET_ID wrapper does nothing. When the workbook storage version
			/// differs from the cached one, the record is fetched again, local data is refreshed
			/// and the version is stored, so reads between changes skip the lookup.
			/// </summary>
			protected override void UpdateStyles()
			{
				if (_namedStyleDataId == UNSET_ID) return;
				var version = _workbookStyleStorage.GetVersion();
				if (_currentVersion != version)
				{
					_styleData = (_namedStyleData = _workbookStyleStorage._namedStyleDatas.Get(_namedStyleDataId))._styleData;
					UpdateLocalData();
					_currentVersion = version;
				}
			}
		}
		#endregion
		#region NamedStyleFontImpl
		internal sealed class NamedStyleFontImpl : FontImpl
		{
			private NamedStyleData _namedStyleData;

			public NamedStyleFontImpl(WorkbookStyleStorage workbookStyleStorage, int namedStyleDataId) : base(workbookStyleStorage)
				=> _namedStyleDataId = namedStyleDataId;

			protected override void UpdateStyles()
			{
				if (_namedStyleDataId == UNSET_ID) return;
				var version = _workbookStyleStorage.GetVersion();
				if (_currentVersion != version)
				{
					_styleData = (_namedStyleData = _workbookStyleStorage._namedStyleDatas.Get(_namedStyleDataId))._styleData;
					UpdateLocalData();
					_currentVersion = version;
				}
			}

			/// <summary>
			/// When the named style's built-in id is 0, View is added to the category before the
			/// base class handles the change.
			/// </summary>
			private protected override void ApplyChanged(ref Font font, ActionCategory category)
			{
				if (_namedStyleData._builtInID == 0) category |= ActionCategory.View;
				base.ApplyChanged(ref font, category);
			}
		}
		#endregion
		#region NamedStyleBordersImpl
		internal sealed class NamedStyleBordersImpl : BordersImpl, IBorders, IBorder
		{
			private NamedStyleData _namedStyleData;

			public NamedStyleBordersImpl(WorkbookStyleStorage workbookStyleStorage, int namedStyleDataId, BordersIndex bordersIndex)
				: base(workbookStyleStorage, bordersIndex)
				=> _namedStyleDataId = namedStyleDataId;

			protected override void UpdateStyles()
			{
				if (_namedStyleDataId == UNSET_ID) return;
				var version = _workbookStyleStorage.GetVersion();
				if (_currentVersion != version)
				{
					_styleData = (_namedStyleData = _workbookStyleStorage._namedStyleDatas.Get(_namedStyleDataId))._styleData;
					UpdateLocalData();
					_currentVersion = version;
				}
			}
			
			/// <summary>
			/// Inside borders return null. Any other index returns a new wrapper on every call;
			/// these wrappers are not cached.
			/// </summary>
			IBorder IBorders.this[BordersIndex index]
			{
				get
				{
					if (index == BordersIndex.InsideHorizontal || index == BordersIndex.InsideVertical) return null;
					return new NamedStyleBordersImpl(_workbookStyleStorage, _namedStyleDataId, index);
				}
			}
		}
		#endregion

		/// <summary>
		/// Equals int.MinValue (-1 &lt;&lt; 31 = -2147483648) and serves as the "no id" marker
		/// throughout.
		/// </summary>
		private const int UNSET_ID = -1 << 31;
		
		private Styles _styles;
		internal WorkbookStyleStorage _workbookStyleStorage;
		internal NamedStyleDataStorage _namedStyleDatas;

		private NamedStyleImpl.NamedStyleBordersImpl _borders;
		private NamedStyleImpl.NamedStyleFontImpl _font;
		private NamedStyleImpl.NamedStyleFillImpl _fill;
		private IRange _cellRange;

		internal int _namedStyleDataId;
		/// <summary>
		/// Fetches the record anew on every access, so getters always reflect the current storage.
		/// </summary>
		private NamedStyleData StyleData => _namedStyleDatas.Get(_namedStyleDataId);

		public NamedStyleImpl(int namedStyleDataId, Styles styles, IRange cellRange)
		{
			_namedStyleDataId = namedStyleDataId;
			// Caches the storage chain reached through styles so later accesses do not need to
			// walk it again.
			_namedStyleDatas = (_workbookStyleStorage = (_styles = styles)._workbookStyleStorage)._namedStyleDatas;
			_cellRange = cellRange;
		}

		public bool Hidden => (StyleData._state & NamedStyleDataState.Hidden) != 0;

		/// <summary>
		/// Created on first use. Top is only the index the top-level wrapper is given; the indexer
		/// creates wrappers for the other edges.
		/// </summary>
		public IBorders Borders => _borders ?? (_borders = new NamedStyleBordersImpl(_workbookStyleStorage, _namedStyleDataId, BordersIndex.Top));

		public IFont Font => _font ?? (_font = new NamedStyleFontImpl(_workbookStyleStorage, _namedStyleDataId));

		public HorizontalAlignment HorizontalAlignment
		{
			get => StyleData._styleData._alignment.HAlignment;
			set
			{
				var namedStyleData = this.StyleData;
				// SetHAlign's result chooses Layout invalidation when true and None otherwise;
				// NotifyStyleUIChanged still adds Theme.
				bool result = CellStyleImpl.StyleDataModifier.SetHAlign(ref namedStyleData._styleData._alignment, value);
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				this.NotifyStyleUIChanged(result? ActionCategory.Layout: ActionCategory.None);
			}
		}

		public int IndentLevel
		{
			get => StyleData._styleData._alignment.Indent;
			set
			{
				// Values outside 0..250 are ignored silently, with no exception.
				if (value < 0 || value > 250) return;
				var namedStyleData = this.StyleData;
				bool result = CellStyleImpl.StyleDataModifier.SetIndent(ref namedStyleData._styleData._alignment, value);
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				this.NotifyStyleUIChanged(result ? ActionCategory.Layout: ActionCategory.None);
			}
		}

		public IInterior Interior => _fill ?? (_fill = new NamedStyleFillImpl(_workbookStyleStorage, _namedStyleDataId));

		public bool Locked
		{
			get => StyleData._styleData._protection.Locked;
			set
			{
				var namedStyleData = this.StyleData;
				namedStyleData._styleData._protection.Locked = value;
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged();
			}
		} 

		public string Name => StyleData._styleData._name;

		public string NumberFormat
		{
			get => _workbookStyleStorage._numberFormats.Get(StyleData._styleData._numberFormatID)._formatString;
			set
			{
				var cellStorage = _workbookStyleStorage;
				var namedStyleData = this.StyleData;
				// The format string is interned in the workbook number-format storage, and the
				// style keeps only the returned id.
				namedStyleData._styleData._numberFormatID = cellStorage._numberFormats.Intern(new NumberFormat(value));
                _namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
                NotifyStyleUIChanged();
			}
		}

		public int Orientation
		{
			get => StyleData._styleData._alignment.TextRotation;
			set
			{
				// Accepts -90..90 or 255 and ignores anything else; for example, 100 is ignored
				// and 255 is stored.
				if (!((value >= -90 && value <= 90) || value == 255)) return;
				var namedStyleData = this.StyleData;
				CellStyleImpl.StyleDataModifier.SetTextRotation(ref namedStyleData._styleData._alignment, value);
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged(ActionCategory.Border);
			}
		}

		public bool ShrinkToFit
		{
			get => StyleData._styleData._alignment.ShrinkToFit;
			set
			{
				var namedStyleData = this.StyleData;
				namedStyleData._styleData._alignment.ShrinkToFit = value;
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged();
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			get => StyleData._styleData._alignment.VAlignment;
			set
			{
				var namedStyleData = this.StyleData;
				CellStyleImpl.StyleDataModifier.SetVAlign(ref namedStyleData._styleData._alignment, value);
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged();
			}
		}

		public bool WrapText
		{
			get => StyleData._styleData._alignment.WrapText;
			set
			{
				var namedStyleData = this.StyleData;
				namedStyleData._styleData._alignment.WrapText = value;
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged();
			}
		}

		/// <summary>
		/// Any built-in id other than UNSET_ID counts as built-in.
		/// </summary>
		public bool BuiltIn => !(_namedStyleDatas.Get(_namedStyleDataId)._builtInID == UNSET_ID);

		/// <summary>
		/// Each Include property toggles one flag in the style's applyment. These flags decide
		/// which parts Intern applies and which parts ClearRedundentDataInDxf strips from table
		/// dxfs.
		/// </summary>
		public bool IncludeAlignment
		{
			get => (_namedStyleDatas.Get(_namedStyleDataId)._styleData._applyment & StyleFormatApplyment.Alignment) != 0;
			set
			{
				var namedStyleData = this.StyleData;
				if (value)
					namedStyleData._styleData._applyment |= StyleFormatApplyment.Alignment;
				else
					namedStyleData._styleData._applyment &= ~StyleFormatApplyment.Alignment;
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged();
			}
		}

		public bool IncludeBorder
		{
			get => (_namedStyleDatas.Get(_namedStyleDataId)._styleData._applyment & StyleFormatApplyment.Border) != 0;
			set
			{
				var namedStyleData = this.StyleData;
				if (value)
					namedStyleData._styleData._applyment |= StyleFormatApplyment.Border;
				else
					namedStyleData._styleData._applyment &= ~StyleFormatApplyment.Border;
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged();
			}
		}

		public bool IncludeFont
		{
			get => (_namedStyleDatas.Get(_namedStyleDataId)._styleData._applyment & StyleFormatApplyment.Font) != 0;
			set
			{
				var namedStyleData = this.StyleData;
				if (value)
					namedStyleData._styleData._applyment |= StyleFormatApplyment.Font;
				else
					namedStyleData._styleData._applyment &= ~StyleFormatApplyment.Font;
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged();
			}
		}

		public bool IncludeNumber
		{
			get => (_namedStyleDatas.Get(_namedStyleDataId)._styleData._applyment & StyleFormatApplyment.NumberFormat) != 0;
			set
			{
				var namedStyleData = this.StyleData;
				if (value)
					namedStyleData._styleData._applyment |= StyleFormatApplyment.NumberFormat;
				else
					namedStyleData._styleData._applyment &= ~StyleFormatApplyment.NumberFormat;
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged();
			}
		}

		public bool IncludePatterns
		{
			get => (_namedStyleDatas.Get(_namedStyleDataId)._styleData._applyment & StyleFormatApplyment.Fill) != 0;
			set
			{
				var namedStyleData = this.StyleData;
				if (value)
					namedStyleData._styleData._applyment |= StyleFormatApplyment.Fill;
				else
					namedStyleData._styleData._applyment &= ~StyleFormatApplyment.Fill;
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged();
			}
		}

		public bool IncludeProtection
		{
			get => (_namedStyleDatas.Get(_namedStyleDataId)._styleData._applyment & StyleFormatApplyment.Protection) != 0;
			set
			{
				var namedStyleData = this.StyleData;
				if (value)
					namedStyleData._styleData._applyment |= StyleFormatApplyment.Protection;
				else
					namedStyleData._styleData._applyment &= ~StyleFormatApplyment.Protection;
				_namedStyleDatas.Update(_namedStyleDataId, ref namedStyleData);
				NotifyStyleUIChanged();
			}
		}

		/// <summary>
		/// The style with id 0 is never deleted.
		/// </summary>
		public void Delete()
		{
			var namedStyleDataId = _namedStyleDataId; 
			if (namedStyleDataId == 0) return;
			var namedStyleData = _namedStyleDatas.Get(namedStyleDataId);
			// A built-in style is hidden rather than removed. It is marked hidden in the Styles
			// built-in list, the visible count is decremented, its built-in id is unmapped in the
			// storage, and the record is flagged hidden before children are notified. A style that
			// is already hidden returns early, so the count is not decremented twice.
			if (namedStyleData._builtInID != UNSET_ID)
			{
				if ((namedStyleData._state & NamedStyleDataState.Hidden) != 0) return;
				var styles = _styles;
				styles._builtInStyleDatas[namedStyleData._builtInID]._state |= NamedStyleDataState.Hidden;
				styles._builtInStyleDataVisibleCount--;
				_workbookStyleStorage._builtInStyleIdMap[namedStyleData._builtInID] = UNSET_ID;
				namedStyleData._state |= NamedStyleDataState.Hidden;
				_namedStyleDatas.Update(namedStyleDataId, ref namedStyleData);
				var worksheet = _workbookStyleStorage.NotifyToChildWhendDelete(namedStyleDataId);
				worksheet?.RefreshUI(ActionCategory.General);
			}
			else
			{
				// Children are notified while the record still exists; the removal then passes the
				// full reference count so the entry goes regardless of remaining users.
				var worksheet = _workbookStyleStorage.NotifyToChildWhendDelete(namedStyleDataId);
				_namedStyleDatas.Remove(namedStyleDataId, _namedStyleDatas._refCounts[namedStyleDataId]); //強制削除
				worksheet?.RefreshUI(ActionCategory.General);
			}
		}
		/// <summary>
		/// Does nothing when no UI manager is attached. Otherwise, for every workbook with an
		/// active sheet, it invalidates rows 0..RowCount-1 and columns 0..ColumnCount-1, always
		/// combining Theme with the requested category.
		/// </summary>
		private void NotifyStyleUIChanged(ActionCategory invalidateCategory = ActionCategory.General)
		{
			var wbook = _workbookStyleStorage._workbookSet;
			if (!wbook._isUIManagerAttached) return;
			foreach (var workbook in wbook.Workbooks)
			{
				// Workbooks without an active sheet are skipped.
				if (!(workbook.ActiveSheet is { } worksheet)) continue;
				wbook._uiManager.Invalidate(worksheet, 0, 0, worksheet.RowCount - 1, worksheet.ColumnCount - 1, invalidateCategory | ActionCategory.Theme);
			}
		}
	}
}
