/*
 * Fills worksheet cells from a bound data source and answers cell, layout, formula and image
 * queries for other engine code. The Bind methods branch on the adapter's Context (DataTable,
 * DataSet, Variable or Json). They read values through the adapter or a resolver it is cast to,
 * then write them with SetValue or SetValues. Bound column names live in Bindings.Columns as
 * TextStyleSettings whose Format holds the name: SetHeaderCell writes them and BindDataSource
 * reads them back. The table binders call ResizeTable before writing, so later writes are placed
 * relative to the table's DataBodyRange. Most other members forward to CellData.Calculator,
 * CellValues or ColumnAxis2, and two helpers store image bytes in the workbook's LazyObjectTable
 * and load them back.
 */
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace GrapeCity.Documents.Excel
{
	internal partial class Worksheet3 : TreeNode, Worksheet4, IWorksheet2, IFormulaContext, DrawingContext, IShapeInfo, CalcContext3
	{
		private static readonly double defaultColumnWidth = 5.0;
		private static readonly ILogger logger = LogHelper.GetLogger<Worksheet3>();
		private static readonly string sheetTypeName = "General";



		/// <summary>
		/// True when the selection's Corner equals the corner of the sheet view's current pane
		/// state.
		/// </summary>
		private bool IsDefaultView(SheetSelection a)
		{
			return a.Corner == SheetView.PaneState.Corner;
		}

		/// <summary>
		/// Returns whether the range intersects CalculationOptions.CellIndex.
		/// </summary>
		private bool IsNamedRange(CellRange4 a)
		{
			return this.CalculationOptions.CellIndex.Intersects(a);
		}

		/// <summary>
		/// Only the top-left cell of a (its Column and Row) is tested against every range in
		/// ArrayFormulaMap. So a range that overlaps an array range without containing a's corner
		/// gives false.
		/// </summary>
		private bool OverlapsAnyRange(CellRange4 a)
		{
			foreach (List<CellRange4> value in this.CellData.ArrayFormulaMap.Values)
			{
				foreach (CellRange4 item in value)
				{
					if (item.ContainsCell(a.Column, a.Row))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the row count from the source, and when autoFit (or AutoGenerateColumns for Json)
		/// is set and there are rows, rebuilds the header bindings from the source's column names.
		/// Json with generated columns writes the whole grid in one SetValues call and returns. The
		/// other paths fall through to the per-row loop below, which writes through the existing
		/// bindings.
		/// </summary>
		private void BindDataSource()
		{
			int num = 0;
			if (this.dataAdapter.Context == DataSourceKind.DataTable)
			{
				ITableDataSource tableDataSource = (ITableDataSource)(object)this.dataAdapter;
				num = tableDataSource.GetRowCount();
				if (this.autoFit && num > 0)
				{
					this.Bindings.Columns.Spans.Clear();
					for (int i = 0; i < tableDataSource.GetColumnCount(); i++)
					{
						this.SetHeaderCell(tableDataSource.GetColumnName(i), i);
					}
				}
			}
			else if (this.dataAdapter.Context == DataSourceKind.Variable)
			{
				// A Variable source that is not an IList leaves num at 0, so the loop below writes
				// nothing.
				if (this.dataSource is IList)
				{
					IList list = (IList)this.dataSource;
					num = list.Count;
					if (this.autoFit && num > 0)
					{
						this.Bindings.Columns.Spans.Clear();
						// Column names come from the first element only, so later elements are
						// read through the same names.
						object obj = list[0];
						IReadOnlyCollection<string> readOnlyCollection = null;
						if (obj is IColumnNameProvider)
						{
							readOnlyCollection = (obj as IColumnNameProvider).GetColumnNames();
						}
						else
						{
							readOnlyCollection = LateBinder.GetMemberNames(obj.GetType());
						}
						// Starts at -1 so the pre-increment gives the first name column 0.
						int num2 = -1;
						foreach (string item in readOnlyCollection)
						{
							num2++;
							this.SetHeaderCell(item, num2);
						}
					}
				}
			}
			else if (this.dataAdapter.Context == DataSourceKind.Json && this.dataSource is IList)
			{
				IList list2 = (IList)this.dataSource;
				num = list2.Count;
				object obj2 = null;
				if (num > 0)
				{
					obj2 = list2[0];
				}
				string[] array = null;
				JsonObject jsonObject = obj2 as JsonObject;
				if (jsonObject != null)
				{
					array = new string[jsonObject.GetColumnNames().Count];
					int num3 = -1;
					foreach (string item2 in jsonObject.GetColumnNames())
					{
						num3++;
						array[num3] = item2;
					}
				}
				// If the first item is not a JsonObject, or the list is empty, the method returns
				// before writing anything, even through bindings that already exist.
				if (array == null)
				{
					return;
				}
				if (AutoGenerateColumns && num > 0)
				{
					this.Bindings.Columns.Spans.Clear();
					for (int j = 0; j < array.Length; j++)
					{
						this.SetHeaderCell(array[j], j);
					}
					// The grid starts at row 0, column 0. For 3 items and 2 names it fills rows 0
					// to 2 and columns 0 to 1.
					object[,] value = this.BuildGridValues(list2, array);
					this.SetValues(new List<CellRange4>
					{
						new CellRange4(0, 0, list2.Count, array.Length)
					}, value, this.Workbook2.AutoParse, true);
					return;
				}
			}
			// For each row k and each run of bound columns, the settings at the run's start supply
			// the column name, and the value is written across the run's full width. Example: a
			// run with Start 2 and Length 3 at k = 4 gives CellRange4(4, 2, 1, 3).
			RunList<int> c = this.Bindings.Columns.Spans;
			for (int k = 0; k < num; k++)
			{
				foreach (TypedTextSpan<int> item3 in c)
				{
					TextStyleSettings settings = this.Bindings.Columns.GetValueAt(0, item3.Start);
					if (settings != null)
					{
						string columnName = settings.Format;
						int num4 = k;
						object variable;
						// DataTable values are looked up by column index, Json values by bare
						// name, and Variable values by the name prefixed with "ds.".
						if (this.dataAdapter.Context == DataSourceKind.DataTable)
						{
							ITableDataSource tableDataSource2 = (ITableDataSource)(object)this.dataAdapter;
							int columnIndex = tableDataSource2.GetColumnIndex(columnName);
							variable = tableDataSource2.GetValue(k, columnIndex);
						}
						else if (this.dataAdapter.Context == DataSourceKind.Json)
						{
							variable = this.dataAdapter.GetTemplateValue(columnName, num4);
						}
						else
						{
							variable = this.dataAdapter.GetTemplateValue("ds." + columnName, num4);
						}
						// A null value is skipped, so the cell keeps its current content.
						if (variable != null)
						{
							CellRange4 r = new CellRange4(k, item3.Start, 1, item3.Length);
							this.SetValues(new List<CellRange4>
							{
								r
							}, variable, this.Workbook2.AutoParse, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns each column name into a one-element path and lets FillTable resolve every list
		/// item against those paths. The direct cast throws InvalidCastException if the adapter is
		/// not a JsonValueResolver.
		/// </summary>
		private object[,] BuildGridValues(IList a, string[] b)
		{
			string[][] array = new string[b.Length][];
			for (int i = 0; i < b.Length; i++)
			{
				array[i] = new string[1]
				{
					b[i]
				};
			}
			return ((JsonValueResolver)(object)this.dataAdapter).FillTable(a, array);
		}

		/// <summary>
		/// Reuses any settings already stored at row 0 and column b, so their other properties are
		/// kept, replaces only Format with the name and stores the result again.
		/// </summary>
		private void SetHeaderCell(string a, int b)
		{
			TextStyleSettings settings = this.Bindings.Columns.GetValueAt(0, b);
			if (settings == null)
			{
				settings = new TextStyleSettings();
			}
			settings.Format = a;
			this.Bindings.Columns.Add(0, b, settings);
		}

		/// <summary>
		/// Writes column a for rows 0 to num - 1, where num comes from the data source's row or
		/// item count. For Json, row i of boxedValue is resolved with b as a one-step path first.
		/// The template value at row i is used when no value is found.
		/// </summary>
		public void BindColumnByName(int a, string b)
		{
			if (this.dataAdapter == null || string.IsNullOrEmpty(b))
			{
				return;
			}
			int num = 0;
			if (this.dataAdapter.Context == DataSourceKind.DataTable)
			{
				num = ((ITableDataSource)(object)this.dataAdapter).GetRowCount();
			}
			else if (this.dataAdapter.Context == DataSourceKind.Variable || this.dataAdapter.Context == DataSourceKind.Json)
			{
				if (this.dataSource is IList)
				{
					num = ((IList)this.dataSource).Count;
				}
			}
			for (int i = 0; i < num; i++)
			{
				object variable = null;
				if (this.dataAdapter.Context == DataSourceKind.Json)
				{
					variable = ((JsonValueResolver)(object)this.dataAdapter).ResolveRowValue(((IList)this.boxedValue)[i], new string[1]
					{
						b
					});
				}
				if (variable == null)
				{
					// When no row value is found, the template value at the row's index is used.
					variable = this.dataAdapter.GetTemplateValue(b, i);
				}
				// A Json list is reduced through ToPlainValue and wrapped in a one-element array.
				// A JsonObject is dropped so that no object reaches the cell.
				if (this.dataAdapter.Context == DataSourceKind.Json)
				{
					if (variable is IList)
					{
						object obj = ((JsonValueResolver)(object)this.dataAdapter).ToPlainValue(variable);
						variable = new object[1]
						{
							obj
						};
					}
					if (variable is JsonObject)
					{
						variable = null;
					}
				}
				if (variable != null)
				{
					this.SetValue(i, a, variable, this.Workbook2.AutoParse);
				}
			}
		}

		/// <summary>
		/// Binds one cell (a, b). A Variable name gets the "ds." prefix. Json first resolves c
		/// against all of boxedValue. The fallback template lookup uses index -1 for Json and 0 for
		/// the other kinds.
		/// </summary>
		public void BindValueAt(int a, int b, string c)
		{
			if (this.dataAdapter == null || string.IsNullOrEmpty(c))
			{
				return;
			}
			if (this.dataAdapter.Context == DataSourceKind.Variable)
			{
				c = "ds." + c;
			}
			object variable = null;
			if (this.dataAdapter.Context == DataSourceKind.Json)
			{
				variable = ((JsonValueResolver)(object)this.dataAdapter).ResolveRowValue(this.boxedValue, new string[1]
				{
					c
				});
			}
			if (variable == null)
			{
				if (this.dataAdapter.Context == DataSourceKind.Json)
				{
					variable = this.dataAdapter.GetTemplateValue(c, -1);
				}
				else
				{
					variable = this.dataAdapter.GetTemplateValue(c, 0);
				}
			}
			if (this.dataAdapter.Context == DataSourceKind.Json)
			{
				if (variable is IList)
				{
					object obj = ((JsonValueResolver)(object)this.dataAdapter).ToPlainValue(variable);
					variable = new object[1]
					{
						obj
					};
				}
				if (variable is JsonObject)
				{
					variable = null;
				}
			}
			if (variable != null)
			{
				this.SetValue(a, b, variable, this.Workbook2.AutoParse);
			}
		}

		/// <summary>
		/// Looks up table a by name. Its Comment names the data source, and b is the column offset
		/// inside the table. An empty Comment, an empty c or no adapter leaves the sheet unchanged.
		/// ResizeTable runs before any write so that the rows fit.
		/// </summary>
		public void BindTableColumn(string a, int b, string c)
		{
			TableModel p = this.Tables.Tables[a];
			if (string.IsNullOrEmpty(p.Comment) || string.IsNullOrEmpty(c) || this.dataAdapter == null)
			{
				return;
			}
			if (this.dataAdapter.Context == DataSourceKind.DataSet)
			{
				ITableDataSource tableDataSource = ((DataSetTemplateSource)(object)this.dataAdapter).GetTableSource(p.Comment);
				if (tableDataSource == null)
				{
					return;
				}
				this.ResizeTable(p, tableDataSource.GetRowCount(), tableDataSource.GetColumnCount());
				for (int i = 0; i < tableDataSource.GetRowCount(); i++)
				{
					// The column index does not depend on i, so every row reads the same source
					// column.
					int columnIndex = tableDataSource.GetColumnIndex(c);
					object value = tableDataSource.GetValue(i, columnIndex);
					if (value != null)
					{
						// Row i goes to DataBodyRange.FirstRow + i. The column is taken from
						// p.Range.Column plus b.
						this.SetValue(i + p.DataBodyRange.FirstRow, p.Range.Column + b, value, false);
					}
				}
				return;
			}
			if (this.dataAdapter.Context == DataSourceKind.Variable)
			{
				// Expects the "ds.<Comment>" template value to be a non-empty list of ContextNode
				// items. The table width comes from the member names of the first item's Value.
				object obj = this.dataAdapter.GetTemplateValue("ds." + p.Comment, 0);
				if (obj is IList && ((IList)obj).Count > 0)
				{
					object obj2 = ((obj as IList)[0] as ContextNode).Value;
					IReadOnlyCollection<string> readOnlyCollection = null;
					if (obj2 is IColumnNameProvider)
					{
						readOnlyCollection = (obj2 as IColumnNameProvider).GetColumnNames();
					}
					else
					{
						readOnlyCollection = LateBinder.GetMemberNames(obj2.GetType());
					}
					this.ResizeTable(p, ((IList)obj).Count, readOnlyCollection.Count);
					for (int j = 0; j < ((IList)obj).Count; j++)
					{
						// Pairs "ds.<Comment>" with row j, so ResolveValue picks row j when it
						// resolves "ds.<Comment>.<c>". The ContextNode it returns is then
						// unwrapped.
						List<KeyCountPair> list = new List<KeyCountPair>();
						list.Add(new KeyCountPair("ds." + p.Comment, j));
						List<List<KeyCountPair>> indexedIdentifierList = new List<List<KeyCountPair>>
						{
							list
						};
						object obj3 = ((DataSourceAdapter)(object)this.dataAdapter).ResolveValue("ds." + p.Comment + "." + c, indexedIdentifierList);
						if (obj3 != null)
						{
							obj3 = ((ContextNode)obj3).Value;
							if (obj3 != null)
							{
								this.SetValue(j + p.DataBodyRange.FirstRow, p.DataBodyRange.Column + b, obj3, false);
							}
						}
					}
					return;
				}
			}
			else if (this.dataAdapter.Context == DataSourceKind.Json)
			{
				// The Json source is looked up by the bare Comment with no prefix. c is split on
				// dots into a nested path, so "a.b" reads member b of member a.
				object obj4 = this.dataAdapter.GetTemplateValue(p.Comment, 0);
				if (obj4 == null)
				{
					return;
				}
				if (obj4 is IList)
				{
					IList list2 = obj4 as IList;
					if (list2.Count == 0)
					{
						return;
					}
					// Direct cast: the first list item must be a JsonObject or this throws. Its
					// column count sets the table width.
					JsonObject obj5 = (JsonObject)list2[0];
					this.ResizeTable(p, list2.Count, obj5.GetColumnNames().Count);
					string[][] jsonIdentifier = new string[1][]
					{
						c.Split(new char[1]
						{
							'.'
						})
					};
					object[,] array = ((JsonValueResolver)(object)this.dataAdapter).FillTable(list2, jsonIdentifier);
					if (array != null)
					{
						List<CellRange4> list3 = new List<CellRange4>();
						CellRange4 item = p.DataBodyRange;
						List<CellRange4> list4 = list3;
						int p2 = item.FirstRow;
						item = p.DataBodyRange;
						// One column, list2.Count rows tall, starting at the data body's first row
						// and at column FirstColumn + b.
						list4.Add(new CellRange4(p2, item.FirstColumn + b, list2.Count, 1));
						this.SetValues(list3, array, this.Workbook2.AutoParse, true);
					}
				}
			}
		}

		/// <summary>
		/// Binds every column of table a from the source named b. Each table column's
		/// CalculatedFormula is read as the source column name, and columns with an empty value are
		/// skipped. When the table IsVisible, headers are renamed in source order first.
		/// </summary>
		public void BindTableColumns(string a, string b)
		{
			TableModel p = this.Tables.Tables[a];
			if (string.IsNullOrEmpty(b) || this.dataAdapter == null)
			{
				return;
			}
			if (this.dataAdapter.Context == DataSourceKind.DataSet)
			{
				ITableDataSource tableDataSource = ((DataSetTemplateSource)(object)this.dataAdapter).GetTableSource(b);
				if (tableDataSource == null)
				{
					return;
				}
				this.ResizeTable(p, tableDataSource.GetRowCount(), tableDataSource.GetColumnCount());
				if (p.IsVisible)
				{
					// p.Columns[i] has to exist for each source column. ResizeTable is called just
					// above with that column count.
					for (int i = 0; i < tableDataSource.GetColumnCount(); i++)
					{
						string columnName = tableDataSource.GetColumnName(i);
						p.Columns[i].CalculatedFormulaValue = columnName;
						p.Columns[i].SetName(columnName);
					}
				}
				for (int j = 0; j < tableDataSource.GetRowCount(); j++)
				{
					foreach (TableColumn item in p.Columns)
					{
						if (!string.IsNullOrEmpty(item.CalculatedFormula))
						{
							int columnIndex = tableDataSource.GetColumnIndex(item.CalculatedFormula);
							object value = tableDataSource.GetValue(j, columnIndex);
							if (value != null)
							{
								// The target column is the table column's Index added to
								// DataBodyRange.Column, so the source order and the table order
								// can differ.
								this.SetValue(j + p.DataBodyRange.FirstRow, item.Index + p.DataBodyRange.Column, value, false);
							}
						}
					}
				}
				return;
			}
			if (this.dataAdapter.Context == DataSourceKind.Variable)
			{
				object obj = this.dataAdapter.GetTemplateValue("ds." + b, 0);
				if (obj is IList && ((IList)obj).Count > 0)
				{
					object obj2 = ((obj as IList)[0] as ContextNode).Value;
					IReadOnlyCollection<string> readOnlyCollection = null;
					if (obj2 is IColumnNameProvider)
					{
						readOnlyCollection = (obj2 as IColumnNameProvider).GetColumnNames();
					}
					else
					{
						readOnlyCollection = LateBinder.GetMemberNames(obj2.GetType());
					}
					this.ResizeTable(p, ((IList)obj).Count, readOnlyCollection.Count);
					if (p.IsVisible)
					{
						int num = -1;
						foreach (string item2 in readOnlyCollection)
						{
							num++;
							p.Columns[num].CalculatedFormulaValue = item2;
							p.Columns[num].SetName(item2);
						}
					}
					for (int k = 0; k < ((IList)obj).Count; k++)
					{
						foreach (TableColumn item3 in p.Columns)
						{
							if (!string.IsNullOrEmpty(item3.CalculatedFormula))
							{
								// Same row-selection scheme as in BindTableColumn, with the source
								// name b in place of the table's Comment.
								List<KeyCountPair> list = new List<KeyCountPair>();
								list.Add(new KeyCountPair("ds." + b, k));
								List<List<KeyCountPair>> indexedIdentifierList = new List<List<KeyCountPair>>
								{
									list
								};
								object obj3 = ((DataSourceAdapter)(object)this.dataAdapter).ResolveValue("ds." + b + "." + item3.CalculatedFormula, indexedIdentifierList);
								if (obj3 != null)
								{
									obj3 = ((ContextNode)obj3).Value;
									if (obj3 != null)
									{
										this.SetValue(k + p.DataBodyRange.FirstRow, p.DataBodyRange.Column + item3.Index, obj3, false);
									}
								}
							}
						}
					}
					return;
				}
			}
			else if (this.dataAdapter.Context == DataSourceKind.Json)
			{
				// FillTableFromJson writes the rows after the resize and the optional header
				// renaming.
				object obj4 = this.dataAdapter.GetTemplateValue(b, 0);
				if (obj4 == null)
				{
					return;
				}
				if (obj4 is IList)
				{
					IList list2 = obj4 as IList;
					if (list2.Count == 0)
					{
						return;
					}
					JsonObject obj5 = (JsonObject)list2[0];
					this.ResizeTable(p, list2.Count, obj5.GetColumnNames().Count);
					if (p.IsVisible)
					{
						int num2 = 0;
						foreach (string item4 in obj5.GetColumnNames())
						{
							p.Columns[num2].CalculatedFormulaValue = item4;
							p.Columns[num2].SetName(item4);
							num2++;
						}
					}
					this.FillTableFromJson(p, list2);
				}
			}
		}

		/// <summary>
		/// Creates the sheet model on the first call, sets this sheet as its owner and keeps it for
		/// later calls. The text is then resolved to a union of ranges by its calculator.
		/// </summary>
		public List<CellReference> GetSheetItems(string text)
		{
			if (this.sheetModel == null)
			{
				this.sheetModel = this.Workbook2.SheetModel.CreateWorksheet(this.Cells);
				this.sheetModel.Owner = this;
			}
			return this.sheetModel.Calculator.GetUnionRanges(text);
		}

		/// <summary>
		/// The adapter reads CellValues.ResolvedFormats directly, so it reflects later changes to
		/// that run list.
		/// </summary>
		public CellSource2 CreateGridAdapter()
		{
			return new GridAdapter(this.CellValues.ResolvedFormats);
		}

		public ParsedValueKind GetCell(int row, int column)
		{
			return (ParsedValueKind)this.CellValues.ResolvedFormats.GetValue(row, column);
		}

		/// <summary>
		/// A negative index means no style and is ignored.
		/// </summary>
		public void AddStyleAt(IntervalList ranges, int index)
		{
			if (index >= 0)
			{
				this.CellStyles.Cells.Add(ranges, this.Workbook2.StyleValues.GetItem(index));
			}
		}

		/// <summary>
		/// Adds the ColumnValues item at index to CellFills over the given ranges. A negative index
		/// is ignored.
		/// </summary>
		public void AddHyperlinkAt(IntervalList ranges, int index)
		{
			if (index >= 0)
			{
				this.CellFills.Cells.Add(ranges, this.Workbook2.ColumnValues.GetItem(index));
			}
		}

		/// <summary>
		/// With no calc engine the result is null and error is set to Ref.
		/// </summary>
		public List<CellRange4> Evaluate2(string formula, CellReference reference, Dictionary<string, string> names, ref CalcError error)
		{
			if (this.calcEngine == null)
			{
				error = CalcError.Ref;
				return null;
			}
			return this.calcEngine.ResolveStructuredReference(formula, reference, names, ref error);
		}

		public Tuple<double, double> GetImageSize(string path)
		{
			return (this.Loader as IImageExporter).MeasureImage(path);
		}

		public Tuple<double, double> GetImageSizeFromStream(Stream stream)
		{
			return (this.Loader as IImageExporter).MeasureImage(stream);
		}

		/// <summary>
		/// Only resets spill state in CellData and does nothing else.
		/// </summary>
		public void Recalculate()
		{
			this.CellData.ResetSpills();
		}

		/// <summary>
		/// Returns the calculator's pivot field names for name.
		/// </summary>
		public List<string> GetDefinedNames(string name)
		{
			return this.CellData.Calculator.GetPivotFieldNames(name);
		}

		/// <summary>
		/// Returns the calculator's calculated-item formulas for name, as pairs.
		/// </summary>
		public List<KeyValuePair<string, string>> GetNameEntries(string name)
		{
			return this.CellData.Calculator.GetCalculatedItemFormulas(name);
		}

		public object EvaluateWithArgs(object value, Dictionary<string, object> args)
		{
			return this.CellData.Calculator.EvaluateWithParameters(value, args);
		}

		/// <summary>
		/// Passes name and values to the calculator's ValidateCalculatedFormula.
		/// </summary>
		public void SetNameValues(string name, List<string> values)
		{
			this.CellData.Calculator.ValidateCalculatedFormula(name, values);
		}

		/// <summary>
		/// Passes name, reference and items to ValidateCalculatedItem.
		/// </summary>
		public void SetNameReference(string name, string reference, Dictionary<string, List<string>> items)
		{
			this.CellData.Calculator.ValidateCalculatedItem(name, reference, items);
		}

		/// <summary>
		/// Replaces items in formula with their text through the calculator. GetNameFormula below
		/// replaces them with fields instead.
		/// </summary>
		public string GetNameText(string name, string formula)
		{
			return this.CellData.Calculator.ReplaceItemsWithText(name, formula);
		}

		public string GetNameFormula(string name, string formula)
		{
			return this.CellData.Calculator.ReplaceItemsWithFields(name, formula);
		}

		public object GetNameObject(string name)
		{
			return this.CellData.Calculator.ParseCalculatedItem(name);
		}

		/// <summary>
		/// Returns the IsLocked flag from the Protection of the cell's resolved format.
		/// </summary>
		public bool IsHidden3(int row, int column)
		{
			return this.CellValues.GetCellFormatAt(row, column).Protection.IsLocked;
		}

		/// <summary>
		/// The cell's number format string is parsed with the workbook culture, and the result
		/// reports HasNegativeColor. The next two methods read HasParentheses and Key from the same
		/// parse.
		/// </summary>
		public bool IsLocked4(int row, int column)
		{
			NumberFormatKey key = new NumberFormatKey(GetStringAt(this.CellValues, row, column), this.Workbook2.Culture);
			return key.HasNegativeColor;
		}

		public bool IsMerged(int row, int column)
		{
			NumberFormatKey key = new NumberFormatKey(GetStringAt(this.CellValues, row, column), this.Workbook2.Culture);
			return key.HasParentheses;
		}

		public string GetComment(int row, int column)
		{
			NumberFormatKey key = new NumberFormatKey(GetStringAt(this.CellValues, row, column), this.Workbook2.Culture);
			return key.Key;
		}

		/// <summary>
		/// Only a string value gives a non-empty result, a single character chosen by horizontal
		/// alignment. General, Left, Justify and Distributed give an apostrophe. Center and
		/// CenterContinuous give a caret. Right gives a double quote, and Fill gives a backslash.
		/// Any other alignment gives an empty string.
		/// </summary>
		public string GetHyperlink(int row, int column)
		{
			if (this.GetValue(row, column, false, true) is string)
			{
				HorizontalAlignment alignment = this.CellValues.GetCellFormatAt(row, column).Alignment.HorizontalAlign;
				switch (alignment)
				{
				default:
					switch (alignment)
					{
					case HorizontalAlignment.Center:
					case HorizontalAlignment.CenterContinuous:
						return "^";
					case HorizontalAlignment.Right:
						return "\"";
					case HorizontalAlignment.Fill:
						return "\\";
					default:
						return "";
					}
				case HorizontalAlignment.General:
				case HorizontalAlignment.Left:
				case HorizontalAlignment.Justify:
				case HorizontalAlignment.Distributed:
					return "'";
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the column's width rounded to a whole number (8.43 gives 8) together with
		/// whether AllLineFlagsSet holds for this one cell.
		/// </summary>
		public Tuple<double, bool> GetRowHeight(int row, int column)
		{
			double width = this.GetColumnWidth(column, true);
			List<CellRange4> list = new List<CellRange4>();
			list.Add(new CellRange4(row, column, 1, 1));
			List<CellRange4> list2 = list;
			bool allSet = this.AllLineFlagsSet(list2, false);
			return new Tuple<double, bool>(Math.Round(width), allSet);
		}

		public List<ColumnFormat> GetSegments(CellRange4 range, bool limitToRange)
		{
			RangeMap<int> rowBlocks = this.CellValues.GetRowBlocks();
			return this.BuildSegments(range, limitToRange, rowBlocks);
		}

		/// <summary>
		/// GetUsedRanges supplies boundaries, and each consecutive pair a[i], a[i+1] forms one run.
		/// Min is a[i] + 1 and Max is a[i + 1]. For a = [0, 3, 7] the runs are 1..3 and 4..7. A run
		/// is emitted only when one of the tested flags or levels differs from the default.
		/// limitToRange stops at EndColumn and clamps Max to it.
		/// </summary>
		public List<ColumnFormat> BuildSegments(CellRange4 range, bool limitToRange, RangeMap<int> levels, bool useLevels = false)
		{
			List<ColumnFormat> list = new List<ColumnFormat>();
			List<int> a = this.GetUsedRanges(UsedRangeType.All, useLevels ? levels : null);
			for (int i = 0; i < a.Count - 1; i++)
			{
				int num = a[i];
				if (limitToRange && num >= range.EndColumn)
				{
					break;
				}
				// The base level is -1 when useLevels is set and 0 otherwise. A non-null levels
				// map replaces it with the run's own level.
				int num2 = useLevels ? -1 : 0;
				int num3 = num2;
				if (levels != null)
				{
					num3 = levels.ValueAt(num);
				}
				double size = this.ColumnAxis2.GetSize(num, out bool hidden, true);
				bool a2 = this.ColumnAxis2.HiddenRuns.Contains(num);
				// A zero width also counts as collapsed.
				if (!a2 && size == 0.0)
				{
					a2 = true;
				}
				bool a3 = this.ColumnAxis2.FontRuns.Contains(num);
				int num4 = this.ColumnAxis2.GroupLevels.ValueAt(num);
				bool flag = this.ColumnAxis2.SummaryIndexSet.Contains(num);
				// When GetSize's out flag and the collapsed flag are both set, the recorded width
				// is 0.
				if (hidden && a2)
				{
					size = 0.0;
				}
				if (num3 > num2 || !hidden || a2 || num4 > 0 || flag || a3)
				{
					ColumnFormat item = new ColumnFormat
					{
						Min = num + 1,
						Max = (limitToRange ? Math.Min(a[i + 1], range.EndColumn) : a[i + 1]),
						OutlineLevel = num3,
						Width = size,
						Collapsed = a2,
						StyleIndex = num4,
						BestFit = flag,
						Hidden = (a2 || !hidden),
						CustomWidth = a3
					};
					list.Add(item);
				}
			}
			return list;
		}

		public bool IsCellMerged(int row, int column)
		{
			return this.CellValues.IsMerged(row, column);
		}

		/// <summary>
		/// Reads group levels from ColumnAxis, while GetColumnIndexes reads them from ColumnAxis2.
		/// </summary>
		public RangeMap<int> GetRowIndexes()
		{
			return this.ColumnAxis.GroupLevels;
		}

		public RangeMap<int> GetColumnIndexes()
		{
			return this.ColumnAxis2.GroupLevels;
		}

		/// <summary>
		/// Evaluates value at the given cell through the calculator and converts the result to a
		/// plain object.
		/// </summary>
		public object Calculate(object value, int row, int col, bool fitCol = false)
		{
			return ((IFormulaValues)this.CellData.Calculator).EvaluateCell(value, row, col, fitCol).ToObject();
		}

		public IEnumerable<double> GetNumbers(IEnumerable<CellRange4> ranges)
		{
			return this.CellData.EnumerateNumbers(ranges);
		}

		/// <summary>
		/// Returns (top, left) in that order. A null alignment centers horizontally and places at
		/// the bottom. Example: a 40x20 item in a 100x50 container with margin 2, Right and Top,
		/// gives left 100 - 40 - 2 = 58 and top 2.
		/// </summary>
		public static Tuple<double, double> ComputeAlignedOffsets(double width, double height, double containerWidth, double containerHeight, CellAlignment2 alignment, double margin)
		{
			double top = 0.0;
			double left = 0.0;
			if (alignment != null && alignment.HorizontalAlign == HorizontalAlignment.Left)
			{
				left = 0.0 + margin;
			}
			else if (alignment != null && alignment.HorizontalAlign == HorizontalAlignment.Right)
			{
				left = containerWidth - width - margin;
			}
			else
			{
				left = ((containerWidth - width) * 0.5);
			}
			if (alignment != null && alignment.VerticalAlign == VerticalAlignment.Top)
			{
				top = 0.0 + margin;
			}
			else if (alignment != null && alignment.VerticalAlign == VerticalAlignment.Center)
			{
				top = ((containerHeight - height) * 0.5);
			}
			else
			{
				top = containerHeight - height - margin;
			}
			return new Tuple<double, double>(top, left);
		}

		/// <summary>
		/// Scales by the smaller of the two ratios, keeping the aspect ratio, so small inputs are
		/// enlarged too. Example: 200x100 into 100x100 uses min(0.5, 1) = 0.5 and gives 100x50. It
		/// recurses only if the result still exceeds a bound.
		/// </summary>
		public static (double width, double height) FitSizeInside(double width, double height, double maxWidth, double maxHeight)
		{
			double val = Math.Min(maxWidth / width, maxHeight / height);
			double num = width * val;
			double y = height * val;
			if (num > maxWidth || y > maxHeight)
			{
				return FitSizeInside(num, y, maxWidth, maxHeight);
			}
			return (width: num, height: y);
		}

		/// <summary>
		/// Decodes the base64 text after the last comma, which strips a data-URI header. With no
		/// comma, LastIndexOf gives -1 and the whole string is decoded. The returned RangeKey
		/// reuses its fields: First holds the table index, Count DrawType, Label AltText, Min
		/// Height and Max Width. LoadImageData reads them back in the same mapping.
		/// </summary>
		public RangeKey StoreImageData(ImageSparkline image)
		{
			int num = image.ImageBase64Data.LastIndexOf(",", StringComparison.Ordinal);
			byte[] d = Convert.FromBase64String(image.ImageBase64Data.Substring(num + 1));
			int value = this.Workbook2.SheetModel.LazyObjectTable.Add(new NamedBlob
			{
				Data = d,
				Name = image.Url
			}, 1);
			return new RangeKey
			{
				First = value,
				Count = image.DrawType,
				Label = image.AltText,
				Min = image.Height,
				Max = image.Width
			};
		}

		public ImageSparkline LoadImageData(RangeKey key)
		{
			NamedBlob blob;
			// The table lookup is done under RequestHandlerHolder.SyncRoot.
			lock (RequestHandlerHolder.SyncRoot)
			{
				blob = (NamedBlob)this.Workbook2.SheetModel.LazyObjectTable.GetObject(key.First);
			}
			// The extension without its leading dot must parse as an ImageFileFormat, or null is
			// returned. A name with no extension gives an empty string, which does not parse.
			if (Enum.TryParse(Path.GetExtension(blob.Name).TrimStart('.'), out ImageFileFormat result))
			{
				return new ImageSparkline
				{
					Url = blob.Name,
					ImageBase64Data = StyleWriter.ToDataUri(blob.Data, result),
					DrawType = key.Count,
					Height = key.Min,
					Width = key.Max,
					AltText = key.Label
				};
			}
			return null;
		}

		/// <summary>
		/// ColumnStreak grows when the row increases, drops to 0 when the row decreases and stays
		/// the same when the row is equal. RowStreak does the same for columns. Starting from -1,
		/// the calls (0,0), (1,0), (2,5) leave ColumnStreak at 2 and RowStreak at 1.
		/// </summary>
		private class RowColumnTracker
		{
			public int ColumnStreak = -1;

			public int RowStreak = -1;

			public int LastRow = -1;

			public int LastColumn = -1;

			public void Track(int row, int column)
			{
				if (row > this.LastRow)
				{
					ColumnStreak++;
				}
				else if (row < this.LastRow)
				{
					ColumnStreak = 0;
				}
				if (column > this.LastColumn)
				{
					this.RowStreak++;
				}
				else if (column < this.LastColumn)
				{
					this.RowStreak = 0;
				}
				this.LastColumn = column;
				this.LastRow = row;
			}
		}

		/// <summary>
		/// Holds the start and end row and column of a range. The setters store values without any
		/// checks.
		/// </summary>
		private class RangeBounds
		{
			private int startRow;

			private int startColumn;

			private int endRow;

			private int endColumn;

			public int StartRow
			{
				get
				{
					return this.startRow;
				}
				set
				{
					this.startRow = value;
				}
			}

			public int StartColumn
			{
				get
				{
					return this.startColumn;
				}
				set
				{
					this.startColumn = value;
				}
			}

			public int EndRow
			{
				get
				{
					return this.endRow;
				}
				set
				{
					this.endRow = value;
				}
			}

			public int EndColumn
			{
				get
				{
					return this.endColumn;
				}
				set
				{
					this.endColumn = value;
				}
			}
		}

		/// <summary>
		/// Pairs a name with the cell where it was reported. RowIndex and ColumnIndex are
		/// zero-based.
		/// </summary>
		private class MissingNameIssue
		{
			private int rowIndex;

			private int columnIndex;

			private string name;

			public int RowIndex
			{
				get
				{
					return this.rowIndex;
				}
				set
				{
					this.rowIndex = value;
				}
			}

			public int ColumnIndex
			{
				get
				{
					return this.columnIndex;
				}
				set
				{
					this.columnIndex = value;
				}
			}

			public string Name3
			{
				get
				{
					return this.name;
				}
				set
				{
					this.name = value;
				}
			}

			public MissingNameIssue(int row, int column, string issueName)
			{
				this.RowIndex = row;
				ColumnIndex = column;
				Name3 = issueName;
			}

			public override string ToString()
			{
				// Produces the quoted name, the WordAt2 resource text and an absolute address
				// whose row is shown 1-based, so RowIndex 4 appears as 5.
				return "'" + this.Name3 + "' " + GrapeCity.Documents.Excel.Resources.ResourceStrings.WordAt2 + " $" + CellAddressing.ToColumnName(this.ColumnIndex) + "$" + (this.RowIndex + 1);
			}
		}

		/// <summary>
		/// Gives cell-kind lookups over one run list and casts each stored int to ParsedValueKind.
		/// </summary>
		private class GridAdapter : CellSource2
		{
			private readonly RunList<int> grid;

			public GridAdapter(RunList<int> grid)
			{
				this.grid = grid;
			}

			public override ParsedValueKind GetCell(int row, int column)
			{
				return (ParsedValueKind)this.grid.GetValue(row, column);
			}
		}
	}
}
