/*
 * Presents the conditional formats that cover one range, or a set of ranges, as an indexed list
 * ordered by priority, and adds new rules of each kind to the worksheet's rule store. Construction
 * and every public Add call run UpdateConditions. It gathers the rules touching the range or
 * ranges, drops repeats when there are several ranges, and sorts by priority. It then returns the
 * sorted position of the entry that sat just past the previous count, which the public Add methods
 * use as the new rule's index. The Internal builders create a rule from the workbook factory,
 * parse formula text against the range's first cell and register the rule. They leave the snapshot
 * rebuild and the repaint to their public callers. Delete clears the ranges and empties the
 * snapshot.
 */
using System;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.API
{
	using ConditionCollection = ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition[];

	internal sealed class FormatConditionsImpl : IFormatConditions
	{
		#region data
		internal Reference _reference; // single range
		/// <summary>
		/// When this is non-null, multi-range mode is active, and UpdateConditions overwrites
		/// _reference with the union of these ranges.
		/// </summary>
		internal Reference[] _references; // multi-range
		/// <summary>
		/// This is the worksheet-level rule store that every query, add and clear goes through.
		/// </summary>
		FormatConditions _formatConditions;
		/// <summary>
		/// UpdateConditions replaces this with a new sorted array and Delete with an empty one; the
		/// index passed to each wrapper is a position in it.
		/// </summary>
		internal ConditionCollection _conditions; // valid conditions
		WorkbookStyleStorage _workbookStyleStorage;
		#endregion

		#region Constructors
		public FormatConditionsImpl(FormatConditions formatConditions, WorkbookStyleStorage workbookStyleStorage, ref Reference reference)
		{
			_formatConditions = formatConditions;
			_workbookStyleStorage = workbookStyleStorage;
			_reference = reference;
			// This must run in the constructor, because Count and the indexer read
			// _conditions.Length and would throw on a null array.
			this.UpdateConditions();
		}

		public FormatConditionsImpl(FormatConditions formatConditions, WorkbookStyleStorage workbookStyleStorage, Reference[] references)
		{
			_formatConditions = formatConditions;
			_workbookStyleStorage = workbookStyleStorage;
			_references = references;
			// Besides the snapshot, this sets _reference to the union of all ranges, which later
			// Add calls use as their parse origin.
			this.UpdateConditions();
		}
		#endregion

		/// <summary>
		/// Rebuilds the priority-sorted snapshot and returns an index for the caller's new wrapper.
		/// </summary>
		private int UpdateConditions()
		{
			ConditionCollection conditions;

			Reference[] references = _references;
			if (references == null)
			{
				// With a single range, one query over its rectangle returns every rule that
				// touches it.
				conditions = _formatConditions.DumpConditions(_reference.Row, _reference.Column, _reference.Row2, _reference.Column2);
			}
			else
			{
				// This list collects the rules from all ranges, keeping each rule object once.
				DynamicArray<ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition> conditionList = new DynamicArray<ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition>(0);

				// anchor starts as the first range and grows through Union with each range in the
				// loop; it is stored as _reference at the end.
				Reference anchor = references[0];

				conditions = _formatConditions.DumpConditions(anchor.Row, anchor.Column, anchor.Row2, anchor.Column2);

				int nCounts = conditions.Length;
				if (nCounts != 0)
				{
					// The first range's rules seed the list without a duplicate check.
					conditionList.AppendArray(conditions);
				}

				// The loop starts at 0, so the first range is queried again; the identity check
				// below filters its rules out.
				for (int i = 0; i < references.Length; i++)
				{
					Reference reference = references[i];
					conditions = _formatConditions.DumpConditions(reference.Row, reference.Column, reference.Row2, reference.Column2);
					nCounts = conditions.Length;
					if (nCounts != 0)
					{
						for (int j = 0; j != nCounts; j++)
						{
							CfRule item = conditions[j].Item;
							bool found = false;
							var list = conditionList._innerArray;
							// This is a linear scan by rule reference, so a rule applied to
							// several of the ranges appears once; the cost grows with both the
							// list size and the dump size.
							for (int k = 0, count = conditionList._size; k != count; k++)
							{
								if (list[k].Item == item)
								{
									found = true;
									break;
								}
							}

							if (!found)
							{
								conditionList.Add(conditions[j]);
							}
						}
					}

					anchor.Union(ref reference);
				}
				conditions = conditionList.ToArray();
				// From here on, single-range code paths such as formula parsing use this union as
				// the origin.
				_reference = anchor;
			}

			// curIndex is the previous snapshot size, or 0 on the first call from a constructor.
			int curIndex = _conditions == null ? 0 : _conditions.Length;

			// When the new dump is longer, the entry at curIndex is taken before sorting and its
			// sorted position is returned. Example: the old size is 2 and the new dump has 3
			// entries whose third has the smallest priority number. Sorting moves it to 0, so 0 is
			// returned.
			if (conditions.Length > curIndex)
			{
				ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition oldItem = conditions[curIndex];
				Array.Sort(conditions, CompareItemPriority);
				_conditions = conditions;

				for (int i = 0; i < conditions.Length; i++)
				{
					if (oldItem.Item == conditions[i].Item)
					{
						return i;
					}
				}
			}
			else
			{
				// Without growth the snapshot is still re-sorted and replaced, and the old count
				// is returned unchanged.
				Array.Sort(conditions, CompareItemPriority);
				_conditions = conditions;
			}

			return curIndex;
		}

		/// <summary>
		/// This orders by ascending _priority, so priority 1 sorts before priority 3 (1 - 3 = -2).
		/// </summary>
		private int CompareItemPriority(ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition itemA, ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition itemB)
		{
			return itemA._item._priority - itemB._item._priority;
		}

		public int Count
		{
			get
			{
				return _conditions.Length;
			}
		}

		public IFormatCondition this[int index]
		{
			get
			{
				// An index out of range returns null rather than throwing.
				if ((index >= 0) && (index < _conditions.Length))
				{
					// Each read builds a new wrapper chosen by rule type; types not listed below
					// get a plain FormatConditionImpl.
					switch (_conditions[index].Item._ruleType)
					{
						default: return new FormatConditionImpl(this, index, _workbookStyleStorage);

						case BaseFormatConditionType.Average: return new AboveAverageImpl(this, index, _workbookStyleStorage);

						case BaseFormatConditionType.Top10: return new Top10Impl(this, index, _workbookStyleStorage);

						// Duplicate-value and unique-value rules share one wrapper type.
						case BaseFormatConditionType.DuplicateValues:
						case BaseFormatConditionType.UniqueValues:
							return new UniqueValuesImpl(this, index, _workbookStyleStorage);

						case BaseFormatConditionType.ColorScale: return new ColorScaleImpl(this, index, _workbookStyleStorage);

						case BaseFormatConditionType.Databar: return new DatabarImpl(this, index, _workbookStyleStorage);

						case BaseFormatConditionType.IconSet: return new IconSetConditionImpl(this, index, _workbookStyleStorage);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Adds a rule without rebuilding the snapshot or repainting. It returns the created rule,
		/// or null when a formula is rejected or the type is Custom. Special types go to their own
		/// builders; all other types become a ClassicCfRule with the operator and date operator
		/// copied by enum cast.
		/// </summary>
		internal BuiltInCfRule AddInternal(FormatConditionType type, FormatConditionOperator @operator = FormatConditionOperator.Equal, string formula1 = null, string formula2 = null, ContainsOperator textOperator = ContainsOperator.Contains, TimePeriods dateOperator = TimePeriods.Today)
		{
			switch (type)
			{
				case FormatConditionType.TextString: return this.AddInternal(textOperator, formula1);
				case FormatConditionType.Top10: return this.AddTop10Internal();
				case FormatConditionType.AboveAverageCondition: return this.AddAboveAverageInternal();
				case FormatConditionType.UniqueValues: return this.AddUniqueValuesInternal();
				case FormatConditionType.ColorScale: return this.AddColorScaleInternal(formula1, formula2);
				case FormatConditionType.Databar: return this.AddDatabarInternal(formula1, formula2);
				case FormatConditionType.IconSet: return this.AddIconSetConditionInternal(formula1, formula2);
				case FormatConditionType.Custom: return null;
			}

			Worksheet worksheet = _formatConditions._worksheet;
			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			// The public type enum is cast onto the internal rule-type enum, so this relies on the
			// two enums having matching numeric values.
			ClassicCfRule classicCfRule = factory.GetRule((BaseFormatConditionType)type) as ClassicCfRule;
			classicCfRule._operator = (Operator)@operator;
			classicCfRule._dateOperator = dateOperator;

			// Only Expression forces formula parsing and the Formula value type; other types let
			// the parser decide (Auto mode, None type).
			ParseInputMode parseMode = (type == FormatConditionType.Expression) ? ParseInputMode.Formula : ParseInputMode.Auto;

			if (!string.IsNullOrEmpty(formula1))
			{
				// The text is parsed relative to the first cell of _reference, which in
				// multi-range mode is the union built by UpdateConditions.
				CfValue value1 = ConditionalFormatting.GetCfValue(worksheet, _reference.Row, _reference.Column, formula1, parseMode, (type == FormatConditionType.Expression) ? CfValueType.Formula : CfValueType.None);

				// If GetDataRestriction reports any restriction for the formula, the method
				// returns before registration, so nothing is left in the store.
				if ((value1._expression != null) && (FormatConditions.GetDataRestriction(worksheet, value1._expression, classicCfRule, false) != DataRestrictions.None))
				{
					return null;
				}
				classicCfRule.SetValue(0, value1);
			}

			// formula2 goes to slot 1 under the same rules; an empty formula1 with a non-empty
			// formula2 leaves slot 0 unset.
			if (!string.IsNullOrEmpty(formula2))
			{
				CfValue value2 = ConditionalFormatting.GetCfValue(worksheet, _reference.Row, _reference.Column, formula2, parseMode, (type == FormatConditionType.Expression) ? CfValueType.Formula : CfValueType.None);

				if ((value2._expression != null) && (FormatConditions.GetDataRestriction(worksheet, value2._expression, classicCfRule, false) != DataRestrictions.None))
				{
					return null;
				}
				classicCfRule.SetValue(1, value2);
			}

			// In multi-range mode the rule is registered over the original range list, not over
			// the union.
			Reference[] references2 = _references;
			if (references2 == null)
			{
				_formatConditions.Add(_reference, classicCfRule, false);
			}
			else
			{
				_formatConditions.Add(references2, classicCfRule, false);
			}

			return classicCfRule;
		}

		/// <summary>
		/// Public counterpart. It sends special types to their public builders; otherwise it adds
		/// the rule, rebuilds the snapshot, wraps the new entry and repaints. A rejected rule
		/// returns null without a refresh.
		/// </summary>
		public IFormatCondition Add(FormatConditionType type, FormatConditionOperator @operator = FormatConditionOperator.Equal, string formula1 = null, string formula2 = null, ContainsOperator textOperator = ContainsOperator.Contains, TimePeriods dateOperator = TimePeriods.Today)
		{
			switch (type)
			{
				case FormatConditionType.TextString: return this.Add(textOperator, formula1);
				case FormatConditionType.Top10: return this.AddTop10();
				case FormatConditionType.AboveAverageCondition: return this.AddAboveAverage();
				case FormatConditionType.UniqueValues: return this.AddUniqueValues();
				case FormatConditionType.ColorScale: return this.AddColorScale(formula1, formula2);
				case FormatConditionType.Databar: return this.AddDatabar(formula1, formula2);
				case FormatConditionType.IconSet: return this.AddIconSetCondition(formula1, formula2);
				case FormatConditionType.Custom: return null;
			}
			if (AddInternal(type, @operator, formula1, formula2, textOperator, dateOperator) != null)
			{
				// The rebuild must follow registration so the new rule is present in the dump from
				// which its index is taken.
				int index = UpdateConditions();

				IFormatCondition item = new FormatConditionImpl(this, index, _workbookStyleStorage);
				RefreshUI();
				return item;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Builds a text-match rule. Null or empty text, or a '=' formula that GetDataRestriction
		/// rejects, returns null and registers nothing.
		/// </summary>
		internal ClassicCfRule AddInternal(ContainsOperator @operator, string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			Worksheet worksheet = _formatConditions._worksheet;
			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			BaseFormatConditionType type;
			switch (@operator)
			{
				case ContainsOperator.Contains: type = BaseFormatConditionType.ContainsText; break;
				case ContainsOperator.DoesNotContains: type = BaseFormatConditionType.DoesNotContainsText; break;
				case ContainsOperator.EndsWith: type = BaseFormatConditionType.EndsWith; break;
				// Any other operator value falls through to BeginsWith.
				default: type = BaseFormatConditionType.BeginsWith; break;
			}

			Reference[] references = _references;
			ClassicCfRule classicCfRule = factory.GetRule(type) as ClassicCfRule;
			// The ContainsOperator value is cast onto Operator, which relies on matching numeric
			// values.
			classicCfRule._operator = (Operator)@operator;

			int row, col;
			// In multi-range mode the parse origin is the top-left corner found across all the
			// ranges, rather than _reference.
			if (references != null)
			{
				ArrayHelper.FindTopLeft(references, out row, out col);
			}
			else
			{
				row = _reference.Row;
				col = _reference.Column;
			}

			// Reading text[0] is safe because empty text returned above. Text starting with '=' is
			// parsed as a formula, so "=A1" is a formula while "abc" is stored as literal text.
			if (text[0] == '=')
			{
				CfValue value = ConditionalFormatting.GetCfValue(worksheet, row, col, text, ParseInputMode.Formula, CfValueType.Formula);

				if ((value._expression != null) && (FormatConditions.GetDataRestriction(worksheet, value._expression, classicCfRule) != DataRestrictions.None))
				{
					return null;
				}
				classicCfRule.SetValue(0, value);
			}
			else
			{
				classicCfRule.SetValue(0, CfValue.FromPrimitiveValue(text));
			}

			if (references == null)
			{
				_formatConditions.Add(_reference, classicCfRule, false);
			}
			else
			{
				_formatConditions.Add(references, classicCfRule, false);
			}

			return classicCfRule;
		}

		/// <summary>
		/// Where cell value <paramref name="operator"/> <paramref name="text"/>
		/// </summary>
		/// <param name="text">can be <see langword="null"/> or empty</param>
		public IFormatCondition Add(ContainsOperator @operator, string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;

			if (this.AddInternal(@operator, text) != null)
			{
				int index = UpdateConditions();

				IFormatCondition item = new FormatConditionImpl(this, index, _workbookStyleStorage);
				RefreshUI();
				return item;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Shorthand for a TimePeriod rule that sets only the date operator; no formulas are
		/// parsed.
		/// </summary>
		public IFormatCondition Add(TimePeriods dateOperator)
		{
			return Add(FormatConditionType.TimePeriod, FormatConditionOperator.Equal, null, null, ContainsOperator.Contains, dateOperator);
		}

		/// <summary>
		/// Registers a factory-default Average rule without further settings.
		/// </summary>
		internal ClassicCfRule AddAboveAverageInternal()
		{
			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			ClassicCfRule classicCfRule = factory.GetRule(BaseFormatConditionType.Average) as ClassicCfRule;

			Reference[] references = _references;
			if (references == null)
			{
				_formatConditions.Add(_reference, classicCfRule, false);
			}
			else
			{
				_formatConditions.Add(references, classicCfRule, false);
			}
			return classicCfRule;
		}

		/// <summary>
		/// There is no null check here: the builder has no rejecting path, so a wrapper is always
		/// returned.
		/// </summary>
		public IAboveAverage AddAboveAverage()
		{
			this.AddAboveAverageInternal();

			int index = UpdateConditions();

			IAboveAverage item = new AboveAverageImpl(this, index, _workbookStyleStorage);
			RefreshUI();
			return item;
		}

		/// <summary>
		/// Only 2 or 3 scales are accepted; any other count returns null without registering. For 2
		/// the factory rule is left unchanged, and only 3 calls ChangeScales.
		/// </summary>
		internal ColorScaleCfRule AddColorScaleInternal(int colorScales)
		{
			if ((colorScales < 2) || (colorScales > 3))
			{
				return null;
			}

			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			ColorScaleCfRule colorScaleCfRule = factory.GetRule(BaseFormatConditionType.ColorScale) as ColorScaleCfRule;
			if (colorScales == 3)
			{
				colorScaleCfRule.ChangeScales(colorScales);
			}

			Reference[] references = _references;
			if (references == null)
			{
				_formatConditions.Add(_reference, colorScaleCfRule, false);
			}
			else
			{
				_formatConditions.Add(references, colorScaleCfRule, false);
			}
			// Values are generated after the rule is registered with the store.
			colorScaleCfRule.AutoGenerateValues();
			return colorScaleCfRule;
		}

		/// <summary>
		/// An invalid count registers nothing, but the snapshot is still rebuilt and a wrapper is
		/// created with the index UpdateConditions returns.
		/// </summary>
		public IColorScale AddColorScale(int colorScales)
		{
			this.AddColorScaleInternal(colorScales);

			int index = UpdateConditions();

			IColorScale item = new ColorScaleImpl(this, index, _workbookStyleStorage);
			RefreshUI();
			return item;
		}

		/// <summary>
		/// If both formulas are empty, this falls back to a default two-scale rule. Otherwise the
		/// generated values in slot 0 and/or slot 1 are overwritten by the parsed formulas; the
		/// rule is never switched to three scales here.
		/// </summary>
		private ColorScaleCfRule AddColorScaleInternal(string formula1, string formula2)
		{
			if (string.IsNullOrEmpty(formula1) && string.IsNullOrEmpty(formula2))
			{
				return this.AddColorScaleInternal(2);
			}

			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			Worksheet worksheet = _formatConditions._worksheet;

			ColorScaleCfRule colorScaleCfRule = factory.GetRule(BaseFormatConditionType.ColorScale) as ColorScaleCfRule;

			Reference[] references = _references;
			if (references == null)
			{
				_formatConditions.Add(_reference, colorScaleCfRule, false);
			}
			else
			{
				_formatConditions.Add(references, colorScaleCfRule, false);
			}

			colorScaleCfRule.AutoGenerateValues();
			if (!string.IsNullOrEmpty(formula1))
			{
				colorScaleCfRule.SetValue(0, ConditionalFormatting.GetCfValue(worksheet, _reference.Row, _reference.Column, formula1, ParseInputMode.Auto, CfValueType.None));
			}

			if (!string.IsNullOrEmpty(formula2))
			{
				colorScaleCfRule.SetValue(1, ConditionalFormatting.GetCfValue(worksheet, _reference.Row, _reference.Column, formula2, ParseInputMode.Auto, CfValueType.None));
			}

			return colorScaleCfRule;
		}

		/// <summary>
		/// Reached only through Add(type); it follows the same rebuild, wrap and repaint order as
		/// the other public builders.
		/// </summary>
		private IColorScale AddColorScale(string formula1, string formula2)
		{
			this.AddColorScaleInternal(formula1, formula2);
			int index = UpdateConditions();

			IColorScale item = new ColorScaleImpl(this, index, _workbookStyleStorage);
			RefreshUI();
			return item;
		}

		/// <summary>
		/// API defaults are applied before registration, and values are generated after it.
		/// </summary>
		internal DatabarCfRule AddDatabarInternal()
		{
			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			DatabarCfRule dataBarCfRule = factory.GetRule(BaseFormatConditionType.Databar) as DatabarCfRule;

			dataBarCfRule.ApplyDefaultValuesFromAPI();

			Reference[] references = _references;
			if (references == null)
			{
				_formatConditions.Add(_reference, dataBarCfRule, false);
			}
			else
			{
				_formatConditions.Add(references, dataBarCfRule, false);
			}
			dataBarCfRule.AutoGenerateValues();
			return dataBarCfRule;
		}

		public IDatabar AddDatabar()
		{
			this.AddDatabarInternal();
			int index = UpdateConditions();

			IDatabar item = new DatabarImpl(this, index, _workbookStyleStorage);
			RefreshUI();
			return item;
		}

		/// <summary>
		/// Uses the same fallback and slot-overwrite scheme as the color-scale builder: formula1
		/// replaces the minimum in slot 0 and formula2 the maximum in slot 1.
		/// </summary>
		private DatabarCfRule AddDatabarInternal(string formula1, string formula2)
		{
			if (string.IsNullOrEmpty(formula1) && string.IsNullOrEmpty(formula2))
			{
				return this.AddDatabarInternal();
			}

			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			Worksheet worksheet = _formatConditions._worksheet;

			DatabarCfRule dataBarCfRule = factory.GetRule(BaseFormatConditionType.Databar) as DatabarCfRule;

			dataBarCfRule.ApplyDefaultValuesFromAPI();

			Reference[] references = _references;
			if (references == null)
			{
				_formatConditions.Add(_reference, dataBarCfRule, false);
			}
			else
			{
				_formatConditions.Add(references, dataBarCfRule, false);
			}
			dataBarCfRule.AutoGenerateValues();
			if (!string.IsNullOrEmpty(formula1))
			{
				dataBarCfRule.SetValue(0, ConditionalFormatting.GetCfValue(worksheet, _reference.Row, _reference.Column, formula1, ParseInputMode.Auto, CfValueType.None));
			}

			if (!string.IsNullOrEmpty(formula2))
			{
				dataBarCfRule.SetValue(1, ConditionalFormatting.GetCfValue(worksheet, _reference.Row, _reference.Column, formula2, ParseInputMode.Auto, CfValueType.None));
			}
			return dataBarCfRule;
		}

		public IDatabar AddDatabar(string formula1, string formula2)
		{
			this.AddDatabarInternal(formula1, formula2);
			int index = UpdateConditions();

			IDatabar item = new DatabarImpl(this, index, _workbookStyleStorage);
			RefreshUI();
			return item;
		}

		/// <summary>
		/// Unlike the color-scale and data-bar builders, this generates values before the rule is
		/// registered.
		/// </summary>
		internal IconSetCfRule AddIconSetConditionInternal()
		{
			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			IconSetCfRule iconSetCfRule = factory.GetRule(BaseFormatConditionType.IconSet) as IconSetCfRule;

			iconSetCfRule.AutoGenerateValues();

			Reference[] references = _references;
			if (references == null)
			{
				_formatConditions.Add(_reference, iconSetCfRule, false);
			}
			else
			{
				_formatConditions.Add(references, iconSetCfRule, false);
			}
			return iconSetCfRule;
		}

		public IIconSetCondition AddIconSetCondition()
		{
			this.AddIconSetConditionInternal();
			int index = UpdateConditions();

			IIconSetCondition item = new IconSetConditionImpl(this, index, _workbookStyleStorage);
			RefreshUI();
			return item;
		}

		/// <summary>
		/// Formulas fill slots 1 and 2 and leave slot 0 as generated. A parsed non-formula value is
		/// retyped as Percent, so "50" becomes a Percent-type threshold rather than a plain number.
		/// </summary>
		private IconSetCfRule AddIconSetConditionInternal(string formula1, string formula2)
		{
			if (string.IsNullOrEmpty(formula1) && string.IsNullOrEmpty(formula2))
			{
				return AddIconSetConditionInternal();
			}

			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			Worksheet worksheet = _formatConditions._worksheet;
			IconSetCfRule iconSetCfRule = factory.GetRule(BaseFormatConditionType.IconSet) as IconSetCfRule;

			iconSetCfRule.AutoGenerateValues();

			Reference[] references = _references;
			if (references == null)
			{
				_formatConditions.Add(_reference, iconSetCfRule, false);
			}
			else
			{
				_formatConditions.Add(references, iconSetCfRule, false);
			}
			int valuesCount = iconSetCfRule.ValuesCount;
			if (!string.IsNullOrEmpty(formula1))
			{
				CfValue cfValue = ConditionalFormatting.GetCfValue(worksheet, _reference.Row, _reference.Column, formula1, ParseInputMode.Auto, CfValueType.None);
				if (cfValue._type != CfValueType.Formula)
				{
					cfValue._type = CfValueType.Percent;
				}
				iconSetCfRule.SetValue(1, cfValue);
			}
			if (!string.IsNullOrEmpty(formula2))
			{
				CfValue cfValue2 = ConditionalFormatting.GetCfValue(worksheet, _reference.Row, _reference.Column, formula2, ParseInputMode.Auto, CfValueType.None);
				if (cfValue2._type != CfValueType.Formula)
				{
					cfValue2._type = CfValueType.Percent;
				}
				iconSetCfRule.SetValue(2, cfValue2);
			}
			return iconSetCfRule;
		}

		/// <summary>
		/// The index comes from the rebuilt snapshot, so the wrapper is built over the rule just
		/// registered.
		/// </summary>
		public IIconSetCondition AddIconSetCondition(string formula1, string formula2)
		{
			AddIconSetConditionInternal(formula1, formula2);
			int index = UpdateConditions();

			IIconSetCondition item = new IconSetConditionImpl(this, index, _workbookStyleStorage);
			RefreshUI();
			return item;
		}

		/// <summary>
		/// Registers a factory-default Top10 rule without further settings.
		/// </summary>
		internal ClassicCfRule AddTop10Internal()
		{
			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			ClassicCfRule classicCfRule = factory.GetRule(BaseFormatConditionType.Top10) as ClassicCfRule;

			Reference[] references = _references;
			if (references == null)
			{
				_formatConditions.Add(_reference, classicCfRule, false);
			}
			else
			{
				_formatConditions.Add(references, classicCfRule, false);
			}
			return classicCfRule;
		}

		public ITop10 AddTop10()
		{
			this.AddTop10Internal();
			int index = UpdateConditions();

			ITop10 item = new Top10Impl(this, index, _workbookStyleStorage);
			RefreshUI();
			return item;
		}

		/// <summary>
		/// Registers a factory-default UniqueValues rule; its wrapper later serves both duplicate
		/// and unique rules.
		/// </summary>
		internal ClassicCfRule AddUniqueValuesInternal()
		{
			Factory factory = _formatConditions._worksheet._workbookSet._factory;

			ClassicCfRule classicCfRule = factory.GetRule(BaseFormatConditionType.UniqueValues) as ClassicCfRule;

			Reference[] references = _references;
			if (references == null)
			{
				_formatConditions.Add(_reference, classicCfRule, false);
			}
			else
			{
				_formatConditions.Add(references, classicCfRule, false);
			}
			return classicCfRule;
		}

		public IUniqueValues AddUniqueValues()
		{
			this.AddUniqueValuesInternal();
			int index = UpdateConditions();

			IUniqueValues item = new UniqueValuesImpl(this, index, _workbookStyleStorage);
			RefreshUI();
			return item;
		}

		/// <summary>
		/// Clears every rule over the range or ranges and swaps in the shared empty array, so Count
		/// becomes 0 without a rebuild.
		/// </summary>
		public void Delete()
		{
			Reference[] references = _references;
			if (references == null)
			{
				_formatConditions.Clear(_reference.Row, _reference.Column, _reference.Row2, _reference.Column2);
			}
			else
			{
				_formatConditions.Clear(references);
			}
			_conditions = EmptyArray<ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition>.Instance;
			RefreshUI();
		}

		/// <summary>
		/// Notifies the calc engine of the painting change before refreshing the UI, over the
		/// single range or over the range list.
		/// </summary>
		private void RefreshUI()
		{
			Worksheet worksheet = _formatConditions._worksheet;

			Reference[] references = _references;
			if (references == null)
			{
				worksheet.NotifyPaintingChange2CalcEngine(ref _reference, false);
				worksheet.RefreshUI(ref _reference, ActionCategory.General);
			}
			else
			{
				worksheet.NotifyPaintingChange2CalcEngine(references, false);
				worksheet.RefreshUI(references, ActionCategory.General);
			}
		}
	}
}
