/*
 * Evaluates report expressions through an expression evaluation service taken from a component's
 * site or a service provider. A missing service or a failed evaluation yields null, and the string
 * and length helpers turn null input into an empty string or a default Length.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using Expressions = GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design
{
	internal sealed class ExpressionEvaluator
	{
		private readonly IExpressionEvaluatorService evaluator;

		public ExpressionEvaluator(IComponent component)
		{
			this.evaluator = component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
		}

		public ExpressionEvaluator(IServiceProvider serviceProvider)
		{
			this.evaluator = serviceProvider.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
		}

		/// <summary>
		/// Any exception from the service is swallowed and reported as null, the same as having no
		/// service.
		/// </summary>
		public object Evaluate(ExpressionInfo expression)
		{
			if (this.evaluator == null)
				return null;
			try
			{
				return this.evaluator.Evaluate(expression);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public string EvaluateAsString(ExpressionInfo expression)
		{
			if (expression == null)
				return string.Empty;
			try
			{
				// Convert.ToString turns a null result into an empty string, so a failed
				// evaluation reads as "".
				return Convert.ToString(this.Evaluate(expression), CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
			}
			return string.Empty;
		}

		/// <summary>
		/// The evaluated text is parsed into a Length; a null expression or an InvalidCastException
		/// gives a default Length.
		/// </summary>
		public Length EvaluateAsLength(ExpressionInfo expression)
		{
			if (expression == null)
				return new Length();
			try
			{
				return new Length(this.EvaluateAsString(expression));
			}
			catch (InvalidCastException)
			{
			}
			return new Length();
		}

		/// <summary>
		/// A null expression or a missing service counts as invalid.
		/// </summary>
		public bool IsValid(ExpressionInfo expression)
		{
			if (expression == null)
				return false;
			if (this.evaluator == null)
				return false;
			return evaluator.IsValid(expression);
		}
	}
}
