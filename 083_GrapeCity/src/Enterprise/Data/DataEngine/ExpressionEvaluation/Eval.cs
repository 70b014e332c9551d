/*
 * Compiles parsed expression trees into EvalFn delegates, which are later run against a context
 * holding the records in scope, the application context and an optional lookup store. Compile is
 * the public entry point. It screens out null, literal and invalid expressions, dispatches through
 * CompileInternal by node kind, and wraps the result in Safe, which turns most runtime exceptions
 * into a null Variant. Each node compiler compiles its children once and returns closures that
 * evaluate them for each context. Aggregates either walk the records in scope or fold one
 * collection-valued argument, and aggregates evaluated under a parent context share that parent's
 * cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security;
using GrapeCity.QuaveRen.Chart.Utilities.Calculations;
using GrapeCity.QuaveRen.DataSources;
using GrapeCity.QuaveRen.Expressions.Implicit;
using GrapeCity.QuaveRen.Tablix;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;
using GrapeCity.Framework;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	/// <summary>
	/// Expression evaluation engine.
	/// </summary>
	public static class Eval
	{
		/// <summary>
		/// The minimum an EvalFn needs: the records in scope and the application context, which
		/// supplies culture, custom functions and named values.
		/// </summary>
		public interface IContext
		{
			RecordSet Data { get; }
			IExpressionContext App { get; }
		}

		/// <summary>
		/// Finds a record in a named data set whose key, computed by keyFn, matches the given key.
		/// CompileLookupFn passes the key expression itself as the index id.
		/// </summary>
		public interface ILookupStore<TIndexKey>
		{
			Record LookupRecord(string dataSetName, TIndexKey indexId, Func<Record, Variant> keyFn, Variant key);
		}

		/// <summary>
		/// The concrete context used for evaluation. Aggregate and lookup code build a new one for
		/// each record, carrying over App and the lookup store.
		/// </summary>
		public sealed class Context : IContext
		{
			/// <summary>
			/// Wraps a single record, or no record when it is null, in a one-record scope. It also
			/// keeps the row number that RowNumber returns.
			/// </summary>
			public Context(Record record, IExpressionContext app = null, ILookupStore<ExpressionInfo> lookupStore = null, int rowNumber = 0)
				: this(new RecordSet(record == null ? new Record[] { } : new[] { record }), app)
			{
				_rowNumber = rowNumber;
				LookupStore = lookupStore;
			}

			/// <summary>
			/// A per-record child context. ParentContext links back to the scope whose Cache the
			/// scoped aggregate path reads, so all rows under one parent share one computed
			/// aggregate.
			/// </summary>
			public Context(Record record, Context parentContext, IExpressionContext app, ILookupStore<ExpressionInfo> lookupStore = null)
				: this(new RecordSet(record == null ? new Record[] { } : new[] { record }), app, lookupStore)
				=> ParentContext = parentContext;

			public Context(RecordSet scope, IExpressionContext app, ILookupStore<ExpressionInfo> lookupStore = null)
				: this(scope, app) => LookupStore = lookupStore;

			/// <summary>
			/// Maps a compiled argument delegate to its aggregate over this context's Data. Running
			/// the same compiled delegate again under the same parent hits this entry. Nothing in
			/// this class clears it.
			/// </summary>
			public Dictionary<EvalFn, Variant> Cache = new Dictionary<EvalFn, Variant>();

			public Context(RecordSet scope, IExpressionContext app = null)
			{
				// A null scope is rejected here. The Record-based constructors substitute an empty
				// array instead, so Data on a Context is never null.
				if (scope == null) throw new ArgumentNullException(nameof(scope));
				Data = scope;
				App = app;
			}

			/// <summary>
			/// A shared context over Record.Empty, with no application, no lookup store and row
			/// number 0.
			/// </summary>
			public static readonly Context Global = new Context(Record.Empty);

			public RecordSet Data { get; private set; }
			public IExpressionContext App { get; private set; }

			public Context ParentContext { get; set; }

			private readonly int _rowNumber;

			/// <summary>
			/// Returns the row number passed at construction. Contexts built by any other
			/// constructor report 0.
			/// </summary>
			public Variant GetRowNumber()
			{
				return new Variant(_rowNumber);
			}

			public ILookupStore<ExpressionInfo> LookupStore { get; private set; }
		}

		/// <summary>
		/// Carries compile-time information: a map from field name to position, used to resolve
		/// constant Fields!X.Value to an index, and the aggregate provider queried per field. A
		/// default instance has neither.
		/// </summary>
		public sealed class CompileContext : IAggregateDataProvider
		{
			public IDictionary<string, int> FieldNameIndex { get; set; }

			public CompileContext()
			{ }

			internal CompileContext(IDictionary<string, int> fieldNameIndex, IAggregateDataProvider aggregateDataProvider)
			{
				_aggregateDataProvider = aggregateDataProvider;
				FieldNameIndex = fieldNameIndex;
			}

			private readonly IAggregateDataProvider _aggregateDataProvider;

			/// <summary>
			/// Falls back to NoAggregate when no provider was supplied.
			/// </summary>
			public AggregateFunction GetAggregateFunction(string fieldName)
			{
				return _aggregateDataProvider == null ? AggregateDataProviderExtension.NoAggregate : _aggregateDataProvider.GetAggregateFunction(fieldName);
			}
		}

		/// <summary>
		/// Chooses between two strategies. When the function is CountRows or any argument refers to
		/// fields, MakeAggregate iterates the records of the scope. Otherwise the first argument is
		/// evaluated once, and its elements are aggregated if it is a collection.
		/// </summary>
		private static EvalFn CompileAggregate(CompileContext cc, AggregateFunction fn, FunctionExpressionInfo expr)
		{
			var aggregateExpr = AggregateHelper.Describe(expr);
			// An aggregate call that cannot be described compiles to a constant null.
			if (aggregateExpr == null) return NullFn;

			// Arguments compile with scalar false, so member access over a collection keeps every
			// element's result instead of only the first.
			var args = aggregateExpr.Arguments.Select(a => CompileInternal(cc, a, scalar: false)).ToArray();

			if (fn == AggregateFunction.CountRows || aggregateExpr.Arguments.Any(a => a.HasFieldRefs()))
			{
				return MakeAggregate(fn, args);
			}

			// Without field references there is no per-record argument, so recursive or
			// scope-qualified calls give 0 for Count and null for every other function.
			if (aggregateExpr.IsRecursive || aggregateExpr.IsScopeSpecified)
			{
				if (fn == AggregateFunction.Count)
					return _ => Variant.Zero;
				return NullFn;
			}

			return ctx =>
				   {
					   var argument = args[0](ctx);
					   IEnumerable<Variant> data;
					   // A collection argument is expanded element by element. Any other value is
					   // treated as a one-element set.
					   if (argument.Type == VariantType.Object && argument.ToObject() is IEnumerable)
					   {
						   data = ((IEnumerable)argument.ToObject())
							   .Cast<object>()
							   .Select(Variant.FromObject);
					   }
					   else
					   {
						   data = new[] { argument };
					   }

					   switch (fn)
					   {
						   case AggregateFunction.First:
							   return data.FirstOrDefault();
						   case AggregateFunction.Last:
							   return data.LastOrDefault();
						   case AggregateFunction.ToArray:
							   return Variant.FromObject(data.Select(t => t.ToObject()).ToArray());
						   case AggregateFunction.Count:
							   // Count skips null elements, so a collection holding a value, a
							   // null and another value gives 2.
							   return Variant.FromObject(data.Where(v => !v.IsNull).LongCount());
						   default:
							   // Other functions accumulate every element, nulls included, and
							   // leave null handling to the aggregate.
							   var aggregate = Aggregate.Create(fn);
							   foreach (var value in data)
								   aggregate.Accumulate(value);
							   return aggregate.GetValue();
					   }
				   };
		}

		/// <summary>
		/// Builds the record-iterating form. Each record is evaluated in a fresh one-record Context
		/// that keeps App and the lookup store but not the row number, so RowNumber inside an
		/// aggregate argument reads 0.
		/// </summary>
		private static EvalFn MakeAggregate(AggregateFunction fn, EvalFn[] args)
		{
			return ctx =>
				   {
					   // Guards IContext implementations other than Context, whose Data is never
					   // null.
					   var scope = ctx.Data;
					   if (scope == null)
						   return Variant.Null;

					   switch (fn)
					   {
						   // First and Last evaluate the argument on that single record only, and
						   // return null when the scope is empty.
						   case AggregateFunction.First:
						   {
							   var first = scope.Records.FirstOrDefault();
							   return first != null ? args[0](new Context(first, ctx.App, (ctx as Context)?.LookupStore)) : Variant.Null;
						   }
						   case AggregateFunction.Last:
						   {
							   var last = scope.Records.LastOrDefault();
							   return last != null ? args[0](new Context(last, ctx.App, (ctx as Context)?.LookupStore)) : Variant.Null;
						   }
						   // ToArray drops null results, so three records whose values are 5, null
						   // and 7 give a two-element array.
						   case AggregateFunction.ToArray:
							   return Variant.FromObject(scope.Records
								   .Select(r => args[0](new Context(r, ctx.App, (ctx as Context)?.LookupStore)))
								   .Where(v => !v.IsNull)
								   .Select(v => v.ToObject())
								   .ToArray());
						   // CountRows counts records without evaluating any argument. Count,
						   // below, counts only non-null argument values.
						   case AggregateFunction.CountRows:
							   return Variant.FromObject(scope.Records.Count());
						   case AggregateFunction.Count:
							   return Variant.FromObject(scope.Records
								   .Select(r => args[0](new Context(r, ctx.App, (ctx as Context)?.LookupStore)))
								   .LongCount(v => !v.IsNull));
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
						   {
							   var context = ctx as Context;
							   // Each record gets a child context whose ParentContext is the
							   // current context. This lets nested aggregates inside the argument
							   // use and fill this context's Cache.
							   Func<EvalFn, RecordSet, Variant> accumulate = (arg, dataScope) =>
							   {
								   // These functions are created as single-argument aggregates, so
								   // each record contributes one value.
								   var singleAggregate = (ISingleArgumentAggregate)Aggregate.Create(fn);
								   foreach (var record in dataScope.Records)
									   singleAggregate.Accumulate(arg(new Context(record, context, ctx.App, context?.LookupStore)));
								   return singleAggregate.GetValue();
							   };

							   // When this context is itself a child, the aggregate is computed
							   // over the parent's whole Data, not the current record, and cached
							   // under the argument delegate. For example, if Sum is evaluated for
							   // each of 10 child rows of one parent, the parent's records are
							   // accumulated once and the other 9 calls return the cached value.
							   if (context != null && context.ParentContext != null)
							   {
								   var cache = context.ParentContext.Cache;
								   if (cache.ContainsKey(args[0]))
									   return cache[args[0]];
								   var result = accumulate(args[0], context.ParentContext.Data);
								   cache.Add(args[0], result);
								   return result;
							   }

							   // A context without a parent has no cache to use, so the aggregate
							   // is recomputed on every call.
							   return accumulate(args[0], scope);
						   }
						   default:
						   {
							   // Any remaining function receives all argument values of a record
							   // as one array, which allows aggregates that take several
							   // arguments.
							   var aggregate = Aggregate.Create(fn);
							   foreach (var values in scope.Records
								   .Select(r => new Context(r, ctx.App, (ctx as Context)?.LookupStore))
								   .Select(c => args.Select(a => a(c)).ToArray()))
								   aggregate.Accumulate(values);
							   return aggregate.GetValue();
						   }
					   }
				   };
		}

		/// <summary>
		/// Loads modules from the given assemblies and combines them with the optional wrapped
		/// instance and the named instances into one dynamic object for custom code calls.
		/// </summary>
		public static IDynamicObject CreateCustomCodeModule(object instance, IDictionary<string, object> instances, IEnumerable<Assembly> assemblies, string pageReportGuid)
		{
			var modules = FrameworkInvoke.LoadModule(assemblies);
			return new CustomCodeProxy(instance != null ? new ProxyObject(instance, pageReportGuid) : null, instances, modules);
		}

		/// <summary>
		/// Turns a Date result into culture-formatted text, using the application culture, or the
		/// invariant culture when none is available. Results of any other type pass through
		/// unchanged.
		/// </summary>
		private static EvalFn ConvertDateTimeToString(EvalFn fn)
		{
			return ctx =>
				   {
					   var val = fn(ctx);
					   if (val.Type != VariantType.Date)
						   return val;

					   var dt = (DateTime)val.ToObject();
					   var culture = (ctx != null && ctx.App != null) ? ctx.App.Culture : null;
					   if (culture == null)
					   {
						   culture = CultureInfo.InvariantCulture;
					   }

					   var ticks = dt.TimeOfDay.Ticks;
					   // When the ticks equal the time of day, the date part is the minimum date,
					   // so only the time is shown with "T". A value on the day tested in the
					   // second condition is shown the same way.
					   if (ticks == dt.Ticks
						   || (dt.Year == 1899 && dt.Month == 12 && dt.Day == 30))
					   {
						   return Variant.FromObject(dt.ToString("T", culture));
					   }
					   // A value at exactly midnight is shown as a date only, with "d".
					   if (ticks == 0)
					   {
						   return Variant.FromObject(dt.ToString("d", culture));
					   }
					   // A value with both a date and a time is formatted with "G" under the
					   // same culture.
					   return Variant.FromObject(dt.ToString("G", culture));
				   };
		}

		/// <summary>
		/// The public entry point. Non-expression text becomes a literal. Valid expressions compile
		/// once and are wrapped in Safe. The compile context may be null, in which case field
		/// values are found by name only.
		/// </summary>
		public static EvalFn Compile(ExpressionInfo expression, CompileContext context = null)
		{
			if (expression == null || expression is NothingExpressionInfo)
				return NullFn;

			// No expression means use the value as is.
			if (!expression.IsExpression)
			{
				// The literal text is parsed again each time the delegate runs, not once here.
				return ctx => Variant.FromObject(Literal.Parse(expression.Expression));
			}

			// An invalid expression evaluates to null instead of throwing.
			if (!expression.IsValid()) return NullFn;

			return Safe(CompileInternal(context, expression, true));
		}

		/// <summary>
		/// Turns exceptions raised during evaluation into a null result, except DataEngineException
		/// and SecurityException, which propagate. Only the outermost delegate is wrapped, so an
		/// error in any subexpression makes the whole expression null, not just the failing part.
		/// </summary>
		private static EvalFn Safe(EvalFn fn) => ctx =>
												 {
													 try
													 {
														 return fn(ctx);
													 }
													 catch (DataEngineException)
													 {
														 throw;
													 }
													 catch (SecurityException)
													 {
														 throw;
													 }
													 catch (Exception)
													 {
														 return Variant.Null;
													 }
												 };

		/// <summary>
		/// The compiled form of an expression. Several compilers call these delegates with a null
		/// context at compile time to read constant arguments, so such arguments must not touch the
		/// context.
		/// </summary>
		public delegate Variant EvalFn(IContext context);

		private static readonly EvalFn NullFn = _ => Variant.Null;

		/// <summary>
		/// Dispatches by node type, repeating Compile's null, literal and validity checks so child
		/// nodes are handled the same way. Unknown node types compile to null. The scalar flag
		/// travels down to identifiers and functions, where it decides whether member access over a
		/// collection returns the first result or all of them.
		/// </summary>
		private static EvalFn CompileInternal(CompileContext cc, ExpressionInfo expression, bool scalar)
		{
			if (expression == null || expression is NothingExpressionInfo)
				return NullFn;

			// No expression means use the value as is.
			if (!expression.IsExpression)
			{
				return ctx => Variant.FromObject(Literal.Parse(expression.Expression));
			}

			if (!expression.IsValid()) return NullFn;

			var c = expression as ConstantExpressionInfo;
			if (c != null)
				return _ => { return Variant.FromObject(c.Value); };

			var field = expression as FieldReferenceExpression;
			if (field != null)
				return CompileField(cc, field.FieldName);

			var id = expression as IdentifierExpressionInfo;
			if (id != null)
				return CompileId(cc, id, scalar);

			var expr = expression as FunctionExpressionInfo;
			if (expr != null)
				return CompileFunc(cc, expr, scalar);

			var op = expression as CompoundExpressionInfo;
			if (op != null)
				return CompileOp(cc, op);

			var cast = expression as IntrinsicCastExpressionInfo;
			if (cast != null)
				return CompileCast(cc, cast);

			var ctor = expression as NewExpressionInfo;
			if (ctor != null)
				return CompileCtor(cc, ctor);

			return NullFn;
		}

		/// <summary>
		/// Compiles a bare or qualified name. A bare name is resolved at run time in this order:
		/// built-in globals, framework objects, then the application's values. The result is null
		/// when none of them answers. A qualified name evaluates its qualifier and reads the member
		/// from the result.
		/// </summary>
		private static EvalFn CompileId(CompileContext cc, IdentifierExpressionInfo id, bool scalar)
		{
			var name = id.Identifier;
			// It's a custom code function name. No compilation needed.
			if (id.Expression.StartsWith("["))
				return NullFn;

			if (id.Qualifier == null)
			{
				// A bare Fields gives an object wrapping all fields of the first record in scope.
				if (string.Equals(name, "Fields", StringComparison.OrdinalIgnoreCase))
					// The general Fields indexer.
					return ctx => Variant.FromObject(new Fields(ctx.GetFields()));

				return ctx =>
					   {
						   // Check if this is a known .NET reference, be it core .NET or from an implicit using.
						   var value = VbGlobals.Instance.GetProperty(name);
						   if (value != null)
							   return Variant.FromObject(value);

						   IDynamicObject framework;
						   if (FrameworkInvoke.TryGetValue(name, out framework))
							   return Variant.FromObject(framework);

						   if (ctx != null && ctx.App != null)
						   {
							   // Check if code modules have a value.
							   value = ctx.App.GetValue(name);
							   if (value != null)
								   return Variant.FromObject(value);
						   }

						   return Variant.Null;
					   };
			}

			// Fields!X.Value reads the raw value. Fields!X.Name compiles the field-name expression
			// itself, so it returns the name, not a Field object.
			var fieldRef = id.Qualifier as FieldReferenceExpression;
			if (fieldRef != null)
			{
				if (string.Equals(name, "Value", StringComparison.OrdinalIgnoreCase))
					return CompileFieldValue(cc, fieldRef.FieldName);

				if (string.Equals(name, "Name", StringComparison.OrdinalIgnoreCase))
					return CompileInternal(cc, fieldRef.FieldName, scalar);
			}

			var targetFn = CompileInternal(cc, id.Qualifier, scalar);
			return ctx =>
				   {
					   var target = targetFn(ctx);
					   if (target.IsNull)
						   return target;

					   var obj = target.ToObject();
					   var dobj = obj as IDynamicObject;
					   if (dobj != null)
						   return Variant.FromObject(dobj.GetValue(name));

					   // Strings are excluded, so member access on text is dispatched on the
					   // string itself. For any other collection the member is read from each
					   // element. In scalar mode only the first result is kept, which is null for
					   // an empty collection.
					   if (obj is IEnumerable && !(obj is string))
					   {
						   var a = ((IEnumerable)obj).Cast<object>()
							   .Select(t => DynamicDispatch.Invoke(name, t, null)).ToArray();
						   if (scalar)
							   return Variant.FromObject(a.FirstOrDefault());
						   return Variant.FromObject(a);
					   }

					   return Variant.FromObject(DynamicDispatch.Invoke(name, obj, null));

				   };
		}

		/// <summary>
		/// Compiles a call. With no method name and a Fields qualifier, it is the Fields!name form.
		/// An unqualified call goes to the global functions. Otherwise the qualifier and the
		/// arguments are compiled once, and the method is invoked by name on the evaluated target.
		/// </summary>
		private static EvalFn CompileFunc(CompileContext cc, FunctionExpressionInfo f, bool scalar)
		{
			var methodName = f.MethodName;

			if (string.IsNullOrEmpty(methodName))
			{
				// This is the form of Fields!...
				var id = f.Qualifier as IdentifierExpressionInfo;
				if (id != null && string.Equals(id.Identifier, "Fields", StringComparison.OrdinalIgnoreCase))
					return CompileField(cc, f.Arguments[0]);
			}

			if (f.Qualifier == null)
				return CompileGlobalFunc(cc, f, scalar);

			var targetFn = CompileInternal(cc, f.Qualifier, scalar);
			var args = f.Arguments.Select(a => CompileInternal(cc, a, scalar)).ToArray();
			return ctx =>
				   {
					   var target = targetFn(ctx);
					   if (target.IsNull)
						   return target;

					   // Arguments are evaluated only after the target turns out non-null, so a
					   // null target skips them entirely.
					   var arguments = args.Select(fn => fn(ctx).ToObject()).ToArray();

					   var obj = target.ToObject();
					   var dobj = obj as IDynamicObject;
					   if (dobj != null)
						   return DynamicInvoke(dobj, methodName, arguments);

					   return Variant.FromObject(DynamicDispatch.Invoke(methodName, obj, arguments));
				   };
		}

		// Invoke a Global function and return Variant containing the result.
		private static EvalFn CompileGlobalFunc(CompileContext cc, FunctionExpressionInfo expr, bool scalar)
		{
			// Checks names in this order: aggregate names, then Lookup, then the special names
			// below. Any other name runs through built-in globals or the application. Special
			// functions read their configuring arguments once with a null context, so those
			// arguments must be constants.
			var fn = expr.MethodName;
			var aggregate = AggregateFunctions.Parse(fn);
			if (aggregate != AggregateFunction.Unknown)
				return CompileAggregate(cc, aggregate, expr);

			if (string.Equals(fn, "Lookup", StringComparison.OrdinalIgnoreCase))
				return CompileLookupFn(cc, expr, scalar);

			var args = expr.Arguments.Select(a => CompileInternal(cc, a, scalar)).ToArray();

			if (string.Equals(fn, "Level", StringComparison.OrdinalIgnoreCase))
			{
				// Level takes optional parent and axis numbers, both defaulting to 0. It needs an
				// IAggregateContext, and any other context gets 0.
				var parent = args.Length > 0 ? (int)args[0](null) : 0;
				var axis = 1 < args.Length ? (int)args[1](null) : 0;
				return ctx =>
					   {
						   var level = ctx as IAggregateContext;
						   if (level == null)
							   return Variant.Zero;

						   return level.GetLevel(parent, axis);
					   };
			}

			if (string.Equals(fn, "IIf", StringComparison.OrdinalIgnoreCase))
			{
				// Only the chosen branch is evaluated. The default path at the end of this method
				// would evaluate all three arguments.
				return ctx => (bool)args[0](ctx) ? args[1](ctx) : args[2](ctx);
			}

			if (string.Equals(fn, "GetAggregate", StringComparison.OrdinalIgnoreCase))
			{
				// GetAggregate requires an index argument. Parent, axis and recursive default to
				// 0, 0 and false.
				var index = (int)args[0](null);
				var parent = 1 < args.Length ? (int)args[1](null) : 0;
				var axis = 2 < args.Length ? (int)args[2](null) : 0;
				var recursive = 3 < args.Length && (bool)args[3](null);
				return ctx =>
					   {
						   try
						   {
							   var aggregate = ctx as IAggregateContext;
							   return aggregate != null ? aggregate.GetAggregate(index, parent, axis, recursive) : Variant.Null;
						   }
						   catch (Exception)
						   {
							   throw;
						   }

					   };
			}

			if (string.Equals(fn, "GetRegionAggregate", StringComparison.OrdinalIgnoreCase))
			{
				// Region aggregates follow the same pattern, with parent and region defaulting to
				// 0.
				var index = (int)args[0](null);
				var parent = 1 < args.Length ? (int)args[1](null) : 0;
				var region = 2 < args.Length ? (int)args[2](null) : 0;
				return ctx =>
					   {
						   var aggregate = ctx as IAggregateContext;
						   if (aggregate == null)
							   return Variant.Null;
						   return aggregate.GetRegionAggregate(index, parent, region);
					   };
			}

			if (string.Equals(fn, "Previous", StringComparison.OrdinalIgnoreCase))
			{
				// The path string is the optional second argument. Without it, the path is empty.
				var arguments = args.Length > 1 ? (string)args[1](null) : string.Empty;

				// FindPrevious expects an array of path items - each path item is two integers forming a range of aggregates on the path.
				// Previous is documented to take an optional parameter that is a string of the form "R_3,4,5;R_12;R_13,15;C_1_2,3" to yield an array path items:
				var levelParams = (from s in arguments.Split(';')
								   select new { s, a = s.Trim() }).
					Where(a => a.a.Length > 0).
					Select(a => new { arg = a.a.Split('_') }).
					Select(a =>
						   new
						   {
							   a.arg,
							   aggs = from b in a.arg[1].Split(',')
									  where b.Length > 0
									  select int.Parse(b)
						   }).
					Select(a => new PathItem(a.arg[0].Equals("R"), a.aggs.ToArray())).
					ToArray();

				// Each non-blank segment is split on '_', and only its second piece is split on
				// ','. "R_3,4,5" gives a PathItem with true and {3,4,5}. "C_1_2,3" gives false and
				// {1}. The first argument is then evaluated against the context FindPrevious
				// returns, not the current one.
				return ctx =>
					   {
						   var level = ctx as IAggregateContext;
						   if (level == null)
							   return Variant.Null;
						   var aggregateContext = level.FindPrevious(levelParams);
						   if (aggregateContext == null)
							   return Variant.Null;

						   return args[0](aggregateContext);
					   };
			}

			// RowNumber works only on a Context and reports the number given when that context was
			// built. Any other context gets null.
			if (string.Equals(fn, "RowNumber", StringComparison.OrdinalIgnoreCase))
				return ctx =>
					   {
						   var context = ctx as Context;
						   if (context == null)
							   return Variant.Null;
						   return context.GetRowNumber();
					   };

			if (string.Equals(fn, "GetRunningValue", StringComparison.OrdinalIgnoreCase))
			{
				// Every argument is evaluated once at compile time as an integer index and passed
				// to the aggregate context as is.
				var indexes = args.Select(arg => (int)arg(null)).ToArray();

				return ctx =>
					   {
						   var context = ctx as IAggregateContext;
						   if (context == null)
							   return Variant.Null;
						   return context.GetRunningValue(indexes);
					   };
			}

			if (string.Equals(fn, "GetCellRunningValue", StringComparison.OrdinalIgnoreCase))
			{
				// Same as GetRunningValue, but the integers go to the cell running value lookup.
				var data = args.Select(arg => (int)arg(null)).ToArray();

				return ctx =>
					   {
						   var context = ctx as IAggregateContext;
						   if (context == null)
							   return Variant.Null;
						   return context.GetCellRunningValue(data);
					   };
			}

			if (string.Equals(fn, "CumulativeTotal", StringComparison.OrdinalIgnoreCase) /* compatibility */ ||
				string.Equals(fn, "RunningValue", StringComparison.OrdinalIgnoreCase))
			{
				// The first argument goes to the application as an uncompiled expression, and the
				// aggregate defaults to Sum. The function name is forwarded exactly as written, so
				// CumulativeTotal and RunningValue reach the application under their own names.
				var field = expr.Arguments.FirstOrDefault();
				var agg = 1 < args.Length ? args[1](null).ToObject() : AggregateFunction.Sum;
				return ctx => ctx.App != null
								  ? Variant.FromObject(ctx.App.Invoke(fn, field, agg))
								  : Variant.Null;
			}

			if (string.Equals(fn, "GetFields", StringComparison.OrdinalIgnoreCase))
			{
				// Packs the first record's fields as Field objects and passes them to the
				// application function of the same name.
				return ctx =>
					   {
						   // Gathers the fields of the first row in the current scope.
						   var fields = ctx.GetFields();
						   if (fields == null)
							   return Variant.Null;
						   var data = fields.Select(x => new Field(x.Key, x.Value.ToObject())).Cast<object>().ToArray();

						   // Send the fields to user code.
						   return Variant.FromObject(ctx.App.Invoke("GetFields", data));
					   };
			}

			return ctx =>
				   {
					   // The default path evaluates every argument. A built-in global function of
					   // that name wins over application code. Without an application, the result
					   // is null.
					   var arguments = args.Select(fn1 => fn1(ctx).ToObject()).ToArray();
					   // Convert ToDouble/ToSingle to use InvariantCulture.
					   if (VbGlobals.Instance.IsFunctionDefined(fn))
					   {
						   // Only the first argument is kept, and the invariant culture is passed
						   // as the second.
						   if (NeedToConvertInvariant(fn))
							   arguments = new[] { arguments[0], CultureInfo.InvariantCulture };
						   return Variant.FromObject(VbGlobals.Instance.Invoke(fn, arguments));
					   }

					   if (ctx.App == null)
						   return Variant.Null;
					   return DynamicInvoke(ctx.App, fn, arguments);
				   };
		}

		/// <summary>
		/// This name match is case-sensitive, unlike the checks on special function names above.
		/// </summary>
		private static bool NeedToConvertInvariant(string fn)
		{
			return fn == "ToDouble" || fn == "ToSingle";
		}

		/// <summary>
		/// Lookup needs exactly four arguments, and the data set name must be a constant. The first
		/// argument, the source key, is compiled against the caller's fields. The other two
		/// expressions are compiled on first use and stored in funcs for all later calls. Without a
		/// Context carrying a lookup store, or when no record matches, the result is null.
		/// </summary>
		private static EvalFn CompileLookupFn(CompileContext cc, FunctionExpressionInfo expr, bool scalar)
		{
			if (expr.Arguments.Length != 4)
				throw new ArgumentOutOfRangeException("args", "Invalid arguments list for Lookup function");

			var dataSetName = ((ConstantExpressionInfo)expr.Arguments[3]).Value.ToString();
			var sourceKeyFn = CompileInternal(cc, expr.Arguments[0], scalar);
			var funcs = new EvalFn[2];

			// The result expression is compiled against the field index of the first matched
			// record, so later matches are read with that same field layout.
			Func<Context, Variant> valueFn =
				c =>
					(funcs[1] ?? (funcs[1] = CompileInternal(new CompileContext(c.Data.First().FieldNameIndex, c.Data.AggregateDataProvider),
															  expr.Arguments[2], scalar)))(c);
			return ctx =>
				   {
					   var context = ctx as Context;
					   if (context != null && context.LookupStore != null)
					   {
						   var sourceKey = sourceKeyFn(ctx);
						   // The destination key expression is compiled once, against the first
						   // record the store asks about, and then reused for every record.
						   Func<Record, Variant> keyFn = r =>
															 (funcs[0] ??
															  (funcs[0] =
															   CompileInternal(new CompileContext(r.FieldNameIndex, ctx.Data.AggregateDataProvider), expr.Arguments[1],
																				scalar)))(new Context(r, ctx.App, context.LookupStore));
						   // The destination key expression itself serves as the index id.
						   var data = context.LookupStore.LookupRecord(dataSetName, expr.Arguments[1], keyFn, sourceKey);
						   if (data != null)
							   return Variant.FromObject(valueFn(new Context(data, ctx.App, context.LookupStore)));
					   }
					   return Variant.Null;
				   };
		}

		/// <summary>
		/// Tries a method call first. A null result falls back to reading a member with that name.
		/// If the member exists, its value is invoked with an empty member name and the same
		/// arguments. A method that returns null therefore always triggers this fallback.
		/// </summary>
		private static Variant DynamicInvoke(IDynamicObject obj, string name, object[] vals)
		{
			var val = obj.Invoke(name, vals);
			if (val != null)
				return Variant.FromObject(val);

			var field = obj.GetValue(name);
			if (field == null)
				return Variant.Null;

			obj = field as IDynamicObject;
			return Variant.FromObject(obj != null ? obj.Invoke("", vals) : DynamicDispatch.Invoke("", field, vals));
		}

		/// <summary>
		/// Arguments are compiled once, but the type name is resolved on every evaluation. An
		/// unknown type gives null.
		/// </summary>
		private static EvalFn CompileCtor(CompileContext cc, NewExpressionInfo expr)
		{
			var args = expr.Arguments.Select(a => CompileInternal(cc, a, true)).ToArray();
			return ctx =>
				   {
					   var type = FrameworkInvoke.ResolveType(expr.QualifierName);
					   if (type == null)
						   return Variant.Null;
					   var arguments =
						   args
							   .Select(a => a(ctx).ToObject())
							   .ToArray();
					   return Variant.FromObject(DynamicDispatch.InvokeStatic(".ctor", type, arguments));
				   };
		}

		/// <summary>
		/// Unary operators compile only the right operand and return early. For binary operators,
		/// both operands are compiled once and combined with Variant operators. When the overall
		/// result type is unknown, date-typed operands are first turned into culture-formatted
		/// text.
		/// </summary>
		private static EvalFn CompileOp(CompileContext cc, CompoundExpressionInfo expr)
		{
			var right = CompileInternal(cc, expr.InfoRight, true);

			if (expr.OperatorType == OperatorType.UnaryPlus)
				return ctx => +right(ctx);
			if (expr.OperatorType == OperatorType.Negate)
				return ctx => -right(ctx);
			if (expr.OperatorType == OperatorType.Not)
				return ctx => !right(ctx); // logical negation

			var left = CompileInternal(cc, expr.InfoLeft, scalar: true);
			// Dates in an expression of unknown result type are turned into strings
			if (expr.ResultType == ExpressionResultType.UnKnown)
			{
				if (expr.InfoRight.ResultType == ExpressionResultType.DateTime)
					right = ConvertDateTimeToString(right);
				if (expr.InfoLeft.ResultType == ExpressionResultType.DateTime)
					left = ConvertDateTimeToString(left);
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
					// Both operands are converted to long first and divided as integers. A zero
					// divisor throws, which the outermost Safe wrapper turns into null.
					return ctx => new Variant((long)left(ctx) / (long)right(ctx));
				case OperatorType.Concatenate:
					// Each side is passed through Variant.DateToString with the application or
					// invariant culture before the texts are joined.
					return ctx =>
						   {
							   var culture = (ctx != null && ctx.App != null) ? ctx.App.Culture : null;
							   if (culture == null)
							   {
								   culture = CultureInfo.InvariantCulture;
							   }
							   return new Variant(Variant.DateToString(left(ctx), culture) + Variant.DateToString(right(ctx), culture));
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
					// OrElse and AndAlso short-circuit: the right side is not evaluated when the
					// left side already decides the result.
					return ctx =>
							BoolOpArg(left(ctx)) || BoolOpArg(right(ctx)) ? Variant.True : Variant.False;
				case OperatorType.And:
					return ctx => Variant.And(left(ctx), right(ctx));
				case OperatorType.AndAlso:
					return ctx =>
							BoolOpArg(left(ctx)) && BoolOpArg(right(ctx)) ? Variant.True : Variant.False;
				case OperatorType.Xor:
					return ctx => Variant.Xor(left(ctx), right(ctx));
				case OperatorType.Like:
					return ctx => new Variant(
#pragma warning disable 618
						StringType.StrLikeBinary((string)left(ctx), (string)right(ctx)));
#pragma warning restore 618
				case OperatorType.Is:
					// Is compares the unwrapped objects with reference equality, so two separately
					// boxed equal numbers are not the same object.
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
		/// Rejects string operands before the boolean conversion. The exception reaches Safe like
		/// any other evaluation error.
		/// </summary>
		private static bool BoolOpArg(Variant v)
		{
			if (v.Type == VariantType.String)
			{
				throw new InvalidOperationException();
			}
			return (bool)v;
		}

		/// <summary>
		/// Casts the operand with Variant's explicit conversions. Byte and Short become int, and
		/// Single becomes double, so the result type is wider than the one named.
		/// </summary>
		private static EvalFn CompileCast(CompileContext cc, IntrinsicCastExpressionInfo expr)
		{
			var val = CompileInternal(cc, expr.Value, scalar: true);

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
					return ctx => new Variant((double)val(ctx));
				case IntrinsicType.Date:
					return ctx => new Variant((DateTime)val(ctx));
				case IntrinsicType.Char:
					return ctx =>
						   {
							   var value = val(ctx);
							   // A text value keeps only its first character, still returned as a
							   // string. An empty string gives null. Any other value goes through
							   // Convert.ToChar.
							   if (value.Type == VariantType.String)
							   {
								   var text = value.ToString();
								   if (text.Length <= 0)
									   return Variant.Null;
								   return new Variant(text.Substring(0, 1));
							   }
							   return new Variant(Convert.ToChar(value.ToObject()));
						   };
				case IntrinsicType.String:
					return ctx => new Variant((string)val(ctx));
				case IntrinsicType.Object:
					// An Object cast passes the operand delegate through unchanged.
					return val;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Produces a Field object, holding both name and value, from the first record in scope, or
		/// null when that record has no such field. A constant name is evaluated once at compile
		/// time.
		/// </summary>
		private static EvalFn CompileField(CompileContext cc, ExpressionInfo nameExpr)
		{
			var nameFn = CompileInternal(cc, nameExpr, scalar: true);

			if (nameExpr.IsConstant)
			{
				// A constant expression allows us to evaluate the name to a field once.
				var name = (string)nameFn(null);
				return ctx =>
					   {
						   Variant value;
						   if (!ctx.GetFields().TryGetValue(name, out value))
							   return Variant.Null;

						   return Variant.FromObject(new Field(name, value.ToObject()));
					   };
			}

			return ctx =>
				   {
					   var name = (string)nameFn(ctx);
					   Variant value;
					   if (!ctx.GetFields().TryGetValue(name, out value))
						   return Variant.Null;

					   return Variant.FromObject(new Field(name, value.ToObject()));
				   };
		}

		/// <summary>
		/// Returns only the field's value. With a constant name and a compile-time index, the value
		/// is read by position. For example, if the index maps the name to 2 and the record has 5
		/// fields, fields[2] is returned without a name lookup.
		/// </summary>
		private static EvalFn CompileFieldValue(CompileContext cc, ExpressionInfo nameExpr)
		{
			var nameFn = CompileInternal(cc, nameExpr, scalar: true);

			if (nameExpr.IsConstant)
			{
				// A constant expression allows us to evaluate the name to a field once.
				var name = (string)nameFn(null);
				var index = -1;
				if (cc != null && cc.FieldNameIndex != null && !cc.FieldNameIndex.TryGetValue(name, out index))
					index = -1;
				return ctx =>
					   {
						   var fields = ctx.GetFields();
						   // The position is bounds-checked against this record because the index
						   // came from compile time. A position outside the record falls back to
						   // the lookup by name.
						   if (index >= 0 && index < fields.Count)
							   return fields[index];
						   Variant value;
						   if (!fields.TryGetValue(name, out value))
							   return Variant.Null;

						   return value;
					   };
			}

			return ctx =>
				   {
					   // A computed name is evaluated for each context and always looked up by
					   // name.
					   var name = (string)nameFn(ctx);
					   Variant value;
					   if (!ctx.GetFields().TryGetValue(name, out value))
						   return Variant.Null;

					   return value;
				   };
		}

		/// <summary>
		/// Every field access reads the first record in scope, falling back to Record.Empty when
		/// the scope is empty. Outside aggregates, a multi-record scope therefore exposes only its
		/// first row.
		/// </summary>
		private static Record GetFields(this IContext ctx)
		{
			return ctx.Data.FirstOrDefault() ?? Record.Empty;
		}
	}
}
