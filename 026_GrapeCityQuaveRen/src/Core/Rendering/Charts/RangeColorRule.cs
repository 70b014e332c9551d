/*
 * Builds a color ramp from a start color, an optional middle color and an end color, each
 * evaluated lazily with Green, Yellow and Red as defaults. Once count reaches 2, CreateColors puts
 * Start first and End last and fills the space between them by linear blending.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class RangeColorRule : ColorRule
	{
		private readonly Lazy <Color> startColor;

		private readonly Lazy <Color> middleColor;

		private readonly Lazy <Color> endColor;

		public RangeColorRule(MapColorRangeRule rule, IEnumerable <object> elements, IExpressionEvaluatorService evaluator)
		: base(rule, elements, evaluator)
		{
			startColor = new Lazy <Color>(() => EvaluateColor(rule.StartColor, "Green"));
			middleColor = new Lazy <Color>(() => EvaluateColor(rule.MiddleColor, "Yellow"));
			endColor = new Lazy <Color>(() => EvaluateColor(rule.EndColor, "Red"));
		}

		public Color StartColor
		{
			get
			{
				return startColor.Value;
			}
		}

		public Color MiddleColor
		{
			get
			{
				return middleColor.Value;
			}
		}

		public Color EndColor
		{
			get
			{
				return endColor.Value;
			}
		}

		protected override IEnumerable <Color> CreateColors(int count)
		{
			if (count > 0)
			{
				yield return StartColor;
			}

			// A transparent middle color gives a two-stop ramp. For example, count 5 yields Start,
			// three blends and End.
			if (MiddleColor.IsTransparent())
			{
				if (count > 2)
				{
					foreach (Color color in Interpolate(StartColor, EndColor, count - 1))
					{
						yield return color;
					}
				}
			}
			else
			{
				// With a middle stop the blends are split around it. Count 6 gives Start, two
				// blends, Middle, one blend and End, so the total equals count.
				if (count > 3)
				{
					foreach (Color color in Interpolate(StartColor, MiddleColor, count / 2))
					{
						yield return color;
					}
				}

				if (count > 2)
				{
					yield return MiddleColor;
				}

				if (count > 4)
				{
					foreach (Color color in Interpolate(MiddleColor, EndColor, (count - 1) / 2))
					{
						yield return color;
					}
				}
			}

			if (count > 1)
			{
				yield return EndColor;
			}
		}

		/// <summary>
		/// Yields count-1 colors strictly between start and end by splitting each channel into
		/// count equal steps. For count 2 with R going from 0 to 255, it yields one color with R
		/// 128.
		/// </summary>
		private static IEnumerable <Color> Interpolate(Color start, Color end, int count)
		{
			if (count < 2)
			{
				yield break;
			}

			float stepA = (float)(end.A - start.A) / count;
			float stepR = (float)(end.R - start.R) / count;
			float stepG = (float)(end.G - start.G) / count;
			float stepB = (float)(end.B - start.B) / count;

			for (int i = 1; i < count; i++)
			{
				yield return Color.FromArgb(
					(byte)Math.Round(start.A + i * stepA),
					(byte)Math.Round(start.R + i * stepR),
					(byte)Math.Round(start.G + i * stepG),
					(byte)Math.Round(start.B + i * stepB));
			}
		}
	}
}
