/*
 * Compiles parsed expression trees into EvalFn delegates that take a context and return a Variant,
 * and evaluates them later against that context. Compile is the entry point. It handles null,
 * Nothing, literal and invalid input, then CompileInternal dispatches on the node type and
 * recursively compiles children into nested closures. An ICompileContext hook gets the first
 * chance at most nodes, at identifiers and at function calls. Only the top-level delegate is
 * wrapped by Safe, so a failure anywhere in the tree turns the whole result into Null. Member
 * access and calls on runtime values go through IDynamicObject when the value implements it, and
 * through DynamicDispatch otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using StringType = Microsoft.VisualBasic.CompilerServices.StringType;

namespace GrapeCity.Enterprise.Data.Expressions.Evaluation
{
    internal static partial class Eval
    {
        /// <summary>
        /// Compiled form of an expression; it can be invoked repeatedly, each time with the context
        /// that supplies App for that evaluation.
        /// </summary>
        public delegate Variant EvalFn(IContext context);

        /// <summary>
        /// App may be null; concatenation, date formatting and global function calls each check for
        /// that and fall back to the invariant culture or to Null.
        /// </summary>
        public interface IContext
        {
            IExpressionContext App { get; }
        }

        /// <summary>
        /// Serves unqualified function calls through Invoke and GetValue, and its Culture drives
        /// every date-to-text conversion in this evaluator.
        /// </summary>
        internal interface IExpressionContext : IDynamicObject
        {
            System.Globalization.CultureInfo Culture { get; }
        }

        /// <summary>
        /// App has a private setter and is never assigned inside this class, so Global carries a
        /// null App; evaluated in it, unqualified function calls other than IIf yield Null.
        /// </summary>
        internal sealed class Context : IContext
        {
            public static readonly Context Global = new Context();

            public Context ParentContext { get; set; }

            public NoData Data => default(NoData);
            public IExpressionContext App { get; private set; }

            public Dictionary<EvalFn, Variant> Cache = new Dictionary<EvalFn, Variant>();
        }


        /// <summary>
        /// Each method returns true and sets o to take over compiling a node. The cc argument is
        /// passed back in so an implementation can recurse into the rest of the tree with the same
        /// context.
        /// </summary>
        internal interface ICompileContext
        {
            bool Compile(ICompileContext cc, ExpressionInfo expression, out EvalFn o);
            bool TryCompileId(ICompileContext cc, IdentifierExpressionInfo id, bool scalar, out EvalFn o);
            bool TryCompileFunc(FunctionExpressionInfo functionExpressionInfo, bool scalar, out EvalFn o);
        }

        /// <summary>
        /// Default context used when the caller passes none; it declines every hook, so only the
        /// built-in compilation runs.
        /// </summary>
        private class NullContext : ICompileContext
        {
            public static NullContext Instance = new NullContext();

            public bool Compile(ICompileContext cc, ExpressionInfo expression, out EvalFn o)
            {
                o = null;
                return false;
            }

            public bool TryCompileId(ICompileContext cc, IdentifierExpressionInfo id, bool scalar, out EvalFn o)
            {
                o = null;
                return false;
            }

            public bool TryCompileFunc(FunctionExpressionInfo functionExpressionInfo, bool scalar, out EvalFn o)
            {
                o = null;
                return false;
            }
        }

        /// <summary>
        /// Shared result for null, Nothing, invalid and unrecognised nodes.
        /// </summary>
        private static readonly EvalFn NullFn = _ => Variant.Null;

        /// <summary>
        /// The non-expression branch parses the literal inside the lambda, so Literal.Parse runs on
        /// every invocation rather than once at compile time.
        /// </summary>
        public static EvalFn Compile(ExpressionInfo expression, ICompileContext context = null)
        {
            if (expression == null || expression is NothingExpressionInfo)
                return NullFn;
            if (!expression.IsExpression)
                return _ => Variant.FromObject(Literal.Parse(expression.Expression));
            if (!expression.IsValid())
                return NullFn;

            // CompileInternal runs before Safe wraps anything. Exceptions thrown while compiling,
            // such as an unknown operator, therefore reach the caller of Compile instead of
            // turning into Null.
            return Safe(CompileInternal(context ?? NullContext.Instance, expression, true));
        }

        /// <summary>
        /// Converts any run-time exception into Variant.Null. Division by zero or a failed cast
        /// anywhere in the tree therefore makes the entire expression Null, not just the failing
        /// part.
        /// </summary>
        private static EvalFn Safe(EvalFn fn)
        {
            return ctx =>
            {
                try
                {
                    return fn(ctx);
                }
                catch (SecurityException)
                {
                    // Security failures are not swallowed; they propagate to the caller.
                    throw;
                }
                catch (Exception)
                {
                    return Variant.Null;
                }
            };
        }

        /// <summary>
        /// The order of checks matters. Constants are returned before the hook is consulted, so
        /// cc.Compile cannot override them, but the hook does see identifiers, functions and
        /// operators before the built-in handling. Operators, casts and constructors compile their
        /// operands with scalar set to true.
        /// </summary>
        private static EvalFn CompileInternal(ICompileContext cc, ExpressionInfo expression, bool scalar)
        {
            if (expression == null || expression is NothingExpressionInfo)
                return NullFn;

            if (!expression.IsExpression)
                return _ => Variant.FromObject(Literal.Parse(expression.Expression));
            if (!expression.IsValid())
                return NullFn;

            if (expression is ConstantExpressionInfo c)
                return _ => Variant.FromObject(c.Value);

            if (cc.Compile(cc, expression, out var fn))
            {
                return fn;
            }

            if (expression is IdentifierExpressionInfo id)
                return CompileId(cc, id, scalar);

            if (expression is FunctionExpressionInfo f)
                return CompileFunc(cc, f, scalar);

            if (expression is CompoundExpressionInfo op)
                return CompileOp(cc, op);

            if (expression is IntrinsicCastExpressionInfo intrCast)
                return CompileCast(cc, intrCast);

            if (expression is NewExpressionInfo ctor)
                return CompileCtor(cc, ctor);

            return NullFn;
        }

        /// <summary>
        /// Only Date variants are changed; anything else passes through. The culture comes from
        /// App, or is invariant when App is missing.
        /// </summary>
        private static EvalFn ConvertDateTimeToString(EvalFn fn)
        {
            return ctx =>
            {
                var v = fn(ctx);
                if (v.Type != VariantType.Date)
                {
                    return v;
                }
                var dt = (DateTime)v.ToObject();
                var culture = (ctx?.App != null ? ctx.App.Culture : null) ?? System.Globalization.CultureInfo.InvariantCulture;
                var ticks = dt.TimeOfDay.Ticks;
                // A value whose Ticks equals its TimeOfDay ticks lies on 0001-01-01, and
                // 1899-12-30 is treated the same way. Either date counts as time-only, so
                // 0001-01-01 14:30 formats with "T" as a time alone. A midnight value such as
                // 2020-05-01 00:00 formats with "d", and anything else formats with "G".
                if (ticks == dt.Ticks || (dt.Year == 1899 && dt.Month == 12 && dt.Day == 30))
                {
                    return Variant.FromObject(dt.ToString("T", culture));
                }
                if (ticks == 0)
                {
                    return Variant.FromObject(dt.ToString("d", culture));
                }
                return Variant.FromObject(dt.ToString("G", culture));
            };
        }

        private static EvalFn CompileId(ICompileContext cc, IdentifierExpressionInfo id, bool scalar)
        {
            var name = id.Identifier;

            // Identifiers written in brackets yield Null here unless the earlier cc.Compile hook
            // already handled them.
            if (id.Expression.StartsWith("[")) return NullFn;
            if (cc.TryCompileId(cc, id, scalar, out var ifn)) return ifn;

            // With no qualifier, CompileInternal returns NullFn. An unqualified identifier that no
            // hook claims therefore always evaluates to Null.
            var targetFn = CompileInternal(cc, id.Qualifier, scalar);

            return ctx =>
            {
                Variant val = targetFn(ctx);
                if (val.IsNull) return val;

                object t = val.ToObject();

                // Dynamic objects resolve the name themselves; other objects are handled by
                // DynamicDispatch with no arguments.
                if (t is IDynamicObject d) return Variant.FromObject(d.GetValue(name));

                // Strings are excluded because they enumerate as chars. For any other collection,
                // the member is read from each element. In scalar mode only the first result is
                // kept, and an empty collection gives null.
                if (t is System.Collections.IEnumerable && !(t is string))
                {
                    var arr = ((System.Collections.IEnumerable)t).Cast<object>()
                        .Select(t1 => DynamicDispatch.Invoke(name, t1, null)).ToArray();
                    return scalar ? Variant.FromObject(arr.FirstOrDefault()) : Variant.FromObject(arr);
                }

                return Variant.FromObject(DynamicDispatch.Invoke(name, t, null));
            };
        }

        private static EvalFn CompileFunc(ICompileContext cc, FunctionExpressionInfo f, bool scalar)
        {
            var methodName = f.MethodName;
            if (cc.TryCompileFunc(f, scalar, out var compiledFn)) return compiledFn;

            // Calls without a qualifier are resolved against the context's App.
            if (f.Qualifier == null)
                return CompileGlobalFunc(cc, f, scalar);
            var target = CompileInternal(cc, f.Qualifier, scalar);
            var args = f.Arguments.Select(a => CompileInternal(cc, a, scalar)).ToArray();

            return ctx =>
            {
                var t = target(ctx);
                // A null target short-circuits the call, so its arguments are never evaluated.
                if (t.IsNull) return t;

                var vals = args.Select(fn => fn(ctx).ToObject()).ToArray();
                object tv = t.ToObject();
                if (tv is IDynamicObject dyn) return DynamicInvoke(dyn, methodName, vals);

                return Variant.FromObject(DynamicDispatch.Invoke(methodName, tv, vals));
            };
        }

        private static EvalFn CompileGlobalFunc(ICompileContext cc, FunctionExpressionInfo expr, bool scalar)
        {
            var fn = expr.MethodName;
            var args = expr.Arguments.Select(a => CompileInternal(cc, a, scalar)).ToArray();

            // The name is compared case-insensitively. Only the chosen branch is evaluated, and
            // the condition is converted through Variant's bool conversion.
            if (String.Equals(fn, "IIf", StringComparison.OrdinalIgnoreCase))
                return ctx => (bool)args[0](ctx) ? args[1](ctx) : args[2](ctx);

            return ctx =>
            {
                // Arguments are evaluated before the App check, so they run even when the call
                // then yields Null.
                var vals = args.Select(a => a(ctx).ToObject()).ToArray();

                if (ctx.App == null) return Variant.Null;
                return DynamicInvoke(ctx.App, fn, vals);
            };
        }

        private static bool NeedToConvertInvariant(string fn) => fn == "ToDouble" || fn == "ToSingle";

        /// <summary>
        /// Tries a method call first. When Invoke returns null, the name is read as a value, and
        /// that value is called with an empty member name. For example, if Invoke("F", args) gives
        /// null and GetValue("F") gives o, the result is o invoked with "" and args. A method that
        /// genuinely returns null also takes this fallback path.
        /// </summary>
        private static Variant DynamicInvoke(IDynamicObject obj, string name, object[] vals)
        {
            var res = obj.Invoke(name, vals);
            if (res != null)
                return Variant.FromObject(res);

            var val = obj.GetValue(name);
            if (val == null) return Variant.Null;

            obj = val as IDynamicObject;
            return Variant.FromObject(obj != null
                ? obj.Invoke(string.Empty, vals) : DynamicDispatch.Invoke(String.Empty, val, vals));
        }

        /// <summary>
        /// The type is resolved on every evaluation, not at compile time. An unresolved name gives
        /// Null, and in that case the arguments are not evaluated.
        /// </summary>
        private static EvalFn CompileCtor(ICompileContext cc, NewExpressionInfo expr)
        {
            var args = expr.Arguments.Select(a => CompileInternal(cc, a, true)).ToArray();

            return ctx =>
            {
                var t = FrameworkInvoke.ResolveType(expr.QualifierName);
                if (t == null)
                    return Variant.Null;
                var vals = args.Select(a => a(ctx).ToObject()).ToArray();
                return Variant.FromObject(DynamicDispatch.InvokeStatic(".ctor", t, vals));
            };
        }

        private static EvalFn CompileOp(
            ICompileContext cc,
            CompoundExpressionInfo expr)
        {
            // The right operand is compiled first because the unary operators use it alone and
            // return before the left side is touched.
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

            // With an Auto result type, DateTime-typed operands are turned into text by
            // ConvertDateTimeToString before any operator sees them.
            if (expr.ResultType == ExpressionResultType.Auto)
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
                    // Both operands go through Variant's explicit long conversion, so 7 \ 2 gives
                    // 3. A zero divisor throws, and Safe turns that into Null.
                    return ctx => new Variant((long)left(ctx) / (long)right(ctx));

                case OperatorType.Concatenate:
                    return ctx =>
                    {
                        // Each operand passes through Variant.DateToString with the App culture,
                        // falling back to the invariant culture, before the two are joined.
                        var culture = (ctx?.App != null ? ctx.App.Culture : null) ?? System.Globalization.CultureInfo.InvariantCulture;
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
                    // C# || short-circuits, so the right side is evaluated only when the left is
                    // false; AndAlso below skips it when the left is false.
                    return ctx => BoolOpArg(left(ctx)) || BoolOpArg(right(ctx)) ? Variant.True : Variant.False;

                case OperatorType.And:
                    return ctx => Variant.And(left(ctx), right(ctx));

                case OperatorType.AndAlso:
                    return ctx => BoolOpArg(left(ctx)) && BoolOpArg(right(ctx)) ? Variant.True : Variant.False;

                case OperatorType.Xor:
                    return ctx => Variant.Xor(left(ctx), right(ctx));

                case OperatorType.Like:
                    // Both operands are cast to string and matched with the Visual Basic runtime's
                    // binary-compare Like.
                    return ctx => new Variant(StringType.StrLikeBinary((string)left(ctx), (string)right(ctx)));

                case OperatorType.Is:
                    // Compares the unwrapped objects with object ==, which is reference identity,
                    // not Variant value equality.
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
            }

            // Thrown at compile time, outside Safe, for any operator not listed.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// String operands are rejected with an exception instead of being parsed as booleans;
        /// other values use Variant's bool conversion.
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
        /// Byte, Short and Integer all produce an int Variant, while Single and Double both produce
        /// a double.
        /// </summary>
        private static EvalFn CompileCast(ICompileContext cc, IntrinsicCastExpressionInfo expr)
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
                    return ctx => new Variant((double)val(ctx));

                case IntrinsicType.Date:
                    return ctx => new Variant((DateTime)val(ctx));

                case IntrinsicType.Char:
                    return ctx =>
                    {
                        var tv = val(ctx);
                        if (tv.Type == VariantType.String)
                        {
                            var s = tv.ToString();
                            // The first character is kept as a one-character string. An empty
                            // string gives Null, and non-string values go through Convert.ToChar.
                            return s.Length > 0 ? new Variant(s.Substring(0, 1)) : Variant.Null;
                        }

                        return new Variant(Convert.ToChar(tv.ToObject()));
                    };

                case IntrinsicType.String:
                    return ctx => new Variant((string)val(ctx));

                case IntrinsicType.Object:
                    // Object casts return the operand delegate unchanged.
                    return val;
            }

            // Unknown intrinsic types throw during compilation, not during evaluation.
            throw new ArgumentOutOfRangeException();
        }
    }
}
