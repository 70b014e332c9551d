using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class TextShrinker
	{
		#region Auxiliary data types 

		/// <summary>
		/// Holds a content range and corresponding text metrics information.
		/// </summary>
		internal struct ShrinkResult
		{
			/// <summary>
			/// Content range.
			/// </summary>
			public readonly ITextContentRange ContentRange;

			/// <summary>
			/// Text metrics information.
			/// </summary>
			public readonly TextMeasurement TextMetrics;

			/// <summary>
			/// Number of attempts to find a good content range. 
			/// Useful for diagnostics and performance testing.
			/// </summary>
			public readonly int IterationsCount;

			public ShrinkResult(ITextContentRange contentRange, TextMeasurement textMetrics, int iterationsCount)
			{
				this.ContentRange = contentRange;
				this.TextMetrics = textMetrics;
				this.IterationsCount = iterationsCount;
			}
		}

		/// <summary>
		/// Bundles objects/services which were frequently used in text metrics measurement. 
		/// </summary>
		/// <remarks>
		/// Bundling allows to reduce code size and consume less memory, since method parameters are derived from single aggregate object.
		/// </remarks>
		private class ShrinkContext
		{
			public ITextMetricsProvider TextMetricsProvider { get; set; }

			public IExpressionEvaluatorService ExpressionEvaluator { get; set; }

			public ITextBox TextBox { get; set; }

			public TextCapabilities Caps { get; set; }

			public System.Drawing.SizeF Size { get; set; }

			public int LinesCount { get; set; }

			public float OriginalFontSize { get; set; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Measures text.
		/// </summary>
		/// <param name="scope">Page measuring scope. Provides access to device settings and corresponding text metrics provider.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="linesCount">Maximum lines count.</param>
		/// <param name="originalContent">Content range.</param>
		/// <param name="text">Text to be measured.</param>
		/// <returns>The result of measuring.</returns>
		internal static ShrinkResult ShrinkToFit(RenderContext3 scope, int width, int height, int linesCount,
				  ITextContentRange originalContent, string text)
		{
			var content = originalContent;
			var metrics = TextRangeExtensions.Measure(content, text, width, height, height, scope.DeviceCaps, scope.TextMetricsProvider, false);

			if (TextMeasurementExtensions.IsFailed(metrics))
				return new ShrinkResult(content, metrics, 0);

			// Text that already fits the box and fills at least linesCount lines is kept as is,
			// with zero iterations recorded.
			if (metrics.Fitted && metrics.Height <= height && metrics.LinesFilled >= linesCount)
				return new ShrinkResult(content, metrics, iterationsCount: 0);

			// Above 40% of the characters fitting, the answer is likely near the original size, so
			// the half-point stepwise search is chosen; text that cannot wrap also takes it.
			var cond = (float)metrics.CharactersFitted / (float)content.Text.Length > 0.4f;
			var textBox = (ITextBox)content.Owner;
			var style = textBox.Style;
			// Without a style there is no font size to shrink, so a default result with a null
			// range is returned.
			if (style == null)
				return default(ShrinkResult);
			var fontSize = style.FontSize.ToPoints();
			var exprsrvc = (IExpressionEvaluatorService)textBox.GetService(typeof(IExpressionEvaluatorService));

			var data = new ShrinkContext
			{
				Caps = scope.DeviceCaps,
				TextMetricsProvider = scope.TextMetricsProvider,
				ExpressionEvaluator = exprsrvc,
				LinesCount = linesCount,
				OriginalFontSize = fontSize,
				Size = new System.Drawing.SizeF(width, height),
				TextBox = textBox
			};

			// For example, 50 of 100 characters fitted gives 0.5, above 0.4, so the stepwise
			// search runs from the original font size downward.
			var result = cond || !TextRangeExtensions.CanWrap(content)
				? PerformFastIterativeBoundingOfFontSize(data, content, text)
				: PerformFullBoundingOfFontSize(data, content, text);

			// Runs after either search so the diagnostic dump holds the iteration count of the
			// search actually used.
			SaveMeasuringsCount(textBox, result.IterationsCount);
			return result;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Saves count of measurement attempts to dump for diagnostics purpose.
		/// </summary>
		/// <param name="textBox">The source text box to find corresponding diagnostic information.</param>
		/// <param name="count">The count of iterations of measurement attempts.</param>
		private static void SaveMeasuringsCount(ITextBox textBox, int count)
		{
			var context = textBox.GetService(typeof(ShrinkStateService)) as ShrinkStateService;
			if (context == null)
				return;
			object obj;
			// Counting happens only when the dump already holds a "ShrinkToFitMeasurings" entry;
			// nothing is created here.
			if (!context.Dump.TryGetValue("ShrinkToFitMeasurings", out obj))
				return;
			var measuringCounter = obj as IDictionary<string, int>;
			if (measuringCounter != null)
				measuringCounter[textBox.Name] = count;
		}

		/// <summary>
		/// Measures text with specified font size.
		/// </summary>
		/// <param name="ctx">Context with all required data.</param>
		/// <param name="fontSize">The font size.</param>
		/// <param name="content">Content range.</param>
		/// <param name="text">Text to be measured.</param>
		/// <returns>The result of measuring.</returns>
		private static ShrinkResult Measure(ShrinkContext ctx, float fontSize, ITextContentRange content, string text)
		{
			// Each measurement uses a proxy carrying the trial font size, so the text box's own
			// style is left unchanged.
			var proxy = new TextboxProxy(ctx.TextBox, ctx.ExpressionEvaluator);
			proxy.SetFontSizePoints(fontSize);
			var cnt = new OffsetTextRange(proxy, content.Width, content.Height, content.HorizontalOffset, content.StartPosition, content.EndPosition, false, 1.0f);
			var metrics = TextRangeExtensions.Measure(cnt, text, ctx.Size.Width, ctx.Size.Height, ctx.Size.Height, ctx.Caps, ctx.TextMetricsProvider, false);
			return new ShrinkResult(cnt, metrics, 0);
		}

		/// <summary>
		/// Performs suboptimal linear search of font size.
		/// </summary>
		/// <param name="ctx">Context with all required data.</param>
		/// <param name="originalContent">Content range.</param>
		/// <param name="text">Text to be measured.</param>
		/// <returns>The result of measuring.</returns>
		private static ShrinkResult PerformFastIterativeBoundingOfFontSize(ShrinkContext ctx, ITextContentRange originalContent, string text)
		{
			var fontSize = ctx.OriginalFontSize;
			ITextContentRange contentRangeIter = new OffsetTextRange(ctx.TextBox, originalContent.Width, originalContent.Height, originalContent.HorizontalOffset,
							originalContent.StartPosition, originalContent.EndPosition, false, 1.0f);
			var resultItem = new ShrinkResult(contentRangeIter, default(TextMeasurement), 0);
			var count = 0;
			// Steps down by 0.5 point per pass; from 10 points the trials are 9.5, 9.0, and so on,
			// and the loop ends after the trial at 1 point even if nothing fits.
			while (fontSize > 1f)
			{
				count++;
				fontSize -= 0.5f;
				resultItem = Measure(ctx, fontSize, contentRangeIter, text);
				// A failed measurement stops the search and is returned as the result.
				if (TextMeasurementExtensions.IsFailed(resultItem.TextMetrics))
					break;
				if (resultItem.TextMetrics.Fitted
					&& resultItem.TextMetrics.Height <= ctx.Size.Height
					&& resultItem.TextMetrics.LinesFilled >= ctx.LinesCount)
					break;
			}
			return new ShrinkResult(resultItem.ContentRange, resultItem.TextMetrics, count);
		}

		/// <summary>
		/// Performs optimal bisection search of font size.
		/// </summary>
		/// <param name="ctx">Context with all required data.</param>
		/// <param name="content">Content range.</param>
		/// <param name="text">Text to be measured.</param>
		/// <returns>The result of measuring.</returns>
		private static ShrinkResult PerformFullBoundingOfFontSize(ShrinkContext ctx, ITextContentRange content, string text)
		{
			var fontSize = ctx.OriginalFontSize;
			var contentRangeIter = Measure(ctx, fontSize, content, text).ContentRange;

			var item = new ShrinkResult(contentRangeIter, default(TextMeasurement), 0);
			// The interval [left, right] narrows around the largest size that still fits; left
			// holds a fitting size and right a size that does not.
			var left = 0.5f;
			var right = fontSize;
			var stop = false;
			var count = 0;

			// Continues until the interval is 0.5 point or narrower and the last trial fitted, or
			// until right drops below 1 point.
			while ((right - left > 0.5f || !stop) && right >= 1f)
			{
				// For example, starting from 12, the trials are 6.25, then 9.125 if 6.25 fitted,
				// or 3.375 if it did not.
				fontSize = (left + right) / 2;
				// Trial sizes below 1 point are measured at 1 point, while the midpoint itself is
				// kept for narrowing.
				item = Measure(ctx, Math.Max(1.0f, fontSize), content, text);
				if (TextMeasurementExtensions.IsFailed(item.TextMetrics)) break;
				// Only Fitted is tested here, not height or line count as in the stepwise search.
				stop = item.TextMetrics.Fitted;
				if (stop)
				{
					left = fontSize;
				}
				else
					right = fontSize;
				count++;
			}
			return new ShrinkResult(item.ContentRange, item.TextMetrics, count);
		}

		#endregion
	}
}
