/*
 * Gives public read and write access to one threshold slot of a data-bar rule by working directly
 * on the rule it fetches from the owning data-bar wrapper. Reads return either the stored
 * primitive value or formula text produced by the workbook's formula engine. Each accepted write
 * refreshes the wrapper's cells.
 */
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.API
{
	internal sealed class DatabarConditionValueImpl : IConditionValue
	{
		private DatabarImpl _dataBarImpl;
		private DatabarCfRule _dataBarCfRule;
		private int _valueIndex;

		internal DatabarConditionValueImpl(DatabarImpl dataBarImpl, int index)
		{
			_dataBarImpl = dataBarImpl;
			_dataBarCfRule = _dataBarImpl._conditions[_dataBarImpl._index]._item as DatabarCfRule;
			// Slot index: DatabarImpl passes 0 for the minimum point and 1 for the maximum point.
			_valueIndex = index;
		}

		CfValueType IConditionValue.Type
		{
			get
			{
				return _dataBarCfRule.GetValue(_valueIndex)._type;
			}
		}

		object IConditionValue.Value
		{
			get
			{
				CfValue cfValue = _dataBarCfRule.GetValue(_valueIndex);
				// A value without a parsed expression is returned as its stored primitive;
				// otherwise the formula is rebuilt through the formula engine.
				if (cfValue._expression == null)
				{
					return cfValue._primitiveValue;
				}

				return cfValue.GetFormula(_dataBarImpl._workbookStyleStorage._workbook._formulaEngine);
			}
		}

		void IConditionValue.Modify(CfValueType type, double value)
		{
			_dataBarCfRule.SetValue(_valueIndex, CfValue.FromPrimitiveValue(value, type));
			_dataBarImpl.RefreshUI();
		}

		void IConditionValue.Modify(CfValueType type, string formula)
		{
			int row, col;
			switch (type)
			{
				case CfValueType.Numeric:
				case CfValueType.Percent:
				case CfValueType.Percentile:
					// Numeric-like kinds parse the text in Auto mode relative to the wrapper's
					// anchor cell, so a relative reference in the text resolves from that cell.
					_dataBarImpl.GetAnchorCell(out row, out col);
					_dataBarCfRule.SetValue(_valueIndex, ConditionalFormatting.GetCfValue(_dataBarCfRule.FormatConditions._worksheet, row, col, formula, ParseInputMode.Auto, type));
					break;

				// Formula forces formula parsing, so text without a leading '=' is still read as
				// an expression.
				case CfValueType.Formula:
					_dataBarImpl.GetAnchorCell(out row, out col);
					_dataBarCfRule.SetValue(_valueIndex, ConditionalFormatting.GetCfValue(_dataBarCfRule.FormatConditions._worksheet, row, col, formula, ParseInputMode.Formula, type));
					break;
					
				case CfValueType.Max:
					_dataBarCfRule.SetValue(_valueIndex, CfValue.Max);
					break;

				case CfValueType.Min:
					_dataBarCfRule.SetValue(_valueIndex, CfValue.Min);
					break;

				case CfValueType.AutoMin:
					_dataBarCfRule.SetValue(_valueIndex, CfValue.AutoMin);
					break;

				case CfValueType.AutoMax:
					_dataBarCfRule.SetValue(_valueIndex, CfValue.AutoMax);
					break;

				// Any type not listed leaves the slot unchanged and also skips the UI refresh.
				default: return;
			}

			_dataBarImpl.RefreshUI();
		}
	}
}
