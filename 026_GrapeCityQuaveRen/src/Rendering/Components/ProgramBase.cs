#region Using directives

using System;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using IDynamicObject = GrapeCity.Enterprise.Data.Expressions.Evaluation.IDynamicObject;
using Content = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

#endregion

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Base class for all ReportItem render component programs.
	/// </summary>
	public abstract class ProgramBase : IProgram
	{

		/// <summary>
		/// Provides methods for program instantiation.
		/// </summary>
		/// <param name="services">See <see cref="Services" /> property.</param>
		/// <param name="dataContent">See <see cref="DataContent" /> property.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="services" /> is null.</exception>
		protected ProgramBase(IProgramServices services, Content dataContent)
		{
			if (services == null)
				throw new ArgumentNullException("services");
			Services = services;
			DataContent = dataContent;
			// A program starts static and turns dynamic only when CompileExpression meets a
			// non-constant expression.
			IsStatic = true;
		}


		/// <summary>
		/// Provides services for program methods.
		/// </summary>
		public IProgramServices Services { get; private set; }

		/// <summary>
		/// Data content used by the program instance.
		/// </summary>
		public Content DataContent { get; private set; }

		/// <summary>
		/// Gets the service for extending a component or for obtaining report rendering
		/// related services.
		/// </summary>
		/// <value>The report rendering context.</value>
		public IReportRenderingContext RenderingContext
		{
			get { return Services.RenderingContext; }
		}

		/// <summary>
		/// Gets the report being rendered.
		/// </summary>
		public IReport Report
		{
			get { return Services.Report; }
		}

		/// <summary>
		/// Gets value that indicates if the render component is static.
		/// </summary>
		/// <remarks>The Report Item render component is static if all its properties  are static.</remarks>
		public bool IsStatic { get; protected set; }

		/// <summary>
		/// Gets a value that indicates whether the program needs rendering services.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The value is set to true if some property is complex expression 
		/// that blocks pre-rendering.
		/// For example expression that uses parameters, fields, globals, variables, 
		/// user functions (regular expression that refers to a group 
		/// or to all the data is evaluated during preRendering).
		/// </para>
		/// <para>
		/// The pre-rendering phase will consider to skip the child components 
		/// if the RequiresRenderingServices property returns false. Otherwise the 
		/// component corresponding to the current program instance gets in force.
		/// </para>
		/// </remarks>
		public virtual bool RequiresRenderingServices { get; protected set; }

		/// <summary>
		/// Creates a new <see cref="EvalFunc{T}"/> corresponding to
		/// given <paramref name="expression"/> and with return type as <typeparamref name="T"/>.
		/// </summary>
		/// <typeparam name="T">Evaluation return type</typeparam>
		/// <param name="expression">Expression to be compiled.</param>
		/// <param name="defval">Default value for evaluation.</param>
		/// <param name="disableCache">Value that indicates whether to cache evaluate function.</param>
		/// <param name="convert">Optional conversion function applied to value
		/// of type <typeparamref name="T"/> after its construction.</param>
		/// <returns>Evaluation function.</returns>
		public EvalFunc<T> CompileExpression<T>(ExpressionInfo expression, T defval = default(T), bool disableCache = false, Func<T, T> convert = null)
		{
			// A missing expression always yields the default value and leaves IsStatic and
			// RequiresRenderingServices unchanged.
			if (expression == null)
				return EvalFuncFactory.New<T>(defval);
			// A literal empty string is mapped to the shared EmptyString instance so it takes the
			// constant path.
			if (expression.Expression == "\"\"")
				expression = ExpressionInfo.EmptyString;
			// Constants are evaluated once here; the returned function only hands back that stored
			// value.
			if (expression.IsConstant)
				return CompileConst(Services.ConstEvaluator, expression, defval, convert);
			// Other expressions get the convert function applied to each evaluated value.
			if (convert != null)
			{
				var func = CompileExpression(expression, defval, disableCache);
				return EvalFuncFactory.New<T>(new EvalLambda<T>(scope => convert(func.Invoke(scope))));
			}

			IsStatic = false;
			var hasDataTimeRefs = expression.HasDataTimeRefs();
			// A theme expression needs rendering services only when more than one theme exists or
			// when it also reads data at run time.
			var requireRenderServices = expression.IsThemeExpression() && (Services.ThemeCount > 1 || hasDataTimeRefs);
			requireRenderServices |= expression.IsPageLevelExpression() || expression.HasMeReferences() ||
				expression.HasDocumentMapReferences() || expression.HasCumulativeExpressions();
			// OR-ed in, so one dynamic property is enough to keep the flag set for the whole
			// program.
			RequiresRenderingServices |= requireRenderServices;
			// Without rendering services, an expression that is just a field reference reads the
			// field by index and skips evaluation.
			if (!requireRenderServices)
			{
				// try find field
				var i = DataContent.IndexOfField(expression);
				if (i >= 0)
					return EvalFuncFactory.New<T>(new EvalLambda<T>((IDataScopeInternal scope) => scope.Scope.IsEmpty ? ValueConverter.ChangeType<T>(null, defval) : scope.GetFieldValue(i).ChangeType<T>(defval)));
				// otherwise we cannot take value right from data set but can use expression evaluation
				return CompileExpr(expression, defval);
			}

			// Expressions that read data at run time go through the hybrid path so field
			// references become index lookups.
			return hasDataTimeRefs ? CompileHybridExpr(expression, defval) : CompileExpr(expression, defval);
		}

		/// <summary>
		/// Evaluates the <paramref name="expression"/> with given 
		/// default value <paramref name="defval"/> and optionally 
		/// applies <paramref name="convert"/> function before returning the result.
		/// </summary>
		/// <typeparam name="T">Evaluation return type</typeparam>
		/// <param name="expression">Expression to be evaluated.</param>
		/// <param name="defval">Default value for evaluation.</param>
		/// <param name="convert">Optional conversion function applied to value
		/// of type <typeparamref name="T"/> after its construction.</param>
		/// <returns>
		/// Evaluation result.
		/// </returns>
		protected T EvalConst<T>(ExpressionInfo expression, T defval, Func<T, T> convert = null)
		{
			// Unlike CompileExpression this evaluates at once and does not change IsStatic or
			// RequiresRenderingServices.
			var result = Services.ConstEvaluator.Evaluate(expression).ChangeType<T>(defval);
			if (convert == null)
				return result;
			return convert(result);
		}

		/// <summary>
		/// Evaluation context that sends the internal field function to indexed field reads and
		/// passes every other name and call on to the scope's own context.
		/// </summary>
		private class HybridContext : IExpressionContext, IDynamicObject
		{
			private readonly IDataScopeInternal _original;
			public HybridContext(IDataScopeInternal original)
			{
				_original = original;
			}

			public object GetValue(string name)
			{
				return _original.EvaluationContext.GetValue(name);
			}

			public object Invoke(string name, object[] args)
			{
				// This name must match the function name that CompileHybridExpr puts in place of
				// field references.
				if (name == "$hyf3d")
					return _original.GetFieldValue((int)args[0]);
				return _original.EvaluationContext.Invoke(name, args);
			}

			public CultureInfo Culture => _original.EvaluationContext.Culture;
		}

		private EvalFunc<T> CompileHybridExpr<T>(ExpressionInfo expression, T defval)
		{
			var expr = expression.Replace(e => // transform expression replacing field refs with FieldValue(fieldIndex) if possible
			{
				// Cumulative totals are kept whole and their arguments are not searched, so the
				// fields inside them are not replaced.
				if (e.IsFunc("CumulativeTotal"))
					return Tuple.Create(e, false);
				var i = DataContent.IndexOfField(e);
				// Not a field: returning true makes the search go on into the subexpressions.
				if (i < 0)
					return Tuple.Create(e, true); // continue processing
				return Tuple.Create((ExpressionInfo)new FunctionExpressionInfo("", ExpressionResultType.Variant, null, "$hyf3d",
					new[] { ExpressionInfo.Constant(i) }), false);
			});
			Eval.EvalFn fn = Eval.Compile(expr, null);
			// The record set is empty because field values come through HybridContext, not from a
			// record set.
			return EvalFuncFactory.New<T>(new EvalLambda<T>(scope => fn(new Eval.Context(RecordSet.Empty, new HybridContext(scope))).ToObject().ChangeType<T>(defval))); // pass record set as empty record set
		}

		private static EvalFunc<T> CompileExpr<T>(ExpressionInfo expression, T defval)
		{
			// Evaluated in full on each call in the given scope; no field shortcut is used.
			return EvalFuncFactory.New<T>(new EvalLambda<T>(scope => scope.Evaluate(expression).ChangeType<T>(defval)));
		}

		private static EvalFunc<T> CompileConst<T>(IExpressionEvaluatorService evaluator, ExpressionInfo expression, T defval, Func<T, T> convert = null)
		{
			// The convert function runs once here, at compile time, not on each evaluation.
			var result = evaluator.Evaluate(expression).ChangeType(defval);
			if (convert == null)
				return EvalFuncFactory.New<T>(result);
			return EvalFuncFactory.New<T>(convert(result));
		}
	}
}
