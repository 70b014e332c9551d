using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace C1.CalcEngine.ExpressionEngine
{
    /// <summary>
    /// An error found in an expression: where it is and what kind it is.
    /// </summary>
    public class ExpressionError
    {
        public ExpressionError(int position, int length, ErrorType type)
        {
            Position = position;
            Length = length;
            Type = type;
        }

        public int Position { get; }

        public int Length { get; }

        public ErrorType Type { get; }

        public override string ToString() => $"{Type} at {Position}";
    }

    /// <summary>
    /// Parses and evaluates expressions written in the words of <see cref="Syntax"/>: literals
    /// (numbers, quoted strings), constants, fields, function calls, brackets and the operators
    /// registered as tokens, by precedence from low to high: OR/XOR, AND, NOT, comparisons, &amp;,
    /// + -, * / MOD, unary + -.
    /// Derived engines can handle text before and after the expression (ParsePrefix,
    /// ParsePostfix, IsExpressionEnd) and resolve field names (ParseIdentifier, GetValue).
    /// </summary>
    public class ExpressionEngine : IExpressionEngine
    {
        private readonly ExpressionSyntax _syntax = new ExpressionSyntax();
        private readonly List<ExpressionError> _errors = new List<ExpressionError>();
        private string _expression;
        private string _text = string.Empty;
        private IExpression _parsed;
        private bool _isParsed;
        private int _currentIndex = -1;

        public ExpressionEngine()
        {
            CultureInfo = CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// The culture values are converted with.
        /// </summary>
        public CultureInfo CultureInfo { get; set; }

        public IExpressionSyntax Syntax => _syntax;

        /// <summary>
        /// The expression text. Setting it drops the previous parse.
        /// </summary>
        public string Expression
        {
            get => _expression;
            set
            {
                _expression = value;
                _isParsed = false;
                _parsed = null;
            }
        }

        /// <summary>
        /// The position in the expression text the parser reads next.
        /// </summary>
        public int CurrentPosition { get; set; }

        public virtual object DataSource { get; set; }

        /// <summary>
        /// The item index fields are read at (-1: the indexes written in the field paths).
        /// </summary>
        public virtual int CurrentIndex
        {
            get => _currentIndex;
            set => _currentIndex = value;
        }

        /// <summary>
        /// How many items the fields of <paramref name="expression"/> have.
        /// </summary>
        public virtual int GetItemsCount(IExpression expression) => 1;

        /// <summary>
        /// The value of the field with the given keys.
        /// </summary>
        public virtual object GetValue(IEnumerable<object> keys) => null;

        public virtual IEnumerable<string> GetFieldNames() => Enumerable.Empty<string>();

        public bool TryAddAlias(string alias, string fieldName) => _syntax.TryAddAlias(alias, fieldName);

        public IEnumerable<ExpressionError> GetErrors() => _errors;

        public void AddError(int position, int length, ErrorType type)
        {
            _errors.Add(new ExpressionError(position, length, type));
        }

        /// <summary>
        /// Parses <see cref="Expression"/>; null when it has errors (see <see cref="GetErrors"/>).
        /// The result is kept until the expression changes.
        /// </summary>
        public IExpression Parse()
        {
            if (_isParsed)
                return _parsed;
            _errors.Clear();
            _text = _expression ?? string.Empty;
            CurrentPosition = 0;
            ParsePrefix(_text, 0);
            IExpression result = null;
            if (_errors.Count == 0)
            {
                SkipSpaces();
                if (AtEnd)
                    AddError(CurrentPosition, 0, ErrorType.Syntax);
                else
                    result = ParseOr();
            }
            SkipSpaces();
            ParsePostfix(_text, CurrentPosition);
            _parsed = _errors.Count == 0 ? result : null;
            _isParsed = true;
            return _parsed;
        }

        /// <summary>
        /// Parses and evaluates <see cref="Expression"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException">The expression has errors.</exception>
        public object Evaluate()
        {
            IExpression e = Parse();
            if (e == null)
            {
                var sb = new StringBuilder();
                foreach (var error in _errors)
                {
                    if (sb.Length > 0)
                        sb.Append("; ");
                    sb.Append(error.Type).Append(" error at position ").Append(error.Position);
                }
                throw new InvalidOperationException($"Invalid expression '{_expression}': {sb}");
            }
            return e.Evaluate();
        }

        /// <summary>
        /// Called before parsing; may move <see cref="CurrentPosition"/> past leading text.
        /// </summary>
        protected virtual void ParsePrefix(string s, int index)
        {
        }

        /// <summary>
        /// Called after parsing with the position the expression ended at. Text left over is an
        /// error unless a derived engine reads it.
        /// </summary>
        protected virtual void ParsePostfix(string s, int index)
        {
            if (index < s.Length)
                AddError(index, s.Length - index, ErrorType.Syntax);
        }

        /// <summary>
        /// True for a character that ends the expression.
        /// </summary>
        protected virtual bool IsExpressionEnd(char c) => false;

        /// <summary>
        /// Resolves a name that is not followed by '(' (the position is just after the name); null
        /// when the name means nothing. The base resolves the registered constants.
        /// </summary>
        protected virtual IExpression ParseIdentifier(string id)
        {
            if (Syntax.TryGetConstant(id, out object value))
                return new ConstantExpression(this, value);
            return null;
        }

        protected virtual IExpression GetFunctionExpression(string name, FunctionDefinition functionDefinition, List<IExpression> parameters)
        {
            return new FunctionExpression(this, name, functionDefinition, parameters);
        }

        /// <summary>
        /// Reads an index written as [n] at the current position; -1 when there is none.
        /// </summary>
        protected int GetIndex()
        {
            int p = CurrentPosition;
            if (p >= _text.Length || _text[p] != '[')
                return -1;
            int close = _text.IndexOf(']', p + 1);
            if (close < 0)
            {
                AddError(p, _text.Length - p, ErrorType.Unclosed);
                return -1;
            }
            string digits = _text.Substring(p + 1, close - p - 1).Trim();
            if (!int.TryParse(digits, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index))
            {
                AddError(p, close - p + 1, ErrorType.Syntax);
                return -1;
            }
            CurrentPosition = close + 1;
            return index;
        }

        /// <summary>
        /// Reads a '.' at the current position.
        /// </summary>
        protected bool IsDot()
        {
            if (CurrentPosition < _text.Length && _text[CurrentPosition] == '.')
            {
                CurrentPosition++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a name at the current position; null when there is none.
        /// </summary>
        protected string GetObjectName()
        {
            string name = ReadName();
            if (name == null)
                AddError(CurrentPosition, 0, ErrorType.Syntax);
            return name;
        }

        #region parser

        private bool AtEnd => CurrentPosition >= _text.Length || IsExpressionEnd(_text[CurrentPosition]);

        private void SkipSpaces()
        {
            while (CurrentPosition < _text.Length && char.IsWhiteSpace(_text[CurrentPosition]))
                CurrentPosition++;
        }

        private static bool IsNameStart(char c) => char.IsLetter(c) || c == '_';

        private static bool IsNamePart(char c) => char.IsLetterOrDigit(c) || c == '_';

        private string ReadName()
        {
            int p = CurrentPosition;
            if (p >= _text.Length || !IsNameStart(_text[p]))
                return null;
            int end = p + 1;
            while (end < _text.Length && IsNamePart(_text[end]))
                end++;
            CurrentPosition = end;
            return _text.Substring(p, end - p);
        }

        /// <summary>
        /// The operator at the current position (symbols, longest first, or a keyword), without
        /// reading it; <paramref name="length"/> is its length in the text.
        /// </summary>
        private Token PeekOperator(out int length)
        {
            length = 0;
            SkipSpaces();
            if (AtEnd)
                return null;
            int p = CurrentPosition;
            char c = _text[p];
            if (IsNameStart(c))
            {
                int end = p + 1;
                while (end < _text.Length && IsNamePart(_text[end]))
                    end++;
                Token keyword = _syntax.GetKeyword(_text.Substring(p, end - p));
                if (keyword != null)
                    length = end - p;
                return keyword;
            }
            if (p + 1 < _text.Length)
            {
                Token two = _syntax.GetSymbol(_text.Substring(p, 2));
                if (two != null)
                {
                    length = 2;
                    return two;
                }
            }
            Token one = _syntax.GetSymbol(c.ToString());
            if (one != null)
                length = 1;
            return one;
        }

        private IExpression ParseBinary(Func<IExpression> operand, params TKID[] ops)
        {
            IExpression left = operand();
            while (left != null)
            {
                Token t = PeekOperator(out int length);
                if (t == null || Array.IndexOf(ops, t.ID) < 0)
                    break;
                CurrentPosition += length;
                IExpression right = operand();
                if (right == null)
                    return null;
                left = new BinaryExpression(this, t, left, right);
            }
            return left;
        }

        private IExpression ParseOr() => ParseBinary(ParseAnd, TKID.OR, TKID.XOR);

        private IExpression ParseAnd() => ParseBinary(ParseNot, TKID.AND);

        private IExpression ParseNot()
        {
            Token t = PeekOperator(out int length);
            if (t != null && t.ID == TKID.NOT)
            {
                CurrentPosition += length;
                IExpression operand = ParseNot();
                return operand == null ? null : new UnaryExpression(this, t, operand);
            }
            return ParseComparison();
        }

        private IExpression ParseComparison() => ParseBinary(ParseConcat, TKID.EQ, TKID.NE, TKID.GT, TKID.GE, TKID.LT, TKID.LE);

        private IExpression ParseConcat() => ParseBinary(ParseAdditive, TKID.Concat);

        private IExpression ParseAdditive() => ParseBinary(ParseMultiplicative, TKID.Plus, TKID.Minus);

        private IExpression ParseMultiplicative() => ParseBinary(ParseUnary, TKID.Mul, TKID.Div, TKID.MOD);

        private IExpression ParseUnary()
        {
            Token t = PeekOperator(out int length);
            if (t != null && (t.ID == TKID.Minus || t.ID == TKID.Plus))
            {
                CurrentPosition += length;
                IExpression operand = ParseUnary();
                return operand == null ? null : new UnaryExpression(this, t, operand);
            }
            return ParseAtom();
        }

        private IExpression ParseAtom()
        {
            SkipSpaces();
            if (AtEnd)
            {
                AddError(CurrentPosition, 0, ErrorType.Syntax);
                return null;
            }
            int start = CurrentPosition;
            char c = _text[start];
            if (c == '(')
            {
                CurrentPosition++;
                IExpression inner = ParseOr();
                if (inner == null)
                    return null;
                SkipSpaces();
                if (CurrentPosition >= _text.Length || _text[CurrentPosition] != ')')
                {
                    AddError(start, CurrentPosition - start, ErrorType.Unclosed);
                    return null;
                }
                CurrentPosition++;
                return inner;
            }
            Quotes quotes = Syntax.StringQuotes.FirstOrDefault(q => q.Open == c);
            if (quotes != null)
                return ParseString(quotes);
            if (char.IsDigit(c) || (c == '.' && start + 1 < _text.Length && char.IsDigit(_text[start + 1])))
                return ParseNumber();
            if (IsNameStart(c))
            {
                string name = ReadName();
                if (_syntax.GetKeyword(name) != null)
                {
                    AddError(start, name.Length, ErrorType.Syntax);
                    return null;
                }
                int afterName = CurrentPosition;
                SkipSpaces();
                if (CurrentPosition < _text.Length && _text[CurrentPosition] == '(')
                    return ParseCall(name, start);
                CurrentPosition = afterName;
                IExpression e = ParseIdentifier(name);
                if (e == null)
                {
                    if (_errors.Count == 0)
                        AddError(start, CurrentPosition - start, ErrorType.UnknownIdentifier);
                    return null;
                }
                return e;
            }
            AddError(start, 1, ErrorType.Syntax);
            return null;
        }

        private IExpression ParseString(Quotes quotes)
        {
            int start = CurrentPosition;
            var sb = new StringBuilder();
            int p = start + 1;
            while (p < _text.Length)
            {
                char ch = _text[p];
                if (ch == quotes.Close)
                {
                    if (p + 1 < _text.Length && _text[p + 1] == quotes.Close && quotes.Open == quotes.Close)
                    {
                        sb.Append(ch);
                        p += 2;
                        continue;
                    }
                    CurrentPosition = p + 1;
                    return new ConstantExpression(this, sb.ToString());
                }
                sb.Append(ch);
                p++;
            }
            AddError(start, _text.Length - start, ErrorType.Unclosed);
            CurrentPosition = _text.Length;
            return null;
        }

        private IExpression ParseNumber()
        {
            int start = CurrentPosition;
            int p = start;
            bool isReal = false;
            while (p < _text.Length && char.IsDigit(_text[p]))
                p++;
            if (p < _text.Length && _text[p] == '.' && p + 1 < _text.Length && char.IsDigit(_text[p + 1]))
            {
                isReal = true;
                p++;
                while (p < _text.Length && char.IsDigit(_text[p]))
                    p++;
            }
            if (p < _text.Length && (_text[p] == 'e' || _text[p] == 'E'))
            {
                int q = p + 1;
                if (q < _text.Length && (_text[q] == '+' || _text[q] == '-'))
                    q++;
                if (q < _text.Length && char.IsDigit(_text[q]))
                {
                    isReal = true;
                    p = q;
                    while (p < _text.Length && char.IsDigit(_text[p]))
                        p++;
                }
            }
            string text = _text.Substring(start, p - start);
            CurrentPosition = p;
            var ci = CultureInfo.InvariantCulture;
            if (!isReal)
            {
                if (int.TryParse(text, NumberStyles.None, ci, out int i))
                    return new ConstantExpression(this, i);
                if (long.TryParse(text, NumberStyles.None, ci, out long l))
                    return new ConstantExpression(this, l);
            }
            if (double.TryParse(text, NumberStyles.Float, ci, out double d))
                return new ConstantExpression(this, d);
            AddError(start, p - start, ErrorType.Syntax);
            return null;
        }

        private IExpression ParseCall(string name, int start)
        {
            CurrentPosition++; // '('
            var args = new List<IExpression>();
            SkipSpaces();
            if (CurrentPosition < _text.Length && _text[CurrentPosition] == ')')
            {
                CurrentPosition++;
            }
            else
            {
                while (true)
                {
                    IExpression arg = ParseOr();
                    if (arg == null)
                        return null;
                    args.Add(arg);
                    SkipSpaces();
                    if (CurrentPosition < _text.Length && _text[CurrentPosition] == ',')
                    {
                        CurrentPosition++;
                        continue;
                    }
                    if (CurrentPosition < _text.Length && _text[CurrentPosition] == ')')
                    {
                        CurrentPosition++;
                        break;
                    }
                    AddError(start, CurrentPosition - start, ErrorType.Unclosed);
                    return null;
                }
            }
            if (!Syntax.TryGetFunction(name, out FunctionDefinition definition))
            {
                AddError(start, name.Length, ErrorType.UnknownFunction);
                return null;
            }
            if (args.Count < definition.MinArgs || args.Count > definition.MaxArgs)
            {
                AddError(start, CurrentPosition - start, ErrorType.WrongArgumentsCount);
                return null;
            }
            return GetFunctionExpression(name, definition, args);
        }

        #endregion
    }
}
