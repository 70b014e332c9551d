using System;
using System.Collections.Generic;
using System.Globalization;

namespace C1.CalcEngine.ExpressionEngine
{
    /// <summary>
    /// Base of the parsed expressions, and helpers that read an expression's value as a given type.
    /// </summary>
    public abstract class Expression : IExpression
    {
        protected Expression(IExpressionEngine engine)
        {
            Engine = engine;
        }

        public IExpressionEngine Engine { get; }

        public virtual List<IExpression> Expressions => null;

        public abstract object Evaluate();

        internal static CultureInfo CultureOf(IExpression e) => e?.Engine?.CultureInfo ?? CultureInfo.InvariantCulture;

        /// <summary>
        /// The value as text (null gives null).
        /// </summary>
        public static string GetString(IExpression e)
        {
            object v = e?.Evaluate();
            return v == null ? null : Convert.ToString(v, CultureOf(e));
        }

        public static double GetDouble(IExpression e) => ToDouble(e?.Evaluate(), CultureOf(e));

        public static int GetInt(IExpression e) => (int)Math.Truncate(GetDouble(e));

        public static bool GetBool(IExpression e) => ToBool(e?.Evaluate(), CultureOf(e));

        public static DateTime GetDateTime(IExpression e)
        {
            object v = e?.Evaluate();
            switch (v)
            {
                case DateTime d: return d;
                case DateTimeOffset o: return o.DateTime;
                case string s: return DateTime.Parse(s, CultureOf(e));
                case null: throw new InvalidCastException("null");
                default: return Convert.ToDateTime(v, CultureOf(e));
            }
        }

        internal static bool IsNumeric(object v)
        {
            switch (v)
            {
                case byte _:
                case sbyte _:
                case short _:
                case ushort _:
                case int _:
                case uint _:
                case long _:
                case ulong _:
                case float _:
                case double _:
                case decimal _:
                    return true;
            }
            return false;
        }

        internal static bool IsIntegral(object v) => IsNumeric(v) && !(v is float || v is double || v is decimal);

        internal static double ToDouble(object v, CultureInfo ci)
        {
            switch (v)
            {
                case null: return 0;
                case bool b: return b ? 1 : 0;
                case string s: return double.Parse(s, NumberStyles.Float | NumberStyles.AllowThousands, ci);
                case TimeSpan t: return t.TotalDays;
                default: return Convert.ToDouble(v, ci);
            }
        }

        internal static bool ToBool(object v, CultureInfo ci)
        {
            switch (v)
            {
                case null: return false;
                case bool b: return b;
                case string s:
                    if (bool.TryParse(s, out bool r))
                        return r;
                    return ToDouble(s, ci) != 0;
                default: return Convert.ToBoolean(v, ci);
            }
        }
    }

    /// <summary>
    /// A literal, a constant or a value computed before.
    /// </summary>
    public class ConstantExpression : Expression
    {
        private readonly object _value;

        public ConstantExpression(IExpressionEngine engine, object value) : base(engine)
        {
            _value = value;
        }

        public object Value => _value;

        public override object Evaluate() => _value;
    }

    /// <summary>
    /// A unary operator: -, + or NOT.
    /// </summary>
    public class UnaryExpression : Expression
    {
        private readonly List<IExpression> _operands;

        public UnaryExpression(IExpressionEngine engine, Token token, IExpression operand) : base(engine)
        {
            Token = token;
            _operands = new List<IExpression> { operand };
        }

        public Token Token { get; }

        public override List<IExpression> Expressions => _operands;

        public override object Evaluate()
        {
            object v = _operands[0].Evaluate();
            var ci = CultureOf(this);
            switch (Token.ID)
            {
                case TKID.NOT:
                    if (IsIntegral(v))
                        return ~Convert.ToInt64(v, ci);
                    return !ToBool(v, ci);
                case TKID.Minus:
                    switch (v)
                    {
                        case null: return null;
                        case int i: return -(long)i;
                        case long l: return -l;
                        case decimal m: return -m;
                        case TimeSpan t: return -t;
                        default: return -ToDouble(v, ci);
                    }
                default:
                    return v;
            }
        }
    }

    /// <summary>
    /// A binary operator. Integral operands give integral results for + - * and MOD, decimal
    /// operands give decimal results, other numbers give doubles; + joins strings, &amp; joins any
    /// values as text; comparisons compare numbers as numbers, dates as dates and the rest as
    /// text. Null is less than every value and equals only null.
    /// </summary>
    public class BinaryExpression : Expression
    {
        private readonly List<IExpression> _operands;

        public BinaryExpression(IExpressionEngine engine, Token token, IExpression left, IExpression right) : base(engine)
        {
            Token = token;
            _operands = new List<IExpression> { left, right };
        }

        public Token Token { get; }

        public override List<IExpression> Expressions => _operands;

        public override object Evaluate()
        {
            var ci = CultureOf(this);
            switch (Token.ID)
            {
                case TKID.AND:
                    {
                        object a = _operands[0].Evaluate();
                        if (!IsIntegral(a) && !ToBool(a, ci))
                            return false;
                        object b = _operands[1].Evaluate();
                        if (IsIntegral(a) && IsIntegral(b))
                            return Narrow(Convert.ToInt64(a, ci) & Convert.ToInt64(b, ci));
                        return ToBool(a, ci) && ToBool(b, ci);
                    }
                case TKID.OR:
                    {
                        object a = _operands[0].Evaluate();
                        if (!IsIntegral(a) && ToBool(a, ci))
                            return true;
                        object b = _operands[1].Evaluate();
                        if (IsIntegral(a) && IsIntegral(b))
                            return Narrow(Convert.ToInt64(a, ci) | Convert.ToInt64(b, ci));
                        return ToBool(a, ci) || ToBool(b, ci);
                    }
            }
            object l = _operands[0].Evaluate();
            object r = _operands[1].Evaluate();
            switch (Token.ID)
            {
                case TKID.XOR:
                    if (IsIntegral(l) && IsIntegral(r))
                        return Narrow(Convert.ToInt64(l, ci) ^ Convert.ToInt64(r, ci));
                    return ToBool(l, ci) ^ ToBool(r, ci);
                case TKID.Concat:
                    return Convert.ToString(l, ci) + Convert.ToString(r, ci);
                case TKID.Plus:
                    if (l is string || r is string || l is char || r is char)
                        return Convert.ToString(l, ci) + Convert.ToString(r, ci);
                    if (l is DateTime dl && r is TimeSpan tr)
                        return dl + tr;
                    if (l is TimeSpan tl && r is DateTime dr)
                        return dr + tl;
                    if (l is TimeSpan t1 && r is TimeSpan t2)
                        return t1 + t2;
                    return Arithmetic(l, r, ci);
                case TKID.Minus:
                    if (l is DateTime d1 && r is DateTime d2)
                        return d1 - d2;
                    if (l is DateTime d3 && r is TimeSpan t3)
                        return d3 - t3;
                    if (l is TimeSpan t4 && r is TimeSpan t5)
                        return t4 - t5;
                    return Arithmetic(l, r, ci);
                case TKID.Mul:
                case TKID.Div:
                case TKID.MOD:
                    return Arithmetic(l, r, ci);
                case TKID.EQ: return Compare(l, r, ci) == 0;
                case TKID.NE: return Compare(l, r, ci) != 0;
                case TKID.GT: return Compare(l, r, ci) > 0;
                case TKID.GE: return Compare(l, r, ci) >= 0;
                case TKID.LT: return Compare(l, r, ci) < 0;
                case TKID.LE: return Compare(l, r, ci) <= 0;
            }
            throw new InvalidOperationException(Token.Value + "");
        }

        private static object Narrow(long v) => v >= int.MinValue && v <= int.MaxValue ? (object)(int)v : v;

        private object Arithmetic(object l, object r, CultureInfo ci)
        {
            if (l == null || r == null)
                return null;
            TKID op = Token.ID;
            if (IsIntegral(l) && IsIntegral(r) && op != TKID.Div)
            {
                long a = Convert.ToInt64(l, ci), b = Convert.ToInt64(r, ci);
                checked
                {
                    switch (op)
                    {
                        case TKID.Plus: return Narrow(a + b);
                        case TKID.Minus: return Narrow(a - b);
                        case TKID.Mul: return Narrow(a * b);
                        case TKID.MOD:
                            if (b == 0)
                                throw new DivideByZeroException();
                            return Narrow(a % b);
                    }
                }
            }
            if ((l is decimal || IsIntegral(l)) && (r is decimal || IsIntegral(r)))
            {
                decimal a = Convert.ToDecimal(l, ci), b = Convert.ToDecimal(r, ci);
                switch (op)
                {
                    case TKID.Plus: return a + b;
                    case TKID.Minus: return a - b;
                    case TKID.Mul: return a * b;
                    case TKID.Div: return a / b;
                    case TKID.MOD: return a % b;
                }
            }
            double x = ToDouble(l, ci), y = ToDouble(r, ci);
            switch (op)
            {
                case TKID.Plus: return x + y;
                case TKID.Minus: return x - y;
                case TKID.Mul: return x * y;
                case TKID.Div: return x / y;
                default: return x % y;
            }
        }

        /// <summary>
        /// Compares two values; null sorts first.
        /// </summary>
        internal static int Compare(object l, object r, CultureInfo ci)
        {
            if (l == null || r == null)
                return l == null ? (r == null ? 0 : -1) : 1;
            if (IsNumeric(l) && IsNumeric(r))
            {
                if (l is decimal || r is decimal)
                {
                    if (!(l is double || l is float || r is double || r is float))
                        return Convert.ToDecimal(l, ci).CompareTo(Convert.ToDecimal(r, ci));
                }
                return ToDouble(l, ci).CompareTo(ToDouble(r, ci));
            }
            if (l is bool lb && r is bool rb)
                return lb.CompareTo(rb);
            if (l is DateTime || r is DateTime)
            {
                DateTime a = l is DateTime da ? da : Convert.ToDateTime(l, ci);
                DateTime b = r is DateTime db ? db : Convert.ToDateTime(r, ci);
                return a.CompareTo(b);
            }
            if (IsNumeric(l) && r is string rs && double.TryParse(rs, NumberStyles.Float, ci, out double rd))
                return ToDouble(l, ci).CompareTo(rd);
            if (IsNumeric(r) && l is string ls && double.TryParse(ls, NumberStyles.Float, ci, out double ld))
                return ld.CompareTo(ToDouble(r, ci));
            if (l.GetType() == r.GetType() && l is IComparable c)
                return c.CompareTo(r);
            return string.Compare(Convert.ToString(l, ci), Convert.ToString(r, ci), StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// A call of a registered function.
    /// </summary>
    public class FunctionExpression : Expression
    {
        private readonly FunctionDefinition _definition;
        private readonly List<IExpression> _args;

        public FunctionExpression(IExpressionEngine engine, string name, FunctionDefinition definition, List<IExpression> args) : base(engine)
        {
            Id = name;
            _definition = definition;
            _args = args ?? new List<IExpression>();
        }

        /// <summary>
        /// The name the function was called by.
        /// </summary>
        public string Id { get; }

        public FunctionDefinition Definition => _definition;

        public List<IExpression> Args => _args;

        public override List<IExpression> Expressions => _args;

        /// <summary>
        /// The arguments given to the handler. An aggregate gets one value per item of each
        /// argument (the argument evaluated at each item index); other functions get the
        /// arguments as they are.
        /// </summary>
        public virtual List<IExpression> GetFunctionArgs(ItemType type)
        {
            if (type != ItemType.Aggregate || Engine == null)
                return _args;
            var values = new List<IExpression>();
            int saved = Engine.CurrentIndex;
            try
            {
                foreach (IExpression arg in _args)
                {
                    int count = Engine.GetItemsCount(arg);
                    for (int i = 0; i < count; i++)
                    {
                        Engine.CurrentIndex = i;
                        values.Add(new ConstantExpression(Engine, arg.Evaluate()));
                    }
                }
            }
            finally
            {
                Engine.CurrentIndex = saved;
            }
            return values;
        }

        public override object Evaluate() => _definition.Function(GetFunctionArgs(_definition.FunctionType));
    }
}
