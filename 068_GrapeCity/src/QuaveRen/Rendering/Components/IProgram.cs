using System;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	public abstract class ProgramBase : IProgram
	{
		/// <summary>
		/// Starts true and is cleared by the first non-constant expression compiled; it never
		/// returns to true.
		/// </summary>
		public bool IsConst { get; private set; } = true;
		protected ProgramBase(IProgramServices services, Enterprise.Data.DataEngine.DataDefinitions.Content dataContent)
		{
			if (services == null)
				throw new ArgumentNullException(nameof(services));
			Services = services;
			DataContent = dataContent;
			// Each compiled expression can only clear this flag, so it stays true only if nothing
			// report-level was compiled.
			IsStatic = true;
		}

		public IProgramServices Services { get; private set; }

	    public Enterprise.Data.DataEngine.DataDefinitions.Content DataContent { get; private set; }

		// helpers so they are easily available
		public Rendering.Components.Interfaces.IReportRenderingContext RenderingContext
		{ get { return Services.RenderingContext; } }

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport Report
		{ get { return Services.Report; } }

		/// <summary>
		/// Gets a value indicating whether this instance has static value
		/// </summary>
		/// <value><c>true</c> if this instance is static; otherwise, <c>false</c>.</value>
		public bool IsStatic { get; protected set; }

		/// <summary>
		/// Gets a value indicating whether the evaluation of this program requires rendering services
		/// </summary>
		/// <value>
		///   <c>true</c> if [requires rendering services]; otherwise, <c>false</c>.
		/// </value>
		public bool RequiresRenderingServices { get; protected set; }

		/// <summary>
		/// Compiles the expression.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="defval">The defval.</param>
		/// <param name="disableCache">if set to <c>true</c> [disable cache].</param>
		/// <param name="convert">If set, applied to the value of the expression</param>
		/// <returns>
		/// delegate for executing expression
		/// </returns>
		public virtual EvalFunc<T> CompileExpression<T>(ExpressionInfo expression, T defval, bool disableCache = false, Func<T, T> convert = null)
		{
			if (expression == null)
				return EvalFuncFactory.New<T>(defval);
			// A literal pair of quotes is swapped for the shared empty-string expression before
			// the constant check.
			if (expression.Expression == "\"\"")
					expression = ExpressionInfo.EmptyString;
			// compile const expressions
			if(expression.IsConstant) return CompileConst<T>(Services.ConstEvaluator, expression, defval, convert);
			// other expressions get convert applied to each evaluated value
			if (convert != null)
			{
				var func = CompileExpression<T>(expression, defval, disableCache);
				return EvalFuncFactory.New<T>(scope => convert(func.Invoke(scope)));
			}
			// let caller know we depend upon non-static file
			IsConst = false;
			// check
			bool dynamic = expression.HasDataTimeRefs() || expression.HasParamsRefs();
			// Theme expressions count as complex only with several themes or with date-time or
			// parameter references; page-level, Me, document map and cumulative references always
			// do.
			bool complex = (expression.IsThemeExpression() && (Services.ThemeCount > 1 | dynamic)) || expression.IsPageLevelExpression() || expression.HasMeReferences() || expression.HasDocumentMapReferences() || expression.HasCumulativeExpressions();
			// mark program as requires rendering services
			RequiresRenderingServices |= complex;
            // determine whether service is static or does it contain report-level stuff
            IsStatic &= !(expression.HasDataTimeRefs() || expression.IsPageLevelExpression() || expression.HasMeReferences() | expression.HasDocumentMapReferences() || expression.HasCumulativeExpressions());
			// try simple field
			if (!complex)
			{
                // A plain field reference becomes a direct index lookup; an empty scope yields
                // defval instead of reading a field.
                int i = DataContent.IndexOfField(expression);
				if (i >= 0)
					return EvalFuncFactory.New<T>(scope =>
						scope.Scope.IsEmpty ? 
                            ValueConverter.ChangeType<T>(null, defval) : 
							ValueConverter.ChangeType<T>(scope.GetFieldValue(i), defval));
			}

            // Complex expressions that also reference date-time or parameters go through the
            // hybrid path, so field reads use the current scope.
            if (complex && dynamic)
                return CompileHybridExpr<T>(expression, defval);

			// compile regular expression
			return CompileExpr<T>(expression, defval);
		}

        private EvalFunc<T> CompileHybridExpr<T>(ExpressionInfo expression, T defval)
        {
            // Each field reference is rewritten into a "$hyf3d" call carrying its field index;
            // CumulativeTotal subtrees are left whole, and unknown nodes are descended into.
            var e = expression.Replace(x =>
            {
                if (x.IsFunc("CumulativeTotal"))
                    return Tuple.Create(x, false);
                var i = DataContent.IndexOfField(x);
                if (i < 0)
                    return Tuple.Create(x, true);

                return Tuple.Create((ExpressionInfo)new FunctionExpressionInfo("", ExpressionResultType.Variant, null, "$hyf3d", new []{ExpressionInfo.Constant(i)} ), false);
            });
            var fn = Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.Compile(e);

            return EvalFuncFactory.New<T>(scope =>
            {
                // Evaluation runs against an empty record set; all data comes through the
                // HybridContext.
                var evaluationContext = new Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.Context(Enterprise.Data.DataEngine.DataProcessing.RecordSet.Empty, new HybridContext(scope));
                return ValueConverter.ChangeType<T>(fn.Invoke(evaluationContext).ToObject(), defval);
            });
        }

        /// <summary>
        /// Bridges the evaluator to the data scope, answering "$hyf3d" from precomputed field
        /// values and passing everything else to the scope's context.
        /// </summary>
        private class HybridContext : Enterprise.Data.Expressions.Evaluation.IDynamicObject, Enterprise.Data.DataEngine.ExpressionEvaluation.IExpressionContext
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
                // Take special named function from func_FieldValue (variant)
                // to get precomputed field value.
                // The evaluation on the data context times 
                // (when data is read by chunks and program implicitly works in the chunk context) may be ok, 
                // but blows completely in situation when data is read partly through pagination logic
                // where chunked data iterator is cached and reused.
                //
                // In other word this way we are getting group and page-containing context.
                if (name == "$hyf3d")
                    return _original.GetFieldValue((int)args[0]);
                // Any name other than the field marker goes to the original evaluation context.
                return _original.EvaluationContext.Invoke(name, args);
            }

            public System.Globalization.CultureInfo Culture => _original.EvaluationContext.Culture;
        }

        private static EvalFunc<T> CompileExpr<T>(ExpressionInfo expression, T defval)
        {
            return EvalFuncFactory.New<T>(scope => ValueConverter.ChangeType<T>(scope.Evaluate(expression), defval));
        }

        /// <summary>
        /// Constant expressions are evaluated once at compile time; convert runs on that result and
        /// every call returns the same value.
        /// </summary>
        private static EvalFunc<T> CompileConst<T>(Expressions.IExpressionEvaluatorService evaluator, ExpressionInfo expression, T defval, Func<T, T> convert = null)
        {
            T res = ValueConverter.ChangeType<T>(evaluator.Evaluate(expression), defval);
            return EvalFuncFactory.New<T>(convert == null? res: convert(res));
        }

        protected T EvalConst<T>(ExpressionInfo expression, T defval, Func<T, T> convert = null)
        {
            T res = ValueConverter.ChangeType<T>(Services.ConstEvaluator.Evaluate(expression), defval);
            if (convert == null)
                return res;
            return convert(res);
        }
    }
}

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    using System.ComponentModel;
    using System.Globalization;
    using GrapeCity.QuaveRen.PageReportModel;

    internal static class ValueConverter
    {
        /// <summary>
        /// Changes the type of the value to type specified by defval using standard and custom converters
        /// </summary>
        /// <typeparam name="T">type to convert to</typeparam>
        /// <param name="value">The value that is getting converted</param>
        /// <param name="defval">instance of the type to convert  to</param>
        /// <returns>converted value</returns>
        public static T ChangeType<T>(object value, T defval)
        {
            // Null and DBNull both yield defval, so defval is also the result for missing data.
            if (value == null || Equals(value, DBNull.Value))
                return defval;

            Type t = typeof(T);
            // Returning the value unchanged for object targets keeps the original runtime type.
            if (t == typeof(object))
                return (T)value;
            if (value.GetType() == t)
                return (T)value;
            var str = value as string;
            // Strings are parsed by enum member name; other values go through Enum.ToObject, e.g.
            // 2 becomes the member whose value is 2.
            if (t.IsEnum)
                return str == null ? (T)Enum.ToObject(t, value) : (T)Enum.Parse(t, str);
            if (str != null)
            {
                if (t == typeof(Length))
                    return (T)(object)(Length) str;
                // TypeDescriptor handles target types that Convert.ChangeType cannot reach from a
                // string.
                if (!typeof(IConvertible).IsAssignableFrom(t))
                    return (T)TypeDescriptor.GetConverter(t).ConvertFromString(str);
            }
            // Invariant culture keeps conversions independent of the thread culture, e.g. 1.5
            // stays "1.5".
            if (t == typeof(string))
                return (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);
            return (T)Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }
    }
}
