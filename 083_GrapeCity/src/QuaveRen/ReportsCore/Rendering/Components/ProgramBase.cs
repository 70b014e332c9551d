/*
 * Turns report expressions into EvalFunc delegates, choosing a strategy per expression, and tracks
 * two program-wide flags along the way. Constants are evaluated once through the constant
 * evaluator. Plain field references read the data scope by index. Theme, page-level, Me, document
 * map and cumulative expressions are evaluated through the scope, or through a hybrid compile when
 * they also hold data-time references. CompileExpression only ever clears IsStatic and only ever
 * sets RequiresRenderingServices, so one dynamic expression marks the whole program.
 */
using System;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
  internal abstract class ProgramBase : IProgram
  {
    protected ProgramBase(IProgramServices services, Content dataContent)
    {
      if (services == null)
        throw new ArgumentNullException(nameof(services));
      Services = services;
      DataContent = dataContent;
      // Starts static; the first non-constant expression compiled clears this.
      IsStatic = true;
    }

    public IProgramServices Services { get; }

    public Content DataContent { get; }

    public ReportRenderingContext RenderingContext => Services.RenderingContext;

    public IReport Report => Services.Report;

    public bool IsStatic { get; protected set; }

    public bool RequiresRenderingServices { get; protected set; }

    public EvalFunc<T> CompileExpression<T>(
      ExpressionInfo expression,
      T defval,
      bool disableCache = false,
      Func<T, T> convert = null)
    {
      // A missing expression yields a fixed function returning defval and leaves both flags
      // untouched.
      if (ReferenceEquals((object) expression, (object) null))
        return EvalFunc.New<T>(defval);
      if (expression.Expression == "\"\"")
        expression = ExpressionInfo.EmptyString;
      // Constants are resolved now, so they never affect IsStatic or RequiresRenderingServices.
      if (expression.IsConstant)
        return ProgramBase.CompileConst<T>(Services.ConstEvaluator, expression, defval, convert);
      // Other expressions get the convert callback applied to each evaluated value.
      if (convert != null)
      {
        // The recursive call without a callback is what updates the flags for this path.
        EvalFunc<T> func = CompileExpression<T>(expression, defval, disableCache);
        return EvalFunc.New<T>(new EvalLambda<T>(scope => convert(func.Invoke(scope))));
      }
      IsStatic = false;
      // Used twice: it makes a theme expression need services even with a single theme, and it
      // selects the hybrid compile below.
      bool hasDataTimeRefs = expression.HasDataTimeRefs();
      // For example, a theme expression with two themes needs services; with one theme and no
      // data-time references it does not, unless another test matches.
      bool requiresServices = (ExpressionHelperReports.IsThemeExpression(expression) && (Services.ThemeCount > 1 || hasDataTimeRefs))
        || ExpressionHelperReports.IsPageLevelExpression(expression)
        || ExpressionHelperReports.HasMeReferences(expression)
        || ExpressionHelperReports.HasDocumentMapReferences(expression)
        || ExpressionHelperReports.HasCumulativeExpressions(expression);
      RequiresRenderingServices |= requiresServices;
      if (!requiresServices)
      {
        // Without data content p stays -1, and the expression falls through to the general
        // evaluator.
        int p = DataContent != null ? DataContent.IndexOfField(expression) : -1;
        if (p >= 0)
        {
          return EvalFunc.New<T>(new EvalLambda<T>(scope =>
          {
            // An empty scope skips the field read and converts null with defval instead.
            if (!scope.Scope.IsEmpty)
              return Convert2.ChangeType<T>(scope.GetFieldValue(p), defval);
            return Convert2.ChangeType<T>(null, defval);
          }));
        }
        return ProgramBase.CompileExpr<T>(expression, defval);
      }
      // Service-dependent expressions that also reference data-time values take the hybrid
      // compile; the rest are evaluated through the scope.
      if (hasDataTimeRefs)
        return this.CompileHybridExpr<T>(expression, defval);
      return ProgramBase.CompileExpr<T>(expression, defval);
    }

    private EvalFunc<T> CompileHybridExpr<T>(ExpressionInfo expression, T defval)
    {
        // Rewrites the tree so that each subexpression matching a data content field becomes a
        // $hyf3d call carrying that field's index, while CumulativeTotal calls are returned
        // unchanged.
        ExpressionInfo expression1 = expression.Replace((Func<ExpressionInfo, Tuple<ExpressionInfo, bool>>) (e =>
        {
          if (e.IsFunc("CumulativeTotal"))
            return new Tuple<ExpressionInfo, bool>(e, false);
          int p = DataContent.IndexOfField(e);
          if (p >= 0)
            return new Tuple<ExpressionInfo, bool>(new FunctionExpressionInfo("", ExpressionResultType.Object, null, "$hyf3d", new ExpressionInfo[] { ExpressionInfo.Constant((object) p) }), false);
          return new Tuple<ExpressionInfo, bool>(e, true);
        }));
        // Compiled once; every invocation runs against an empty record set, so field data arrives
        // only through HybridContext.
        Eval.EvalFn fn = Eval.Compile(expression1, null);
      return EvalFunc.New<T>(new EvalLambda<T>(scope =>
      {
        object obj = fn(new Eval.Context(RecordSet.Empty, (IExpressionContext)new ProgramBase.HybridContext(scope))).ToObject();
        return Convert2.ChangeType<T>(obj, defval);
      }));
    }

    /// <summary>
    /// Each call evaluates the whole expression by treating the scope as an evaluator service, then
    /// converts the result with defval.
    /// </summary>
    private static EvalFunc<T> CompileExpr<T>(ExpressionInfo expression, T defval)
    {
      EvalLambda<T> eval = new EvalLambda<T>(scope =>
      {
        object obj = (object) ((IExpressionEvaluatorService) scope).Evaluate(expression);
        return Convert2.ChangeType<T>(obj, defval);
      });
      return EvalFunc.New<T>(eval);
    }

    /// <summary>
    /// The returned function yields the same converted value on every call.
    /// </summary>
    private static EvalFunc<T> CompileConst<T>(
      IExpressionEvaluatorService evaluator,
      ExpressionInfo expression,
      T defval,
      Func<T, T> convert = null)
    {
      object obj = evaluator.Evaluate(expression);
      T obj1 = Convert2.ChangeType<T>(obj, defval);
      // For a constant the convert callback runs once, here at compile time.
      return EvalFunc.New<T>(convert != null ? convert(obj1) : obj1);
    }

    /// <summary>
    /// Like the constant compile, but hands back the value itself rather than a function.
    /// </summary>
    protected T EvalConst<T>(ExpressionInfo expression, T defval, Func<T, T> convert = null)
    {
      object obj = Services.ConstEvaluator.Evaluate(expression);
      T obj1 = Convert2.ChangeType<T>(obj, defval);
      return convert == null ? obj1 : convert(obj1);
    }

    /// <summary>
    /// Forwards names, calls and culture to the original scope's evaluation context, except the
    /// $hyf3d marker.
    /// </summary>
    private class HybridContext : IExpressionContext, IDynamicObject
    {
      private readonly IDataScopeInternal _original;

      public HybridContext(IDataScopeInternal original) => _original = original;

      public object GetValue(string name) => _original.EvaluationContext.GetValue(name);

      public object Invoke(string name, object[] args)
      {
        if (name != "$hyf3d")
          return _original.EvaluationContext.Invoke(name, args);
        // args[0] is the field index placed as a constant by the rewrite in CompileHybridExpr.
        return (object) _original.GetFieldValue((int) args[0]);
      }

      public System.Globalization.CultureInfo Culture => _original.EvaluationContext.Culture;
    }
  }
}
