/*
 * Measures text that may span several lines through a render engine, in horizontal or VerticalRL
 * writing mode. measureMultiLineString splits the text on "\n" and handles each line by its
 * overflow mode: it wraps the line through the stored wrap policy, truncates it with an ellipsis,
 * or measures it as it is. It then adds the line sizes along the stacking axis and keeps the
 * largest size across it. The private single-line measurer gives empty strings the thickness of a
 * unit line and zero length, and api is fixed to "dual-engine".
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _MeasureMultiLineStringRenderApi : IMeasureMultiLineStringRenderApi, IRenderApi
	{
		public _MeasureMultiLineStringRenderApi(IStringWrapPolicy wordWrapPolicy)
		{
			this.wordWrapPolicy = wordWrapPolicy;
			this.api = "dual-engine";
		}

		/// <summary>
		/// Each wrapped piece the policy returns for this limit and these separators is paired with
		/// its own measured size.
		/// </summary>
		private System.Collections.Generic.List<ILineStringMetricsResult> buildWrappedMeasureStrings(IRenderEngine renderEngine, IStringWrapPolicy wrapPolicy, string s, double limit,
			System.Collections.Generic.List<string> separators)
		{
			var lineMetricsResults = new System.Collections.Generic.List<ILineStringMetricsResult>();

			foreach (var line in wrapPolicy.buildWrappedStrings(renderEngine, s, limit, separators).lines)
			{
				lineMetricsResults.push(new _LineStringMetricsResult(line, this.measureSingleLineString(renderEngine, line)));
			}

			return lineMetricsResults;
		}

		/// <summary>
		/// Finds the longest prefix that still fits the limit with "…" appended, measuring width in
		/// horizontal mode and height in VerticalRL. limitEllipsisLeft is the accepted prefix
		/// length and limitEllipsisRight is the step tried next; a step that fits is accepted and
		/// the step resets to the remaining length, while a step that fails is divided by 16 (at
		/// least 1). Example with length 100 and a 10-character fit: 100 fails, step 6 fits, 100
		/// fails, step 5 fails, step 1 fits (7), and so on until a step of 1 fails.
		/// </summary>
		private ILineStringMetricsResult generateTruncatedTextByEllipsis(IRenderEngine renderEngine, string s, double limit)
		{
			var vertical = renderEngine.textWritingMode == TextWritingMode.VerticalRL;
			var fullSize = this.measureSingleLineString(renderEngine, s);
			// Text that already fits comes back whole with no ellipsis.
			if ((!vertical && fullSize.width <= limit) || (vertical && fullSize.height <= limit))
			{
				return new _LineStringMetricsResult(s, fullSize);
			}

			double limitEllipsisLeft = 0;
			double limitEllipsisRight = s.Length;
			string result = string.Empty;
			ISize resultSize = new _Size(0, 0);
			var ellipsisStr = "…";
			var extendStr = "..";
			do
			{
				var ss = s.substring(0, limitEllipsisLeft + limitEllipsisRight) + ellipsisStr;
				var lineSize = this.measureSingleLineString(renderEngine, ss);
				if ((!vertical && lineSize.width <= limit) || (vertical && lineSize.height <= limit))
				{
					// The accepted prefix grows, and the next try aims at the full remaining
					// length; when the prefix reaches s.Length the step becomes 0 and the loop
					// ends.
					limitEllipsisLeft += limitEllipsisRight;
					//next round
					limitEllipsisRight = s.Length - limitEllipsisLeft;
					result = ss;
					resultSize = lineSize;
				}
				else
				{
					// When a one-character step fails, no longer prefix can fit, so the search
					// stops.
					if (limitEllipsisRight == 1)
					{
						break;
					}
					else if (limitEllipsisRight > 0)
					{
						limitEllipsisRight = (int)(limitEllipsisRight / 16);
						if (limitEllipsisRight < 1)
						{
							limitEllipsisRight = 1;
						}
						continue;
					}

					break;
				}
			} while (limitEllipsisRight > 0);

			// No prefix was accepted, so this tries ever shorter fallbacks: one character plus
			// "…", then "…", then "..", then ".", and last an empty string with zero width and the
			// height from the "." measurement.
			if (limitEllipsisLeft <= 0)
			{
				limitEllipsisLeft = 1;
				var lineSize = this.measureSingleLineString(renderEngine, s.substring(0, limitEllipsisLeft) + ellipsisStr);
				if ((!vertical && lineSize.width <= limit) || (vertical && lineSize.height <= limit))
				{
					return new _LineStringMetricsResult(s.substring(0, limitEllipsisLeft) + ellipsisStr, lineSize);
				}

				{
					lineSize = this.measureSingleLineString(renderEngine, ellipsisStr);
					if ((!vertical && lineSize.width <= limit) || (vertical && lineSize.height <= limit))
						return new _LineStringMetricsResult(ellipsisStr, lineSize);
				}

				{
					lineSize = this.measureSingleLineString(renderEngine, extendStr);
					if ((!vertical && lineSize.width <= limit) || (vertical && lineSize.height <= limit))
						return new _LineStringMetricsResult(extendStr, lineSize);
				}

				{
					lineSize = this.measureSingleLineString(renderEngine, ".");
					if ((!vertical && lineSize.width <= limit) || (vertical && lineSize.height <= limit))
						return new _LineStringMetricsResult(".", lineSize);
				}

				return new _LineStringMetricsResult("", new _Size(0, lineSize.height));
			}

			return new _LineStringMetricsResult(result, resultSize);
		}

		/// <summary>
		/// For an empty string, "1" is measured and the extent along the writing direction is set
		/// to zero, so an empty line keeps its line thickness but has no length.
		/// </summary>
		private ISize measureSingleLineString(IRenderEngine renderEngine, string s)
		{
			if (s.Length <= 0)
			{
				var unitSize = renderEngine.measureString("1");
				var vertical = renderEngine.textWritingMode == TextWritingMode.VerticalRL;
				if (vertical)
				{
					unitSize.height = 0;
				}
				else
				{
					unitSize.width = 0;
				}

				return unitSize;
			}


			return renderEngine.measureString(s);
		}

		/// <summary>
		/// Set only by the constructor and used for TextOverflow.wrap.
		/// </summary>
		private IStringWrapPolicy _wordWrapPolicy;

		public IStringWrapPolicy wordWrapPolicy
		{
			get { return this._wordWrapPolicy; }
			private set { this._wordWrapPolicy = value; }
		}

		/// <summary>
		/// Null text gives no lines and a 0x0 size, and empty text gives one empty line; lines are
		/// split only on "\n", so any "\r" stays in the line text.
		/// </summary>
		public IMultiLineStringMetricsResult measureMultiLineString(IRenderEngine renderEngine, string s, double limit, TextOverflow overflow,
			System.Collections.Generic.List<string> separators)
		{
			if (s == null)
			{
				return new _MultiLineStringMetricsResult(new System.Collections.Generic.List<ILineStringMetricsResult>(), new _Size(0, 0));
			}

			var vertical = renderEngine.textWritingMode == TextWritingMode.VerticalRL;

			if (s.Length <= 0)
			{
				var result = new _LineStringMetricsResult("", this.measureSingleLineString(renderEngine, ""));
				return new _MultiLineStringMetricsResult(new System.Collections.Generic.List<ILineStringMetricsResult>() { result }, result.size);
			}

			var multiLineStringMetricsResult =
				new _MultiLineStringMetricsResult(new System.Collections.Generic.List<ILineStringMetricsResult>(), new _Size(0, 0));
			foreach (var rawLine in s.split("\n"))
			{
				var line = rawLine;

				if (overflow == TextOverflow.wrap)
				{
					// A wrapped source line adds each of its wrapped pieces as a separate line
					// result.
					multiLineStringMetricsResult.lineMetricsResults.push(this
						.buildWrappedMeasureStrings(renderEngine, this.wordWrapPolicy, line, limit, separators).ToArray());
				}
				else if (overflow == TextOverflow.truncate)
				{
					multiLineStringMetricsResult.lineMetricsResults.push(this.generateTruncatedTextByEllipsis(renderEngine, line, limit));
				}
				else
				{
					// Any other overflow value measures the line as it is, so the line can exceed
					// limit.
					multiLineStringMetricsResult.lineMetricsResults.push(new _LineStringMetricsResult(line, this.measureSingleLineString(renderEngine, line)));
				}
			}

			// Horizontal lines stack downward: heights add and the width is that of the widest
			// line. Lines of 40x12 and 70x12 give 70x24. Vertical mode swaps the roles.
			foreach (var item in multiLineStringMetricsResult.lineMetricsResults)
			{
				if (vertical)
				{
					multiLineStringMetricsResult.size.width += item.size.width;
					if (multiLineStringMetricsResult.size.height < item.size.height) multiLineStringMetricsResult.size.height = item.size.height;
				}
				else
				{
					multiLineStringMetricsResult.size.height += item.size.height;
					if (multiLineStringMetricsResult.size.width < item.size.width) multiLineStringMetricsResult.size.width = item.size.width;
				}
			}

			return multiLineStringMetricsResult;
		}

		/// <summary>
		/// Set to "dual-engine" by the constructor and read through api.
		/// </summary>
		private string _api;

		public string api
		{
			get { return this._api; }
			private set { this._api = value; }
		}
	}
}
