/*
 * Compiles parsed expression trees into EvalFn delegates that take an IContext and return a
 * Variant, and defines the contexts those delegates run against. Compile handles null, literal and
 * invalid input, then passes the tree to CompileInternal, which dispatches by node kind to the
 * field, identifier, function, operator, cast and constructor compilers; each compiles its
 * children once and returns a closure that does the remaining work per evaluation. Aggregates and
 * Lookup/LookupSet evaluate their arguments in a fresh single-record Context for each record, and
 * some aggregate results are memoized in a parent context's Cache. Safe wraps the top delegate so
 * that exceptions other than DataEngineException and SecurityException yield Null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
  /// <summary>
  /// Only Compile and CreateCustomCodeModule are public methods; the nested Context, IContext,
  /// ILookupStore, EvalFn and CompileContext types define what compiled delegates consume.
  /// </summary>
  public static class Eval
  {
    /// <summary>
    /// Picks one of three strategies: CountRows, or any argument with field references, iterates
    /// the records of the evaluation context through MakeAggregate; a recursive or scope-specified
    /// aggregate without field references becomes a constant; anything else aggregates the value of
    /// the first argument itself.
    /// </summary>
    private static EvalFn CompileAggregate(CompileContext cc, AggregateFunction fn, FunctionExpressionInfo expr)
    {
      AggregateInfo aggregateInfo = AggregateHelper.Describe(expr);

      // A call that AggregateHelper cannot describe as an aggregate evaluates to Null.
      if (aggregateInfo == null) return NullFn;

      // Arguments are compiled with scalar set to false, so a member read over a collection
      // produces an array of values rather than only the first one (see CompileId).
      EvalFn[] args = aggregateInfo.Arguments.Select(a => CompileInternal(cc, a, false)).ToArray();

      // The check uses aggregateInfo.Arguments, not the raw call arguments, so the decision
      // follows what AggregateHelper reports.
      if (fn == AggregateFunction.CountRows || aggregateInfo.Arguments.Any(a => a.HasFieldRefs()))
        return MakeAggregate(fn, args);

      if (aggregateInfo.IsRecursive || aggregateInfo.IsScopeSpecified)
      {
        // Such an aggregate has nothing to iterate here, so Count reports zero and every other
        // function reports Null.
        return fn == AggregateFunction.Count ? _ => Variant.Zero : NullFn;
      }

      return ctx =>
               {
                 Variant var = args[0](ctx);
                 // Only an Object-typed Variant whose payload is IEnumerable is unrolled; for
                 // example a payload of {1, 2, 3} becomes three Variants, while a plain number 5
                 // becomes a one-element sequence.
                 IEnumerable<Variant> vars = var.Type == VariantType.Object && var.ToObject() is IEnumerable
                                               ? ((IEnumerable)var.ToObject()).Cast<object>().Select(Variant.FromObject)
                                               : (new[] { var });

                 switch (fn)
                 {
                   case AggregateFunction.First:
                     return vars.FirstOrDefault();
                   case AggregateFunction.Last:
                     return vars.LastOrDefault();
                   case AggregateFunction.ToArray:
                     return Variant.FromObject(vars.Select(t => t.ToObject()).ToArray());
                   case AggregateFunction.Count:
                     // Nulls are skipped: for the values {1, null, 3} the result is 2, returned as
                     // a long.
                     return Variant.FromObject(vars.Where(v => !v.IsNull).LongCount());
                   default:
                     // Every other function goes through the generic Aggregate, and each value is
                     // passed as a one-element argument array.
                     Aggregate aggregate = Aggregate.Create(fn);
                     foreach (Variant v in vars)
                       aggregate.Accumulate(new[] { v });
                     return aggregate.GetValue();
                 }
               };
    }

    /// <summary>
    /// Returns a closure that aggregates over the records of ctx.Data, evaluating the compiled
    /// arguments once per record in a new Context built for that record; with no data scope the
    /// result is Null.
    /// </summary>
    private static EvalFn MakeAggregate(AggregateFunction fn, EvalFn[] args)
    {
      return ctx =>
               {
                 RecordSet dataScope = ctx.Data;
                 if (dataScope == null)
                   return Variant.Null;

                 switch (fn)
                 {
                   case AggregateFunction.First:
                     {
                       // First and Last evaluate the argument only for the first or last record,
                       // so records in between are never evaluated.
                       Record record = dataScope.Records.FirstOrDefault();
                       if (record != null)
                       {
                         var fieldCtx = new Context(record, ctx.App, (ctx as Context)?.LookupStore);
                         // Each record is evaluated in its own single-record context that carries
                         // the application context and the lookup store, so the argument sees that
                         // record's fields and no parent cache.
                         return args[0](fieldCtx);
                       }
                       return Variant.Null;
                     }
                   case AggregateFunction.Last:
                     {
                       Record record = dataScope.Records.LastOrDefault();
                       if (record != null)
                       {
                         var fieldCtx = new Context(record, ctx.App, (ctx as Context)?.LookupStore);
                         return args[0](fieldCtx);
                       }
                       return Variant.Null;
                     }
                   case AggregateFunction.ToArray:
                     // Records whose argument value is null are dropped; the remaining values come
                     // back as an object array in record order.
                     return Variant.FromObject(dataScope.Records.Select(record =>
                     {
                       var fieldCtx = new Context(record, ctx.App, (ctx as Context)?.LookupStore);
                       return new {record, val = args[0](fieldCtx)};
                     }).Where(b => !b.val.IsNull).Select(b => b.val).Select(t => t.ToObject()).ToArray());
                   case AggregateFunction.CountRows:
                     // CountRows counts records without evaluating any argument, so rows whose
                     // values are null are still counted.
                     return Variant.FromObject(dataScope.Records.Count());
                   case AggregateFunction.Count:
                     // Count evaluates the argument per record and counts only non-null results,
                     // returned as a long.
                     return Variant.FromObject(dataScope.Records.Select(record =>
                     {
                       var fieldCtx = new Context(record, ctx.App, (ctx as Context)?.LookupStore);
                       return new { record, val = args[0](fieldCtx) };
                     }).Where(b => !b.val.IsNull).Select(b => b.val).LongCount());
                   case AggregateFunction.Sum:
                   case AggregateFunction.Avg:
                   case AggregateFunction.Max:
                   case AggregateFunction.Min:
                   case AggregateFunction.CountDistinct:
                   case AggregateFunction.StDev:
                   case AggregateFunction.StDevP:
                   case AggregateFunction.Var:
                   case AggregateFunction.VarP:
                   case AggregateFunction.Median:
                   case AggregateFunction.Mode:
                     // context is null when ctx is not an Eval.Context; then no parent is attached
                     // and nothing is cached.
                     var context = ctx as Context;
                     // f aggregates one argument over a record set; each record gets a Context
                     // whose ParentContext is the current context, so an aggregate nested inside
                     // the argument takes the cached branch below.
                     Func<EvalFn, RecordSet, Variant> f = (arg, ds) =>
                                                            {
                                                              var aggregate = (ISingleArgumentAggregate)Aggregate.Create(fn);
                                                              foreach (Variant value in ds.Records.Select(record =>
                                                              {
                                                                  var fieldCtx = new Context(record, context, ctx.App, context?.LookupStore);
                                                                  return arg(fieldCtx);
                                                              }))
                                                              {
                                                                  aggregate.Accumulate(value);
                                                              }
                                                              return aggregate.GetValue();
                                                            };
                     // In a record context built by f, the aggregate runs over the parent's whole
                     // data instead of the single record. For example, in Sum(Fields!A.Value /
                     // Sum(Fields!A.Value)) the inner Sum is evaluated once per outer record, but
                     // each time it totals all of the parent's records.
                     if (context != null && context.ParentContext != null)
                     {
                       // The key is the compiled argument delegate, so repeated evaluation of the
                       // same compiled argument for every record of the parent returns the stored
                       // total instead of rescanning the parent's records.
                       if (context.ParentContext.Cache.ContainsKey(args[0]))
                         return context.ParentContext.Cache[args[0]];
                       Variant val = f(args[0], context.ParentContext.Data);
                       context.ParentContext.Cache.Add(args[0], val);
                       return val;
                     }
                     // With no parent the aggregate covers the current data scope.
                     return f(args[0], dataScope);
                   default:
                     {
                       // Remaining functions may take several arguments: every compiled argument
                       // is evaluated per record and passed to Accumulate as one array per record.
                       Aggregate aggregate = Aggregate.Create(fn);
                       foreach (Variant[] vals in dataScope.Records.Select(record =>
                       {
                         var recordContext = new Context(record, ctx.App, (ctx as Context)?.LookupStore);
                         return new
                                  {
                                    recordScope = record,
                                    vals = args.Select(a => a(recordContext)).ToArray()
                                  };
                       }).Select(b => b.vals))
                       {
                         aggregate.Accumulate(vals);
                       }
                       return aggregate.GetValue();
                     }
                 }
               };
    }

    /// <summary>
    /// Shared delegate returned for anything that cannot be compiled or has nothing to evaluate.
    /// </summary>
    private static readonly EvalFn NullFn = _ => Variant.Null;

    /// <summary>
    /// Loads the framework module from the given assemblies and combines it with the named
    /// instances and, when instance is non-null, a ProxyObject wrapping that instance with the
    /// given id.
    /// </summary>
    public static IDynamicObject CreateCustomCodeModule(object instance, IDictionary<string, object> instances,
    IEnumerable<Assembly> assemblies, string pageReportGuid)
    {
      IDynamicObject framework = FrameworkInvoke.LoadModule(assemblies);
      var custom = new CustomCodeProxy(instance != null ? new ProxyObject(instance, pageReportGuid) : null, instances, framework);
      return custom;
    }

    /// <summary>
    /// Public entry point; it differs from CompileInternal only in wrapping the result in Safe, so
    /// nested nodes are not wrapped individually and an error anywhere aborts the whole evaluation.
    /// </summary>
    public static EvalFn Compile(ExpressionInfo expression, Eval.CompileContext context = null)
    {
      if ((object)expression == null || expression is Expressions.NothingExpressionInfo) return NullFn;

      if (!expression.IsExpression)
      {
        // Text that is not an expression is treated as a literal and parsed again on each
        // evaluation.
        return _ => Variant.FromObject(Literal.Parse(expression.Expression));
      }

      if (!expression.IsValid()) return NullFn;

      return Safe(CompileInternal(context, expression, true));
    }

    /// <summary>
    /// DataEngineException and SecurityException are rethrown so engine errors and permission
    /// failures propagate; any other exception, such as a failed cast or a missing member, makes
    /// the whole expression evaluate to Null.
    /// </summary>
    static private EvalFn Safe(EvalFn fn)
    {
      return ctx =>
               {
                 try
                 {
                   return fn(ctx);
                 }
                 catch (DataEngineException)
                 {
                   throw;
                 }
                 catch (System.Security.SecurityException)
                 {
                   throw;
                 }
                 catch (Exception)
                 {

                   return Variant.Null;
                 }
               };
    }

    /// <summary>
    /// Checks run in a fixed order: constants first, then field-reference resolution before the
    /// identifier and function checks, so a reference such as Fields!X is compiled as a field even
    /// though it also has the shape of those nodes. scalar is passed on to identifiers and
    /// functions.
    /// </summary>
    private static EvalFn CompileInternal(CompileContext cc, ExpressionInfo expression, bool scalar)
    {
      if ((object)expression == null || expression is Expressions.NothingExpressionInfo) return NullFn;

      if (!expression.IsExpression)
      {
        return _ => Variant.FromObject(Literal.Parse(expression.Expression));
      }

      if (!expression.IsValid()) return NullFn;

      if (expression is ConstantExpressionInfo)
      {
        var constant = ((ConstantExpressionInfo)expression);
        return _ => Variant.FromObject(constant.Value);
      }

      // A non-null result is the field's name expression, which CompileField evaluates to look the
      // field up.
      ExpressionInfo ieir = expression.ResolveFieldReference();
      if (ieir != null)
      {
        return CompileField(cc, ieir);
      }

      if (expression is IdentifierExpressionInfo)
      {
        var id = (IdentifierExpressionInfo)expression;
        return CompileId(cc, id, scalar);
      }

      if (expression is FunctionExpressionInfo)
      {
        var func = (FunctionExpressionInfo)expression;
        return CompileFunc(cc, func, scalar);
      }

      if (expression is CompoundExpressionInfo)
      {
        var op = (CompoundExpressionInfo)expression;
        return CompileOp(cc, op);
      }

      if (expression is IntrinsicCastExpressionInfo)
      {
        var cast = (IntrinsicCastExpressionInfo)expression;
        return CompileCast(cc, cast);
      }

      if (expression is NewExpressionInfo)
      {
        var ctor = (NewExpressionInfo)expression;
        return CompileCtor(cc, ctor);
      }

      // Node kinds not matched above evaluate to Null.
      return NullFn;
    }

    /// <summary>
    /// Used only for operands of operations whose result type is Invalid; it turns a date Variant
    /// into a culture-formatted string and leaves every other type unchanged.
    /// </summary>
    private static EvalFn ConvertDateTimeToString(EvalFn fn)
    {
      return ctx =>
      {
        var result = fn(ctx);
        if (result.Type != VariantType.Date)
          return result;

        var dt = (DateTime)result.ToObject();
        // Without an application context the invariant culture is used.
        var culture = ctx?.App?.Culture ?? CultureInfo.InvariantCulture;

        // TimeOfDay.Ticks equals Ticks only when the date part is that of DateTime.MinValue; that
        // case and the OLE base date tested here are treated as time-only values and formatted
        // with the long time pattern "T".
        if (dt.TimeOfDay.Ticks == dt.Ticks || (dt.Year == 1899 && dt.Month == 12 && dt.Day == 30))
          return Variant.FromObject(dt.ToString("T", culture));

        // Exactly midnight is treated as date-only and formatted with the short date pattern "d".
        if (dt.TimeOfDay.Ticks == 0)
          return Variant.FromObject(dt.ToString("d", culture));

        // Values with both a date and a time are formatted with the same culture.
        return Variant.FromObject(dt.ToString("G", culture));
      };
    }

    /// <summary>
    /// Unqualified names resolve at evaluation time through several lookups; qualified names
    /// evaluate the qualifier and read the member from the result, with .Value and .Name on field
    /// references handled directly.
    /// </summary>
    private static EvalFn CompileId(CompileContext cc, IdentifierExpressionInfo id, bool scalar)
    {
      string name = id.Identifier;
      // Identifiers whose source text starts with "[" evaluate to Null here.
      if (id.Expression.StartsWith("[")) return NullFn;

      if (id.Qualifier == null)
      {
        if (string.Equals(name, "Fields", StringComparison.OrdinalIgnoreCase))
        {
          // A bare Fields yields a Fields wrapper over the current record.
          return ctx => Variant.FromObject(new Fields(ctx.GetFields()));
        }
        return delegate (IContext ctx)
        {
          // Lookup order is VB global property, then framework value, then application value; the
          // first non-null wins, so a global shadows an application value of the same name.
          object value = VbGlobals.Instance.GetProperty(name);
          if (value != null)
            return Variant.FromObject(value);

          IDynamicObject valueDynamicObject;
          if (FrameworkInvoke.TryGetValue(name, out valueDynamicObject))
            return Variant.FromObject(valueDynamicObject);

          if (ctx?.App != null)
          {
            value = ctx.App.GetValue(name);
            if (value != null)
              return Variant.FromObject(value);
          }
          return Variant.Null;
        };
      }

      ExpressionInfo ieir = id.Qualifier.ResolveFieldReference();
      if (ieir != null)
      {
        // Fields!X.Value returns the field's raw value through CompileFieldValue instead of a
        // Field object.
        if (string.Equals(name, "Value", StringComparison.OrdinalIgnoreCase))
          return CompileFieldValue(cc, ieir);

        // .Name compiles the field's name expression itself, so the result is the name rather than
        // the value.
        if (string.Equals(name, "Name", StringComparison.OrdinalIgnoreCase))
          return CompileInternal(cc, ieir, scalar);
      }

      EvalFn targetFn = CompileInternal(cc, id.Qualifier, scalar);

      return ctx =>
               {
                 Variant target = targetFn(ctx);
                 if (target.IsNull)
                   return target;
                 object targetObj = target.ToObject();

                 var dyn = targetObj as IDynamicObject;
                 if (dyn != null)
                   return Variant.FromObject(dyn.GetValue(name));

                 // For a non-string collection the member is read from each element. For example,
                 // two elements whose member holds 1 and 2 give 1 when scalar and {1, 2}
                 // otherwise; an empty collection gives null when scalar.
                 if (targetObj is IEnumerable && !(targetObj is string))
                 {
                   var values = ((IEnumerable)targetObj).Cast<object>().Select(t => DynamicDispatch.Invoke(name, t, null)).ToArray();

                   if (scalar) return Variant.FromObject(values.FirstOrDefault());
                   return Variant.FromObject(values);
                 }

                 return Variant.FromObject(DynamicDispatch.Invoke(name, targetObj, null));
               };
    }

    /// <summary>
    /// Unqualified calls go to CompileGlobalFunc; qualified calls evaluate the target, then the
    /// arguments, and call the method either through DynamicInvoke for IDynamicObject targets or
    /// through DynamicDispatch for plain objects.
    /// </summary>
    private static EvalFn CompileFunc(CompileContext cc, FunctionExpressionInfo f, bool scalar)
    {
      string methodName = f.MethodName;

      if (string.IsNullOrEmpty(methodName))
      {
        // [x] -> Fields!x
        var prop = f.Qualifier as IdentifierExpressionInfo;
        if (prop != null && string.Equals(prop.Identifier, "Fields", StringComparison.OrdinalIgnoreCase))
        {
          return CompileField(cc, f.Arguments[0]);  // note: there is no guarantee this assumption is correct (qualified reference)
        }
      }

      if (f.Qualifier == null)
      {
        return CompileGlobalFunc(cc, f, scalar);
      }

      EvalFn targetFn = CompileInternal(cc, f.Qualifier, scalar);
      EvalFn[] args = f.Arguments.Select(a => CompileInternal(cc, a, scalar)).ToArray();

      return ctx =>
               {
                 Variant target = targetFn(ctx);
                 // A null target returns Null before any argument is evaluated.
                 if (target.IsNull)
                   return target;

                 object[] vals = args.Select(fn => fn(ctx).ToObject()).ToArray();
                 object obj = target.ToObject();
                 var dyn = obj as IDynamicObject;
                 if (dyn != null)
                 {
                   return DynamicInvoke(dyn, methodName, vals);
                 }

                 return Variant.FromObject(DynamicDispatch.Invoke(methodName, obj, vals));
               };
    }

    /// <summary>
    /// Aggregate names are checked first, then Lookup and LookupSet (which compile their own
    /// arguments), then the named built-ins, and finally a general call. Level, GetAggregate,
    /// GetRegionAggregate, GetRunningValue, GetCellRunningValue, the second argument of Previous
    /// and the second argument of RunningValue are evaluated here with a null context, so those
    /// arguments must be constants.
    /// </summary>
    private static EvalFn CompileGlobalFunc(CompileContext cc, FunctionExpressionInfo expr, bool scalar)
    {
      if (AggregateFunctions.Parse(expr.MethodName) != AggregateFunction.Invalid)
      {
        return CompileAggregate(cc, AggregateFunctions.Parse(expr.MethodName), expr);
      }

      string fn = expr.MethodName;

      if (string.Equals(fn, "Lookup", StringComparison.OrdinalIgnoreCase))
        return CompileLookupFn(cc, expr, scalar);

      if (string.Equals(fn, "LookupSet", StringComparison.OrdinalIgnoreCase))
        return CompileLookupSetFn(cc, expr, scalar);

      EvalFn[] args = expr.Arguments.Select(a => CompileInternal(cc, a, scalar)).ToArray();

      if (string.Equals(fn, "Level", StringComparison.OrdinalIgnoreCase))
      {
        // Level(parent, axis) defaults both to 0 and yields 0 outside an IAggregateContext.
        int parent = args.Length > 0 ? (int)args[0](null) : 0;
        int axis = 1 < args.Length ? (int)args[1](null) : 0;
        return ctx =>
        {
          var facCtx = ctx as IAggregateContext;
          if (facCtx == null)
            return Variant.Zero;

          return facCtx.GetLevel(parent,axis);
        };
      }
      // IIf evaluates only the branch selected by the condition, which is cast to bool.
      if (string.Equals(fn, "IIf", StringComparison.OrdinalIgnoreCase))
        return ctx => (bool)args[0](ctx)
                        ? args[1](ctx)
                        : args[2](ctx);
      if (string.Equals(fn, "GetAggregate", StringComparison.OrdinalIgnoreCase))
      {
        // Format: GetAggregate(index, parent, axis, recursive). REQUIRES (index).
        int index = (int)args[0](null);
        int parent = 1 < args.Length ? (int)args[1](null) : 0;
        int axis = 2 < args.Length ? (int)args[2](null) : 0;
        bool recursive = 3 < args.Length ? (bool)args[3](null) : false;
        return ctx =>
               {
                 var facCtx = ctx as IAggregateContext;
                 if (facCtx == null) return Variant.Null;
                 return facCtx.GetAggregate(index, parent, axis, recursive);
               };
      }
      if (string.Equals(fn, "GetRegionAggregate", StringComparison.OrdinalIgnoreCase))
      {
        // Format: GetRegionAggregate(index, parent, region). REQUIRES (index).
        int index = (int)args[0](null);
        int parent = 1 < args.Length ? (int)args[1](null) : 0;
        int region = 2 < args.Length ? (int)args[2](null) : 0;
        return ctx =>
               {
                 var facCtx = ctx as IAggregateContext;
                 if (facCtx == null) return Variant.Null;
                 return facCtx.GetRegionAggregate(index, parent, region);
               };
      }
      if (string.Equals(fn, "Previous", StringComparison.OrdinalIgnoreCase))
      {
        // The path string is split on ';' and empty segments are skipped. Each remaining segment
        // must contain '_': the part before it is compared with "R" and the part after it is a
        // comma list of integers. For example "R_1,2;C_3" gives PathItem(true, [1,2]) and
        // PathItem(false, [3]).
        string rel = 1 < args.Length ? (string)args[1](null) : string.Empty;
        var levelParams = rel.Split(';')
            .Select(s => new { s, ts = s.Trim() })
            .Where(b => b.ts.Length > 0)
            .Select(b => new { b, arg = b.ts.Split('_') })
            .Select(b => new
                           {
                             b,
                             aggs = b.arg[1].Split(',')
                                  .Where(a => a.Length > 0)
                                  .Select(int.Parse)
                           })
             .Select(b => new PathItem(b.b.arg[0].Equals("R"), b.aggs.ToArray()))
             .ToArray();

        return ctx =>
               {
                 var facCtx = ctx as IAggregateContext;
                 if (facCtx == null) return Variant.Null;

                 IAggregateContext prev = facCtx.FindPrevious(levelParams);
                 if (prev == null) return Variant.Null;

                 // The first argument is evaluated in the previous aggregate context, not in the
                 // current one.
                 return args[0](prev);
               };
      }
      if (string.Equals(fn, "RowNumber", StringComparison.OrdinalIgnoreCase))
        return delegate(IContext ctx)
               {
                 // RowNumber requires an Eval.Context and returns the row number given to its
                 // constructor (0 by default).
                 var facCtx = ctx as Context;
                 if (facCtx == null) return Variant.Null;

                 return facCtx.GetRowNumber();
               };
      if (string.Equals(fn, "GetRunningValue", StringComparison.OrdinalIgnoreCase))
      {
        // Every argument is evaluated once at compile time and cast to int.
        int[] indexes = args.Select(arg => (int)arg(null)).ToArray();
        return delegate(IContext ctx)
               {
                 var facCtx = ctx as IAggregateContext;
                 if (facCtx == null) return Variant.Null;

                 return facCtx.GetRunningValue(indexes);
               };
      }
      if (string.Equals(fn, "GetCellRunningValue", StringComparison.OrdinalIgnoreCase))
      {
        int[] indexes = args.Select(arg => (int)arg(null)).ToArray();
        return delegate(IContext ctx)
        {
          var facCtx = ctx as IAggregateContext;
          if (facCtx == null) return Variant.Null;

          return facCtx.GetCellRunningValue(indexes);
        };
      }
      if (string.Equals(fn, "CumulativeTotal", StringComparison.OrdinalIgnoreCase)
        || string.Equals(fn, "RunningValue", StringComparison.OrdinalIgnoreCase))
      {
        ExpressionInfo field = expr.Arguments.FirstOrDefault();
        // The aggregate defaults to Sum when only one argument is given; the first argument is
        // passed as the uncompiled expression, and the application handles the call under the same
        // function name.
        object agg = 1 < args.Length ? args[1](null).ToObject() : AggregateFunction.Sum;
        return ctx => ctx.App != null ? Variant.FromObject(ctx.App.Invoke(fn, new object[] {field, agg})) : Variant.Null;
      }
      if (string.Equals(fn, "GetFields", StringComparison.OrdinalIgnoreCase))
      {
        return ctx =>
               {
                 var data = ctx.GetFields();
                 if (data == null) return Variant.Null;

                 // Each field of the current record becomes a Field object, and the array is
                 // passed to the application's GetFields.
                 object[] row = data.Select(x => new Field(x.Key, x.Value.ToObject())).Cast<object>().ToArray(); 

                 return Variant.FromObject(ctx.App.Invoke("GetFields", row));
               };
      }

      // Fallback for any other name: a defined VB global function wins; otherwise the method is
      // called on the application context, and Null is returned without one.
      return delegate(IContext ctx)
             {
               object[] vals = args.Select(a => a(ctx).ToObject()).ToArray();

               if (VbGlobals.Instance.IsFunctionDefined(fn))
               {
                 if (NeedToConvertInvariant(fn))
                 {
                   // Only the first argument is kept and the invariant culture is passed as the
                   // second argument of the conversion.
                   vals = new object[] {vals[0], CultureInfo.InvariantCulture};
                 }
                 return Variant.FromObject(VbGlobals.Instance.Invoke(fn, vals));
               }

               if (ctx.App == null)
                 return Variant.Null;

               return DynamicInvoke(ctx.App, fn, vals);
             };
    }

    private static bool NeedToConvertInvariant(string fn)
    {
      // The match is exact and case-sensitive, unlike the OrdinalIgnoreCase comparisons used for
      // the built-in names.
      return fn == "ToDouble" || fn == "ToSingle";
    }

    /// <summary>
    /// Lookup source: keyFn computes a record's key, LookupRecord returns one record matching key,
    /// and LookupRecords returns every match. Lookup passes its destination key expression as
    /// indexId.
    /// </summary>
    public interface ILookupStore<TIndexKey>
    {
      Record LookupRecord(string dataSetName, TIndexKey indexId, Func<Record, Variant> keyFn, Variant key);
      IEnumerable<Record> LookupRecords(string dataSetName, Func<Record, Variant> keyFn, Variant key);
    }

    /// <summary>
    /// Evaluation scope: a record set plus an optional application context, parent context,
    /// aggregate cache, lookup store and row number.
    /// </summary>
    public sealed class Context : IContext
    {
      private readonly int _rowNumber;

      public RecordSet Data { get; private set; }

      public Context ParentContext { get; set; }

      public IExpressionContext App { get; private set; }

      /// <summary>
      /// Keyed by compiled argument delegate; MakeAggregate stores aggregates computed over this
      /// context's data here when a child record context requests them.
      /// </summary>
      public Dictionary<EvalFn, Variant> Cache = new Dictionary<EvalFn, Variant>();

      public ILookupStore<ExpressionInfo> LookupStore { get; private set; }

      /// <summary>
      /// A context over one empty record.
      /// </summary>
      public static readonly Context Global = new Context(Record.Empty);

      /// <summary>
      /// A null record gives an empty record set, so field lookups then find Record.Empty.
      /// </summary>
      public Context(Record record, IExpressionContext app = null, ILookupStore<ExpressionInfo> lookupStore = null, int rowNumber = 0) 
        : this(new RecordSet(record == null ? new Record[0] : new[] {record}, null), app)
      {
        _rowNumber = rowNumber;
        LookupStore = lookupStore;
      }

      /// <summary>
      /// Setting ParentContext is what enables the cached aggregate branch in MakeAggregate.
      /// </summary>
      public Context(Record record, Context parentContext, IExpressionContext app, ILookupStore<ExpressionInfo> lookupStore = null)
        : this(new RecordSet(record == null ? new Record[0] : new[] { record }, null), app, lookupStore)
      {
        ParentContext = parentContext;
      }

      public Context(RecordSet scope, IExpressionContext app, ILookupStore<ExpressionInfo> lookupStore = null)
        : this(scope, app)
      {
        LookupStore = lookupStore;
      }

      /// <summary>
      /// scope is required; a null scope throws ArgumentNullException.
      /// </summary>
      public Context(RecordSet scope, IExpressionContext app = null)
      {
        if (scope == null)
          throw new ArgumentNullException(nameof(scope));
        Data = scope;
        App = app;
      }

      public Variant GetRowNumber()
      {
        return new Variant(_rowNumber);
      }
    }

    public interface IContext
    {
      RecordSet Data { get; }
      IExpressionContext App { get; }
    }

    /// <summary>
    /// Every compiler in this class produces this delegate; the context may be null for constant
    /// arguments evaluated at compile time.
    /// </summary>
    public delegate Variant EvalFn(IContext context);

    /// <summary>
    /// Lookup(sourceKey, destinationKey, result, dataSetName) needs exactly four arguments, and the
    /// dataset name must be a constant. The source key is evaluated in the current context; the
    /// destination key and result are evaluated against the looked-up dataset's records. Null is
    /// returned when the context has no lookup store or nothing matches.
    /// </summary>
    private static EvalFn CompileLookupFn(CompileContext cc, FunctionExpressionInfo expr, bool scalar)
    {
      if (expr.Arguments.Length != 4)
        throw new ArgumentOutOfRangeException("args", "Invalid arguments list for Lookup function");

      string dataSetName = ((ConstantExpressionInfo)expr.Arguments[3]).Value.ToString();

      var sourceKeyFn = CompileInternal(cc, expr.Arguments[0], scalar);

      // funcs[0] holds the destination key and funcs[1] the result. Each is compiled on first use
      // with the field index of the first record it sees and then reused by every later
      // evaluation, so the looked-up dataset's records must share one field layout.
      var funcs = new EvalFn[2];

      Func<Context, Variant> valueFn = c => (funcs[1] = funcs[1] ?? CompileInternal(new CompileContext(c.Data.Records.First().FieldNameIndex, c.Data.AggregateDataProvider), expr.Arguments[2], scalar))(c);
      return ctx =>
             {
               var pctx = ctx as Context;
               if (pctx != null && pctx.LookupStore != null)
               {
                 Variant key = sourceKeyFn(ctx);
                 Func<Record, Variant> keyFn = r => (funcs[0] = funcs[0] ?? CompileInternal(new CompileContext(r.FieldNameIndex, ctx.Data.AggregateDataProvider), expr.Arguments[1], scalar))(
                   new Context(r, ctx.App, lookupStore: pctx.LookupStore));
                 Record lookupRecord = pctx.LookupStore.LookupRecord(dataSetName, indexId: expr.Arguments[1], keyFn: keyFn, key: key);
                 if (lookupRecord != null)
                   return valueFn(new Context(lookupRecord, ctx.App, lookupStore: pctx.LookupStore));
               }
               return Variant.Null;
             };
    }

    /// <summary>
    /// Same argument rules and lazy compilation as CompileLookupFn, but all matching records are
    /// returned: the result expression is evaluated for each one, and the values come back as an
    /// array in the order the store yields them, which is empty when nothing matches.
    /// </summary>
    private static EvalFn CompileLookupSetFn(CompileContext cc, FunctionExpressionInfo expr, bool scalar)
    {
      if (expr.Arguments.Length != 4)
        throw new ArgumentOutOfRangeException("args", "Invalid arguments list for LookupSet function");

      string dataSetName = ((ConstantExpressionInfo)expr.Arguments[3]).Value.ToString();

      var sourceKeyFn = CompileInternal(cc, expr.Arguments[0], scalar);

      var funcs = new EvalFn[2];

      Func<Context, Variant> valueFn = c => (funcs[1] = funcs[1] ?? CompileInternal(new CompileContext(c.Data.Records.First().FieldNameIndex, c.Data.AggregateDataProvider), expr.Arguments[2], scalar))(c);
      return ctx =>
             {
               var pctx = ctx as Context;
               if (pctx != null && pctx.LookupStore != null)
               {
                 Variant key = sourceKeyFn(ctx);
                 Func<Record, Variant> keyFn = r => (funcs[0] = funcs[0] ?? CompileInternal(new CompileContext(r.FieldNameIndex, ctx.Data.AggregateDataProvider), expr.Arguments[1], scalar))(
                   new Context(r, ctx.App, lookupStore: pctx.LookupStore));
               
                 IEnumerable<Record> lookupRecords = pctx.LookupStore.LookupRecords(dataSetName, keyFn, key);
                 return Variant.Array(lookupRecords.Select(record => valueFn(new Context(record, ctx.App, lookupStore: pctx.LookupStore)).ToObject()).ToArray());
               }
               return Variant.Null;
             };
    }

    /// <summary>
    /// Tries a method call first; a null result falls through to reading a member of that name, and
    /// if that member is non-null it is called with an empty member name and the same arguments,
    /// through the member itself when it is an IDynamicObject and through DynamicDispatch
    /// otherwise.
    /// </summary>
    private static Variant DynamicInvoke(IDynamicObject obj, string name, object[] vals)
    {
      var result = obj.Invoke(name, vals);
      if (result != null)
        return Variant.FromObject(result);

      var val = obj.GetValue(name);
      if (val == null)
        return Variant.Null;

      obj = val as IDynamicObject;
      return Variant.FromObject(obj != null ? obj.Invoke(string.Empty, vals) : DynamicDispatch.Invoke(string.Empty, val, vals));
    }

    /// <summary>
    /// The type name is resolved on every evaluation; an unresolved type gives Null, and the
    /// constructor is called through DynamicDispatch with the evaluated arguments.
    /// </summary>
    private static EvalFn CompileCtor(CompileContext cc, NewExpressionInfo expr)
    {
      EvalFn[] args = expr.Arguments.Select(a => CompileInternal(cc, a, true)).ToArray();
      return ctx =>
             {
               Type type = FrameworkInvoke.ResolveType(expr.QualifierName);
               if (type == null) return Variant.Null;

               object[] vals = args.Select(a => a(ctx).ToObject()).ToArray();

               return Variant.FromObject(DynamicDispatch.InvokeStatic(".ctor", type, vals));
             };
    }

    /// <summary>
    /// Unary operators return before the left operand is compiled because they use only InfoRight;
    /// binary operators map onto Variant's operators or helpers.
    /// </summary>
    private static EvalFn CompileOp(CompileContext cc, CompoundExpressionInfo expr)
    {
      EvalFn right = CompileInternal(cc, expr.InfoRight, true);
      EvalFn left;
      switch (expr.OperatorType)
      {
        case OperatorType.UnaryPlus:
          return ctx => +right(ctx);
        case OperatorType.Negate:
          return ctx => -right(ctx);
        case OperatorType.Not:
          return ctx => !right(ctx);
      }

      left = CompileInternal(cc, expr.InfoLeft, true);

      // When the analyzer gives no result type for the operation, any DateTime operand is turned
      // into a culture-formatted string first, so the Variant operator then receives a string.
      if (expr.ResultType == ExpressionResultType.Invalid)
      {
        if (expr.InfoRight.ResultType == ExpressionResultType.DateTime)
        {
          right = ConvertDateTimeToString(right);
        }

        if (expr.InfoLeft.ResultType == ExpressionResultType.DateTime)
        {
          left = ConvertDateTimeToString(left);
        }
      }

      switch (expr.OperatorType)
      {
        case OperatorType.UnaryPlus:
          return ctx => +right(ctx);

        case OperatorType.Negate:
          return ctx => -right(ctx);

        case OperatorType.Not:
          return ctx => !right(ctx);

        case OperatorType.Plus:
          return ctx => left(ctx) + right(ctx);

        case OperatorType.Minus:
          return ctx => left(ctx) - right(ctx);

        case OperatorType.Multiply:
          return ctx => left(ctx) * right(ctx);

        case OperatorType.Divide:
          return ctx => left(ctx) / right(ctx);

        case OperatorType.IntegralDivide:
          // Both operands are converted to long before dividing, so 7 \ 2 gives 3.
          return ctx => new Variant((long)left(ctx) / (long)right(ctx));

        case OperatorType.Concatenate:
          return ctx =>
                 {
                   // Date operands are formatted with the application's culture, or the invariant
                   // culture when there is none.
                   CultureInfo culture = ctx?.App?.Culture ?? CultureInfo.InvariantCulture;
                   return new Variant(Variant.DateToString(left(ctx), culture)
                                    + Variant.DateToString(right(ctx), culture));
                 };

        case OperatorType.ShiftLeft:
          return ctx => left(ctx) << (int)right(ctx);

        case OperatorType.ShiftRight:
          return ctx => left(ctx) >> (int)right(ctx);

        case OperatorType.Power:
          return ctx => Variant.Pow(left(ctx), right(ctx));

        case OperatorType.Modulus:
          return ctx => left(ctx) % right(ctx);

        case OperatorType.Or:
          return ctx => Variant.Or(left(ctx), right(ctx));

        case OperatorType.OrElse:
          // OrElse and AndAlso short-circuit, so the right operand is not evaluated when the left
          // decides the result; string operands throw in BoolOpArg.
          return ctx => (BoolOpArg(left(ctx)) || BoolOpArg(right(ctx)))
                          ? Variant.True
                          : Variant.False;

        case OperatorType.And:
          return ctx => Variant.And(left(ctx), right(ctx));

        case OperatorType.AndAlso:
          return ctx => (BoolOpArg(left(ctx)) && BoolOpArg(right(ctx)))
                          ? Variant.True
                          : Variant.False;

        case OperatorType.Xor:
          return ctx => Variant.Xor(left(ctx), right(ctx));

        case OperatorType.Like:
          return ctx => new Variant(StringType.StrLikeBinary((string)left(ctx), (string)right(ctx)));

        case OperatorType.Is:
          // Is compares the unwrapped objects by reference, not by value.
          return ctx => new Variant(left(ctx).ToObject() == right(ctx).ToObject());

        case OperatorType.Equals:
          return ctx => new Variant(left(ctx) == right(ctx));

        case OperatorType.NotEquals:
          return ctx => new Variant(left(ctx) != right(ctx));

        case OperatorType.LessThan:
          return ctx => new Variant(left(ctx) < right(ctx));

        case OperatorType.LessThanEquals:
          return ctx => new Variant(left(ctx) <= right(ctx));

        case OperatorType.GreaterThan:
          return ctx => new Variant(left(ctx) > right(ctx));

        case OperatorType.GreaterThanEquals:
          return ctx => new Variant(left(ctx) >= right(ctx));

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Rejects string operands for the short-circuit operators instead of converting them; any
    /// other type goes through Variant's bool conversion.
    /// </summary>
    private static bool BoolOpArg(Variant v)
    {
      if (v.Type == VariantType.String)
        throw new InvalidOperationException();
      return (bool)v;
    }

    /// <summary>
    /// Byte and Short produce an int Variant and Single produces a double. Char keeps the first
    /// character of a string as a one-character string (Null for an empty string) and uses
    /// Convert.ToChar for other values. Object passes the operand through unchanged, and an
    /// unlisted type throws at compile time.
    /// </summary>
    private static EvalFn CompileCast(CompileContext cc, IntrinsicCastExpressionInfo expr)
    {
      EvalFn val = CompileInternal(cc, expr.Value, true);

      switch (expr.IntrinsicType)
      {
        case IntrinsicType.Boolean:
          return ctx => new Variant((bool)val(ctx));

        case IntrinsicType.Byte:
        case IntrinsicType.Short:
        case IntrinsicType.Integer:
          return ctx => new Variant((int)val(ctx));

        case IntrinsicType.Long:
          return ctx => new Variant((long)val(ctx));

        case IntrinsicType.Decimal:
          return ctx => new Variant((decimal)val(ctx));

        case IntrinsicType.Single:
        case IntrinsicType.Double:
          return ctx => new Variant((double)(double)val(ctx));

        case IntrinsicType.Date:
          return ctx => new Variant((DateTime)val(ctx));

        case IntrinsicType.Char:
          return ctx =>
                 {
                   Variant res = val(ctx);
                   if (res.Type == VariantType.String)
                   {
                     var str = res.ToString();
                     if (str.Length <= 0)
                       return Variant.Null;
                     return new Variant(str.Substring(0, 1));
                   }
                   return new Variant(Convert.ToChar(res.ToObject()));
                 };

        case IntrinsicType.String:
          return ctx => new Variant((string)val(ctx));

        case IntrinsicType.Object:
          return val;
      }

      throw new ArgumentOutOfRangeException();
    }

    /// <summary>
    /// Produces a Field object holding the name and value, or Null when the current record has no
    /// field with that name.
    /// </summary>
    private static EvalFn CompileField(CompileContext cc, ExpressionInfo nameExpr)
    {
      EvalFn nameFn = CompileInternal(cc, nameExpr, true);

      if (nameExpr.IsConstant)
      {
        // A constant name is evaluated once at compile time with a null context.
        string name = (string)nameFn(null);
        return delegate (IContext ctx)
               {
                 Variant value;
                 return ctx.GetFields().TryGetValue(name, out value) ? Variant.FromObject(new Field(name, value.ToObject())) : Variant.Null;
               };
      }

      return delegate (IContext ctx)
             {
               string name = (string)nameFn(ctx);
               Variant value;
               if (!ctx.GetFields().TryGetValue(name, out value))
               {
                 return Variant.Null;
               }

               return Variant.FromObject(new Field(name, value.ToObject()));
             };
    }

    /// <summary>
    /// Returns the field's value itself rather than a Field object.
    /// </summary>
    private static EvalFn CompileFieldValue(CompileContext cc, ExpressionInfo nameExpr)
    {
      EvalFn nameFn = CompileInternal(cc, nameExpr, true);

      if (nameExpr.IsConstant)
      {
        string name = (string)nameFn(null);
        // For a constant name, the position is looked up once in the compile-time field index, and
        // -1 means fall back to lookup by name.
        int index = -1;
        if (cc?.FieldNameIndex != null)
          if (!cc.FieldNameIndex.TryGetValue(name, out index))
            index = -1;

        return delegate (IContext ctx)
        {
          Record values = ctx.GetFields();
          // The positional read does not check the name, so it depends on the record's field order
          // matching the index. For example, with the index {A:0, B:1}, "B" reads values[1] when
          // the record has at least two fields and falls back to lookup by name otherwise.
          if (0 <= index && index < values.Count)
            return values[index];
          Variant value;
          return values.TryGetValue(name, out value) ? value : Variant.Null;
        };
      }

      return delegate (IContext ctx)
             {
               var name = (string)nameFn(ctx);
               Variant value;
               if (!ctx.GetFields().TryGetValue(name, out value))
               {
                 return Variant.Null;
               }

               return value;
             };
    }

    /// <summary>
    /// Field lookups use only the first record of the scope; an empty scope yields Record.Empty, so
    /// lookups return Null.
    /// </summary>
    private static Record GetFields(this IContext ctx)
    {
      return ctx.Data.FirstOrDefault() ?? Record.Empty;
    }

    /// <summary>
    /// Compile-time information: the field-name index that CompileFieldValue uses for positional
    /// access, and the aggregate data provider it forwards to.
    /// </summary>
    public sealed class CompileContext : IAggregateDataProvider
    {
      private readonly IAggregateDataProvider _aggregateDataProvider;

      public IDictionary<string, int> FieldNameIndex { get; set; }

      public CompileContext()
      {
      }

      internal CompileContext(IDictionary<string, int> fieldNameIndex, IAggregateDataProvider aggregateDataProvider)
      {
        _aggregateDataProvider = aggregateDataProvider;
        FieldNameIndex = fieldNameIndex;
      }

      public AggregateFunction GetAggregateFunction(string fieldName)
      {
        // Without a provider, or when the provider returns null, the result is NoAggregate.
        return _aggregateDataProvider?.GetAggregateFunction(fieldName) ?? AggregateDataProviderExtension.NoAggregate;
      }
    }
  }
}
