/*
 * Shrinks a text box's font until its text fits. TryShrinking first measures at the original size
 * and returns at once if that fits. Otherwise it builds a shared context and picks a linear or a
 * bisecting search. Both searches measure each trial size through MeasureStep, which gives a
 * TextboxProxy the trial font size. The iteration count is stored for a layout testing service
 * when one is present.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Layout
{
	internal class TextShrinker
	{
		#region Shrinking
		internal static ShrinkResult TryShrinking(
			LayoutScope scope,
			int width, int height, int linesCount,
			ITextContentRange originalContent,
			string text)
		{
			var measuringRange = originalContent;
			var adjustedTextMetrics = measuringRange.Measure( text, width, height, height, scope.DeviceCaps,
				scope.TextMetricsProvider, ignorePadding: false );

			// Fitting means the provider fitted the text, the height stays within the box and at
			// least linesCount lines were filled.
			if( adjustedTextMetrics.Fitted && adjustedTextMetrics.Height <= height && adjustedTextMetrics.LinesFilled >= linesCount )
			{
				return new ShrinkResult( measuringRange, adjustedTextMetrics, 0 );
			}

			// Linear search is chosen when over 40% of the characters already fit. For example, 50
			// of 100 characters gives 0.5.
			var quickShrink = (float)adjustedTextMetrics.CharactersFitted / measuringRange.Text.Length > 0.4f;
			// This cast throws when the owner is not an ITextBox.
			var textBox = (ITextBox)measuringRange.Owner;
			var style = textBox.Style;
			if( style is null )
				return default;

			var fontSize = style.FontSize.ToPoints();
			var expressionEvaluator = (IExpressionEvaluatorService)textBox.GetService( typeof( IExpressionEvaluatorService ) );
			var ctx = new TextShrinkingContext
			{
				Caps = scope.DeviceCaps,
				TextMetricsProvider = scope.TextMetricsProvider,
				ExpressionEvaluator = expressionEvaluator,
				LinesCount = linesCount,
				OriginalFontSize = fontSize,
				Size = new SizeF( width, height ),
				TextBox = textBox,
			};
			// Linear stepping is also used for text that cannot wrap.
			var result = quickShrink || !measuringRange.CanWrap() ? ShrinkToFitLinear( ctx, measuringRange, text ) : ShrinkToFitBisect( ctx, measuringRange, text );
			StoreDebugInfo( textBox, result.IterationsCount );
			return result;
		}

		/// <summary>
		/// Records the count under the box name only when a testing service exists and its Dump
		/// holds a "ShrinkToFitMeasurings" dictionary of string to int.
		/// </summary>
		private static void StoreDebugInfo(ITextBox textBox, int count)
		{
			if( !( textBox.GetService( typeof( ILayoutTestingService ) ) is ILayoutTestingService testingService ) )
				return;

			if( !testingService.Dump.TryGetValue( "ShrinkToFitMeasurings", out var measuringsAsObject ) )
				return;

			if( measuringsAsObject is IDictionary<string, int> measurings )
				measurings[ textBox.Name ] = count;
		}

		private class TextShrinkingContext
		{
			public Drawing.ITextMetricsProvider TextMetricsProvider { get; set; }
			public IExpressionEvaluatorService ExpressionEvaluator { get; set; }
			public ITextBox TextBox { get; set; }
			public DeviceCaps Caps { get; set; }
			public SizeF Size { get; set; }
			public int LinesCount { get; set; }
			public float OriginalFontSize { get; set; }
		}
		internal struct ShrinkResult
		{
			public readonly ITextContentRange ContentRange;
			public readonly TextMetrics TextMetrics;
			public readonly int IterationsCount;

			public ShrinkResult(ITextContentRange contentRange, TextMetrics textMetrics, int iterationsCount)
				: this()
			{
				ContentRange = contentRange;
				TextMetrics = textMetrics;
				IterationsCount = iterationsCount;
			}
		}

		/// <summary>
		/// Measures the content at one trial font size against the context size. It uses a proxy of
		/// the box and a range with scale 1, and the returned iteration count is always 0.
		/// </summary>
		private static ShrinkResult MeasureStep(
			TextShrinkingContext ctx,
			float fontSize,
			ITextContentRange content,
			string text)
		{
			var textBox = new TextboxProxy( ctx.TextBox, ctx.ExpressionEvaluator );
			textBox.SetFontSizePoints( fontSize );
			var measuringRange = new TextContentRange( textBox, content.Width, content.Height, content.HorizontalOffset, content.StartPosition, content.EndPosition, false, 1f );
			var adjustedTextMetrics = measuringRange.Measure( text, ctx.Size.Width, ctx.Size.Height, ctx.Size.Height, ctx.Caps, ctx.TextMetricsProvider, ignorePadding: false );
			return new ShrinkResult( measuringRange, adjustedTextMetrics, 0 );
		}

		/// <summary>
		/// Steps down 0.5 pt from the original size until the text fits or the size reaches 1. For
		/// example, 10 pt takes at most 18 steps, ending at 1.0. If nothing fits, the last
		/// measurement is returned.
		/// </summary>
		private static ShrinkResult ShrinkToFitLinear(
			TextShrinkingContext ctx,
			ITextContentRange originalContent,
			string content)
		{
			var fontSize = ctx.OriginalFontSize;
			var measuringRange = new TextContentRange( (ITextItem)ctx.TextBox, originalContent.Width, originalContent.Height,
				originalContent.HorizontalOffset, originalContent.StartPosition, originalContent.EndPosition, false, 1f );

			var result = new ShrinkResult( measuringRange, default, 0 );
			var iterations = 0;
			while( fontSize > 1f )
			{
				iterations++;
				fontSize -= 0.5f;

				result = MeasureStep( ctx, fontSize, measuringRange, content );
				if( result.TextMetrics.Fitted && result.TextMetrics.Height <= ctx.Size.Height && result.TextMetrics.LinesFilled >= ctx.LinesCount )
				{
					break;
				}
			}


			return new ShrinkResult( result.ContentRange, result.TextMetrics, iterations );
		}

		/// <summary>
		/// Bisects the font size between 0.5 and the original size, judging only the Fitted flag,
		/// not the height or line count. A fitting size becomes the lower bound and a failing one
		/// the upper bound. For example, with 12 pt: 6.25 fits, then 9.125 fails, then 7.6875 is
		/// tried. The search stops once the interval is at most 0.5 and the last trial fitted, or
		/// when the upper bound drops below 1.
		/// </summary>
		private static ShrinkResult ShrinkToFitBisect(
			TextShrinkingContext ctx,
			ITextContentRange content,
			string text)
		{
			var fontSize = ctx.OriginalFontSize;
			// The result at full size gives a fallback range if the loop never runs.
			var overflowAreaNode = MeasureStep( ctx, fontSize, content, text ).ContentRange;

			var lastResult = new ShrinkResult( overflowAreaNode, default, 0 );

			var LeftMargin = 0.5f;
			var RightBorder = fontSize;
			var rightBorderFitted = false;
			var res = 0;
			while( ( RightBorder - LeftMargin > 0.5f || !rightBorderFitted ) && RightBorder >= 1f )
			{
				fontSize = ( LeftMargin + RightBorder ) / 2.0f;
				// Trial sizes below 1 are measured at 1.
				lastResult = MeasureStep( ctx, Math.Max( 1, fontSize ), content, text );
				rightBorderFitted = lastResult.TextMetrics.Fitted;
				if( rightBorderFitted )
					LeftMargin = fontSize;
				else
					RightBorder = fontSize;
				res++;
			}

			return new ShrinkResult( lastResult.ContentRange, lastResult.TextMetrics, res );
		}

		#endregion
	}
}
