/*
 * Produces the string values a MapRule<string> needs from a color rule. Subclasses produce colors
 * through CreateColors, and CreateValues turns each one into an RGB string. Subclasses read their
 * color expressions through EvaluateColor, which evaluates the expression to a string and converts
 * it with ToColor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class ColorRule : MapRule <string>
	{
		private readonly Lazy <bool> showInColorScale;

		private IExpressionEvaluatorService evaluatorService;

		protected abstract IEnumerable <Color> CreateColors(int count);

		protected ColorRule(MapColorRule rule, IEnumerable <object> elements, IExpressionEvaluatorService evaluator)
		: base(rule, elements, evaluator)
		{
			Evaluator = evaluator;
			// The evaluation waits until ShowInColorScale is first read, and the result is then
			// cached. False is the default given to the evaluator.
			showInColorScale = new Lazy <bool>(() => evaluator.Evaluate(rule.ShowInColorScale, false));
		}

		protected IExpressionEvaluatorService Evaluator
		{
			get
			{
				return evaluatorService;
			}

			private set
			{
				evaluatorService = value;
			}
		}

		public bool ShowInColorScale
		{
			get
			{
				return showInColorScale.Value;
			}
		}

		protected Color EvaluateColor(ExpressionInfo exp, string defVal)
		{
			return Evaluator.Evaluate <string>(exp, defVal).ToColor();
		}

		/// <summary>
		/// The number of values equals the number of colors the subclass yields, which can be fewer
		/// than count.
		/// </summary>
		protected override IEnumerable <string> CreateValues(int count)
		{
			return CreateColors(count).Select(
				x => x.ToRgbString());
		}
	}
}
