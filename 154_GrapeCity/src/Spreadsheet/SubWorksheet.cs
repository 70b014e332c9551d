/*
 * Models a header or footer strip attached to an owner worksheet: a single row spanning the
 * owner's columns for a column header or footer, or a single column spanning its rows for a row
 * header. The constructor sizes the grid from the owner. Header labels are computed on demand from
 * cell position, and formulas are unparsed in the owner's context. Style edits are routed through
 * the workbook's shared style storage. In exchangeable Open XML exchange, a gcSubWorksheet element
 * carries the sizes, visibility and a reset-size marker, and the owner reads or writes the
 * element's content.
 */
using System;
using System.Xml;
using System.ComponentModel;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.IO.Exchangeable;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Represent sub worksheet such as RowHeaderWorksheet, ColumnHeaderWorksheet and ColumnFooterWorksheet.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SubWorksheet : Worksheet, ISpreadsheet, IRowHeader, IColumnHeader, IColumnFooter, ICalcWorksheet, IReferenceSource, IComparable, IStructuredObject, IEquatable<IStructuredObject>, IExtension<Worksheet>
	{
		/// <summary>
		/// Owner used for initial sizing, formula unparse context, the view attribute bit and
		/// extension content reading and writing.
		/// </summary>
		internal Worksheet _ownerWorksheet;
		private WorksheetSubType _s;
		/// <summary>
		/// Backing field for AutoTextIndex, which the constructor sets to -1 and CopyTo carries to
		/// copies.
		/// </summary>
		private int _t;

		public SubWorksheet(
			Worksheet ownerWorksheet, WorksheetSubType type, Factory factory)
			: base("", _WorksheetType.SubWorksheet, factory)
		{
			_ownerWorksheet = ownerWorksheet;
			// Stores the subtype and picks the shape. For example, an owner with 100 rows and 26
			// columns gives a column header of 1x26 and a row header of 100x1. Any other subtype
			// gets 1x1. The counts are copied here once; this class does not resize them when the
			// owner changes.
			switch ((_s = type))
			{
				case WorksheetSubType.ColumnHeader:
				case WorksheetSubType.ColumnFooter:
					_columnCount = ownerWorksheet._columnCount;
					_rowCount = 1;
					break;
				case WorksheetSubType.RowHeader:
					_columnCount = 1;
					_rowCount = ownerWorksheet._rowCount;
					break;
				default:
					_rowCount = _columnCount = 1;
					break;
			}

			AutoTextIndex = -1;
		}


		#region ISpreadsheet Members

		/// <summary>
		/// Unlike a plain RowCount assignment, this interface setter also tells the UI manager to
		/// refresh the view.
		/// </summary>
		int IColumnHeader.RowCount
		{
			get => RowCount;
			set
			{
				RowCount = value;
				NotifyUIManager(ActionCategory.View);
			}
		}

		int IRowHeader.ColumnCount
		{
			get => ColumnCount;
			set
			{
				ColumnCount = value;
				NotifyUIManager(ActionCategory.View);
			}
		}

		bool ISpreadsheet.Clear(int row, int column, int rowCount, int columnCount, ManipulationOptions option)
		{
			return Clear(row, column, rowCount, columnCount, option);
		}

		/// <summary>
		/// Sub worksheets never export drawing objects.
		/// </summary>
		internal override bool ShouldExportDrawingObjects(ExportContext context)
		{
			return false;
		}

		#endregion

		internal int AutoTextIndex
		{
			get => _t;
			set => _t = value;
		}

		/// <summary>
		/// Base state is copied first. AutoTextIndex is then carried over only when the target is
		/// also a SubWorksheet.
		/// </summary>
		internal override void CopyTo(
			Worksheet worksheet, Worksheet[] sourceWorksheet, Worksheet[] copiedWorksheets)
		{
			base.CopyTo(worksheet, sourceWorksheet, copiedWorksheets);
			if (worksheet is SubWorksheet sub)
			{
				sub.AutoTextIndex = AutoTextIndex;
			}
		}

		/// <summary>
		/// Only the bottom row of a column header gets a label: the column index written as A1
		/// column letters. Every other cell, and every other subtype, gets null.
		/// </summary>
		protected internal virtual string GetColumnLabel(int row, int column)
		{
			if (_s == WorksheetSubType.ColumnHeader && row == RowCount - 1)
			{
				return FormulaEngine.UnparseA1Column(column);
			}

			return null;
		}

		/// <summary>
		/// Only the rightmost column of a row header is labelled, with a 1-based number. For
		/// example, row 0 gives "1". Other cells get null.
		/// </summary>
		protected internal virtual string GetRowLabel(int row, int column)
		{
			if (_s == WorksheetSubType.RowHeader && column == ColumnCount - 1)
			{
				return (row + 1).ToString();
			}

			return null;
		}

		public override IWorksheet Owner => _ownerWorksheet;

		public sealed override WorksheetSubType SubType => _s;

		#region ICalcWorksheet Members

		ICalcWorkbook ICalcWorksheet.Workbook => _workbook;

		ICalcWorksheet ICalcWorksheet.OwnerWorksheet => _ownerWorksheet;

		bool ICalcWorksheet.IsReferredTo(ICalcWorksheet worksheet)
		{
			return false;
		}

		bool ICalcWorksheet.IsExternal()
		{
			return false;
		}
		#endregion

		/// <summary>
		/// After updating its own flag, the setter recomputes bit 8 of the owner's view attributes.
		/// The bit is set when either the owner's row header or column header is visible. The whole
		/// owner sheet is then invalidated (all -1 bounds), but only if a UI manager is attached.
		/// </summary>
		public bool Visible
		{
			get => _visible == SheetVisibility.Visible;
			set
			{
				if (value)
					_visible = SheetVisibility.Visible;
				else
					_visible = SheetVisibility.Hidden;

				if (_ownerWorksheet._rowHeader.Visible || _ownerWorksheet._columnHeader.Visible)
					_ownerWorksheet._view._attributes |= 8;
				else
					_ownerWorksheet._view._attributes &= ~8;

				var ws = _workbookSet;
				if (ws != null && ws._isUIManagerAttached)
					ws._uiManager.Invalidate(_ownerWorksheet, -1, -1, -1, -1, ActionCategory.View, null);
			}
		}

		#region IExtension

		Guid IExtension<Worksheet>.Key => Signatures.SpreadDesktopExtension;

		#endregion

		#region IInitializable Memebers

		/// <summary>
		/// Kept empty because the constructor already sets the counts and AutoTextIndex.
		/// </summary>
		internal sealed override void Initialize(Factory factory)
		{
			//all initializing happens in the constructor.
		}
		#endregion

		#region ISpreadsheet Members

		/// <summary>
		/// Array formulas are unparsed relative to the top-left cell of their range, so every cell
		/// of the array yields the same text. Other formulas are unparsed relative to the requested
		/// cell. The context is the owner worksheet in both cases. ExitContext runs after either
		/// branch. A cell without an expression returns an empty string.
		/// </summary>
		string ISpreadsheet.GetFormula(int row, int column)
		{
			var exp = GetExpression(row, column);
			if (exp != null)
			{
				var fc = _ownerWorksheet._workbook._formulaEngine;
				string formula;
				switch (exp._exprType)
				{
					case ExpressionTypes.StaticArrayFormula:
					case ExpressionTypes.DynamicArrayFormula:
						var arrayExp = (ArrayFormulaExpression) exp;
						var r = arrayExp.Range;
						fc.EnterContext(_ownerWorksheet, r.Row, r.Column);
						formula = fc.Unparse(arrayExp._expression);
						break;
					default:
						fc.EnterContext(_ownerWorksheet, row, column);
						formula = fc.Unparse(exp);
						break;
				}

				fc.ExitContext();

				return formula;
			}

			return String.Empty;
		}

		ActionResult<object> ISpreadsheet.SetFormula(int row, int column, int rowCount, int columnCount, string formula, bool isCellMerged)
		{
			return SetFormula(row, column, rowCount, columnCount, formula, isCellMerged, true);
		}
		/// <summary>
		/// A style with no xfId and no applyment is treated as empty, so the cell's entry is
		/// cleared instead of stored. When row or column is -1, the ranged Clear with a 1x1 count
		/// is used instead of the single-cell overload.
		/// </summary>
		private void SetSingleStyleFormat(int row, int column, ref StyleFormat styleFormat)
		{
			var s
				= _workbook._styles._workbookStyleStorage.CreateStyleDataDirect(ref styleFormat);
			if (s._xfId == 0 && s._applyment == StyleFormatApplyment.None)
			{
				if (row != -1 && column != -1)
				{
					_styleStorage.Clear(row, column);
					return;
				}

				_styleStorage.Clear(row, column, 1, 1);
				return;
			}

			int styleIndex = _workbook._styles._workbookStyleStorage._styleDatas.Intern(ref s, 1L);

			_styleStorage.SetStyle(row, column, styleIndex);
		}

		void ISpreadsheet.SetStyleFormat(int startRow, int startColumn, int endRow, int endColumn, StyleFormat styleFormat)
		{
			// A single-cell range takes the per-cell path. Anything larger is filled as a block.
			if (startRow == endRow && startColumn == endColumn)
			{
				SetSingleStyleFormat(startRow, startColumn, ref styleFormat);
				return;
			}

			// A negative start means a whole row or column and counts as 1. Otherwise the range is
			// inclusive; for example, start 2 and end 4 gives 3.
			int rowCount = startRow < 0 ? 1 : endRow - startRow + 1, columnCount = startColumn < 0 ? 1 : endColumn - startColumn + 1;
			var s = _workbook._styles._workbookStyleStorage.CreateStyleDataDirect(ref styleFormat);
			if (s._xfId == 0 && s._applyment == StyleFormatApplyment.None)
			{
				_styleStorage.Clear(startRow, startColumn, rowCount, columnCount);
				return;
			}

			int styleIndex = _workbook._styles._workbookStyleStorage._styleDatas.Intern(s, 0L);
			_styleStorage.Fill(startRow, startColumn, rowCount, columnCount, styleIndex, true);
		}

		StyleFormat ISpreadsheet.GetStyleFormat(int row, int col)
		{
			// Int32.MinValue marks a cell without a style, and yields the empty format.
			var styleIndex = _styleStorage.GetStyle(row, col);
			if (styleIndex == Int32.MinValue)
				return StyleFormat.EmptyInternal;
			var wss = _styleStorage._workbookStyleStorage;
			return new StyleFormat(wss, ref wss._styleDatas._valueLookup[styleIndex]);
		}

		ActionResult<object> ISpreadsheet.Copy(int sourceRow, int sourceColumn, int dataRow, int dataColumn, int cellRowCount, int cellColumnCount, ManipulationOptions option, IWorksheet destWorksheet)
		{
			// The destination is cast with "as", so a non-Worksheet destination arrives as null.
			return Copy(sourceRow, sourceColumn, dataRow, dataColumn, cellRowCount, cellColumnCount, option, destWorksheet as Worksheet);
		}

		ActionResult<object> ISpreadsheet.Move(int sourceRow, int sourceColumn, int destRow, int destColumn, int cellRowCount, int cellColumnCount, ManipulationOptions option, IWorksheet destWorksheet)
		{
			return Move(sourceRow, sourceColumn, destRow, destColumn, cellRowCount, cellColumnCount, option,
				destWorksheet as Worksheet);
		}

		ActionResult<object> ISpreadsheet.Swap(int row1, int column1, int row2, int column2, int cellRowCount, int cellColumnCount, ManipulationOptions option)
		{
			return Swap(row1, column1, row2, column2, cellRowCount, cellColumnCount, option);
		}

		#endregion

		/// <summary>
		/// Maps the subtype to the structured-reference item specifier: headers, totals or row
		/// headers. Any other subtype maps to data.
		/// </summary>
		internal StructuredItemSpecifiers GetItemSpecifiers()
		{
			switch (_s)
			{
				case GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader:
					return StructuredItemSpecifiers.Headers;
				case GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter:
					return StructuredItemSpecifiers.Totals;
				case GrapeCity.Spreadsheet.WorksheetSubType.RowHeader:
					return StructuredItemSpecifiers.RowHeaders;
				default:
					return StructuredItemSpecifiers.Data;
			}
		}

		/// <summary>
		/// Attach and Detach need no work.
		/// </summary>
		void IExtension<Worksheet>.Attach(Worksheet extensibleObject)
		{
		}

		void IExtension<Worksheet>.Detach(Worksheet extensibleObject)
		{
		}

		void IExtension<Worksheet>.ImportExtensionData(XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, ImportContext context,
			IExtensibleObject<Worksheet> extensibleObject, Guid key)
		{
			ImportExtensionData(reader, context, extensibleObject, key);
		}

		protected void ImportExtensionData(XmlReader reader, ImportContext context,
			IExtensibleObject<Worksheet> extensibleObject, Guid key)
		{
			// Only the SpreadDesktopExtension key is handled. IsEmptyElement is read before moving
			// to attributes, because XmlReader reports false while positioned on an attribute.
			if (key.Equals(Signatures.SpreadDesktopExtension))
			{
				var isEmptyElement = reader.IsEmptyElement;
				// Without the Exchangeable import option, the element's content is skipped unread.
				if ((context._options & ImportOptions.Exchangeable) == 0)
				{
					if (!isEmptyElement)
						OpenXmlHelper.IgnoreReadingElement(reader);
				}
				else
				{
					// Each attribute is applied as it is read. Unknown names are ignored.
					// int.Parse throws on non-numeric rc or cc values.
					if (reader.MoveToFirstAttribute())
						do
						{
							switch (reader.LocalName)
							{
								case "rc":
									SetRowCount(int.Parse(reader.Value), false, false, BaseManipulationOptions.All);
									break;
								case "cc":
									SetColumnCount(int.Parse(reader.Value), false);
									break;
								case "visible":
									Visible = OpenXmlHelper.ReadAttributeAsBoolean(reader);
									break;
								// resetSize clears the Size flag on the default axis data along
								// the strip's thin direction: rows for column headers and footers,
								// columns for row headers.
								case "resetSize":
									switch (SubType)
									{
										case WorksheetSubType.ColumnHeader:
										case WorksheetSubType.ColumnFooter:
											LayoutManager._rowAxis._defaultAxisData.Flags &=
												~AxisDataFlags.Size;
											break;
										case WorksheetSubType.RowHeader:
											LayoutManager._columnAxis._defaultAxisData.Flags &=
												~AxisDataFlags.Size;
											break;
									}

									break;
							}
						}
						while (reader.MoveToNextAttribute());

					// Child content is handed to the owner to parse.
					if (!isEmptyElement && _ownerWorksheet != null)
					{
						_ownerWorksheet.ReadExtension(this, reader, context);
					}
				}
			}
		}

		/// <summary>
		/// The extension is written only for exchangeable exports, matching the import condition.
		/// </summary>
		bool IExtension<Worksheet>.IsRequiredExport(ExportContext context, Guid key)
		{
			return (context.Options & ExportOptions.Exchangeable) != 0;
		}

		void IExtension<Worksheet>.ExportExtensionData(XmlWriter writer, ExportContext context,
			IExtensibleObject<Worksheet> extensibleObject, Guid key)
		{
			ExportExtensionData(writer, context, extensibleObject, key);
		}

		private void ExportExtensionData(XmlWriter writer, ExportContext context,
			IExtensibleObject<Worksheet> extensibleObject, Guid key)
		{
			// Mirrors the import. A column header or footer writes rc, and a row header writes cc,
			// both in the invariant culture. resetSize="1" is written when the Size flag on the
			// matching default axis is cleared.
			if (key.Equals(Signatures.SpreadDesktopExtension))
			{
				var info = SpreadsheetHelper.InvariantCultureInfo;

				writer.WriteStartElement("gcSubWorksheet");

				switch (SubType)
				{
					case WorksheetSubType.ColumnHeader:
					case WorksheetSubType.ColumnFooter:
						writer.WriteAttributeString("rc", _rowCount.ToString(info));
						if ((LayoutManager._rowAxis._defaultAxisData.Flags & AxisDataFlags.Size) == 0)
							writer.WriteAttributeString("resetSize", "1");
						break;
					case WorksheetSubType.RowHeader:
						writer.WriteAttributeString("cc", _columnCount.ToString(info));
						if ((LayoutManager._columnAxis._defaultAxisData.Flags & AxisDataFlags.Size) == 0)
							writer.WriteAttributeString("resetSize", "1");
						break;
				}

				// Visibility is written as "1" or "0".
				writer.WriteAttributeString("visible", Visible ? "1" : "0");

				if (_ownerWorksheet != null)
				{
					// The owner writes the element's child content before the element is closed.
					_ownerWorksheet.WriteExtension(this, writer, context);
				}

				writer.WriteEndElement();
			}
		}
	}
}
