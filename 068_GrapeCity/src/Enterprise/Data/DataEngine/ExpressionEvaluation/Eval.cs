/*
 * Compiles parsed expression trees into reusable EvalFn delegates that take an evaluation context
 * and return a Variant. Compile is the public entry: it filters out empty, literal and invalid
 * input, then wraps the result of CompileInternal in Safe. CompileInternal sends each node kind to
 * its own compiler (identifiers, function calls, operators, casts, constructors, field
 * references), and those compilers call back into it for child nodes. Global function calls go
 * through CompileGlobalFunc, which handles aggregates, lookups and aggregate-context helpers
 * before falling back to VB globals and the App object. Context carries the records, App, lookup
 * store, row number and a parent whose Cache shares aggregate results across child records.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;
using StringType = Microsoft.VisualBasic.CompilerServices.StringType;
using static GrapeCity.Enterprise.Data.DataEngine.Aggregates.AggregateFunctions;
using OperatorType = GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions.OperatorType;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	public static class Eval
	{
		/// <summary>
		/// A compiled expression. It is built once and then invoked once per evaluation, each time
		/// with the context to read fields and App members from.
		/// </summary>
		public delegate Variant EvalFn(IContext context);

		/// <summary>
		/// Evaluation scope passed to compiled delegates. Field access reads only the first record
		/// of Data (see GetFields at the end), while aggregates iterate every record.
		/// </summary>
		public sealed class Context : IContext
		{
			/// <summary>
			/// Shared context over a single empty record with row number 0.
			/// </summary>
			public readonly static Context Global = new Context(Record.Empty, rowNumber: 0);

			/// <summary>
			/// Memoizes single-argument aggregate results. The key is the compiled argument
			/// delegate instance, so only that exact compiled expression gets a cache hit.
			/// MakeAggregate writes here on the parent context, so every child context under the
			/// same parent reuses one computed value. Nothing in this class clears it.
			/// </summary>
			public System.Collections.Generic.Dictionary<EvalFn, Variant> Cache = new System.Collections.Generic.Dictionary<EvalFn, Variant>();

			private readonly int _rowNumber;

			public Context ParentContext { get; set; }

			public ILookupStore<ExpressionInfo> LookupStore { get; private set; }

			/// <summary>
			/// A null record gives an empty RecordSet rather than a null one, because the base
			/// constructor rejects null scopes. The row number and lookup store are assigned after
			/// the chained constructor runs.
			/// </summary>
			public Context(Record record, IExpressionContext app = null, ILookupStore<ExpressionInfo> lookupStore = null, int rowNumber = 0)
				: this(new RecordSet((record == null) ? new Record[0] : (new Record[1] { record })), app)
			{
				_rowNumber = rowNumber;
				LookupStore = lookupStore;
			}

			/// <summary>
			/// Child-context constructor used by MakeAggregate for per-record evaluation. The
			/// parent link makes nested aggregates compute over the parent's Data and cache there.
			/// The row number stays 0.
			/// </summary>
			public Context(Record record, Context parentContext, IExpressionContext app, ILookupStore<ExpressionInfo> lookupStore = null)
				: this(new RecordSet((record == null) ? new Record[0] : (new Record[1] { record })), app, lookupStore)
			{
				ParentContext = parentContext;
			}

			public Context(RecordSet scope, IExpressionContext app, ILookupStore<ExpressionInfo> lookupStore = null)
				: this(scope, app)
			{
				LookupStore = lookupStore;
			}

			/// <summary>
			/// Every other constructor chains here, so a Context never has a null Data.
			/// </summary>
			public Context(RecordSet scope, IExpressionContext app = null)
			{
				if (scope == null)
				{
					throw new ArgumentNullException("scope");
				}
				Data = scope;
				App = app;
			}

			public RecordSet Data { get; private set; }

			public IExpressionContext App { get; private set; }

			public Variant GetRowNumber()
			{
				return new Variant(_rowNumber);
			}
		}

		/// <summary>
		/// Compile-time information: a field-name-to-position map that lets constant field
		/// references skip name lookup, plus an optional aggregate provider.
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
				// With no provider, every field reports NoAggregate.
				if (_aggregateDataProvider == null)
				{
					return global::GrapeCity.Enterprise.Data.DataEngine.Aggregates.AggregateDataProviderExtension.NoAggregate;
				}
				return _aggregateDataProvider.GetAggregateFunction(fieldName);
			}
		}

		public interface IContext
		{
			RecordSet Data { get; }

			IExpressionContext App { get; }
		}

		/// <summary>
		/// Lookup source for the Lookup and LookupSet functions. keyFn computes a candidate
		/// record's key so the store can compare it with the source key. In Lookup, indexId is the
		/// key ExpressionInfo, which gives the store something to identify that key expression by.
		/// </summary>
		public interface ILookupStore<TIndexKey>
		{
			Record LookupRecord(string dataSetName, TIndexKey indexId, System.Func<Record, Variant> keyFn, Variant key);

			IEnumerable<Record> LookupRecords(string dataSetName, System.Func<Record, Variant> keyFn, Variant key);
		}

		private static readonly EvalFn NullFn = (IContext _) => Variant.Null;

		/// <summary>
		/// Chooses among three strategies. If the function is CountRows or any argument references
		/// fields, MakeAggregate evaluates the arguments once per record of ctx.Data. Otherwise, a
		/// recursive or scope-specified aggregate becomes a constant (0 for Count, Null for the
		/// rest). In the remaining case, the aggregate runs over the value of the first argument
		/// alone.
		/// </summary>
		private static EvalFn CompileAggregate(CompileContext cc, AggregateFunction fn, FunctionExpressionInfo expr)
		{
			AggregateInfo aggregateInfo = AggregateHelper.Describe(expr);
			if (aggregateInfo == null)
			{
				return NullFn;
			}
			// Arguments are compiled in non-scalar mode, so a member access over a collection
			// yields an array of values rather than just the first one.
			EvalFn[] args = (from EvalFn a in aggregateInfo.Arguments.Select((ExpressionInfo a) => CompileInternal(cc, a, scalar: false))
				select a).ToArray();
			if (fn == AggregateFunction.CountRows || aggregateInfo.Arguments.Any((ExpressionInfo a) => a.HasFieldRefs()))
			{
				return MakeAggregate(fn, args);
			}
			if (aggregateInfo.IsRecursive || aggregateInfo.IsScopeSpecified)
			{
				if (fn == AggregateFunction.Count)
				{
					return (IContext _) => Variant.Zero;
				}
				return NullFn;
			}
			return delegate(IContext ctx)
			{
				// If the value is an enumerable object its elements are aggregated; any other
				// value counts as a one-element sequence. Example: Sum over an argument yielding
				// {1, 2, 3} accumulates three items and returns 6, while a plain 5 returns 5.
				Variant variant = args[0](ctx);
				IEnumerable<Variant> iEnumerable = ((variant.Type != VariantType.Object || !(variant.ToObject() is IEnumerable)) ? new Variant[1] { variant } : (from object t in (IEnumerable)variant.ToObject()
					select Variant.FromObject(t)));
				switch (fn)
				{
				case AggregateFunction.First:
					return iEnumerable.FirstOrDefault();
				case AggregateFunction.Last:
					return iEnumerable.LastOrDefault();
				case AggregateFunction.ToArray:
					return Variant.FromObject(iEnumerable.Select((Variant t) => t.ToObject()).ToArray());
				case AggregateFunction.Count:
					// Null elements are not counted, e.g. {1, null, 3} gives 2.
					return Variant.FromObject(iEnumerable.Where((Variant v) => !((Variant)v).IsNull).LongCount());
				default:
				{
					Aggregate aggregate = Aggregate.Create(fn);
					foreach (Variant item in iEnumerable)
					{
						aggregate.Accumulate(new Variant[1] { item });
					}
					return aggregate.GetValue();
				}
				}
			};
		}

		/// <summary>
		/// Builds the per-record evaluator. For each record it creates a fresh Context over that
		/// record, carrying App and LookupStore (row number 0), and invokes the compiled arguments
		/// in it.
		/// </summary>
		private static EvalFn MakeAggregate(AggregateFunction fn, EvalFn[] args)
		{
			return delegate(IContext ctx)
			{
				RecordSet data = ctx.Data;
				// Guards IContext implementations that expose no data. A Context never reaches
				// this branch, because its constructor forbids a null scope.
				if (data == null)
				{
					return Variant.Null;
				}
				switch (fn)
				{
				case AggregateFunction.First:
				{
					// First and Last evaluate the argument only on that one record. An empty
					// record set gives Null.
					Record record2 = data.Records.FirstOrDefault();
					if (record2 != null)
					{
						return args[0](new Context(record2, ctx.App, (ctx as Context)?.LookupStore));
					}
					return Variant.Null;
				}
				case AggregateFunction.Last:
				{
					Record record = data.Records.LastOrDefault();
					if (record != null)
					{
						return args[0](new Context(record, ctx.App, (ctx as Context)?.LookupStore));
					}
					return Variant.Null;
				}
				case AggregateFunction.ToArray:
					// Null results are dropped before building the array, so values 1, null, 2
					// yield [1, 2].
					return Variant.FromObject(data.Records.Select((Record r) => new
					{
						r = r,
						val = args[0](new Context(r, ctx.App, (ctx as Context)?.LookupStore))
					}).Where(a => !a.val.IsNull).Select(a => a.val)
						.Select((Variant t) => t.ToObject())
						.ToArray());
				case AggregateFunction.CountRows:
					// Counts records without evaluating any argument, so records whose values are
					// null still count.
					return Variant.FromObject(data.Records.Count());
				case AggregateFunction.Count:
					return Variant.FromObject(data.Records.Select((Record r) => new
					{
						r = r,
						val = args[0](new Context(r, ctx.App, (ctx as Context)?.LookupStore))
					}).Where(a => !a.val.IsNull).Select(a => a.val)
						.LongCount());
				// Single-argument aggregates. Only args[0] is used, and each record's value goes
				// to Accumulate on its own.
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
					// ctx may be another IContext implementation, in which case context3 is null
					// and neither the parent scope nor the cache applies.
					Context context3 = ctx as Context;
					Func<EvalFn, RecordSet, Variant> func = delegate(EvalFn arg, RecordSet dataScope)
					{
						ISingleArgumentAggregate singleArgumentAggregate = (ISingleArgumentAggregate)Aggregate.Create(fn);
						foreach (Variant item2 in from record in dataScope.Records
							select new
							{
								record = record,
								recordScope = new Context(record, context3, ctx.App, context3?.LookupStore)
							} into a
							select arg.Invoke(a.recordScope))
						{
							singleArgumentAggregate.Accumulate(item2);
						}
						return singleArgumentAggregate.GetValue();
					};
					// Inside a child context, the aggregate covers the parent's whole Data rather
					// than the child's single record. The result is stored once in the parent's
					// Cache, so every sibling record returns the same total without recomputing
					// it.
					if (context3 != null && context3.ParentContext != null)
					{
						if (context3.ParentContext.Cache.ContainsKey(args[0]))
						{
							return context3.ParentContext.Cache[args[0]];
						}
						Variant variant = func(args[0], context3.ParentContext.Data);
						context3.ParentContext.Cache.Add(args[0], variant);
						return variant;
					}
					return func(args[0], data);
				}
				default:
				{
					// Multi-argument aggregates receive one array per record, holding each
					// argument's value evaluated in that record's scope.
					Aggregate aggregate = Aggregate.Create(fn);
					foreach (Variant[] item3 in from record in data.Records
						select new
						{
							record = record,
							recordScope = new Context(record, ctx.App, (ctx as Context)?.LookupStore)
						} into a
						select new
						{
							recordScope = a.recordScope,
							vals = args.Select((EvalFn argFn) => argFn(a.recordScope)).ToArray()
						} into a
						select a.vals)
					{
						aggregate.Accumulate(item3);
					}
					return aggregate.GetValue();
				}
				}
			};
		}

		public static IDynamicObject CreateCustomCodeModule(object instance, IDictionary<string, object> instances, IEnumerable<Assembly> assemblies, string pageReportGuid)
		{
			// Loads a dynamic module from the given assemblies. If an instance is supplied, it is
			// wrapped in a ProxyObject tagged with pageReportGuid. Both are then combined with the
			// named instances into one CustomCodeProxy.
			IDynamicObject module = FrameworkInvoke.LoadModule(assemblies);
			return new CustomCodeProxy((instance != null) ? new ProxyObject(instance, pageReportGuid) : null, instances, module);
		}

		/// <summary>
		/// Public entry. Null or Nothing gives NullFn. Non-expression text becomes a delegate that
		/// parses the text as a literal each time it is invoked. Invalid expressions give NullFn.
		/// Only this top level is wrapped in Safe, so an exception anywhere in a subexpression
		/// turns the whole expression's result into Null.
		/// </summary>
		public static EvalFn Compile(ExpressionInfo expression, CompileContext context = null)
		{
			if (expression == null || expression is NothingExpressionInfo)
			{
				return NullFn;
			}
			if (!expression.IsExpression)
			{
				return (IContext _) => Variant.FromObject(Literal.Parse(expression.Expression));
			}
			if (!expression.IsValid())
			{
				return NullFn;
			}
			return Safe(CompileInternal(context, expression));
		}

		/// <summary>
		/// DataEngineException and SecurityException propagate to the caller. Every other exception
		/// becomes Null, e.g. a failed cast or a division that throws inside any nested delegate.
		/// </summary>
		private static EvalFn Safe(EvalFn fn)
		{
			return delegate(IContext ctx)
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
		}

		/// <summary>
		/// Repeats Compile's entry checks without the Safe wrapper, so nested parts let their
		/// exceptions reach the outermost Safe. The scalar flag flows down to member and function
		/// compilation.
		/// </summary>
		private static EvalFn CompileInternal(CompileContext cc, ExpressionInfo expression, bool scalar = true)
		{
			if (expression == null || expression is NothingExpressionInfo)
			{
				return NullFn;
			}
			if (!expression.IsExpression)
			{
				return (IContext _) => Variant.FromObject(Literal.Parse(expression.Expression));
			}
			if (!expression.IsValid())
			{
				return NullFn;
			}
			if (expression is ConstantExpressionInfo constExpr)
			{
				// The constant's value is captured at compile time and returned unchanged on every
				// call.
				return (IContext _) => Variant.FromObject(constExpr.Value);
			}
			// This check runs before the node-kind dispatch, so any node that resolves to a field
			// reference is compiled as a field lookup regardless of its syntactic kind.
			ExpressionInfo expressionInfo = expression.ResolveFieldReference();
			if (expressionInfo != null)
			{
				return CompileField(cc, expressionInfo);
			}
			if (!(expression is IdentifierExpressionInfo id))
			{
				if (!(expression is FunctionExpressionInfo f))
				{
					if (!(expression is CompoundExpressionInfo op))
					{
						if (!(expression is IntrinsicCastExpressionInfo cast))
						{
							if (!(expression is NewExpressionInfo c))
							{
								// Node kinds not handled below evaluate to Null.
								return NullFn;
							}
							return CompileCtor(cc, c);
						}
						return CompileCast(cc, cast);
					}
					return CompileOp(cc, op);
				}
				return CompileFunc(cc, f, scalar);
			}
			return CompileId(cc, id, scalar);
		}

		/// <summary>
		/// Used only when a binary operator's result type is String. The format depends on the
		/// date's parts. If only a time is present (the date part is the minimum day) or the value
		/// falls on the fixed day checked below, the long time pattern "T" is used. A midnight time
		/// gives the short date "d", and anything else gets general "G". Culture comes from App, or
		/// invariant when App is absent.
		/// </summary>
		private static EvalFn ConvertDateTimeToString(EvalFn fn)
		{
			return delegate(IContext ctx)
			{
				Variant variant = fn(ctx);
				if (variant.Type != VariantType.Date)
				{
					return variant;
				}
				DateTime dateTime = (DateTime)variant.ToObject();
				CultureInfo culture = ((ctx != null && ctx.App != null) ? ctx.App.Culture : null) ?? CultureInfo.InvariantCulture;
				long ticks = dateTime.TimeOfDay.Ticks;
				if (ticks == dateTime.Ticks || (dateTime.Year == 1899 && dateTime.Month == 12 && dateTime.Day == 30))
				{
					return Variant.FromObject(dateTime.ToString("T", culture));
				}
				if (ticks == 0)
				{
					return Variant.FromObject(dateTime.ToString("d", culture));
				}
				return Variant.FromObject(dateTime.ToString("G", culture));
			};
		}

		private static EvalFn CompileId(CompileContext cc, IdentifierExpressionInfo id, bool scalar)
		{
			string name = id.Identifier;
			// Bracketed identifiers evaluate to Null.
			if (id.Expression.StartsWith("["))
			{
				return NullFn;
			}
			if (id.Qualifier == null)
			{
				// A bare Fields identifier (case-insensitive) yields a Fields object built from
				// the current record.
				if (string.Equals(name, "Fields", StringComparison.OrdinalIgnoreCase))
				{
					return delegate(IContext ctx)
					{
						return Variant.FromObject(new Fields(ctx.GetFields()));
					};
				}
				// Other unqualified names are resolved at evaluation time, in order: VB global
				// property, framework value, App value, then Null. The first non-null result wins.
				return delegate(IContext ctx)
				{
					object property = VbGlobals.Instance.GetProperty(name);
					if (property != null)
					{
						return Variant.FromObject(property);
					}
					if (FrameworkInvoke.TryGetValue(name, out var val))
					{
						return Variant.FromObject(val);
					}
					if (ctx != null && ctx.App != null)
					{
						object value = ctx.App.GetValue(name);
						if (value != null)
						{
							return Variant.FromObject(value);
						}
					}
					return Variant.Null;
				};
			}
			ExpressionInfo expressionInfo = id.Qualifier.ResolveFieldReference();
			// On a field reference, Value and Name are resolved at compile time. Value reads the
			// raw field value. Name compiles the reference's field-name expression itself. Any
			// other member falls through to general member access.
			if (expressionInfo != null)
			{
				if (string.Equals(name, "Value", StringComparison.OrdinalIgnoreCase))
				{
					return CompileFieldValue(cc, expressionInfo);
				}
				if (string.Equals(name, "Name", StringComparison.OrdinalIgnoreCase))
				{
					return CompileInternal(cc, expressionInfo, scalar);
				}
			}
			EvalFn targetFn = CompileInternal(cc, id.Qualifier, scalar);
			return delegate(IContext ctx)
			{
				Variant variant = targetFn(ctx);
				// A null qualifier short-circuits to Null without attempting the member access.
				if (variant.IsNull)
				{
					return variant;
				}
				object obj = variant.ToObject();
				if (obj is IDynamicObject dynamicObject)
				{
					return Variant.FromObject(dynamicObject.GetValue(name));
				}
				// Strings are excluded so they are not treated as character collections. For other
				// collections the member is read from each element. Scalar mode returns the first
				// result, or null when the collection is empty; non-scalar mode returns the whole
				// array.
				if (obj is IEnumerable && !(obj is string))
				{
					object[] array = ((IEnumerable)obj).Cast<object>().Select((object t) => DynamicDispatch.Invoke(name, t, null)).ToArray();
					if (scalar)
					{
						return Variant.FromObject(array.FirstOrDefault());
					}
					return Variant.FromObject(array);
				}
				return Variant.FromObject(DynamicDispatch.Invoke(name, obj, null));
			};
		}

		private static EvalFn CompileFunc(CompileContext cc, FunctionExpressionInfo f, bool scalar)
		{
			string methodName = f.MethodName;
			// Fields(expr) with no method name is a field lookup keyed by the first argument.
			if (string.IsNullOrEmpty(methodName) && f.Qualifier is IdentifierExpressionInfo identifierExpressionInfo && string.Equals(identifierExpressionInfo.Identifier, "Fields", StringComparison.OrdinalIgnoreCase))
			{
				return CompileField(cc, f.Arguments[0]);
			}
			if (f.Qualifier == null)
			{
				return CompileGlobalFunc(cc, f, scalar);
			}
			// The target is evaluated first. A null target returns Null before any argument is
			// evaluated; otherwise the arguments are evaluated in order, unwrapped to objects and
			// passed to the member call.
			EvalFn targetFn = CompileInternal(cc, f.Qualifier, scalar);
			EvalFn[] args = f.Arguments.Select((ExpressionInfo a) => CompileInternal(cc, a, scalar)).ToArray();
			return delegate(IContext ctx)
			{
				Variant variant = targetFn(ctx);
				if (variant.IsNull)
				{
					return variant;
				}
				object[] array = args.Select((EvalFn fn) => fn(ctx).ToObject()).ToArray();
				object obj = variant.ToObject();
				if (obj is IDynamicObject dynamic)
				{
					return DynamicInvoke(dynamic, methodName, array);
				}
				return Variant.FromObject(DynamicDispatch.Invoke(methodName, obj, array));
			};
		}

		/// <summary>
		/// Checks run in a fixed order. Aggregate names come first; Parse returns 0 for any name
		/// that is not an aggregate. Lookup and LookupSet are handled before the arguments are
		/// compiled. Then special names are matched case-insensitively, and the last step falls
		/// back to VB globals and App. Several special functions evaluate their arguments with a
		/// null context at compile time, so those arguments must not depend on the context.
		/// </summary>
		private static EvalFn CompileGlobalFunc(CompileContext cc, FunctionExpressionInfo expr, bool scalar)
		{
			AggregateFunction aggregateFunction = AggregateFunctions.Parse(expr.MethodName);
			if (aggregateFunction != 0)
			{
				return CompileAggregate(cc, aggregateFunction, expr);
			}
			string fn = expr.MethodName;
			if (string.Equals(fn, "Lookup", StringComparison.OrdinalIgnoreCase))
			{
				return CompileLookupFn(cc, expr, scalar);
			}
			if (string.Equals(fn, "LookupSet", StringComparison.OrdinalIgnoreCase))
			{
				return CompileLookupSetFn(cc, expr, scalar);
			}
			EvalFn[] args = expr.Arguments.Select((ExpressionInfo a) => CompileInternal(cc, a, scalar)).ToArray();
			if (string.Equals(fn, "Level", StringComparison.OrdinalIgnoreCase))
			{
				// Parent and axis default to 0. Without an aggregate context, the level is 0.
				int parent = ((args.Length != 0) ? ((int)args[0](null)) : 0);
				int axis = ((1 < args.Length) ? ((int)args[1](null)) : 0);
				return delegate(IContext ctx)
				{
					IAggregateContext aggregateContext2 = ctx as IAggregateContext;
					if (aggregateContext2 == null)
					{
						return Variant.Zero;
					}
					return aggregateContext2.GetLevel(parent, axis);
				};
			}
			if (string.Equals(fn, "IIf", StringComparison.OrdinalIgnoreCase))
			{
				// Only the chosen branch is evaluated. The condition is converted through
				// Variant's bool cast.
				return delegate(IContext ctx)
				{
					if (!(bool)args[0](ctx))
					{
						return args[2](ctx);
					}
					return args[1](ctx);
				};
			}
			if (string.Equals(fn, "GetAggregate", StringComparison.OrdinalIgnoreCase))
			{
				// Index is required. Parent and axis default to 0 and recursive to false. Outside
				// an aggregate context the result is Null.
				int index = (int)args[0](null);
				int parent = ((1 < args.Length) ? ((int)args[1](null)) : 0);
				int axis = ((2 < args.Length) ? ((int)args[2](null)) : 0);
				bool recursive = 3 < args.Length && (bool)args[3](null);
				return delegate(IContext ctx)
				{
					IAggregateContext obj3 = ctx as IAggregateContext;
					return (obj3 != null) ? obj3.GetAggregate(index, parent, axis, recursive) : Variant.Null;
				};
			}
			if (string.Equals(fn, "GetRegionAggregate", StringComparison.OrdinalIgnoreCase))
			{
				int index = (int)args[0](null);
				int parent = ((1 < args.Length) ? ((int)args[1](null)) : 0);
				int region = ((2 < args.Length) ? ((int)args[2](null)) : 0);
				return delegate(IContext ctx)
				{
					IAggregateContext obj2 = ctx as IAggregateContext;
					return (obj2 != null) ? obj2.GetRegionAggregate(index, parent, region) : Variant.Null;
				};
			}
			if (string.Equals(fn, "Previous", StringComparison.OrdinalIgnoreCase))
			{
				// Parses a path such as "R_1,2;X_3" into PathItem(true, [1, 2]) and
				// PathItem(false, [3]). Parts are split on ';' and blanks dropped; each part
				// splits on '_' into a kind and comma-separated integers. Only a kind of exactly
				// "R" sets the flag. An empty path gives no items. A part without '_' throws at
				// compile time.
				string path = ((1 < args.Length) ? ((string)args[1](null)) : string.Empty);
				PathItem[] levelParams = path.Split(new char[]{';'}).Select((string s) => new { s = s, ts = s.Trim() }).Where(a => a.ts.Length > 0)
					.Select(a => new { a = a, arg = a.ts.Split(new char[1] { '_' }) })
					.Select(a => new
					{
						a = a,
						aggs = from b in a.arg[1].Split(new char[1] { ',' })
							where b.Length > 0
							select int.Parse(b)
					})
					.Select(a => new PathItem(a.a.arg[0].Equals("R"), a.aggs.ToArray())).ToArray();
				return delegate(IContext ctx)
				{
					IAggregateContext obj = ctx as IAggregateContext;
					if (obj == null)
					{
						return Variant.Null;
					}
					IAggregateContext aggregateContext = obj.FindPrevious(levelParams);
					if (aggregateContext == null)
					{
						return Variant.Null;
					}
					// The first argument is evaluated in the earlier aggregate context that
					// FindPrevious located, not in the current one.
					return args[0](aggregateContext);
				};
			}
			if (string.Equals(fn, "RowNumber", StringComparison.OrdinalIgnoreCase))
			{
				return delegate(IContext ctx)
				{
					// Only Context carries a row number, so other context types yield Null.
					Context context = ctx as Context;
					if (context == null)
					{
						return Variant.Null;
					}
					return context.GetRowNumber();
				};
			}
			if (string.Equals(fn, "GetRunningValue", StringComparison.OrdinalIgnoreCase))
			{
				// Every argument is evaluated once at compile time and cast to int.
				int[] indexes = args.Select((EvalFn arg) => (int)arg(null)).ToArray();
				return delegate(IContext ctx)
				{
					IAggregateContext aggregateContext2 = ctx as IAggregateContext;
					if (aggregateContext2 == null)
					{
						return Variant.Null;
					}
					return aggregateContext2.GetRunningValue(indexes);
				};
			}
			if (string.Equals(fn, "GetCellRunningValue", StringComparison.OrdinalIgnoreCase))
			{
				int[] data = args.Select((EvalFn arg) => (int)arg(null)).ToArray();
				return delegate(IContext ctx)
				{
					IAggregateContext aggregateContext = ctx as IAggregateContext;
					if (aggregateContext == null)
					{
						return Variant.Null;
					}
					return aggregateContext.GetCellRunningValue(data);
				};
			}
			if (string.Equals(fn, "CumulativeTotal", StringComparison.OrdinalIgnoreCase) || string.Equals(fn, "RunningValue", StringComparison.OrdinalIgnoreCase))
			{
				// The first argument is passed as its unevaluated expression, together with the
				// aggregate (Sum by default), to App under the name that was called. Without App
				// the result is Null.
				ExpressionInfo field = expr.Arguments.FirstOrDefault();
				object agg = ((1 < args.Length) ? args[1](null).ToObject() : AggregateFunction.Sum);
				return (IContext ctx) => (ctx.App == null) ? Variant.Null : Variant.FromObject(ctx.App.Invoke(fn, new object[2] { field, agg }));
			}
			if (string.Equals(fn, "GetFields", StringComparison.OrdinalIgnoreCase))
			{
				return delegate(IContext ctx)
				{
					Record fields = ctx.GetFields();
					if (fields == null)
					{
						return Variant.Null;
					}
					// Each field of the current record is converted into a Field object, and the
					// list is handed to App's GetFields as the argument array.
					object[] values = fields.Select((KeyValuePair<string, Variant> x) => new Field(x.Key, x.Value.ToObject())).Cast<object>().ToArray();
					return Variant.FromObject(ctx.App.Invoke("GetFields", values));
				};
			}
			// Fallback path, evaluated on every call: the arguments are evaluated, then a VB
			// global function of that name is preferred, and App is tried next. With no App the
			// result is Null.
			return delegate(IContext ctx)
			{
				object[] array = args.Select((EvalFn a) => a(ctx).ToObject()).ToArray();
				if (VbGlobals.Instance.IsFunctionDefined(fn))
				{
					if (NeedToConvertInvariant(fn))
					{
						array = new object[2] { array[0], CultureInfo.InvariantCulture };
					}
					return Variant.FromObject(VbGlobals.Instance.Invoke(fn, array));
				}
				if (ctx.App == null)
				{
					return Variant.Null;
				}
				return DynamicInvoke(ctx.App, fn, array);
			};
		}

		private static bool NeedToConvertInvariant(string fn)
		{
			// Matches case-sensitively, unlike the function-name checks above.
			if (!(fn == "ToDouble"))
			{
				return fn == "ToSingle";
			}
			return true;
		}

		private static EvalFn CompileLookupFn(CompileContext cc, FunctionExpressionInfo expr, bool scalar)
		{
			// Requires exactly four arguments: source key, destination key, result value and data
			// set name. The last must be a constant expression, since it is cast and read at
			// compile time.
			if (expr.Arguments.Length != 4)
			{
				throw new ArgumentOutOfRangeException("args", "Invalid arguments list for Lookup function");
			}
			string dataSetName = ((ConstantExpressionInfo)expr.Arguments[3]).Value.ToString();
			// The source key is evaluated in the caller's context. The destination key and value
			// expressions run in contexts over the destination records.
			EvalFn sourceKeyFn = CompileInternal(cc, expr.Arguments[0], scalar);
			EvalFn[] funcs = new EvalFn[2];
			// funcs lazily holds the compiled destination key (slot 0) and value (slot 1). Each is
			// compiled on first use with the field map of the first record it sees, then reused by
			// every later call of this delegate.
			Func<Context, Variant> valueFn = (Context c) => (funcs[1] = funcs[1] ?? CompileInternal(new CompileContext(c.Data.Records.First().FieldNameIndex, c.Data.AggregateDataProvider), expr.Arguments[2], scalar))(c);
			return delegate(IContext ctx)
			{
				Context context = ctx as Context;
				if (context != null && context.LookupStore != null)
				{
					Variant sourceKey = sourceKeyFn(ctx);
					Func<Record, Variant> keyFn = (Record r) => (funcs[0] = funcs[0] ?? CompileInternal(new CompileContext(r.FieldNameIndex, ctx.Data.AggregateDataProvider), expr.Arguments[1], scalar))(new Context(r, ctx.App, context.LookupStore));
					Record record = context.LookupStore.LookupRecord(dataSetName, expr.Arguments[1], keyFn, sourceKey);
					if (record != null)
					{
						// Only the record the store returns is used. Having no Context, no lookup
						// store or no match all give Null.
						return valueFn(new Context(record, ctx.App, context.LookupStore));
					}
				}
				return Variant.Null;
			};
		}

		private static EvalFn CompileLookupSetFn(CompileContext cc, FunctionExpressionInfo expr, bool scalar)
		{
			if (expr.Arguments.Length != 4)
			{
				throw new ArgumentOutOfRangeException("args", "Invalid arguments list for LookupSet function");
			}
			string dataSetName = ((ConstantExpressionInfo)expr.Arguments[3]).Value.ToString();
			EvalFn sourceKeyFn = CompileInternal(cc, expr.Arguments[0], scalar);
			EvalFn[] funcs = new EvalFn[2];
			Func<Context, Variant> valueFn = (Context c) => (funcs[1] = funcs[1] ?? CompileInternal(new CompileContext(c.Data.Records.First().FieldNameIndex, c.Data.AggregateDataProvider), expr.Arguments[2], scalar))(c);
			// Same argument layout and lazy compilation as Lookup. The result is an array holding
			// the value expression from every matching record; with no matches it is an empty
			// array, and without a store it is Null.
			return delegate(IContext ctx)
			{
				Context context = ctx as Context;
				if (context == null || context.LookupStore == null)
				{
					return Variant.Null;
				}
				Variant sourceKey = sourceKeyFn(ctx);
				Func<Record, Variant> keyFn = (Record r) => (funcs[0] = funcs[0] ?? CompileInternal(new CompileContext(r.FieldNameIndex, ctx.Data.AggregateDataProvider), expr.Arguments[1], scalar))(new Context(r, ctx.App, context.LookupStore));
				return Variant.Array(context.LookupStore.LookupRecords(dataSetName, keyFn, sourceKey).Select((Record record) => valueFn(new Context(record, ctx.App, context.LookupStore))
					.ToObject()).ToArray());
			};
		}

		/// <summary>
		/// First tries name as a method. A null result makes it read name as a property instead,
		/// then invoke that value's default member (empty name) with the same arguments. This is
		/// how a call like X(0) on a collection-valued property reaches its indexer. A method that
		/// really returns null also takes this second path.
		/// </summary>
		private static Variant DynamicInvoke(IDynamicObject obj, string name, object[] vals)
		{
			object obj2 = obj.Invoke(name, vals);
			if (obj2 != null)
			{
				return Variant.FromObject(obj2);
			}
			object value = obj.GetValue(name);
			if (value == null)
			{
				return Variant.Null;
			}
			obj = value as IDynamicObject;
			return Variant.FromObject((obj != null) ? obj.Invoke(string.Empty, vals) : DynamicDispatch.Invoke(string.Empty, value, vals));
		}

		private static EvalFn CompileCtor(CompileContext cc, NewExpressionInfo expr)
		{
			EvalFn[] args = expr.Arguments.Select((ExpressionInfo a) => CompileInternal(cc, a)).ToArray();
			return delegate(IContext ctx)
			{
				// The type is resolved on every evaluation. An unknown type gives Null, and in
				// that case the arguments are never evaluated.
				Type type = FrameworkInvoke.ResolveType(expr.QualifierName);
				if (type == null)
				{
					return Variant.Null;
				}
				object[] values = args.Select((EvalFn a) => a(ctx).ToObject()).ToArray();
				return Variant.FromObject(DynamicDispatch.InvokeStatic(".ctor", type, values));
			};
		}

		private static EvalFn CompileOp(CompileContext cc, CompoundExpressionInfo expr)
		{
			// The right operand is compiled first because the unary operators use only it. The
			// left side is compiled only for binary operators.
			EvalFn right = CompileInternal(cc, expr.InfoRight);
			switch (expr.OperatorType)
			{
			case OperatorType.UnaryPlus:
				return (IContext ctx) => +right(ctx);
			case OperatorType.Negate:
				return (IContext ctx) => -right(ctx);
			case OperatorType.Not:
				return (IContext ctx) => !right(ctx);
			default:
			{
				EvalFn left = CompileInternal(cc, expr.InfoLeft);
				// When the whole expression is typed String, a date operand is formatted by
				// ConvertDateTimeToString before the operator sees it.
				if (expr.ResultType == ExpressionResultType.String)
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
					return (IContext ctx) => +right(ctx);
				case OperatorType.Negate:
					return (IContext ctx) => -right(ctx);
				case OperatorType.Not:
					return (IContext ctx) => !right(ctx);
				case OperatorType.Plus:
					return (IContext ctx) => left(ctx) + right(ctx);
				case OperatorType.Minus:
					return (IContext ctx) => left(ctx) - right(ctx);
				case OperatorType.Multiply:
					return (IContext ctx) => left(ctx) * right(ctx);
				case OperatorType.Divide:
					return (IContext ctx) => left(ctx) / right(ctx);
				case OperatorType.IntegralDivide:
					// Both sides are converted to long before dividing, so 7 \ 2 gives 3. Dividing
					// by zero throws, and the outer Safe turns that into Null.
					return (IContext ctx) => new Variant((long)left(ctx) / (long)right(ctx));
				case OperatorType.Concatenate:
					return delegate(IContext ctx)
					{
						CultureInfo culture2 = ((ctx != null && ctx.App != null) ? ctx.App.Culture : null) ?? CultureInfo.InvariantCulture;
						// Both operands are converted with Variant.DateToString under App's
						// culture, or invariant when App is absent, before joining.
						return new Variant(Variant.DateToString(left(ctx), culture2) + Variant.DateToString(right(ctx), culture2));
					};
				case OperatorType.ShiftLeft:
					return (IContext ctx) => left(ctx) << (int)right(ctx);
				case OperatorType.ShiftRight:
					return (IContext ctx) => left(ctx) >> (int)right(ctx);
				case OperatorType.Power:
					return (IContext ctx) => Variant.Pow(left(ctx), right(ctx));
				case OperatorType.Modulus:
					return (IContext ctx) => left(ctx) % right(ctx);
				case OperatorType.Or:
					return (IContext ctx) => Variant.Or(left(ctx), right(ctx));
				case OperatorType.OrElse:
					// C# short-circuiting keeps VB semantics: if left is true, right is never
					// evaluated. Or, And and Xor instead evaluate both sides.
					return (IContext ctx) => (!BoolOpArg(left(ctx)) && !BoolOpArg(right(ctx))) ? Variant.False : Variant.True;
				case OperatorType.And:
					return (IContext ctx) => Variant.And(left(ctx), right(ctx));
				case OperatorType.AndAlso:
					// If left is false, right is never evaluated and the result is False.
					return (IContext ctx) => (!BoolOpArg(left(ctx)) || !BoolOpArg(right(ctx))) ? Variant.False : Variant.True;
				case OperatorType.Xor:
					return (IContext ctx) => Variant.Xor(left(ctx), right(ctx));
				case OperatorType.Like:
					return (IContext ctx) => new Variant(StringType.StrLikeBinary((string)left(ctx), (string)right(ctx)));
				case OperatorType.Is:
					// Compares the unwrapped objects by reference, not by value.
					return (IContext ctx) => new Variant(left(ctx).ToObject() == right(ctx).ToObject());
				case OperatorType.Equals:
					return (IContext ctx) => new Variant(left(ctx) == right(ctx));
				case OperatorType.NotEquals:
					return (IContext ctx) => new Variant(left(ctx) != right(ctx));
				case OperatorType.LessThan:
					return (IContext ctx) => new Variant(left(ctx) < right(ctx));
				case OperatorType.LessThanEquals:
					return (IContext ctx) => new Variant(left(ctx) <= right(ctx));
				case OperatorType.GreaterThan:
					return (IContext ctx) => new Variant(left(ctx) > right(ctx));
				case OperatorType.GreaterThanEquals:
					return (IContext ctx) => new Variant(left(ctx) >= right(ctx));
				default:
					throw new ArgumentOutOfRangeException();
				}
			}
			}
		}

		/// <summary>
		/// String operands are rejected rather than parsed, which makes AndAlso and OrElse throw.
		/// Any other value uses Variant's bool conversion.
		/// </summary>
		private static bool BoolOpArg(Variant v)
		{
			if (v.Type == VariantType.String)
			{
				throw new InvalidOperationException();
			}
			return (bool)v;
		}

		private static EvalFn CompileCast(CompileContext cc, IntrinsicCastExpressionInfo expr)
		{
			EvalFn val = CompileInternal(cc, expr.Value);
			switch (expr.IntrinsicType)
			{
			case IntrinsicType.Boolean:
				return (IContext ctx) => new Variant((bool)val(ctx));
			case IntrinsicType.Byte:
			// Byte and Short results are widened to int Variants, and Single becomes double.
			case IntrinsicType.Integer:
			case IntrinsicType.Short:
				return (IContext ctx) => new Variant((int)val(ctx));
			case IntrinsicType.Long:
				return (IContext ctx) => new Variant((long)val(ctx));
			case IntrinsicType.Decimal:
				return (IContext ctx) => new Variant((decimal)val(ctx));
			case IntrinsicType.Single:
			case IntrinsicType.Double:
				return (IContext ctx) => new Variant((double)val(ctx));
			case IntrinsicType.Date:
				return (IContext ctx) => new Variant((DateTime)val(ctx));
			case IntrinsicType.Char:
				return delegate(IContext ctx)
				{
					Variant variant = val(ctx);
					// A string keeps its first character as a one-character string, and an empty
					// string gives Null. Other values go through Convert.ToChar.
					if (variant.Type == VariantType.String)
					{
						string text = variant.ToString();
						return (text.Length > 0) ? new Variant(text.Substring(0, 1)) : Variant.Null;
					}
					return new Variant(Convert.ToChar(variant.ToObject()));
				};
			case IntrinsicType.String:
				return (IContext ctx) => new Variant((string)val(ctx));
			case IntrinsicType.Object:
				return val;
			default:
				throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Returns a Field object carrying both name and value, not the raw value. A constant name
		/// is evaluated once at compile time with a null context. A missing field gives Null.
		/// </summary>
		private static EvalFn CompileField(CompileContext cc, ExpressionInfo nameExpr)
		{
			EvalFn nameFn = CompileInternal(cc, nameExpr);
			if (nameExpr.IsConstant)
			{
				string name = (string)nameFn(null);
				return delegate(IContext ctx)
				{
					Record fields2 = ctx.GetFields();
					if (!fields2.TryGetValue(name, out var value))
					{
						return Variant.Null;
					}
					return Variant.FromObject(new Field(name, value.ToObject()));
				};
			}
			return delegate(IContext ctx)
			{
				string text2 = (string)nameFn(ctx);
				Record fields = ctx.GetFields();
				if (!fields.TryGetValue(text2, out var value2))
				{
					return Variant.Null;
				}
				return Variant.FromObject(new Field(text2, value2.ToObject()));
			};
		}

		/// <summary>
		/// Returns the raw field value. For a constant name, its position is looked up in
		/// cc.FieldNameIndex at compile time; -1 means by-name lookup only. Example: with a map
		/// {"Amount": 2} and a five-field record, fields2[2] is returned directly. Positional
		/// access relies on records sharing the map's layout. An out-of-range position falls back
		/// to the name.
		/// </summary>
		private static EvalFn CompileFieldValue(CompileContext cc, ExpressionInfo nameExpr)
		{
			EvalFn nameFn = CompileInternal(cc, nameExpr);
			if (nameExpr.IsConstant)
			{
				string name = (string)nameFn(null);
				int index = -1;
				if (cc != null && cc.FieldNameIndex != null && !cc.FieldNameIndex.TryGetValue(name, out index))
				{
					index = -1;
				}
				return delegate(IContext ctx)
				{
					Record fields2 = ctx.GetFields();
					if (index >= 0 && index < fields2.Count)
					{
						return fields2[index];
					}
					if (!fields2.TryGetValue(name, out var value))
					{
						return Variant.Null;
					}
					return value;
				};
			}
			return delegate(IContext ctx)
			{
				string key = (string)nameFn(ctx);
				Record fields = ctx.GetFields();
				if (!fields.TryGetValue(key, out var value2))
				{
					return Variant.Null;
				}
				return value2;
			};
		}

		/// <summary>
		/// Field access reads only the first record. An empty record set yields Record.Empty, so
		/// lookups return Null instead of throwing.
		/// </summary>
		private static Record GetFields(this IContext ctx)
		{
			return ctx.Data.FirstOrDefault() ?? Record.Empty;
		}
	}
}
