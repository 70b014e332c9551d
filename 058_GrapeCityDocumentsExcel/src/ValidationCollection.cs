/*
 * Keeps one worksheet's data validation rules, each applying to a RangeList of areas, plus a
 * cached union of those areas used to refuse overlapping additions. Rules are added, retargeted or
 * split by AddRule, SetRule, FindExactRule and FindRuleContaining, and removed or trimmed by
 * RemoveRanges. Row, column, cell, cut and copy edits ask the calculation engine's area collector
 * for per-sheet Selection2 updates and hand each list to ApplyChanges on that sheet's collection,
 * reached through Shapes2. RemoveRanges and ApplyChanges drop the cached union, and CoveredRanges
 * rebuilds it on its next read.
 */
namespace GrapeCity.Documents.Excel
{
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

    internal class ValidationCollection : DataValidationCollection, IAutoFilterHost, ISourceProvider
    {
		/// <summary>
		/// Order matters: FindRuleAt and IsSingleRule take the first rule that holds a cell, and
		/// RangeIndex tags cells with list positions.
		/// </summary>
		private List<DataValidation3> rules = new List<DataValidation3>();
		/// <summary>
		/// Union of all rules' areas, or null when it must be rebuilt from rules.
		/// </summary>
		private IntervalList coveredRanges;
		private Worksheet4 sheet;
		private Workbook2 workbook;
		private bool isDirty;
		private int order;
		private int version;

		public bool IsDirty
		{
			get
			{
				return isDirty;
			}
			set
			{
				isDirty = value;
			}
		}

		public int Order
		{
			get
			{
				return order;
			}
			set
			{
				order = value;
			}
		}

		public int Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		public Worksheet4 Sheet
		{
			get
			{
				return sheet;
			}
		}

		public IList<DataValidation3> Rules
		{
			get
			{
				return rules;
			}
		}

		/// <summary>
		/// Built anew on every read with one pass over all rules, tagging each rule's cells with
		/// that rule's index in rules; the indexes are stale once the list changes.
		/// </summary>
		public RunList<int> RangeIndex
		{
			get
			{
				RunList<int> result = new RunList<int>();
				for (int i = 0; i < rules.Count; i++)
				{
					result.SetFromRanges(rules[i].Range2.ToSet(), i);
				}
				return result;
			}
		}

		private IntervalList CoveredRanges
		{
			get
			{
				// Rebuilt lazily after being set to null; with no rules it stays an empty list.
				if (coveredRanges == null)
				{
					coveredRanges = new IntervalList();
					if (rules.Count != 0)
					{
						foreach (DataValidation3 t in rules)
						{
							coveredRanges.UnionWith(t.Range2.ToSet());
						}
					}
				}
				return coveredRanges;
			}
			set
			{
				coveredRanges = value;
			}
		}

		/// <summary>
		/// Gets the range of cells that have been used.
		/// </summary>
		/// <returns>The range of cells that have been used; otherwise an empty range if nothing has been used.</returns>
		public CellRange4 UsedRange
		{
			// Searches the whole grid of 1048576 rows by 16384 columns, so every rule area counts.
			get { return GetUsedRange(new CellRange4(0, 0, 1048576, 16384)); }
		}

		/// <summary>
		/// Clips the union of rule areas to range and returns its bounding box. Example: if the
		/// clipped bounds run from FirstRow 2 to EndRow 5, Row is 2 and RowCount 3. With nothing
		/// inside range, CellRange4.Empty comes back unchanged.
		/// </summary>
		public CellRange4 GetUsedRange(CellRange4 range)
		{
			CellRange4 result = CellRange4.Empty;
			int minRow = int.MaxValue;
			int maxRow = int.MinValue;
			int minColumn = int.MaxValue;
			int maxColumn = int.MinValue;
			// KeepOnly trims in place, so it works on a copy and the cached union stays whole.
			IntervalList covered = CoveredRanges.Clone();
			covered.KeepOnly(range);
			if (!covered.IsEmpty)
			{
				CellRange4 bounds = covered.Bounds;
				minRow = Math.Min(minRow, bounds.FirstRow);
				maxRow = Math.Max(maxRow, bounds.EndRow);
				minColumn = Math.Min(minColumn, bounds.FirstColumn);
				maxColumn = Math.Max(maxColumn, bounds.EndColumn);
			}
			// These tests pass only when covered was not empty, since the sentinels are otherwise
			// untouched.
			if (minRow != int.MaxValue && maxRow != int.MinValue)
			{
				result.Row = minRow;
				result.RowCount = maxRow - minRow;
			}
			if (minColumn != int.MaxValue && maxColumn != int.MinValue)
			{
				result.Column = minColumn;
				result.ColumnCount = maxColumn - minColumn;
			}
			return result;
		}

		/// <summary>
		/// sheet must not be null; the workbook is read from it once and kept.
		/// </summary>
		public ValidationCollection(Worksheet4 sheet)
		{
			this.sheet = sheet;
			this.workbook = sheet.Workbook;
		}


		public void AddRule(ValidationType type, ErrorStyle alertStyle, ValidationOperator2 op, object f1, object f2, IEnumerable<CellRange4> rngs)
		{
			if (rngs == null || !rngs.Any())
			{
				throw new System.ArgumentException(ResourceStrings.ExceptionRangeEmpty2);
			}

			// Every range is checked against the existing union before anything changes, so a
			// rejected call leaves rules and the cache as they were.
			foreach (CellRange4 range in rngs)
			{
				if (CoveredRanges.Intersects(range))
				{
					throw new System.ArgumentException(ResourceStrings.ExceptionDataValidationAlreadHasValidation2);
				}
			}

			RangeList locs = new RangeList(rngs);

			// CreateRule runs before the union is extended, so if its argument check throws the
			// cache does not gain areas that have no rule.
			this.CreateRule(type, alertStyle, op, f1, f2, locs);

			CoveredRanges.UnionWith(locs.ToSet());
		}

		/// <summary>
		/// Finds the one rule that wholly holds rngs (FindExactRule throws otherwise). If rngs
		/// cover all that rule's cells it is updated in place; otherwise the rule keeps the
		/// remaining cells and a clone takes rngs with the new settings. Example: a rule on A1:A10
		/// set on A1:A3 leaves the old settings on A4:A10 and a new rule on A1:A3. The covered
		/// cells do not change, so the cache is left alone.
		/// </summary>
		public void SetRule(ValidationType type, ErrorStyle alertStyle, ValidationOperator2 op, object f1, object f2, IEnumerable<CellRange4> rngs)
		{
			DataValidation3 target = this.FindExactRule(rngs);
			IntervalList oldRg = target.Range2.ToSet();
			oldRg.ExceptWith(new RangeList(rngs).ToSet());

			if (oldRg.IsEmpty)
			{
				this.UpdateRule(target, type, alertStyle, op, f1, f2);
				return;
			}

			RangeList newRg = RangeList.FromSet(oldRg);
			// Both formulas are read at the remainder's top-left cell while Range2 still holds the
			// old areas, then stored again after Range2 changes, so they are restated for the
			// smaller area.
			object oldF1 = target.GetValueAt(FormulaSlot.Formula1, this.sheet, newRg.FirstRow, newRg.FirstColumn, false);
			object oldF2 = target.GetValueAt(FormulaSlot.Formula2, this.sheet, newRg.FirstRow, newRg.FirstColumn, false);
			target.Range2 = newRg;
			target.SetFormula(FormulaSlot.Formula1, oldF1);
			target.SetFormula(FormulaSlot.Formula2, oldF2);

			// The clone is made after that reset, then UpdateRule overwrites its type, style,
			// operator and formulas.
			DataValidation3 dupe = target.Clone();
			dupe.Range2 = new RangeList(rngs);
			this.rules.Add(dupe);
			this.UpdateRule(dupe, type, alertStyle, op, f1, f2);
		}

		/// <summary>
		/// Returns the first rule whose areas wholly contain every requested range. The first
		/// requested range sets the mode for each rule: if it lies inside one of the rule's areas,
		/// every later range must too; if not, no later range may touch the rule. A range partly
		/// overlapping an area, a range inside two areas, or a list mixing ranges inside and
		/// outside the rule throws; rules with no areas are skipped.
		/// </summary>
		public DataValidation3 FindExactRule(IEnumerable<CellRange4> rngs)
		{
			if (rngs == null || !rngs.Any())
			{
				throw new System.ArgumentException(ResourceStrings.ExceptionRangeEmpty2);
			}

			List<CellRange4> rgs = rngs.ToList();
			int rgCnt = rgs.Count;

			for (int rgIdx = this.rules.Count, targetIdx = 0; targetIdx < rgIdx; targetIdx++)
			{
				RangeList curRngs = this.rules[targetIdx].Range2;
				int curRgCnt = curRngs.Count;
				if (curRgCnt != 0)
				{
					bool innerCntDone = true;
					bool outerCntDone = false;
					for (int curRngIdx = 0; curRngIdx < rgCnt; curRngIdx++)
					{
						CellRange4 rg = rgs[curRngIdx];
						bool findIn = false;

						for (int innerIdx = 0; innerIdx < curRgCnt; innerIdx++)
						{
							CellRange4 needLoc = curRngs[innerIdx];
							if (innerCntDone)
							{
								if (needLoc.Contains(rg))
								{
									if (findIn)
									{
										throw new System.ArgumentException(ResourceStrings.ExceptionDataValidationMultipleValidation2);
									}
									findIn = true;
								}
								else if (needLoc.Intersects(rg))
								{
									throw new System.ArgumentException(ResourceStrings.ExceptionDataValidationHasNoValidationCell2);
								}
							}
							else
							{
								if (needLoc.Intersects(rg))
								{
									throw new System.ArgumentException(ResourceStrings.ExceptionDataValidationHasNoValidationCell2);
								}
							}
						}

						// Example: for a rule on A1:B5, ranges A1:A2 then B3:B4 both lie inside,
						// so it is returned; A1:A2 then D1:D2 throws, because the second range's
						// result differs from the first's.
						if (!outerCntDone)
						{
							innerCntDone = findIn;
							outerCntDone = true;
						}
						else if (innerCntDone != findIn)
						{
							throw new System.ArgumentException(ResourceStrings.ExceptionDataValidationHasNoValidationCell2);
						}
					}

					if (innerCntDone)
					{
						return this.rules[targetIdx];
					}
				}
			}
			// Reached only when no rule with areas holds or touches any requested range.
			throw new System.ArgumentException(ResourceStrings.ExceptionDataValidationNoValidation2);
		}

		/// <summary>
		/// 根据提供的rngs查找所属于的 validation
		/// </summary>
		/// <param name="rngs">需要查找的 range 的列表</param>
		public DataValidation3 FindRuleContaining(IEnumerable<CellRange4> rngs)
		{
			// Only the first range picks the rule: the first rule, in list order, with an area
			// containing it; rngs must not be empty, or ElementAt throws. If rngs cover all the
			// rule's cells that rule is returned, otherwise it keeps the rest and a clone holding
			// rngs is appended and returned; null means no rule holds the first range.
			CellRange4 rng = rngs.ElementAt(0);
			foreach (DataValidation3 valid in this.rules)
			{
				foreach (CellRange4 range in valid.Range2)
				{
					if (range.Contains(rng))
					{
						RangeList locs = new RangeList(rngs);
						IntervalList oldRg = valid.Range2.ToSet();
						oldRg.ExceptWith(locs.ToSet());
						if (oldRg.IsEmpty)
						{
							// 需要查找的rng包含原validation的所有的range
							return valid;
						}
						else
						{
							//原validation 做拆分
							valid.Range2 = RangeList.FromSet(oldRg);
							// Returning straight after changing Range2 and rules keeps both
							// foreach loops from going on over collections they just changed.
							DataValidation3 just = valid.Clone();
							just.Range2 = locs;
							this.rules.Add(just);
							return just;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Walks backward so removing a rule does not skip the next one. A rule left with no cells
		/// is dropped, any other keeps only its cells outside rngs, and then the cache is cleared
		/// for rebuild. Example: removing A3:A5 from a rule on A1:A5 leaves it on A1:A2.
		/// </summary>
		public void RemoveRanges(IEnumerable<CellRange4> rngs)
		{
			IntervalList rg = new RangeList(rngs).ToSet();
			for (int idx = this.rules.Count - 1; idx >= 0; idx--)
			{
				DataValidation3 valid = this.rules[idx];
				IntervalList oldRg = valid.Range2.ToSet();
				oldRg.ExceptWith(rg);
				if (oldRg.IsEmpty)
				{
					this.rules.Remove(valid);
				}
				else
				{
					valid.Range2 = RangeList.FromSet(oldRg);
				}
			}
			coveredRanges = null;
		}
		/// <summary>
		/// First rule in list order holding the cell; ContainsCell takes the column before the row.
		/// </summary>
		private DataValidation3 FindRuleAt(int row, int column)
		{
			foreach (DataValidation3 valid in rules)
			{
				foreach (CellRange4 range in valid.Range2)
				{
					if (range.ContainsCell(column, row))
					{
						return valid;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Arguments are checked before any object is built; new rules get dropdown, ignore-blank
		/// and error display switched on and go to the end of rules.
		/// </summary>
		private void CreateRule(ValidationType type, ErrorStyle alertStyle, ValidationOperator2 op, object f1, object f2, RangeList locs)
		{
			if (!IsValidRule(type, op, f1, f2))
			{
				throw new System.ArgumentException(ResourceStrings.ExceptionInvalidArgument2);
			}
			DataValidation3 valid = new DataValidation3();
			valid.Type = type;
			valid.ErrorStyle = alertStyle;
			valid.Operator = op;
			valid.SetFormula(FormulaSlot.Formula1, f1);
			valid.SetFormula(FormulaSlot.Formula2, f2);
			valid.Range2 = locs;
			valid.InCellDropdown = true;
			valid.IgnoreBlank = true;
			valid.ShowErrorMessage = true;
			this.rules.Add(valid);
		}

		/// <summary>
		/// Only the Whole, Decimal, Date, Time and TextLength types are checked: Formula1 must be
		/// numeric or a string starting with "=", and Formula2 likewise but only for Between and
		/// NotBetween. Every other type passes. Example: Whole with Between, 1 and "abc" fails; 1
		/// and "=A1" passes.
		/// </summary>
		private bool IsValidRule(ValidationType type, ValidationOperator2 op, object f1, object f2)
		{
			switch (type)
			{
				case ValidationType.Whole:
				case ValidationType.Decimal:
				case ValidationType.Date:
				case ValidationType.Time:
				case ValidationType.TextLength:
					if (!IsFormula(f1))
					{
						if (!NumericHelper.IsNumeric(f1))
						{
							return false;
						}
					}
					if ((op == ValidationOperator2.Between || op == ValidationOperator2.NotBetween) && !IsFormula(f2)
						&& !NumericHelper.IsNumeric(f2))
					{
						return false;
					}
					break;
				default:
					break;
			}
			return true;
		}

		private bool IsFormula(object f)
		{
			// Ordinal test of the first character; null and non-strings are not formulas.
			return ((f is string && ((string)f).StartsWith("=", StringComparison.Ordinal)));
		}
		/// <summary>
		/// Ranges, prompt texts and the other switches are left as they were.
		/// </summary>
		private void UpdateRule(DataValidation3 valid, ValidationType type, ErrorStyle alertStyle, ValidationOperator2 op, object f1, object f2)
		{
			valid.Type = type;
			valid.ErrorStyle = alertStyle;
			valid.Operator = op;
			valid.SetFormula(FormulaSlot.Formula1, f1);
			valid.SetFormula(FormulaSlot.Formula2, f2);
		}

		/// <summary>
		/// MemberwiseClone carries over the flags, Order and Version; sheet, workbook, cache and
		/// rules are then replaced so the copy shares none of them with this collection, and rules
		/// are cloned one by one.
		/// </summary>
		public ValidationCollection CloneForSheet(Worksheet4 newSheet)
		{
			ValidationCollection result = (ValidationCollection)this.MemberwiseClone();
			result.sheet = newSheet;
			result.workbook = newSheet.Workbook;
			if (this.coveredRanges != null)
			{
				result.coveredRanges = coveredRanges.Clone();
			}
			bool sameWorkbook = this.Sheet.Workbook == newSheet.Workbook;

			result.rules = new List<DataValidation3>();
			foreach (DataValidation3 valid in this.rules)
			{
				// Across workbooks, each sheet reference with SheetIndex above 0 in either formula
				// is mapped with MapExternalId and recorded in the source model's IndexRemap, so a
				// sheet is mapped only once; with no IndexRemap a table fresh to each rule is
				// used.
				if (!sameWorkbook)
				{
					Dictionary<int, int> dc = this.Sheet.Workbook.Model.IndexRemap;
					if (dc == null)
					{
						dc = new Dictionary<int, int>();
					}

					if (valid.Formula1Internal != null)
					{
						ITableSpec formulaData = valid.Formula1Internal.GetFormula(this.Sheet.CalculationOptions) as ITableSpec;
						//----跨Workbook时，对于自定义区域名称的压入
						if (formulaData != null)
						{
							foreach (CellReference item in formulaData.RefNodes)
							{
								if (item.SheetIndex > 0)
								{
									int newIndex;
									if (!dc.TryGetValue(item.SheetIndex, out newIndex))
									{
										newIndex = ((Workbook3)this.Sheet.Workbook).MapExternalId(item.SheetIndex, newSheet.Workbook);
										dc.Add(item.SheetIndex, newIndex);
									}
								}
							}
						}
					}

					// Same steps as for Formula1.
					if (valid.Formula2Internal != null)
					{
						ITableSpec formulaData = valid.Formula2Internal.GetFormula(this.Sheet.CalculationOptions) as ITableSpec;
						//----跨Workbook时，对于自定义区域名称的压入
						if (formulaData != null)
						{
							foreach (CellReference item in formulaData.RefNodes)
							{
								if (item.SheetIndex > 0)
								{
									int newIndex;
									if (!dc.TryGetValue(item.SheetIndex, out newIndex))
									{
										newIndex = ((Workbook3)this.Sheet.Workbook).MapExternalId(item.SheetIndex, newSheet.Workbook);
										dc.Add(item.SheetIndex, newIndex);
									}
								}
							}
						}
					}
				}

				result.rules.Add(valid.Clone());
			}

			return result;
		}

		/// <summary>
		/// For each multi-cell range, finds the rule at the cell GetVisibleCell returns, clears
		/// validation from the whole range, then gives that rule back only the range's top-left
		/// cell. Example: a rule on A1:C3 with A1:C3 passed keeps only A1. Single cells are
		/// skipped, and null or empty input or no sheet does nothing.
		/// </summary>
		public void ResetMergedRanges(IEnumerable<CellRange4> rngs)
		{
			if (rngs == null || !rngs.Any() || this.sheet == null)
			{
				return;
			}

			foreach (CellRange4 rg in rngs)
			{
				rg.Normalize();
				if (rg.RowCount != 1 || rg.ColumnCount != 1)
				{
					CellRange4 oldRg = this.sheet.GetVisibleCell(rg);

					// Looked up before RemoveRanges, which may drop the rule from the list.
					DataValidation3 valid = FindRuleAt(oldRg.Row, oldRg.Column);

					this.RemoveRanges(new List<CellRange4>() { rg });

					if (valid != null)
					{
						CellRange4 newRg = new CellRange4() { Row = rg.Row, Column = rg.Column, RowCount = 1, ColumnCount = 1 };

						// If RemoveRanges dropped the rule, its areas are cleared and it is
						// appended again with the single cell.
						if (this.rules.Contains(valid))
						{
							valid.Range2.Add(newRg);
						}
						else
						{
							valid.Range2.Clear();
							valid.Range2.Add(newRg);
							this.rules.Add(valid);
						}
					}
				}
			}
		}

		/// <summary>
		/// The collector returns, per affected worksheet, the Selection2 list for its rules; each
		/// list is applied by that worksheet's own collection, so a result may touch sheets besides
		/// this one. Null means nothing changes.
		/// </summary>
		public void InsertRows(int index, int count)
		{
			IDictionary<IWorksheet3, IList<Selection2>> oldValidations = this.workbook.CalculationEngine.CreateAreaCollector(this).GetInsertRowUpdates(this.sheet, index, count);
			if (oldValidations != null)
			{
				foreach (KeyValuePair<IWorksheet3, IList<Selection2>> pair in oldValidations)
				{
					((ValidationCollection)this.workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
				}
			}
		}

		/// <summary>
		/// Same flow as InsertRows, for deleted rows.
		/// </summary>
		public void DeleteRows(int index, int count)
		{
			IDictionary<IWorksheet3, IList<Selection2>> oldValidations = this.workbook.CalculationEngine.CreateAreaCollector(this).GetDeleteRowUpdates(this.sheet, index, count);
			if (oldValidations != null)
			{
				foreach (KeyValuePair<IWorksheet3, IList<Selection2>> pair in oldValidations)
				{
					((ValidationCollection)this.workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
				}
			}
		}

		/// <summary>
		/// Same flow as InsertRows, for inserted columns.
		/// </summary>
		public void InsertColumns(int index, int count)
		{
			IDictionary<IWorksheet3, IList<Selection2>> oldValidations = this.workbook.CalculationEngine.CreateAreaCollector(this).GetInsertColumnUpdates(this.sheet, index, count);
			if (oldValidations != null)
			{
				foreach (KeyValuePair<IWorksheet3, IList<Selection2>> pair in oldValidations)
				{
					((ValidationCollection)this.workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
				}
			}
		}

		/// <summary>
		/// Same flow as InsertRows, for deleted columns.
		/// </summary>
		public void DeleteColumns(int index, int count)
		{
			IDictionary<IWorksheet3, IList<Selection2>> oldValidations = this.workbook.CalculationEngine.CreateAreaCollector(this).GetDeleteColumnUpdates(this.sheet, index, count);
			if (oldValidations != null)
			{
				foreach (KeyValuePair<IWorksheet3, IList<Selection2>> pair in oldValidations)
				{
					((ValidationCollection)this.workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
				}
			}
		}

		/// <summary>
		/// Names referenced by rules in range are added to builder before the cut updates are
		/// fetched. Updates for sheets of this workbook's model are applied here; any other is
		/// applied in the workbook of newSheet, with the key's Index picking the worksheet.
		/// </summary>
		public void RefreshDependents(NameRegistry builder, CellRange4 range, int row, int column, DataValidationCollection newSheet)
		{
			List<string> tables = this.CollectNameReferences(range);
			foreach (string str in tables)
			{
				builder.Names.Add(str);
			}
			IDictionary<IWorksheet3, IList<Selection2>>  oldValidations = this.workbook.CalculationEngine.CreateAreaCollector(this).GetCutUpdates(this.sheet, range, newSheet.Sheet, row, column);
			if (oldValidations != null)
			{
				foreach (KeyValuePair<IWorksheet3, IList<Selection2>> pair in oldValidations)
				{
					if ((object)this.workbook.Model == (object)pair.Key.Workbook)
					{
						((ValidationCollection)this.workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
					}
					else
					{
						((ValidationCollection)newSheet.Sheet.Workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
					}
				}
			}
		}
		/// <summary>
		/// For each rule touching range, parses each formula that IsFormula reports and gathers the
		/// Formula text of every NameDefinition with a null Name; repeats are kept. A parse failure
		/// is rethrown as InvalidFormulaException naming range.
		/// </summary>
		private List<string> CollectNameReferences(CellRange4 range)
		{
			List<string> result = new List<string>();
			foreach (DataValidation3 valid in this.Rules)
			{
				if (valid != null && valid.Range2.ToSet().Intersects(range))
				{
					if (valid.Formula1Internal != null && valid.Formula1Internal.IsFormula)
					{
						object obj = null;
						try
						{
							obj = valid.Formula1Internal.GetFormula(this.Sheet.CalculationOptions);
						}
						catch (InvalidFormulaException ex)
						{
							throw new InvalidFormulaException($"The conditon format's formula in {range.ToString()} is invalid! [{ex.Message}]");
						}
						if (obj != null)
						{
							foreach (NameDefinition param in this.Sheet.Workbook.CalculationEngine.GetNameDefinitions(obj))
							{
								if (param.Name == null)
								{
									result.Add(param.Formula);
								}
							}
						}
					}
					if (valid.Formula2Internal != null && valid.Formula2Internal.IsFormula)
					{
						object obj = null;
						try
						{
							obj = valid.Formula2Internal.GetFormula(this.Sheet.CalculationOptions);
						}
						catch (InvalidFormulaException ex)
						{
							throw new InvalidFormulaException($"The conditon format's formula in {range.ToString()} is invalid! [{ex.Message}]");
						}
						if (obj != null)
						{
							foreach (NameDefinition param in this.Sheet.Workbook.CalculationEngine.GetNameDefinitions(obj))
							{
								if (param.Name == null)
								{
									result.Add(param.Formula);
								}
							}
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Same as RefreshDependents, but fetching copy updates for the source and target ranges.
		/// </summary>
		public void RefreshCopiedRange(NameRegistry builder, CellRange4 from, CellRange4 to, DataValidationCollection newSheet)
		{
			List<string> tables = this.CollectNameReferences(from);
			foreach (string str in tables)
			{
				builder.Names.Add(str);
			}
			IDictionary<IWorksheet3, IList<Selection2>> oldValidations = this.workbook.CalculationEngine.CreateAreaCollector(this).GetCopyUpdates(this.sheet, from, newSheet.Sheet, to);
			if (oldValidations != null)
			{
				foreach (KeyValuePair<IWorksheet3, IList<Selection2>> pair in oldValidations)
				{
					if ((object)this.workbook.Model == (object)pair.Key.Workbook)
					{
						((ValidationCollection)this.workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
					}
					else
					{
						((ValidationCollection)newSheet.Sheet.Workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
					}
				}
			}
		}
		public void RefreshCopiedRange(NameRegistry builder, CellRange4 from, int rgTo, int cgTo, DataValidationCollection newSheet)
		{
			List<string> tables = this.CollectNameReferences(from);
			foreach (string str in tables)
			{
				builder.Names.Add(str);
			}
			// The target is the source's size placed at rgTo, cgTo: from B2:C4 with rgTo 10 and
			// cgTo 0 gives CellRange4(10, 0, 3, 2).
			IDictionary<IWorksheet3, IList<Selection2>> oldValidations = this.workbook.CalculationEngine.CreateAreaCollector(this).GetCopyUpdates(this.sheet, from, newSheet.Sheet, new CellRange4(rgTo, cgTo, from.RowCount, from.ColumnCount));
			if (oldValidations != null)
			{
				foreach (KeyValuePair<IWorksheet3, IList<Selection2>> pair in oldValidations)
				{
					if ((object)this.workbook.Model == (object)pair.Key.Workbook)
					{
						((ValidationCollection)this.workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
					}
					else
					{
						((ValidationCollection)newSheet.Sheet.Workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
					}
				}
			}
		}
		/// <summary>
		/// Each Selection2 names a rule as Anchor, matched by reference. A matched rule with no
		/// ranges is removed; otherwise the first provider replaces its areas and formulas, or
		/// removes it when empty, and each further provider adds a clone with its own area and
		/// formulas. An anchor not found here yields one clone per provider. The cache is cleared
		/// at the end.
		/// </summary>
		public void ApplyChanges(IList<Selection2> infos)
		{
			foreach (Selection2 info in infos)
			{

				bool matched = false;
				// Walks backward and stops at the match, so clones appended to the end are never
				// visited.
				for (int idx = this.rules.Count - 1; idx >= 0; idx--)
				{
					DataValidation3 valid = this.rules[idx];
					if ((object)valid == (object)info.Anchor)
					{
						if (info.Ranges != null && info.Ranges.Count() > 0)
						{
							for (int i = 0; i < info.Ranges.Count(); i++)
							{
								IRangeValueProvider provider = info.Ranges.ElementAt(i);
								if (i == 0)
								{
									if (provider.Range.IsEmpty)
									{
										rules.Remove(valid);
									}
									else
									{
										valid.Range2 = RangeList.FromSet(provider.Range);
										valid.ApplyValues(provider.GetFormulas(this.sheet.CellData as IWorksheet3), this.sheet.CalculationOptions);
									}
								}
								else
								{
									// Cloned from valid, which still exists as an object even if
									// the first provider removed it from the list.
									DataValidation3 dupe = valid.Clone();
									dupe.Range2 = RangeList.FromSet(provider.Range);
									dupe.ApplyValues(provider.GetFormulas(this.sheet.CellData as IWorksheet3), this.sheet.CalculationOptions);
									this.rules.Add(dupe);
								}
							}
						}
						else
						{
							this.rules.Remove(valid);
						}
						matched = true;
						break;
					}
				}

				if (!matched)
				{
					if (info.Ranges != null && info.Ranges.Any())
					{
						for (int i = 0; i < info.Ranges.Count(); i++)
						{
							IRangeValueProvider provider = info.Ranges.ElementAt(i);
							DataValidation3 dupe = ((DataValidation3)(object)info.Anchor).Clone();
							dupe.Range2 = RangeList.FromSet(provider.Range);
							dupe.ApplyValues(provider.GetFormulas(this.sheet.CellData as IWorksheet3), this.sheet.CalculationOptions);
							this.rules.Add(dupe);
						}
					}
				}
			}
			coveredRanges = null;
		}

		/// <summary>
		/// Lazy: rules is read while the caller iterates, so it must not be changed before
		/// iteration ends. Null entries are skipped.
		/// </summary>
		public IEnumerable<IRangeValueProvider> EnumerateRules()
		{

			foreach (DataValidation3 valid in this.rules)
			{
				if (valid != null)
				{
					yield return valid;
				}
			}
		}

		/// <summary>
		/// True as soon as any requested range touches any area of any rule; rules with null or
		/// empty areas are skipped, and null or empty input throws.
		/// </summary>
		public bool Overlaps(IEnumerable<CellRange4> rngs)
		{
			if (rngs == null || !rngs.Any())
			{
				throw new System.ArgumentException(ResourceStrings.ExceptionRangeEmpty2);
			}

			List<CellRange4> rgs = rngs.ToList();
			int rgCnt = rgs.Count;

			for (int rgIdx = this.rules.Count, targetIdx = 0; targetIdx < rgIdx; targetIdx++)
			{
				RangeList curRngs = this.rules[targetIdx].Range2;
				if (curRngs != null && curRngs.Count != 0)
				{
					int curRgCnt = curRngs.Count;
					for (int curRngIdx = 0; curRngIdx < rgCnt; curRngIdx++)
					{
						CellRange4 rg = rgs[curRngIdx];
						for (int innerIdx = 0; innerIdx < curRgCnt; innerIdx++)
						{
							CellRange4 needLoc = curRngs[innerIdx];
							if (needLoc.Contains(rg) || needLoc.Intersects(rg))
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Otherwise each cell of each range is matched to the first rule holding it: no matches
		/// gives true, some cells without a rule give false, and otherwise all matched rules must
		/// equal the first per RulesEqual. Example: A1:A3 with A1 and A2 in one rule and A3 in none
		/// finds 2 of 3 cells, so false. Work grows with cells times rules.
		/// </summary>
		public bool IsSingleRule(IEnumerable<CellRange4> rngs)
		{

			if (rngs == null || !rngs.Any())
			{
				throw new System.ArgumentException(ResourceStrings.ExceptionRangeEmpty2);
			}

			if (rngs.Count() == 1 && rngs.First().RowCount == 1 && rngs.First().ColumnCount == 1)
			{
				return true;// 当只有一个单元格时直接返回 true
			}

			List<DataValidation3> existingValidations = new List<DataValidation3>();
			int existingCount = 0;
			foreach (CellRange4 area in rngs)
			{
				int rowCounter = area.FirstRow;
				while (rowCounter < area.FirstRow + area.RowCount)
				{
					int colCounter = area.FirstColumn;
					while (colCounter < area.FirstColumn + area.ColumnCount)
					{
						DataValidation3 validation = this.rules.FirstOrDefault(x => x.Range2.Any(item => item.Contains(new CellRange4(rowCounter, colCounter, 1, 1))));
						if (validation != null)
						{
							existingValidations.Add(validation);
						}
						existingCount++;
						colCounter++;
					}
					rowCounter++;
				}
			}

			if (existingValidations.Count == 0)
			{
				return true;
			}

			if (existingValidations.Count() != existingCount)
			{
				return false;
			}

			for (int i = 1; i < existingValidations.Count; i++)
			{
				if (!this.RulesEqual(existingValidations[0], existingValidations[i]))
				{
					return false;
				}
			}

			return true;
		}

		public bool InsertCells(int row, int column, int rowCount, int columnCount, bool shift)
		{
			// Same flow as InsertRows; shift is passed through and the result is always true.
			IDictionary<IWorksheet3, IList<Selection2>> oldValidations = this.workbook.CalculationEngine.CreateAreaCollector(this).GetInsertCellsUpdates(this.sheet, row, column, rowCount, columnCount, shift);
			if (oldValidations != null)
			{
				foreach (KeyValuePair<IWorksheet3, IList<Selection2>> pair in oldValidations)
				{
					((ValidationCollection)this.workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
				}
			}
			return true;
		}

		public bool DeleteCells(int row, int column, int rowCount, int columnCount, bool shift)
		{
			// Same as InsertCells for deletion, also always true.
			IDictionary<IWorksheet3, IList<Selection2>> oldValidations = this.workbook.CalculationEngine.CreateAreaCollector(this).GetDeleteCellsUpdates(this.sheet, row, column, rowCount, columnCount, shift);
			if (oldValidations != null)
			{
				foreach (KeyValuePair<IWorksheet3, IList<Selection2>> pair in oldValidations)
				{
					((ValidationCollection)this.workbook.Worksheets[pair.Key.Index].Shapes2).ApplyChanges(pair.Value);
				}
			}
			return true;
		}

		/// <summary>
		/// Compares settings and both formulas as text relative to this sheet; areas are not
		/// compared.
		/// </summary>
		private bool RulesEqual(DataValidation3 va, DataValidation3 vb)
		{
			return
				va.IgnoreBlank == vb.IgnoreBlank &&
				va.Type == vb.Type &&
				va.ErrorMessage == vb.ErrorMessage &&
				va.ErrorStyle == vb.ErrorStyle &&
				va.ErrorTitle == vb.ErrorTitle &&
				va.ShowInputMessage == vb.ShowInputMessage &&
				va.ImeMode == vb.ImeMode &&
				va.Operator == vb.Operator &&
				va.InputMessage == vb.InputMessage &&
				va.InputTitle == vb.InputTitle &&
				va.ShowErrorMessage == vb.ShowErrorMessage &&
				va.InCellDropdown == vb.InCellDropdown &&
				va.GetFormulaText(FormulaSlot.Formula1, this.sheet) == vb.GetFormulaText(FormulaSlot.Formula1, this.sheet) &&
				va.GetFormulaText(FormulaSlot.Formula2, this.sheet) == vb.GetFormulaText(FormulaSlot.Formula2, this.sheet);
		}
		/// <summary>
		/// Uses the collection of the sheet passed in, whose name hides the field, so the rules
		/// returned belong to that sheet, not necessarily to this one.
		/// </summary>
		IEnumerable<IRangeValueProvider> ISourceProvider.GetProviders(Worksheet4 sheet)
		{
			return ((ValidationCollection)sheet.Shapes2).EnumerateRules();
		}
	}
}
