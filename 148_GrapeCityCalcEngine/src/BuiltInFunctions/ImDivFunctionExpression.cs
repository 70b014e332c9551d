/*
 * Implements IMDIV. Both arguments are read as text and parsed as complex numbers with the same
 * culture and date settings. The quotient is returned as context-formatted text, so "1+i" divided
 * by "1-i" gives the text form of i. Only the numerator treats an empty referenced cell as zero;
 * the denominator's text always goes through parsing.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	sealed class ImDivFunctionExpression : TwoArgumentsFunctionExpression {
		#region Constructors

		public ImDivFunctionExpression(Function function, Expression[] args) : base(function, args) {
		}

		#endregion
		
		#region Override functions

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
			bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
			bool date1904 = context.Date1904;
			Complex complex1;
			// Must be computed before the read, since the read is what can make the operand's type
			// Empty.
			bool operand1Reference = operand1._valueType == ValueType.AdjustableReference || operand1._valueType == ValueType.Reference || operand1._valueType == ValueType.Reference3D;
			string operand1Value = operand1.GetOneCellAvailableTextExceptLogical(context);
			if (operand1Reference && operand1._valueType == ValueType.Empty) {
				complex1 = Complex.Zero;
			}
			else if (!Complex.TryParse(operand1Value, context.Culture, out complex1, excelDateTimeCompatible, date1904)) {
				context.Error = CalcError.Number;
				return;
			}
			operand1Value = operand2.GetOneCellAvailableTextExceptLogical(context);
			if (!Complex.TryParse(operand1Value, context.Culture, out var complex2, excelDateTimeCompatible, date1904)) {
				context.Error = CalcError.Number;
				return;
			}
			// An error raised while reading either operand is left in the context, and no division
			// takes place.
			if (context.Error == CalcError.None) {
				// A zero divisor, or suffix types whose bitwise OR equals Invalid, yields #NUM!
				// instead of a quotient.
				if ((complex2.Real == 0d && complex2.Imaginary == 0d) || (complex1.SuffixType | complex2.SuffixType) == Complex.ComplexTypes.Invalid) {
					context.Error = CalcError.Number;
				}
				else {
					result.SetValue((complex1 / complex2).ToString(context));
				}
			}
		}

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
			return FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
			return FunctionShouldWrapBySingleFunction(expressionIndex);
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
			return FunctionIsAppliedImplicitIntersection(expressionIndex);
		}

		#endregion
	}
}
