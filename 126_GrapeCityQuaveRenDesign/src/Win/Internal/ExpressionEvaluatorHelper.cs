/*
 * Wraps an optional expression evaluator service, taken from a component's site or a service
 * provider, and turns failures into neutral defaults. Evaluate returns null when the service is
 * absent or throws, EvaluateAsString formats that result with invariant culture, and
 * EvaluateAsLength parses that string into a Length.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal sealed class ExpressionEvaluatorHelper
	{
		#region Fields

		private readonly IExpressionEvaluatorService evaluator;
		#endregion //Fields

		#region Ctor 

		public ExpressionEvaluatorHelper(IComponent component)
		{
			// Site must not be null here; a missing service just leaves evaluator null, which
			// every method checks.
			this.evaluator = component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
		}

		public ExpressionEvaluatorHelper(IServiceProvider serviceProvider)
		{
			this.evaluator = serviceProvider.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
		}

		#endregion //Ctor

		#region Methods

		public object Evaluate(ExpressionInfo expression)
		{
			if (this.evaluator == null)
				return null;
			// Any evaluation exception is swallowed and reported as null.
			try
			{
				return this.evaluator.Evaluate(expression);
			}
			catch (Exception)
			{
			}
			return null;
		}

		public string EvaluateAsString(ExpressionInfo expression)
		{
			if (expression == null)
				return string.Empty;
			try
			{
				// A null evaluation result becomes an empty string through Convert.ToString.
				return Convert.ToString(this.Evaluate(expression), CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
			}
			return string.Empty;
		}

		public Length EvaluateAsLength(ExpressionInfo expression)
		{
			if (expression == null)
				return default(Length);
			try
			{
				// An InvalidCastException yields default(Length); other exceptions reach the
				// caller.
				return new Length(this.EvaluateAsString(expression));
			}
			catch (InvalidCastException)
			{
			}
			return default(Length);
		}

		public bool IsValid(ExpressionInfo expression)
		{
			if (expression == null)
				return false;
			if (this.evaluator == null)
				return false;
			return this.evaluator.IsValid(expression);
		}

		#endregion //Methods
	}
}
