/*
 * Gets the expression evaluator service, either from a component's site or from a service
 * provider. It turns evaluation problems into neutral results: null, an empty string, a default
 * Length or false. Evaluate is the single call into the service. EvaluateAsString formats its
 * result, and EvaluateAsLength parses that string.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// Evaluates the PropertyGrid expressions (query, themes, report)
	/// </summary>
	internal sealed class ExpressionEvaluator
	{
        #region Private Fields

        /// <summary>
        /// Null when the service could not be found; every public method checks this and returns a
        /// neutral value instead of throwing.
        /// </summary>
        private readonly GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService evaluator;

        #endregion Private Fields

        #region Constructors

        public ExpressionEvaluator(IComponent component)
		{
			// Requires component.Site to be set; a component that is not sited throws
			// NullReferenceException here.
			evaluator = component.Site.GetService(typeof(GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService))
                as GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService;
			Debug.Assert(evaluator != null, "Could not retrieve expression evaluator service");
		}

        public ExpressionEvaluator(IServiceProvider serviceProvider)
        {
            evaluator = serviceProvider.GetService(typeof(GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService))
                as GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService;
            Debug.Assert(evaluator != null, "Could not retrieve expression evaluator service");
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
		/// Gets the evaluated expression
		/// </summary>
		/// <param name="expression">Query or theme expression</param>
		public object Evaluate(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression)
		{
            if (evaluator == null)
				return null;

			// Every exception from the service is swallowed, so callers cannot tell a failed
			// evaluation from one that really produced null.
			try
			{
				return evaluator.Evaluate(expression);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the evaluated expression as string
		/// </summary>
		/// <param name="expression">Query or theme expression</param>
		public string EvaluateAsString(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression)
		{
			if (expression == null)
			{
				Trace.TraceWarning("EvaluateAsString: invalid expression info");
				return string.Empty;
			}

			try
			{
				// A null result becomes an empty string, and the invariant culture keeps number
				// formatting independent of the UI culture; for example, 1.5 gives "1.5".
				return Convert.ToString(Evaluate(expression), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch(InvalidCastException)
			{
				Trace.TraceError("Failed to evaluate string expression");
			}
			return string.Empty;
		}

        /// <summary>
        /// Gets the evaluated expression as length
        /// </summary>
        /// <param name="expression"> Theme expression</param>
        public GrapeCity.QuaveRen.PageReportModel.Length EvaluateAsLength(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression)
        {
            Debug.Assert(expression != null, "EvaluateAsFloat: invalid expression info");
            if (expression == null)
            {
                Trace.TraceWarning("EvaluateAsFloat: invalid expression info");
                return new GrapeCity.QuaveRen.PageReportModel.Length();
            }
            try
            {
                // The value is evaluated to a string and passed to the Length constructor; only
                // InvalidCastException is caught here, so any other exception from parsing reaches
                // the caller.
                return new GrapeCity.QuaveRen.PageReportModel.Length(EvaluateAsString(expression));
            }
            catch (InvalidCastException)
            {
                Trace.TraceError("Failed to evaluate Length expression");
            }

            return new GrapeCity.QuaveRen.PageReportModel.Length();
        }

        /// <summary>
        /// Checks for the correct expression to evaluate
        /// </summary>
        /// <param name="expression">Known expression</param>
        public bool IsValid(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression)
        {
			if (expression == null)
				return false;

            if (evaluator == null)
                return false;

			// Validity is decided entirely by the service; a null expression or a missing service
			// counts as invalid.
			return evaluator.IsValid(expression);
		}

        #endregion Public Methods
    }
}
