/*
 * CfValue describes one threshold of a conditional format rule. It holds a kind tag and either a
 * stored primitive value or a parsed formula expression, plus a flag that selects "greater than or
 * equal" over "greater than". The static presets set up in the static constructor act as
 * templates, and the factory methods copy Undefined and fill in the data. Rule code then calls
 * IsInvalid, RequiresUsingCalcEngine and GetCalcEngineExpression; for the rank kinds, that last
 * method builds aggregate expressions through ConditionalFormatting. Biff12 import overwrites the
 * struct in place, and ImportBiff12_14 reads an optional formula before delegating to
 * ImportBiff12.
 */
using GrapeCity.CalcEngine;
using System;
using System.ComponentModel;
using GrapeCity.Spreadsheet.IO.Biff12;

namespace GrapeCity.Spreadsheet
{
	public struct CfValue : IEquatable<CfValue>
	{
		/// <summary>
		/// These internal kinds share the _type field with the public enum members. Because they
		/// fit in a byte, ImportBiff12's byte cast can produce them, and GetHashCode's byte cast
		/// keeps them distinct.
		/// </summary>
		internal const CfValueType AverageType = (CfValueType)255;

		internal const CfValueType StdevpType = (CfValueType)254;

		internal const CfValueType LargeType = (CfValueType)253;

		internal const CfValueType SmallType = (CfValueType)252;

		internal const CfValueType LargePercentType = (CfValueType)251;

		internal const CfValueType SmallPercentType = (CfValueType)250;

		public static readonly CfValue Min;

		public static readonly CfValue Max;

		public static readonly CfValue AutoMin;

		public static readonly CfValue AutoMax;

		public static readonly CfValue Average;

		public static readonly CfValue Stdev;

		/// <summary>
		/// Unlike the public presets, Default is not readonly. It starts with the ZERO primitive
		/// value and the &gt;= flag set.
		/// </summary>
		internal static CfValue Default;

		public static readonly CfValue Undefined;

		internal PrimitiveValue _primitiveValue;

		/// <summary>
		/// Clone fills this with formula text when no target engine is given; no other code in this
		/// struct reads it.
		/// </summary>
		internal string _importingFormula;

		internal Expression _expression;

		internal bool _greaterThanOrEqual;

		internal CfValueType _type;

		public CfValueType ValueType => _type;

		public bool GreaterThanOrEquals => _greaterThanOrEqual;

		/// <summary>
		/// A default(CfValue) has _greaterThanOrEqual false. Setting it true on every preset means
		/// factories that copy Undefined start with &gt;= semantics.
		/// </summary>
		static CfValue()
		{
			Min._type = CfValueType.Min;
			Max._type = CfValueType.Max;
			Average._type = AverageType;
			Stdev._type = StdevpType;
			AutoMin._type = CfValueType.AutoMin;
			AutoMax._type = CfValueType.AutoMax;
			Undefined._type = CfValueType.None;
			Undefined._greaterThanOrEqual = Default._greaterThanOrEqual = Min._greaterThanOrEqual = Max._greaterThanOrEqual = AutoMin._greaterThanOrEqual = AutoMax._greaterThanOrEqual = Average._greaterThanOrEqual = Stdev._greaterThanOrEqual = true;
			Default._primitiveValue = PrimitiveValue.ZERO;
		}

		/// <summary>
		/// The struct copy shares the expression reference. With a target engine the expression is
		/// deep-cloned into that engine. Otherwise the text is unparsed by originEngine, which must
		/// then be non-null, while the same expression is kept.
		/// </summary>
		internal CfValue Clone(FormulaEngine originEngine, FormulaEngine targetEngine)
		{
			CfValue result = this;
			if (_expression != null)
			{
				if (targetEngine != null)
				{
					result._expression = _expression.CloneDeeply(targetEngine);
				}
				else
				{
					result._importingFormula = originEngine.Unparse(_expression);
				}
			}
			return result;
		}

		public static CfValue FromPercentile(double value)
		{
			// An out-of-range percentile is replaced rather than rejected, so 150 or -5 both
			// become 10.
			if (value < 0.0 || value > 100.0)
			{
				value = 10.0;
			}
			CfValue undefined = Undefined;
			undefined._primitiveValue = new PrimitiveValue();
			undefined._primitiveValue.SetValue(value);
			undefined._type = CfValueType.Percentile;
			return undefined;
		}

		public static CfValue FromPercent(double value)
		{
			// An out-of-range percent becomes 0, so 120 yields a 0 percent threshold.
			if (value < 0.0 || value > 100.0)
			{
				value = 0.0;
			}
			CfValue undefined = Undefined;
			undefined._primitiveValue = new PrimitiveValue();
			undefined._primitiveValue.SetValue(value);
			undefined._type = CfValueType.Percent;
			return undefined;
		}

		/// <summary>
		/// A null or empty formula returns Undefined unchanged, so IsUndefined reports true and
		/// IsInvalid rejects it.
		/// </summary>
		public static CfValue FromPercent(string formula, FormulaEngine engine = null)
		{
			CfValue undefined = Undefined;
			if (!string.IsNullOrEmpty(formula))
			{
				undefined._type = CfValueType.Percent;
				FormulaEngine formulaEngine = engine ?? FormulaEngine.DefaultInternal;
				formulaEngine.Parse(formula, out undefined._expression, false);
			}
			return undefined;
		}

		public static CfValue FromFormula(string formula, CfValueType type = CfValueType.Formula, FormulaEngine engine = null)
		{
			CfValue undefined = Undefined;
			if (!string.IsNullOrEmpty(formula))
			{
				// Only Numeric, Percent and Formula are kept; any other requested kind, such as
				// Percentile, is stored as Formula.
				switch (type)
				{
				case CfValueType.Numeric:
				case CfValueType.Percent:
				case CfValueType.Formula:
					undefined._type = type;
					break;
				default:
					undefined._type = CfValueType.Formula;
					break;
				}
				FormulaEngine formulaEngine = engine ?? FormulaEngine.DefaultInternal;
				formulaEngine.Parse(formula, out undefined._expression, false);
			}
			return undefined;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static CfValue FromExpression(Expression expression, CfValueType type = CfValueType.Formula)
		{
			// This builds from new CfValue rather than Undefined, so _greaterThanOrEqual is false
			// and the kind is not checked.
			return new CfValue
			{
				_expression = expression,
				_type = type
			};
		}

		public static CfValue FromPrimitiveValue(double value, CfValueType type = CfValueType.Numeric)
		{
			// Any kind outside these four, such as Min, falls back to Numeric.
			switch (type)
			{
			case CfValueType.Numeric:
			case CfValueType.Percent:
			case CfValueType.Percentile:
			case CfValueType.Formula:
				break;
			default:
				type = CfValueType.Numeric;
				break;
			}
			CfValue undefined = Undefined;
			undefined._primitiveValue = new PrimitiveValue();
			undefined._primitiveValue.SetValue(value);
			undefined._type = type;
			return undefined;
		}

		/// <summary>
		/// The text is stored under the Numeric kind. IsInvalid only checks that a primitive value
		/// exists for Numeric, so a non-numeric string still passes there.
		/// </summary>
		public static CfValue FromPrimitiveValue(string value)
		{
			CfValue undefined = Undefined;
			undefined._primitiveValue = new PrimitiveValue();
			undefined._primitiveValue.SetValue(value);
			undefined._type = CfValueType.Numeric;
			return undefined;
		}

		/// <summary>
		/// Takes the value by ref because CfValue is a struct; a by-value parameter would only
		/// change a copy.
		/// </summary>
		public static void ToGreaterThanOnly(ref CfValue cfValue)
		{
			cfValue._greaterThanOrEqual = false;
		}

		/// <summary>
		/// Returns true when the value cannot be used for the rule: no type, missing data for its
		/// kind, a non-number for the rank kinds, or an expression GetDataRestriction reports a
		/// restriction for.
		/// </summary>
		internal bool IsInvalid(CfRule rule)
		{
			switch (_type)
			{
			case CfValueType.None:
				return true;
			case CfValueType.Numeric:
			case CfValueType.Percent:
				if (_expression == null && _primitiveValue == null)
				{
					return true;
				}
				break;
			case CfValueType.Formula:
				if (_expression == null)
				{
					return true;
				}
				break;
			case CfValueType.Percentile:
			case SmallPercentType:
			case LargePercentType:
			case SmallType:
			case LargeType:
				if (_primitiveValue != null)
				{
					return _primitiveValue._valueType != GrapeCity.CalcEngine.ValueType.Number;
				}
				return true;
			}
			// This is reached for Numeric, Percent and Formula values that have data, and for
			// preset kinds such as Min. When the rule has no conditional object, a null worksheet
			// is passed.
			if (_expression != null)
			{
				return FormatConditions.GetDataRestriction(rule._conditionalObj?.GetWorksheet(), _expression, rule, false) != DataRestrictions.None;
			}
			return false;
		}

		public bool IsUndefined()
		{
			return _type == CfValueType.None;
		}

		internal bool RequiresUsingCalcEngine()
		{
			// The rank kinds need the engine even without an expression, because
			// GetCalcEngineExpression turns their number into an aggregate call.
			return _expression != null || _type == CfValueType.Percentile || _type == SmallType || _type == LargeType || _type == SmallPercentType || _type == LargePercentType;
		}

		internal bool IsDuplicatedResult()
		{
			return _type == CfValueType.Percentile || _type == SmallType || _type == LargeType || _type == SmallPercentType || _type == LargePercentType;
		}

		internal bool ContainFormula()
		{
			// An expression counts as a formula only on non-rank kinds. A Percentile that carries
			// an expression returns false.
			if (_expression != null && _type != CfValueType.Percentile && _type != SmallType && _type != LargeType && _type != SmallPercentType)
			{
				return _type != LargePercentType;
			}
			return false;
		}

		internal Expression GetCalcEngineExpression(ConditionalFormatting cf)
		{
			if (_expression != null)
			{
				return _expression;
			}
			// A stored expression wins. Otherwise percent-based kinds scale the number by 0.01, so
			// a Percentile of 90 requests PERCENTILE with 0.9. The last argument is true only for
			// the two percent rank kinds. A non-null _primitiveValue is assumed here, which
			// IsInvalid guarantees for these kinds.
			return _type switch
			{
				CfValueType.Percentile => cf.GetAggregateExpression(AggregateFunction.PERCENTILE, _primitiveValue._number * 0.01, false), 
				SmallType => cf.GetAggregateExpression(AggregateFunction.SMALL, _primitiveValue._number, false), 
				LargeType => cf.GetAggregateExpression(AggregateFunction.LARGE, _primitiveValue._number, false), 
				LargePercentType => cf.GetAggregateExpression(AggregateFunction.LARGE, _primitiveValue._number * 0.01, true), 
				SmallPercentType => cf.GetAggregateExpression(AggregateFunction.SMALL, _primitiveValue._number * 0.01, true), 
				_ => null, 
			};
		}

		public bool Equals(CfValue other)
		{
			if (_type == other._type && _greaterThanOrEqual == other._greaterThanOrEqual)
			{
				switch (_type)
				{
				case CfValueType.Percentile:
				case SmallType:
				case LargeType:
				case SmallPercentType:
				case LargePercentType:
					// These kinds compare only the number when both sides hold a primitive
					// value; otherwise they are compared like the other kinds.
					if (_primitiveValue != null && other._primitiveValue != null)
					{
						return _primitiveValue._number == other._primitiveValue._number;
					}
					goto default;
				default:
					if (_expression != null)
					{
						if (other._expression == null)
						{
							return false;
						}
						return _expression.Equals(other._expression);
					}
					if (other._expression != null)
					{
						return false;
					}
					if (_primitiveValue != null && other._primitiveValue != null)
					{
						return _primitiveValue.Equals(other._primitiveValue);
					}
					return _primitiveValue == null && other._primitiveValue == null;
				}
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is CfValue))
			{
				return false;
			}
			return Equals((CfValue)obj);
		}

		public override int GetHashCode()
		{
			if (_expression == null)
			{
				// The hash uses only the kind, the >= flag and the expression, never the primitive
				// value. Values that Equals treats as equal still share a hash because they agree
				// on kind and flag.
				return (byte)_type | (_greaterThanOrEqual ? 8 : 0);
			}
			return MathOptimizer.ComputeHash((byte)_type | (_greaterThanOrEqual ? 8 : 0), _expression.GetHashCode());
		}

		public string GetFormula(FormulaEngine engine = null)
		{
			if (engine == null)
			{
				engine = FormulaEngine.DefaultInternal;
			}
			if (_expression != null)
			{
				return engine.Unparse(_expression);
			}
			// An empty string is returned whenever there is no expression, even if a number is
			// held.
			return "";
		}

		public IReadonlyPrimitiveValue Value => _primitiveValue;

		/// <summary>
		/// Plain kinds are compatible only without an expression, and Formula always is. AutoMin,
		/// AutoMax and every internal kind return false.
		/// </summary>
		internal bool IsCompatibleCfvo()
		{
			switch (_type)
			{
			case CfValueType.Numeric:
			case CfValueType.Percent:
			case CfValueType.Percentile:
			case CfValueType.Min:
			case CfValueType.Max:
				if (_expression == null)
				{
					return true;
				}
				return false;
			case CfValueType.Formula:
				return true;
			default:
				return false;
			}
		}

		internal void ImportBiff12(Biff12RecordVisitor record, int cfTopRow, int cfLeftColumn, ref ParsedFormula parsedFormula)
		{
			// The record holds the kind as an int truncated to a byte, a number, and two int
			// flags. Only when both flags equal 1 is the result >=.
			CfValueType type = (CfValueType)(byte)record.ReadInt32();
			double number = record.ReadXNum();
			bool flag = record.ReadInt32() == 1;
			bool flag2 = record.ReadInt32() == 1;
			switch (type)
			{
			case CfValueType.Max:
				// The preset replaces the whole struct, including any expression ImportBiff12_14
				// read. Only the flag is then overwritten below.
				this = Max;
				break;
			case CfValueType.Min:
				this = Min;
				break;
			case CfValueType.AutoMin:
				this = AutoMin;
				break;
			case CfValueType.AutoMax:
				this = AutoMax;
				break;
			default:
				// A nonzero int means a formula follows. If ImportBiff12_14 already set an
				// expression, that formula is not read, and the earlier one is kept.
				if (record.ReadInt32() != 0)
				{
					if (_expression == null)
					{
						record.ReadParsedFormula(cfTopRow, cfLeftColumn, ref parsedFormula);
						_expression = parsedFormula.Expression;
					}
					_primitiveValue = null;
				}
				else
				{
					PrimitiveValue primitiveValue = new PrimitiveValue();
					primitiveValue.SetValue(number);
					_primitiveValue = primitiveValue;
					_expression = null;
				}
				_type = type;
				break;
			}
			_greaterThanOrEqual = flag && flag2;
		}

		internal void ImportBiff12_14(Biff12RecordVisitor record, int cfTopRow, int cfLeftColumn, ref ParsedFormula parsedFormula)
		{
			uint num = record.ReadUInt32();
			// Bit 4 marks an extension formula: one uint is read, 4 bytes are skipped, then the
			// formula. Because _expression is then set, ImportBiff12 does not read a second
			// formula.
			if ((num & 4u) != 0)
			{
				record.ReadUInt32();
				record.Skip(4);
				record.ReadFRTParsedFormula(cfTopRow, cfLeftColumn, ref parsedFormula);
				_expression = parsedFormula.Expression;
			}
			ImportBiff12(record, cfTopRow, cfLeftColumn, ref parsedFormula);
		}
	}
}
