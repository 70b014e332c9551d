/*
 * Exposes workbook conditional-format rules as API objects: color-scale stops, icon sets and their
 * criteria, above/below-average rules, unique/duplicate rules and top/bottom rank rules. Each
 * wrapper finds its rule once, in its constructor, by casting the item at `_index` in the owning
 * condition's `_conditions` list, and then reads and writes that rule object directly. Setters
 * change the rule and then call `RefreshUI` on the owning condition. Many setters return early for
 * values they reject; the rule is left as it was and no refresh happens.
 */
using System;
using GrapeCity.Spreadsheet.UI;


#pragma warning disable CA1826

namespace GrapeCity.Spreadsheet.API
{
	#region ColorScaleCriterion
	
	/// <summary>
	/// One color stop of a color-scale rule, addressed by `_colorIndex`, which is not range-checked
	/// here.
	/// </summary>
	internal sealed class ColorScaleCriterionImpl : IColorScaleCriterion
	{
		private ColorScaleImpl _colorScaleImpl;
		internal int _colorIndex;
		internal ColorScaleCfRule _colorScaleCfRule;

		internal ColorScaleCriterionImpl(ColorScaleImpl colorScaleImpl, int index)
		{
			_colorScaleImpl = colorScaleImpl;
			_colorIndex = index;
			// The `as` cast gives null if the condition at that position is not a color-scale
			// rule.
			_colorScaleCfRule = _colorScaleImpl._conditions[_colorScaleImpl._index]._item as ColorScaleCfRule;
		}

		Color IColorScaleCriterion.FormatColor
		{
			get 
			{
				return _colorScaleCfRule.GetColor(_colorIndex);
			}
			set 
			{
				_colorScaleCfRule.SetColor(_colorIndex, value);
				_colorScaleImpl.RefreshUI();
			}
		}

		public CfValueType Type
		{
			get 
			{
				return _colorScaleCfRule.GetValue(_colorIndex)._type;
			}
			set 
			{
				// Min, AutoMin, Max and AutoMax are silently ignored: the type stays as it was and
				// no refresh is triggered.
				switch (value)
				{
					case CfValueType.Min:
					case CfValueType.AutoMin:
					case CfValueType.Max:
					case CfValueType.AutoMax:
						return;
				}
				// The value is read, its type replaced, and written back through `SetValueDirect`
				// instead of `SetValue`.
				CfValue val = _colorScaleCfRule.GetValue(_colorIndex);
				val._type = value;
				_colorScaleCfRule.SetValueDirect(_colorIndex, val);
				_colorScaleImpl.RefreshUI();
			}
		}

		object IColorScaleCriterion.Value
		{
			get
			{
				CfValue val = _colorScaleCfRule.GetValue(_colorIndex);
				// A stored expression takes priority and is returned as formula text from the
				// workbook's formula engine. Otherwise the primitive value is returned, or null if
				// there is none.
				if (val._expression != null)
					return val.GetFormula(_colorScaleImpl._workbookStyleStorage._workbook._formulaEngine);
				return val._primitiveValue?.GetValue();
			}
			set
			{
				Worksheet worksheet = _colorScaleCfRule._conditionalObj.GetWorksheet();
				IRange appliesTo = _colorScaleImpl.AppliesTo;
				// A double is stored as a primitive number. A current type of None becomes
				// Numeric; any other type is kept. For example, 50.0 on a Percent stop stays a
				// Percent threshold of 50.
				if (value is double)
				{
					double val = (double)value;
					CfValueType curType = Type;
					_colorScaleCfRule.SetValue(_colorIndex, CfValue.FromPrimitiveValue(val, (curType == CfValueType.None) ? CfValueType.Numeric : curType));
				}
				else if (value != null)
				{
					CfValueType curType = Type;
					CfValue val = ConditionalFormatting.GetCfValue(worksheet, appliesTo.Row, appliesTo.Column, value.ToString(), (curType == CfValueType.Formula) ? ParseInputMode.Formula : ParseInputMode.Auto, curType);
					if (curType != CfValueType.None)
						val._type = curType;
					_colorScaleCfRule.SetValue(_colorIndex, val);
				}
				else
					_colorScaleCfRule.SetValue(_colorIndex, CfValue.Default);
				_colorScaleImpl.RefreshUI();
			}
		}

		int IColorScaleCriterion.Index => _colorIndex;
	}
	#endregion //ColorScaleCriterion
	
	#region IconSetCondition
	
	/// <summary>
	/// The icon-set condition also acts as its own criteria collection, so `IconCriteria` returns
	/// this same object.
	/// </summary>
	internal sealed class IconSetConditionImpl : FormatConditionImpl, IIconSetCondition, IIconCriteria
	{
		private IconSetCfRule _iconSetCfRule;

		internal IconSetConditionImpl(FormatConditionsImpl formatConditionsImpl, int index, WorkbookStyleStorage workbookStyleStorage):base(formatConditionsImpl, index, workbookStyleStorage)
		{
			_iconSetCfRule = _conditions[_index]._item as IconSetCfRule;
		}

		/// <summary>
		/// Each indexer access builds a new criterion wrapper, and the index is not validated here.
		/// </summary>
		IIconCriterion IIconCriteria.this[int index] => new IconCriterionImpl(this, index);

		int IIconCriteria.Count => _iconSetCfRule.GetIconsCount();

		IIconCriteria IIconSetCondition.IconCriteria => this;

		IconSetType IIconSetCondition.IconSet
		{
			get => _iconSetCfRule.IconSet;
			set
			{
				if (value == IconSetType.Custom)  // NOTE - assigning custom does nothing (no exception is thrown).
					return;
				_iconSetCfRule.IconSet = value;
				// The thresholds are rebuilt by `AutoGenerateValues` for the newly chosen set
				// before the view refreshes.
				_iconSetCfRule.AutoGenerateValues();
				RefreshUI();
			}
		}

		bool IIconSetCondition.PercentileValues
		{
			get
			{
				// Reports true only when every threshold is Percentile. With zero values the loop
				// never runs and the result is true.
				int len = _iconSetCfRule.ValuesCount;
				for (int i=0; i<len; i++)
					if (_iconSetCfRule.GetValue(i)._type != CfValueType.Percentile)
						return false;
				return true;
			}
			set
			{
				// Assigning true switches every threshold to Percentile and none is reverted; the getter
				// reports true only when all values are Percentile, so assigning false leaves the
				// rule unchanged.
				if (!value)
					return;
				int len = _iconSetCfRule.ValuesCount;
				for (int i=0; i<len; i++)
					_iconSetCfRule._values[i]._type = CfValueType.Percentile;
				RefreshUI();
			}
		}

		bool IIconSetCondition.ReverseOrder
		{
			get => _iconSetCfRule.IsReversed();
			set
			{
				// `Reverse` toggles the order, so it is only called when the requested state
				// differs. Without this check, setting true twice would flip the order back.
				if (value == _iconSetCfRule.IsReversed())
					return;
				_iconSetCfRule.Reverse();
				RefreshUI();
			}
		}

		bool IIconSetCondition.ShowIconOnly
		{
			get => _iconSetCfRule.ShowIconOnly;
			set
			{
				_iconSetCfRule.ShowIconOnly = value;
				RefreshUI();
			}
		}
	}
	#endregion //IconSetCondition
	
	#region IconCriterionImpl
	
	/// <summary>
	/// One icon and its threshold within an icon set, addressed by `_iconIndex`.
	/// </summary>
	internal sealed class IconCriterionImpl : IIconCriterion
	{
		private IconSetConditionImpl _iconSetConditionImpl;
		private int _iconIndex;
		private IconSetCfRule _iconSetCfRule;

		internal IconCriterionImpl(IconSetConditionImpl iconSetConditionImpl, int index)
		{
			_iconSetConditionImpl = iconSetConditionImpl;
			_iconIndex = index;
			_iconSetCfRule = _iconSetConditionImpl._conditions[_iconSetConditionImpl._index]._item as IconSetCfRule;
		}

		CfIcon IIconCriterion.Icon
		{
			get => _iconSetCfRule.GetIcon(_iconIndex);
			set
			{
				_iconSetCfRule.SetIcon(_iconIndex, value);
				_iconSetConditionImpl.RefreshUI();
			}
		}

		int IIconCriterion.Index => _iconIndex;

		public CfValueType Type
		{
			get => _iconSetCfRule._values[_iconIndex]._type;
			set
			{
				// The type at index 0 cannot be changed. For other indexes only Numeric, Percent,
				// Percentile and Formula are accepted; anything else is ignored without a refresh.
				if (_iconIndex == 0)
					return;
				switch (value)
				{
					case CfValueType.Numeric:
					case CfValueType.Percent:
					case CfValueType.Percentile:
					case CfValueType.Formula:
						_iconSetCfRule._values[_iconIndex]._type = value;
						_iconSetConditionImpl.RefreshUI();
						return;
				}
			}
		}

		object IIconCriterion.Value
		{
			get 
			{
				CfValue val = _iconSetCfRule._values[_iconIndex];
				if (val._expression != null)
					return val.GetFormula(_iconSetConditionImpl._workbookStyleStorage._workbook._formulaEngine);
				return val._primitiveValue.GetValue();
			}

			set
			{
				// The value at index 0 is read-only; assignments to it are dropped.
				if (_iconIndex == 0)
					return;
				Worksheet worksheet = _iconSetCfRule._conditionalObj.GetWorksheet();
				IRange appliesTo = _iconSetConditionImpl.AppliesTo;
				if (value == null)
					_iconSetCfRule.SetValue(_iconIndex, CfValue.Default);
				else if (value is CfValue)
				{
					CfValue val = (CfValue)value;
					_iconSetCfRule.SetValue(_iconIndex, val);
				}
				else if (value is string)
				{
					string val = value as string;
					CfValueType curType = Type;
					CfValue cfValue = ConditionalFormatting.GetCfValue(worksheet, appliesTo.Row, appliesTo.Column, val, (curType == CfValueType.Formula) ? ParseInputMode.Formula : ParseInputMode.Auto, curType);
					if (curType != CfValueType.None)
						cfValue._type = curType;
					_iconSetCfRule.SetValue(_iconIndex, cfValue);
				}
				else
				{
					// Any other object is wrapped in a `PrimitiveValue` and stored only if it
					// turns out to be a number. For example, an int 3 on a None criterion becomes
					// Numeric 3. Non-numeric values leave the threshold unchanged, yet `RefreshUI`
					// still runs below.
					GrapeCity.CalcEngine.PrimitiveValue val = new GrapeCity.CalcEngine.PrimitiveValue();
					val.SetValue(value, false);
					if (val._valueType == GrapeCity.CalcEngine.ValueType.Number)
					{
						CfValueType curType = Type;
						_iconSetCfRule.SetValue(_iconIndex, CfValue.FromPrimitiveValue(val._number, (curType == CfValueType.None) ? CfValueType.Numeric : curType));
					}
				}
				_iconSetConditionImpl.RefreshUI();
			}
		}

		// Helper method to set the comparison operator; returns true if the operator was set.
internal static bool SetIIconCriterionOperator(IconSetCfRule _iconSetCfRule, int _iconIndex, Operator value)
{
	// Only GreaterThan and GreaterThanOrEqual are accepted. Any other operator returns false, and
	// the caller then skips the refresh.
	switch (value)
	{
		case Operator.GreaterThan:
			_iconSetCfRule._values[_iconIndex]._greaterThanOrEqual = false;
			break;
		case Operator.GreaterThanOrEqual:
			_iconSetCfRule._values[_iconIndex]._greaterThanOrEqual = true;
			break;
		default:
			return false;
	}
	return true;
}

		Operator IIconCriterion.Operator  // NOTE - trying to set index 0 does nothing.
		{
			get 
			{
				if (!_iconSetCfRule.GetValue(_iconIndex).GreaterThanOrEquals)
					return Operator.GreaterThan;
				return Operator.GreaterThanOrEqual;
			}
			set
			{
				if (_iconIndex == 0)
					return;
				if (SetIIconCriterionOperator(_iconSetCfRule, _iconIndex, value))
					_iconSetConditionImpl.RefreshUI();
			}
		}
	}
	#endregion //IconCriterionImpl
	
	#region AboveAverage
	
	/// <summary>
	/// Above/below-average rule, backed by a `ClassicCfRule`.
	/// </summary>
	internal sealed class AboveAverageImpl : FormatConditionImpl, IAboveAverage
	{
		private ClassicCfRule _classicCfRule;

		internal AboveAverageImpl(FormatConditionsImpl formatConditionsImpl, int index, WorkbookStyleStorage workbookStyleStorage):base(formatConditionsImpl, index, workbookStyleStorage)
		{
			_classicCfRule = _conditions[_index]._item as ClassicCfRule;
		}

		internal static void SetAboveBelow(ClassicCfRule classicCfRule, AboveBelow value)  // Allows us to set things without calling RefreshUI (for compat purposes when TopBottom is set).
		{
			// Each of the six choices sets three fields together. StdDev is 1 for the two StdDev
			// variants and 0 for the rest, and EqualsIncluded is true only for the Equal variants.
			// Any other value leaves the rule unchanged.
			switch (value)
			{
				case AboveBelow.AboveAverage:
					classicCfRule.AboveAverage = true;
					classicCfRule.EqualsIncluded = false;
					classicCfRule.StdDev = 0;
					break;
				case AboveBelow.AboveStdDev:
					classicCfRule.AboveAverage = true;
					classicCfRule.EqualsIncluded = false;
					classicCfRule.StdDev = 1;
					break;
				case AboveBelow.EqualAboveAverage:
					classicCfRule.AboveAverage = true;
					classicCfRule.EqualsIncluded = true;
					classicCfRule.StdDev = 0;
					break;
				case AboveBelow.BelowAverage:
					classicCfRule.AboveAverage = false;
					classicCfRule.EqualsIncluded = false;
					classicCfRule.StdDev = 0;
					break;
				case AboveBelow.BelowStdDev:
					classicCfRule.AboveAverage = false;
					classicCfRule.EqualsIncluded = false;
					classicCfRule.StdDev = 1;
					break;
				case AboveBelow.EqualBelowAverage:
					classicCfRule.AboveAverage = false;
					classicCfRule.EqualsIncluded = true;
					classicCfRule.StdDev = 0;
					break;
			}
		}

		AboveBelow IAboveAverage.AboveBelow
		{
			get => FormatConditionalHelper.GetAboveBelow(_classicCfRule);
			set
			{
				SetAboveBelow(_classicCfRule, value);
				RefreshUI();
			}
		}

		internal static bool SetNumStdDev(ClassicCfRule _classicCfRule, int value)
		{
			int curValue = _classicCfRule.StdDev;
			// Accepts 1 to 3, and only when the rule already uses a standard deviation and the
			// value differs. For example, a current value of 1 set to 2 is stored and returns
			// true. A current value of 0 (a plain average) or a value of 4 returns false and
			// changes nothing.
			if (value > 0 && value <= 3 && curValue != 0 && curValue != value)
			{
				_classicCfRule.StdDev = value;
				return true;
			}
			return false;
		}

		int IAboveAverage.NumStdDev  // We allow 1-3 to be set, but we only allow change if it's already an above/below such op for consistency w/Excel.
		{
			get => _classicCfRule.StdDev;
			set
			{
				if (SetNumStdDev(_classicCfRule, value))
					RefreshUI();
			}
		}
	}
	#endregion //AboveAverage
	
	#region UniqueValues
	
	/// <summary>
	/// Unique/duplicate rule; switching between the two changes only the rule's type tag.
	/// </summary>
	internal sealed class UniqueValuesImpl : FormatConditionImpl, IUniqueValues
	{
		internal UniqueValuesImpl(FormatConditionsImpl formatConditionsImpl, int index, WorkbookStyleStorage workbookStyleStorage):base(formatConditionsImpl, index, workbookStyleStorage)
		{
		}

		DupeUnique IUniqueValues.DupeUnique
		{
			get 
			{
				var condition = _conditions[_index];
				// Any rule type other than UniqueValues is reported as Duplicate.
				if (condition._item._ruleType == BaseFormatConditionType.UniqueValues)
					return DupeUnique.Unique;
				else
					return DupeUnique.Duplicate;
			}
			set 
			{
				var condition = _conditions[_index];
				// The type changes only on an actual switch between the two kinds, but `RefreshUI`
				// runs in every case.
				if (condition._item._ruleType == BaseFormatConditionType.UniqueValues && value == DupeUnique.Duplicate)
				  _conditions[_index]._item._ruleType = BaseFormatConditionType.DuplicateValues;
				else if (condition._item._ruleType == BaseFormatConditionType.DuplicateValues && value == DupeUnique.Unique)
				  _conditions[_index]._item._ruleType = BaseFormatConditionType.UniqueValues;
				RefreshUI();
			}
		}
	}
	#endregion //UniqueValues
	
	#region Top10
	
	/// <summary>
	/// Top/bottom rank rule, backed by a `ClassicCfRule`.
	/// </summary>
	internal sealed class Top10Impl : FormatConditionImpl, ITop10
	{
		private ClassicCfRule _classicCfRule;

		internal Top10Impl(FormatConditionsImpl formatConditionsImpl, int index, WorkbookStyleStorage workbookStyleStorage):base(formatConditionsImpl, index, workbookStyleStorage)
		{
			_classicCfRule = _conditions[_index]._item as ClassicCfRule;
		}

		bool ITop10.Percent
		{
			get => _classicCfRule.IsPercent;
			set
			{
				_classicCfRule.IsPercent = value;
				// Turning percent mode on clamps the rank to 100; a rank of 250 becomes 100.
				// Turning it off does not restore the old rank.
				if (value && _classicCfRule.Rank > 100)
					_classicCfRule.Rank = 100;
				RefreshUI();
			}
		}

		int ITop10.Rank 
		{
			get => _classicCfRule.Rank;
			set 
			{
				if (value <= 0 || value > 1000)  // NOTE - values outside 1-1000 are silently ignored.
					return;
				_classicCfRule.Rank = value;
				// In percent mode the rank is clamped again, so setting 500 stores 100.
				if (_classicCfRule.IsPercent && _classicCfRule.Rank > 100)
					_classicCfRule.Rank = 100;
				RefreshUI();
			}
		}
		
		TopBottom ITop10.TopBottom
		{
			get
			{
				if (!_classicCfRule.Bottom)
					return TopBottom.Top10Top;
				return TopBottom.Top10Bottom;
			}
			set 
			{
				// Any value other than Top10Bottom is stored as a top rule.
				_classicCfRule.Bottom = (value == TopBottom.Top10Bottom);
				RefreshUI();
			}
		}
	}
	#endregion //Top10
}
