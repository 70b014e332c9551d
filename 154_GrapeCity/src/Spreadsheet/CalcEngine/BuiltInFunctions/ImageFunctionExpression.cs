/*
 * Builds a WebImage from a source URL, optional alternate text, a sizing mode and, for custom
 * sizing, a height and width, then stores it in result as a custom value. The image is anchored to
 * the worksheet cell being evaluated, shifted by the array offsets so each cell of an array result
 * gets its own position. Invalid sizing or sizes give #VALUE!, and evaluation outside a
 * SpreadEvaluationContext gives CalcError.Blocked.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions {
	internal sealed class ImageFunctionExpression : MultiArgumentsFunctionExpression2 {
		public ImageFunctionExpression(GrapeCity.CalcEngine.Function function, GrapeCity.CalcEngine.Expression[] args)
			: base(function, args) {
		}

		protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild) {
			if(context is SpreadEvaluationContext spreadContext) {
				var sourceValue = context.GetValue(startIndex);
				var sourceUrl = ((PrimitiveValue)sourceValue).GetText(context, true);
				var expressionCount = ExpressionCount;
				var image = new WebImage(sourceUrl, spreadContext._contextRefSource as Worksheet, spreadContext._contextRow + spreadContext._arrayRowOffset, spreadContext._contextColumn + spreadContext._arrayColumnOffset);
				if(expressionCount > 1) {
					sourceValue = context.GetValue(startIndex + 1);
					image.AlternateText = ((PrimitiveValue)sourceValue).GetText(context, true);
					if(expressionCount > 2) {
						sourceValue = context.GetValue(startIndex + 2);
						var sizing = context.CastToInt(((PrimitiveValue)sourceValue).GetNumber(context, true));
						// The sizing number is cast to int and must lie from 0 up to the value of
						// SizingMode.Custom inclusive.
						if(sizing < 0 || sizing > (int)SizingMode.Custom) {
							goto error;
						}
						image.Sizing = (SizingMode)sizing;
						if(expressionCount > 3) {
							// A height is allowed only when a width follows and sizing is Custom.
							// Exactly four arguments, or sizes given with another mode, give
							// #VALUE!, and so do Empty or non-positive sizes.
							if(expressionCount != 4 && image.Sizing == SizingMode.Custom) {
								sourceValue = context.GetValue(startIndex + 3);
								if(((PrimitiveValue)sourceValue)._valueType == ValueType.Empty) {
									goto error;
								}
								image.Height = ((PrimitiveValue)sourceValue).GetNumber(context, true);
								if(image.Height <= 0) {
									goto error;
								}
								sourceValue = context.GetValue(startIndex + 4);
								if(((PrimitiveValue)sourceValue)._valueType == ValueType.Empty) {
									goto error;
								}
								image.Width = ((PrimitiveValue)sourceValue).GetNumber(context, true);
								if(image.Width <= 0) {
									goto error;
								}
							} else {
								goto error;
							}
						}
					}
				}
				// Custom sizing succeeds only when Width and Height are both positive; every other
				// mode is stored as is.
				if(image.Sizing != SizingMode.Custom || (image.Width > 0 && image.Height > 0)) {
					((PrimitiveValue)result).SetCustomValue(image);
					return;
				}
			error:
				context.Error = CalcError.Value;
				return;
			}
			// Contexts other than SpreadEvaluationContext cannot place an image on a sheet cell,
			// so they get CalcError.Blocked.
			context.Error = CalcError.Blocked;
		}
	}
}
