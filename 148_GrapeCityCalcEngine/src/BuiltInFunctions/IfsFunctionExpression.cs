/*
 * Implements IFS, whose arguments alternate between condition and value. EvaluateRebuild rebuilds
 * every argument into its own stack slot and turns argument errors into slot values. It then
 * combines the slots through EvaluateAsSingleCell or EvaluateAsMultiCells. Both multi-cell
 * overloads walk the pairs in order and return the value after the first condition that reads
 * TRUE, setting #N/A when the walk ends without one. IsSingleCellAllowable uses earlier condition
 * results to decide whether a later argument may be evaluated per cell.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	// IFS(logical_test1, value_if_value1, [logical_test2, value_if_value2], …)
	sealed class IfsFunctionExpression : MultiArgumentsFunctionExpression {
		#region Constructors

		public IfsFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		#endregion

		#region Override functions

		/// <summary>
		/// Even indexes hold conditions: one is disallowed when an earlier condition that is not
		/// single-cell already reads TRUE. Odd indexes hold values: the answer is false if an
		/// earlier non-single-cell condition is TRUE or the value's own condition is FALSE;
		/// otherwise it is true only if some preceding condition is single-cell evaluating. For
		/// index 3 with a scalar FALSE at 0 and TRUE at 2, multiCellResults stays false, so false
		/// is returned.
		/// </summary>
		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
			if (expressionIndex == 0) return true;
			if (expressionIndex % 2 == 0) {
				if (firstArgResultIndex < 0) return context._isCalculatingSingleCellFormula;
				for (int i = 0; i < expressionIndex; i += 2) {
					Value operand = context.GetValue(firstArgResultIndex + i);
					if (!operand.IsSingleCellsEvaluating && operand.GetLogical(context, true)) return false;
				}
				return true;
			}

			if (firstArgResultIndex < 0) return context._isCalculatingSingleCellFormula;
			bool multiCellResults = false;
			for (int i = 0; i < expressionIndex; i += 2) {
				Value operand = context.GetValue(firstArgResultIndex + i);
				if (operand.IsSingleCellsEvaluating) {
					multiCellResults = true;
				}
				else if (i == expressionIndex - 1) { // 最後の logical_testに到達した場合
					if (!operand.GetLogical(context, true)) return false;
				}
				else if (operand.GetLogical(context, true)) { // true か false の判定
					return false;
				}
			}
			return multiCellResults;
		}

		/// <summary>
		/// In this class, both this method and IsAppliedImplicitIntersection answer true only for
		/// the first condition, and only when that expression qualifies.
		/// </summary>
		internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
			return (expressionIndex == 0 && IsAppliedImplicitIntersection(_arguments[0])); // 最初の引数のみ、暗黙的な共通集合チェック
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
			return (expressionIndex == 0 && IsAppliedImplicitIntersection(_arguments[0]));
		}

		/// <summary>
		/// Looks only at the odd-index value arguments. Any array-like flag, or a Reference not
		/// coming from a single-cell reference, is reported as Array rather than as the specific
		/// flag; otherwise the result is Variant.
		/// </summary>
		internal override ExpressionFlags GuessReturnTypeCore() {
			var arguments = _arguments;
			for (int i = 1, n = ExpressionCount; i < n; ++i) { // 最初の引数は、logical_test1 なので、2番目から
				if ((i & 1) == 0) continue; // 偶数の引数は canditionの部分なので、飛ばす
				ExpressionFlags flags = arguments[i].GuessReturnType();
				switch (flags) {
					case ExpressionFlags.Array:
					case ExpressionFlags.MultiReference:
					case ExpressionFlags.SpilledArray:
						return ExpressionFlags.Array;
					case ExpressionFlags.Reference:
						if (arguments[i]._exprType == ExpressionTypes.CellReference) { // 単一セルの参照の場合、決定打ではないので、続きの判定処理へ
							continue;
						}
						return ExpressionFlags.Array;
					default:
						break;
				}
			}
			return ExpressionFlags.Variant;
		}

		/// <summary>
		/// IFS results are exported as arrays regardless of the cell position.
		/// </summary>
		internal override bool ShouldExportAsArray(int contextRow, int contextColumn) {
			return true;
		}

		/// <summary>
		/// The first pair is tested before the loop. The loop then starts at slot 2 and advances
		/// two slots per pass, one ++ in the body and one in the header. With 4 arguments at
		/// startIndex 10, pair (12, 13) is the only one visited, and the loop stops at 14.
		/// </summary>
		protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild) {
			context._calcError = CalcError.None;

			Value conditionalValue = context.GetValue(startIndex); // condition式の最初の結果
			Value resultValue = context.GetValue(startIndex + 1);
			bool conditional = conditionalValue.GetLogical(context, true); // 条件式が true/false のどちらなのかを判定する
			if (context._calcError == CalcError.None) {
				// value_if_true or value_if_false があるのか?
				if (conditional) {
					if (context._isCalculatingSingleCellFormula) resultValue.AssignValue(context, result, true);
					else result.SetValue(context, resultValue);
				}
				else {
					for (int firstArg = startIndex + 2, firstArgResultIndex = startIndex + ExpressionCount; firstArg < firstArgResultIndex; ++firstArg) {
						conditionalValue = context.GetValue(firstArg++);
						resultValue = context.GetValue(firstArg);
						conditional = conditionalValue.GetLogical(context, true); // 条件式が true/false のどちらなのかを判定する
						if (context._calcError != CalcError.None) break;
						
						// value_if_falseがあるのか?
						if (conditional) {
							if (context._isCalculatingSingleCellFormula) resultValue.AssignValue(context, result, true);
							else result.SetValue(context, resultValue);
							return;
						}
					}
					context.Error = CalcError.NotAvailable; // すべての偶数の引数の解析が falseなら #N/A を返す
				}
			}
		}

		/// <summary>
		/// Runs the same pairwise scan for the CellValue form, with the first pair handled inside
		/// the loop. A condition that fails to convert returns at once, leaving its error in the
		/// context.
		/// </summary>
		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
			context._calcError = CalcError.None;
			{
				Value conditionalValue;
				Value resultValue;
				bool conditional;
				for (int firstArg = startIndex, firstArgResultIndex = startIndex + ExpressionCount; firstArg < firstArgResultIndex; ++firstArg) {
					conditionalValue = context.GetValue(firstArg);
					resultValue = context.GetValue(++firstArg);
					conditional = conditionalValue.GetLogical(context, true); // 条件式が true/false のどちらなのかを判定する
					if (context._calcError == CalcError.None) {
						if (conditional) {
							resultValue.AssignValue(context, ref result, true, true);
							return;
						}
					}
					else {
						return;
					}
				}
			}
			context.Error = CalcError.NotAvailable; // すべての偶数の引数の解析が falseなら #N/A を返す
		}


		internal override void EvaluateRebuild(EvaluationContext context, Value result) {
			int exprCount = ExpressionCount;
			// Single-cell mode is chosen only inside an array formula: either the function carries
			// IsSingleCellFormula, or some argument's value-type flags are Array.
			bool singleCellFormulaEvaluation = context.IsCalculatingArrayFormula && (_function._flags & ExpressionFlags.IsSingleCellFormula) != 0;
			if (context.IsCalculatingArrayFormula && !singleCellFormulaEvaluation) { // 1つのセルで計算するための式かどうかはここで決定する
				for (int i = 0; i < exprCount; ++i) {
					singleCellFormulaEvaluation |= (_arguments[i]._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
				}
			}
			bool oldSingleCellFormulaEvaluation = singleCellFormulaEvaluation && context.RequestSingleCellEvaluating();

			// 引数から結果を格納するスタックを得る
			int resultStartIndex = context.AllocValue(exprCount);

			// 再構築の場合、以下の式を計算するかどうか
			//     例1  IFS(A or B, C, D)  A または Bを計算し、判定する。（A or B が trueなら Cだけを計算し、falseならDだけを計算する。）
			//     例2  IFS(B, C, D) イベント前もイベント後も Bが正しい場合は、Cを計算し、それ以外の場合は、Dを計算する
			bool multiCellsOrSpilled = false;

			CalcError savedError = context._calcError;
			context._calcError = CalcError.None;

			// Once a rebuilt scalar condition reads TRUE, later conditions stop marking their
			// precedents, because pairs after it cannot be chosen. A condition marks precedents
			// only if it added some. For IFS(A1>0, x, B1>0, y) with A1 positive, the precedents of
			// B1>0 stay unmarked.
			bool containsTrue = false; // rebuild 後に trueとなるセルがあるかどうか。(偶数の場合だけ)
			for (int i = 0; i < exprCount; ++i) {
				Value resultValue = context.GetValue(resultStartIndex + i);
				Expression expr = _arguments[i];
				int oldPrecedentCount = context.PrecedentNodeLength;
				expr.EvaluateRebuild(context, resultValue); // 式 rebuild
				// Each argument's error is stored as its slot value and cleared, so one failing
				// argument does not stop the rest; unlike IF, nothing here aborts the loop.
				if (context._calcError != CalcError.None) {
					resultValue.SetValue(context._calcError);
					context._calcError = CalcError.None;
				}
				multiCellsOrSpilled |= IsRequiredSingleCell(context, expr, i, resultStartIndex);

				// 奇数の場合は、value_if_value の評価になるので、以降は処理しない。
				int newPrecedentCount = context.PrecedentNodeLength;
				if (i % 2 == 0 && newPrecedentCount != oldPrecedentCount && !containsTrue) { // 偶数の条件式の解析が完了した場合
					containsTrue |= (!resultValue.IsSingleCellsEvaluating && resultValue.GetLogical(context, true));
					context.MarkPrecedents(oldPrecedentCount, newPrecedentCount, PrecedentFlags.AffectToDependencies); // 再構築の場合は、従属の影響を受けるフラグを立てる
				}
			}
			context._calcError = savedError;

			if (multiCellsOrSpilled) {
				// スタックのトップには残されている可能性があるので、取得した全て値をここでクリアする
				EvaluateAsSingleCell(context, resultStartIndex, result, true);
			}
			else {
				EvaluateAsMultiCells(context, resultStartIndex, result, true);
			}

			// Releases the slots after combination; the previous single-cell flag is restored
			// next.
			context.DeallocValue(exprCount);

			if (singleCellFormulaEvaluation) context._isCalculatingSingleCellFormula = oldSingleCellFormulaEvaluation;
		}

		#endregion
	}
}
