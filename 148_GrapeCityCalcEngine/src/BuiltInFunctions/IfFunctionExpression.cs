/*
 * Implements IF with lazy branches. EvaluateCoreInternal reserves one stack slot per argument and
 * evaluates the condition first. It then evaluates only the branch the condition selects and
 * resets the other slot, unless the condition yields an array. Argument errors are stored in their
 * slots as error values, so they become results only if that slot is chosen. The slots are then
 * combined through EvaluateAsSingleCell or EvaluateAsMultiCells, and the latter picks slot 1 or 2.
 * Rebuild passes still record the skipped branch's dependencies through EvaluatePrecedents.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	// IF(logical_test, value_if_true, value_if_false)
	sealed class IfFunctionExpression : MultiArgumentsFunctionExpression {
		#region Constructors

		public IfFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
			RemoveFlags(ExpressionFlags.AutoFormatting); // 條件式出力に影響を受けないようにするために削除
		}

		#endregion

		#region Override functions

		/// <summary>
		/// The condition at index 0 may always be evaluated per cell. A branch follows the
		/// condition's result slot. With no slot yet (a negative index), it falls back to the
		/// context's single-cell-formula flag; otherwise it uses that slot's
		/// IsSingleCellsEvaluating.
		/// </summary>
		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
			if (expressionIndex == 0) return true;
			if (firstArgResultIndex < 0) return context._isCalculatingSingleCellFormula;
			return context.GetValue(firstArgResultIndex).IsSingleCellsEvaluating;
		}

		/// <summary>
		/// Only the condition is wrapped, and only when that expression itself qualifies for
		/// implicit intersection.
		/// </summary>
		internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
			return (expressionIndex == 0 && IsAppliedImplicitIntersection(GetExpression(expressionIndex))); // 最初の引数のみ、暗黙的な共通集合チェック
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
			return expressionIndex == 0;
		}

		/// <summary>
		/// Scans every argument, condition included, skipping those already implicitly intersected.
		/// The first Array, MultiReference or SpilledArray flag is returned. A Reference is also
		/// returned unless it comes from a single-cell reference. Single-cell references and scalar
		/// flags keep the scan going, and the fallback is Variant.
		/// </summary>
		internal override ExpressionFlags GuessReturnTypeCore() {
			for (int i = 0, n = ExpressionCount; i < n; ++i) {
				Expression expr = GetExpression(i);
				if (expr._exprType == ExpressionTypes.ImplicitIntersection) continue;

				ExpressionFlags flags = expr.GuessReturnType();
				switch (flags) {
					case ExpressionFlags.Array:
					case ExpressionFlags.MultiReference:
					case ExpressionFlags.SpilledArray:
						return flags;
					case ExpressionFlags.Reference:
						if (expr._exprType == ExpressionTypes.CellReference) { // 単一セルの参照の場合、決定打ではないので、続きの判定処理へ
							continue;
						}
						return flags;
					default:
						break;
				}
			}
			return ExpressionFlags.Variant;
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) {
			EvaluateCoreInternal(context, result, false);
		}

		internal sealed override void EvaluateRebuild(EvaluationContext context, Value result) {
			EvaluateCoreInternal(context, result, true);
		}

		void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild) {
			int exprCount = ExpressionCount;
			// Only an array-constant condition turns on single-cell evaluation. Because of &&,
			// RequestSingleCellEvaluating is called only then, and its return value is written
			// back into the context at the end.
			bool singleCellFormulaEvaluation = _arguments[0]._exprType == ExpressionTypes.ArrayConstants;
			bool oldSingleCellFormulaEvaluation = singleCellFormulaEvaluation && context.RequestSingleCellEvaluating();

			// 引数から結果を格納するスタックを得る
			int resultStartIndex = context.AllocValue(exprCount);

			// 再構築の場合、以下の式を計算するかどうか
			//     例1  IF(A or B, C, D)  A または Bを計算し、判定する。（A or B が trueなら Cだけを計算し、falseならDだけを計算する。）
			//     例2  IF(B, C, D) イベント前もイベント後も Bが正しい場合は、Cを計算し、それ以外の場合は、Dを計算する
			bool multiCellsOrSpilled = false;
			bool aborted = false;

			// The caller's error is parked and cleared so each argument's own error can be
			// detected after it runs. It is restored only when the loop was not aborted.
			CalcError savedError = context._calcError;
			context._calcError = CalcError.None;
			for (int i = 0; i < exprCount; ++i) {
				Expression expr = _arguments[i];
				Value resultValue = context.GetValue(resultStartIndex + i);
				if (rebuild) { // REBUILD
					switch (i) {
						case 0: {
								int oldPrecedentCount = context.PrecedentNodeLength;
								expr.EvaluateRebuild(context, resultValue); // 条件式 rebuild
								// Only the precedents this condition added, from oldPrecedentCount
								// onward, are flagged AffectToDependencies.
								context.MarkPrecedents(oldPrecedentCount, PrecedentFlags.AffectToDependencies); // 再構築の場合は、従属の影響を受けるフラグを立てる
								break;
							}
						case 1: {
								Value conditionalValue = context.GetValue(resultStartIndex); // condition式の最初の結果
								// A condition at or above ArrayBase never skips a branch, since
								// its elements may pick either side. For a scalar FALSE, the true
								// branch only registers its precedents and its slot is cleared,
								// while the false branch is fully rebuilt. The default case
								// mirrors this for index 2 and up.
								if ((int)conditionalValue._valueType < (int)ValueType.ArrayBase && !conditionalValue.GetLogical(context, false)) { // 条件式が false
									expr.EvaluatePrecedents(context, resultValue); // trueの式は先行依存なので、Rebuild前に計算した結果から依存ノードは作成できる
									resultValue.Reset(); // 結果の値は使わないのでクリアしておく
								}
								else { // 条件式が true
									expr.EvaluateRebuild(context, resultValue); // rebuild
								}
								break;
							}
						default: {
								Value conditionalValue = context.GetValue(resultStartIndex); // condition式の最初の結果
								if ((int)conditionalValue._valueType < (int)ValueType.ArrayBase && conditionalValue.GetLogical(context, false)) { // 条件式が true
									expr.EvaluatePrecedents(context, resultValue); // trueの式は先行依存なので、Rebuild前に計算した結果から依存ノードは作成できる
									resultValue.Reset(); // 結果の値は使わないのでクリアしておく
								}
								else { // 条件式が false
									expr.EvaluateRebuild(context, resultValue); // rebuild
								}
								break;
							}
					}

					// A circular reference aborts the loop, so the final combination is skipped,
					// but the slots are still released below.
					if (context._circularDetected) { // 循環参照が発生した場合は終了
						aborted = true;
						break;
					}
				}
				else { // 1回目の再計算
					bool evaluate = true;
					switch (i) {
						case 1: {
								Value conditionalValue = context.GetValue(resultStartIndex); // condition式の最初の結果
								// Outside rebuild, the unselected branch is not evaluated at all
								// and its slot is reset.
								if ((int)conditionalValue._valueType < (int)ValueType.ArrayBase && !conditionalValue.GetLogical(context, true)) { // 条件式が false
									resultValue.Reset(); // 計算する必要がないので、null が返される
									evaluate = false;
								}
								break;
							}
						case 2: {
								Value conditionalValue = context.GetValue(resultStartIndex); // condition式の最初の結果
								if ((int)conditionalValue._valueType < (int)ValueType.ArrayBase && conditionalValue.GetLogical(context, true)) { // 条件式が true
									resultValue.Reset(); // 計算する必要がないので、null が返される
									evaluate = false;
								}
								break;
							}
					}
					if (evaluate) expr.EvaluateCore(context, resultValue, true);
				}
				
				// With FullStack set, the whole call aborts and the error stays in the context.
				// Otherwise the error becomes the slot's value and is cleared: IF(TRUE, 1/0, 0)
				// stores #DIV/0! in slot 1, which EvaluateAsMultiCells then copies out.
				if (context._calcError != CalcError.None) { // エラーの場合
					if (context.FullStack) {
						aborted = true;
						break;
					}
					resultValue.SetValue(context._calcError);
					context._calcError = CalcError.None;
				}

				// If any argument needs single-cell handling, the whole call goes through
				// EvaluateAsSingleCell.
				multiCellsOrSpilled |= IsRequiredSingleCell(context, expr, i, resultStartIndex);
			}

			if (!aborted) {
				context._calcError = savedError;

				if (multiCellsOrSpilled) {
					// スタックのトップには残されている可能性があるので、取得した全て値をここでクリアする
					EvaluateAsSingleCell(context, resultStartIndex, result, rebuild);
				}
				else {
					EvaluateAsMultiCells(context, resultStartIndex, result, rebuild);
				}
			}

			// Runs whether or not the loop aborted, balancing AllocValue above.
			context.DeallocValue(exprCount);

			if (singleCellFormulaEvaluation) context._isCalculatingSingleCellFormula = oldSingleCellFormulaEvaluation;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
			var targetValue = context.AllocValue();
			EvaluateAsMultiCells(context, startIndex, targetValue, rebuild);
			targetValue.AssignValue(context, ref result, true, true);
			context.DeallocValue();
		}

		/// <summary>
		/// Reads the condition slot as a logical. If that conversion raises an error, result is
		/// left unset and the error stays in the context. TRUE copies slot 1. FALSE copies slot 2,
		/// or yields FALSE when only two arguments exist, so IF(0, 5) returns FALSE.
		/// </summary>
		protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild) {
			context._calcError = CalcError.None;

			Value conditionalValue = context.GetValue(startIndex); // condition式の最初の結果
			bool conditional = conditionalValue.GetLogical(context, true); // 条件式が true/false のどちらなのかを判定する
			if (context._calcError == CalcError.None) {
				// value_if_true or value_if_false があるのか?
				Value value;
				if (conditional) {
					value = context.GetValue(startIndex + 1); // value_if_true
				}
				else if (ExpressionCount > 2) {
					value = context.GetValue(startIndex + 2); // value_if_false
				}
				else { // value_if_false がない場合は、常に FALSEを返す
					result.SetValue(false);
					return;
				}

				value.CopyTo(result, true); // SpilledAs領域への収まらないエラーの場合を考慮し、ここでチェックはしない
				// When a single-cell formula is being calculated, this carries over whether the
				// chosen branch was evaluated per cell.
				if (context._isCalculatingSingleCellFormula) result.IsSingleCellsEvaluating = value.IsSingleCellsEvaluating;
			}
		}
		#endregion
	}
}
