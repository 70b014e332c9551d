/*
 * Uses a list of colors written in the rule itself. Each MapCustomColors expression is evaluated
 * once, on first use, with no default color, and CreateColors hands out the first count of them in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class CustomColorRule : ColorRule
	{
		private readonly Lazy <IItemCollection <Color>> customColors;

		public CustomColorRule(MapCustomColorRule rule, IEnumerable <object> elements, IExpressionEvaluatorService evaluator)
		: base(rule, elements, evaluator)
		{
			customColors = new Lazy <IItemCollection <Color>>(
				() => rule.MapCustomColors.Select(x => EvaluateColor(x, null)).ToItemCollection());
		}

		public IItemCollection <Color> CustomColors
		{
			get
			{
				return customColors.Value;
			}
		}

		/// <summary>
		/// Returns fewer than count colors when the list is shorter, and none when count is zero or
		/// less.
		/// </summary>
		protected override IEnumerable <Color> CreateColors(int count)
		{
			return CustomColors.Take(count);
		}
	}
}
