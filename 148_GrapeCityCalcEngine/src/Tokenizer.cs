using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Splits formula text into the tokens that <see cref="FormulaEngine"/>'s parser reduces:
    /// operands (numbers, text, logical values, errors, symbols such as names and cell references,
    /// sheet names), operators with their precedence in <see cref="Token.Value"/> (a lower value binds
    /// tighter), function and parenthesis starts and stops, argument separators, array constants and
    /// whitespace. A function's ')' and a grouping ')' are told apart by a stack of open parentheses.
    /// </summary>
    internal unsafe struct Tokenizer
    {
        /// <summary>
        /// Texts of the errors, indexed by <see cref="CalcError"/>.
        /// </summary>
        internal static readonly string[] ERROR_2_CHAR_MAP = FormulaEngine.ERROR_2_STRING_MAP;

        // Operator precedences (lower binds tighter); the parser gives the intersection 5.
        private const int PrecedenceReferenceSource = 1;
        private const int PrecedenceRange = 2;
        private const int PrecedenceImplicitIntersection = 3;
        private const int PrecedenceUnion = 6;
        private const int PrecedenceNegation = 7;
        private const int PrecedencePercentage = 8;
        private const int PrecedenceExponent = 9;
        private const int PrecedenceMultiply = 10;
        private const int PrecedenceAdd = 11;
        private const int PrecedenceConcat = 12;
        private const int PrecedenceCompare = 13;

        internal readonly char* _formula;
        private readonly int _length;
        internal int CurrentCharIndex;
        internal Token _currentToken;
        internal Token _previousToken;
        internal Function _lastFunction;
        internal bool _parsingArrayConstans;
        internal bool _enableFieldValue;
        internal readonly int _contextRow;
        internal readonly int _contextColumn;
        internal Dictionary<string, FormulaEngine.LetNameArgument> _letNameArgs;

        private readonly char _decimalSeparator;
        private readonly char _listSeparator;
        private readonly char _rowSeparator;
        private readonly char _columnSeparator;
        private readonly bool _isR1C1;
        private readonly bool _isImporting;
        private readonly bool _highlightSyntax;
        private readonly FormulaEngine _engine;

        // open '(' '{' and function starts, innermost last
        private TokenType[] _openTypes;
        private Function[] _openFunctions;
        private int _openCount;
        // set after a '(' or an argument separator: a separator or ')' that follows stands for an
        // empty argument
        private bool _emptyArgumentAllowed;
        // nesting of '[' inside a structured reference
        private int _structuredDepth;

        internal Tokenizer(char* formula, int formulaLength, int contextRow, int contextColumn, char decimalSeparator, char listSeparator,
            char rowSeparator, char columnSeparator, bool isR1C1, bool isImporting, FormulaEngine engine, bool highlightSyntax)
        {
            _formula = formula;
            _length = formulaLength;
            CurrentCharIndex = 0;
            _currentToken = default(Token);
            _currentToken.Type = TokenType.Exception;
            _previousToken = _currentToken;
            _lastFunction = null;
            _parsingArrayConstans = false;
            _enableFieldValue = false;
            _contextRow = contextRow;
            _contextColumn = contextColumn;
            _letNameArgs = null;
            _decimalSeparator = decimalSeparator == '\0' ? '.' : decimalSeparator;
            _listSeparator = listSeparator == '\0' ? ',' : listSeparator;
            _rowSeparator = rowSeparator == '\0' ? ';' : rowSeparator;
            _columnSeparator = columnSeparator == '\0' ? ',' : columnSeparator;
            _isR1C1 = isR1C1;
            _isImporting = isImporting;
            _highlightSyntax = highlightSyntax;
            _engine = engine;
            _openTypes = new TokenType[8];
            _openFunctions = new Function[8];
            _openCount = 0;
            _emptyArgumentAllowed = false;
            _structuredDepth = 0;
        }

        #region reading

        /// <summary>
        /// Reads the next token into <see cref="_currentToken"/>; false at the end of the formula.
        /// Text that no token starts with gives an Exception token.
        /// </summary>
        internal bool ReadToken(int level, int inputIndex)
        {
            if (_currentToken.Type != TokenType.Whitespace)
                _previousToken = _currentToken;
            int i = CurrentCharIndex;
            if (i >= _length)
                return false;

            char c = _formula[i];
            Token t = default(Token);
            t.Index = i;

            if (IsWhiteSpace(c))
            {
                int j = i;
                while (j < _length && IsWhiteSpace(_formula[j]))
                    j++;
                t.Type = TokenType.Whitespace;
                t.SubType = TokenSubType.Space;
                t.Length = j - i;
                return Emit(ref t, j);
            }

            bool operand = ExpectsOperand();
            bool inArray = InsideArray();

            // An argument separator or ')' right after '(' or another separator stands for an
            // empty argument.
            if (_emptyArgumentAllowed && operand && !inArray && (c == _listSeparator || (c == ')' && _previousToken.Type == TokenType.Argument)))
            {
                t.Type = TokenType.Operand;
                t.SubType = TokenSubType.Empty;
                t.Length = 0;
                _emptyArgumentAllowed = false;
                return Emit(ref t, i);
            }
            _emptyArgumentAllowed = false;

            if (inArray)
            {
                if (c == '}')
                {
                    PopOpen();
                    t.Type = TokenType.Array;
                    t.SubType = TokenSubType.Stop;
                    t.Length = 1;
                    return Emit(ref t, i + 1);
                }
                if (c == _rowSeparator)
                {
                    t.Type = TokenType.ArrayRow;
                    t.Length = 1;
                    return Emit(ref t, i + 1);
                }
                if (c == _columnSeparator)
                {
                    t.Type = TokenType.Argument;
                    t.Length = 1;
                    return Emit(ref t, i + 1);
                }
                if ((c == '-' || c == '+') && i + 1 < _length && (IsDigit(_formula[i + 1]) || _formula[i + 1] == _decimalSeparator))
                    return ReadNumber(ref t, i, c == '-');
            }

            switch (c)
            {
                case '"':
                    return ReadString(ref t, i);
                case '\'':
                    return ReadQuotedSheet(ref t, i);
                case '{':
                    PushOpen(TokenType.Array, null);
                    t.Type = TokenType.Array;
                    t.SubType = TokenSubType.Start;
                    t.Length = 1;
                    return Emit(ref t, i + 1);
                case '(':
                    // A '(' after an operand calls what the operand gives (a LAMBDA or a name).
                    t.Type = operand ? TokenType.Expression : TokenType.FunctionDelegate;
                    t.SubType = TokenSubType.Start;
                    t.Length = 1;
                    PushOpen(t.Type, null);
                    _emptyArgumentAllowed = t.Type == TokenType.FunctionDelegate;
                    return Emit(ref t, i + 1);
                case ')':
                    if (_openCount == 0 || _openTypes[_openCount - 1] == TokenType.Array)
                        return Fail(ref t, i);
                    t.Type = _openTypes[_openCount - 1];
                    t.SubType = TokenSubType.Stop;
                    t.Length = 1;
                    PopOpen();
                    return Emit(ref t, i + 1);
                case '[':
                    _structuredDepth = 0;
                    t.Type = TokenType.StructuredReference;
                    t.SubType = TokenSubType.Start;
                    t.Length = 1;
                    return Emit(ref t, i + 1);
                case '#':
                    if (operand)
                        return ReadError(ref t, i);
                    return Operator(ref t, TokenType.OperatorPostfix, TokenSubType.Anchor, 1, PrecedenceRange);
                case '@':
                    if (operand)
                        return Operator(ref t, TokenType.OperatorPrefix, TokenSubType.ImplicitIntersection, 1, PrecedenceImplicitIntersection);
                    return Fail(ref t, i);
                case '%':
                    if (operand)
                        return Fail(ref t, i);
                    return Operator(ref t, TokenType.OperatorPostfix, TokenSubType.Percentage, 1, PrecedencePercentage);
                case '-':
                    return operand
                        ? Operator(ref t, TokenType.OperatorPrefix, TokenSubType.Negation, 1, PrecedenceNegation)
                        : Operator(ref t, TokenType.OperatorInfix, TokenSubType.Subtract, 1, PrecedenceAdd);
                case '+':
                    return operand
                        ? Operator(ref t, TokenType.OperatorPrefix, TokenSubType.Plus, 1, PrecedenceNegation)
                        : Operator(ref t, TokenType.OperatorInfix, TokenSubType.Add, 1, PrecedenceAdd);
                case '!':
                    return operand
                        ? Operator(ref t, TokenType.OperatorPrefix, TokenSubType.ActiveSheet, 1, PrecedenceReferenceSource)
                        : Operator(ref t, TokenType.OperatorInfix, TokenSubType.ReferenceSource, 1, PrecedenceReferenceSource);
            }

            if (!operand)
            {
                switch (c)
                {
                    case '*': return Operator(ref t, TokenType.OperatorInfix, TokenSubType.Multiply, 1, PrecedenceMultiply);
                    case '/': return Operator(ref t, TokenType.OperatorInfix, TokenSubType.Divide, 1, PrecedenceMultiply);
                    case '^': return Operator(ref t, TokenType.OperatorInfix, TokenSubType.Exponent, 1, PrecedenceExponent);
                    case '&': return Operator(ref t, TokenType.OperatorInfix, TokenSubType.Concat, 1, PrecedenceConcat);
                    case ':': return Operator(ref t, TokenType.OperatorInfix, TokenSubType.Range, 1, PrecedenceRange);
                    case '=': return Operator(ref t, TokenType.OperatorInfix, TokenSubType.Equals, 1, PrecedenceCompare);
                    case '<':
                        if (i + 1 < _length && _formula[i + 1] == '=')
                            return Operator(ref t, TokenType.OperatorInfix, TokenSubType.LessThanOrEquals, 2, PrecedenceCompare);
                        if (i + 1 < _length && _formula[i + 1] == '>')
                            return Operator(ref t, TokenType.OperatorInfix, TokenSubType.DoesNotEquals, 2, PrecedenceCompare);
                        return Operator(ref t, TokenType.OperatorInfix, TokenSubType.LessThan, 1, PrecedenceCompare);
                    case '>':
                        if (i + 1 < _length && _formula[i + 1] == '=')
                            return Operator(ref t, TokenType.OperatorInfix, TokenSubType.GreaterThanOrEquals, 2, PrecedenceCompare);
                        return Operator(ref t, TokenType.OperatorInfix, TokenSubType.GreaterThan, 1, PrecedenceCompare);
                }
            }

            if (c == _listSeparator)
            {
                // Inside a grouping parenthesis the separator joins references (A1,B1); elsewhere it
                // separates arguments.
                if (_openCount > 0 && _openTypes[_openCount - 1] == TokenType.Expression)
                    return Operator(ref t, TokenType.OperatorInfix, TokenSubType.Union, 1, PrecedenceUnion);
                t.Type = TokenType.Argument;
                t.Length = 1;
                _emptyArgumentAllowed = true;
                return Emit(ref t, i + 1);
            }

            if (IsDigit(c) || (c == _decimalSeparator && i + 1 < _length && IsDigit(_formula[i + 1])))
            {
                // A number directly followed by name characters is a symbol such as a sheet named "2024".
                int end = ScanNumber(i, out bool isNumber);
                if (isNumber && (end >= _length || !IsSymbolChar(_formula[end]) || _formula[end] == _decimalSeparator))
                    return ReadNumber(ref t, i, false);
            }

            if (_isR1C1 && (c == 'R' || c == 'r' || c == 'C' || c == 'c'))
            {
                int end = ScanR1C1(i);
                if (end > i && (end >= _length || !IsSymbolChar(_formula[end])))
                {
                    t.Type = TokenType.Operand;
                    t.SubType = TokenSubType.R1C1;
                    t.Length = end - i;
                    return Emit(ref t, end);
                }
            }

            if (IsSymbolChar(c))
                return ReadSymbol(ref t, i);

            return Fail(ref t, i);
        }

        /// <summary>
        /// Reads the next token (after whitespace when skipWhitespace is set) without moving on.
        /// </summary>
        internal bool TryFetchToken(out Token token, bool skipWhitespace, int level, int inputIndex)
        {
            var saved = this;
            saved._openTypes = (TokenType[])_openTypes.Clone();
            saved._openFunctions = (Function[])_openFunctions.Clone();
            bool read;
            do
                read = ReadToken(level, inputIndex);
            while (read && skipWhitespace && _currentToken.Type == TokenType.Whitespace);
            token = _currentToken;
            this = saved;
            return read;
        }

        private bool Emit(ref Token token, int next)
        {
            _currentToken = token;
            CurrentCharIndex = next;
            return true;
        }

        private bool Fail(ref Token token, int index)
        {
            token.Type = TokenType.Exception;
            token.Length = Math.Max(1, _length - index);
            return Emit(ref token, _length);
        }

        private bool Operator(ref Token token, TokenType type, TokenSubType subType, int length, int precedence)
        {
            token.Type = type;
            token.SubType = subType;
            token.Length = length;
            token.Value = precedence;
            return Emit(ref token, token.Index + length);
        }

        private bool ExpectsOperand()
        {
            switch (_previousToken.Type)
            {
                case TokenType.Operand:
                case TokenType.OperatorPostfix:
                    return false;
                case TokenType.Function:
                case TokenType.FunctionDelegate:
                case TokenType.Expression:
                case TokenType.Array:
                case TokenType.StructuredReference:
                    return _previousToken.SubType != TokenSubType.Stop;
            }
            return true;
        }

        private bool InsideArray() => _parsingArrayConstans || (_openCount > 0 && _openTypes[_openCount - 1] == TokenType.Array);

        private void PushOpen(TokenType type, Function function)
        {
            if (_openCount == _openTypes.Length)
            {
                Array.Resize(ref _openTypes, _openCount << 1);
                Array.Resize(ref _openFunctions, _openCount << 1);
            }
            _openTypes[_openCount] = type;
            _openFunctions[_openCount++] = function;
        }

        private void PopOpen()
        {
            if (_openCount > 0)
                _openFunctions[--_openCount] = null;
        }

        #endregion

        #region operands

        private bool ReadString(ref Token token, int start)
        {
            int i = start + 1;
            bool escaped = false;
            while (true)
            {
                if (i >= _length)
                    return Fail(ref token, start);
                if (_formula[i] == '"')
                {
                    if (i + 1 < _length && _formula[i + 1] == '"')
                    {
                        escaped = true;
                        i += 2;
                        continue;
                    }
                    break;
                }
                i++;
            }
            token.Type = TokenType.Operand;
            token.SubType = TokenSubType.Text;
            token.Index = start + 1;
            int length = i - start - 1;
            token.Length = escaped ? ~length : length;
            return Emit(ref token, i + 1);
        }

        /// <summary>
        /// 'Sheet name'! : a sheet name in single quotes, with '' for a quote in it.
        /// </summary>
        private bool ReadQuotedSheet(ref Token token, int start)
        {
            int i = start + 1;
            bool escaped = false;
            while (true)
            {
                if (i >= _length)
                    return Fail(ref token, start);
                if (_formula[i] == '\'')
                {
                    if (i + 1 < _length && _formula[i + 1] == '\'')
                    {
                        escaped = true;
                        i += 2;
                        continue;
                    }
                    break;
                }
                i++;
            }
            if (i + 1 >= _length || _formula[i + 1] != '!')
                return Fail(ref token, start);
            token.Type = TokenType.Operand;
            token.SubType = TokenSubType.ReferenceSource;
            token.Index = start + 1;
            int length = i - start - 1;
            token.Length = escaped ? ~length : length;
            return Emit(ref token, i + 1);
        }

        private bool ReadError(ref Token token, int start)
        {
            int best = 0, bestLength = 0;
            for (int e = 1; e <= (int)CalcError.External; e++)
            {
                string text = FormulaEngine.ERROR_2_STRING_MAP[e];
                if (text.Length > bestLength && start + text.Length <= _length && Matches(start, text))
                {
                    best = e;
                    bestLength = text.Length;
                }
            }
            if (best == 0)
                return Fail(ref token, start);
            token.Type = TokenType.Operand;
            token.SubType = TokenSubType.Error;
            token.Value = best;
            token.Length = bestLength;
            return Emit(ref token, start + bestLength);
        }

        private bool Matches(int start, string text)
        {
            for (int k = 0; k < text.Length; k++)
                if (char.ToUpperInvariant(_formula[start + k]) != char.ToUpperInvariant(text[k]))
                    return false;
            return true;
        }

        private int ScanNumber(int start, out bool isNumber)
        {
            int i = start;
            bool digits = false;
            while (i < _length && IsDigit(_formula[i]))
            {
                i++;
                digits = true;
            }
            if (i < _length && _formula[i] == _decimalSeparator)
            {
                i++;
                while (i < _length && IsDigit(_formula[i]))
                {
                    i++;
                    digits = true;
                }
            }
            if (digits && i < _length && (_formula[i] == 'E' || _formula[i] == 'e'))
            {
                int j = i + 1;
                if (j < _length && (_formula[j] == '+' || _formula[j] == '-'))
                    j++;
                if (j < _length && IsDigit(_formula[j]))
                {
                    while (j < _length && IsDigit(_formula[j]))
                        j++;
                    i = j;
                }
            }
            isNumber = digits;
            return i;
        }

        private bool ReadNumber(ref Token token, int start, bool negative)
        {
            int numberStart = _formula[start] == '-' || _formula[start] == '+' ? start + 1 : start;
            int end = ScanNumber(numberStart, out bool isNumber);
            if (!isNumber)
                return Fail(ref token, start);
            var text = new string(_formula, numberStart, end - numberStart);
            if (_decimalSeparator != '.')
                text = text.Replace(_decimalSeparator, '.');
            token.Type = TokenType.Operand;
            token.Length = end - start;
            if (text.IndexOf('.') < 0 && text.IndexOf('E') < 0 && text.IndexOf('e') < 0
                && int.TryParse(text, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out int integer))
            {
                token.SubType = TokenSubType.IntegerNumber;
                token.Value = negative ? -integer : integer;
            }
            else
            {
                double value = double.Parse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                if (double.IsInfinity(value))
                    return Fail(ref token, start);
                token.SubType = TokenSubType.Number;
                token.DoubleValue = negative ? -value : value;
            }
            return Emit(ref token, end);
        }

        private int ScanR1C1(int start)
        {
            int i = start;
            for (int part = 0; part < 2 && i < _length; part++)
            {
                char c = char.ToUpperInvariant(_formula[i]);
                if (c != 'R' && c != 'C')
                    break;
                i++;
                if (i < _length && _formula[i] == '[')
                {
                    int j = i + 1;
                    if (j < _length && _formula[j] == '-')
                        j++;
                    while (j < _length && IsDigit(_formula[j]))
                        j++;
                    if (j >= _length || _formula[j] != ']')
                        return start;
                    i = j + 1;
                }
                else
                {
                    while (i < _length && IsDigit(_formula[i]))
                        i++;
                }
            }
            return i;
        }

        /// <summary>
        /// A name, a cell reference, a sheet name before '!', a function name before '(', a table
        /// name before '[', or a logical value.
        /// </summary>
        private bool ReadSymbol(ref Token token, int start)
        {
            int i = start;
            while (i < _length && IsSymbolChar(_formula[i]))
                i++;
            int length = i - start;
            token.Index = start;
            token.Length = length;
            char next = i < _length ? _formula[i] : '\0';
            if (next == '(')
            {
                token.Type = TokenType.Function;
                token.SubType = TokenSubType.Start;
                PushOpen(TokenType.Function, null);
                _emptyArgumentAllowed = true;
                return Emit(ref token, i + 1);
            }
            token.Type = TokenType.Operand;
            if (next == '!')
            {
                token.SubType = TokenSubType.SymbolOr3DRef;
                return Emit(ref token, i);
            }
            if (next == '[')
            {
                token.SubType = TokenSubType.Table;
                return Emit(ref token, i);
            }
            if (length == 4 && Matches(start, BuiltInDatas.TRUE))
                token.SubType = TokenSubType.True;
            else if (length == 5 && Matches(start, BuiltInDatas.FALSE))
                token.SubType = TokenSubType.False;
            else
                token.SubType = TokenSubType.Symbol;
            return Emit(ref token, i);
        }

        private static bool IsDigit(char c) => c >= '0' && c <= '9';

        private static bool IsWhiteSpace(char c) => c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\u3000';

        private static bool IsSymbolChar(char c)
        {
            if (char.IsLetterOrDigit(c))
                return true;
            switch (c)
            {
                case '_':
                case '.':
                case '$':
                case '\\':
                case '?':
                    return true;
            }
            return false;
        }

        #endregion

        #region texts

        /// <summary>
        /// The text of a string operand; a negative length (its complement) marks doubled quotes
        /// that are undone.
        /// </summary>
        internal string GetStringOperand(int index, int length)
        {
            if (length < 0)
                return new string(_formula, index, ~length).Replace("\"\"", "\"");
            return new string(_formula, index, length);
        }

        internal string GetSingleQuoteStringOperand(ref Token token)
        {
            if (token.Length < 0)
                return new string(_formula, token.Index, ~token.Length).Replace("''", "'");
            return new string(_formula, token.Index, token.Length);
        }

        /// <summary>
        /// A column name of a structured reference; when escaped, the "'" before a special
        /// character is dropped.
        /// </summary>
        internal string GetEscapeString(int index, int length, bool escaped)
        {
            if (!escaped)
                return new string(_formula, index, length);
            var sb = new StringBuilder(length);
            for (int i = index, end = index + length; i < end; i++)
            {
                if (_formula[i] == '\'' && i + 1 < end)
                    i++;
                sb.Append(_formula[i]);
            }
            return sb.ToString();
        }

        internal Expression GetLastInvalidSyntaxExpression()
        {
            if (_currentToken.Type != TokenType.Exception || _currentToken.Index >= _length)
                return null;
            var expr = new InvalidSyntaxExpression(new string(_formula, _currentToken.Index, Math.Max(0, Math.Min(_currentToken.Length, _length - _currentToken.Index))));
            expr.SetHighlightText2(_currentToken.Index, _currentToken.Length);
            return expr;
        }

        #endregion

        #region functions

        /// <summary>
        /// Keeps the function whose argument list the last '(' opened.
        /// </summary>
        internal void SetCloseFunctionToken(Function function)
        {
            if (_openCount > 0)
                _openFunctions[_openCount - 1] = function;
        }

        /// <summary>
        /// After a function closed: the last function is the innermost one still open.
        /// </summary>
        internal void RetraceRecentFunction()
        {
            for (int i = _openCount - 1; i >= 0; i--)
            {
                if (_openFunctions[i] != null)
                {
                    _lastFunction = _openFunctions[i];
                    return;
                }
            }
            _lastFunction = null;
        }

        /// <summary>
        /// An unknown function name is a defined name called with arguments: the name is an operand
        /// and its '(' is read again as a call.
        /// </summary>
        internal void TransformFunctionToDefinedName()
        {
            _currentToken.Type = TokenType.Operand;
            _currentToken.SubType = TokenSubType.SymbolDefinedName;
            CurrentCharIndex = _currentToken.Index + _currentToken.Length;
            _emptyArgumentAllowed = false;
        }

        /// <summary>
        /// Takes back the '(' that the function token had opened.
        /// </summary>
        internal void PullOutOpenCloseToken()
        {
            PopOpen();
        }

        #endregion

        #region brackets and structured references

        /// <summary>
        /// Reads the text up to the next ']' (from just after a '[') as a symbol; false when no ']'
        /// follows.
        /// </summary>
        internal bool ReadBracketSymbolToken(bool externalReference = false)
        {
            if (_currentToken.Type != TokenType.Whitespace)
                _previousToken = _currentToken;
            int start = CurrentCharIndex;
            int i = start;
            while (i < _length && _formula[i] != ']')
                i++;
            if (i >= _length || i == start)
                return false;
            var t = default(Token);
            t.Type = TokenType.Operand;
            t.SubType = TokenSubType.Symbol;
            t.Index = start;
            t.Length = i - start;
            return Emit(ref t, i + 1);
        }

        /// <summary>
        /// Reads one item of a structured reference (inside "Table[...]"): an item specifier such as
        /// [#Headers] or @, a column name (Value 1 in brackets, 0 bare, 2 and -1 the same with "'"
        /// escapes), ':' between columns, a space, or the closing ']'.
        /// </summary>
        internal bool ReadStructuredObjectToken(bool isWorksheet, bool readFirst)
        {
            _previousToken = _currentToken;
            var t = default(Token);
            int i = CurrentCharIndex;
            while (i < _length && (_formula[i] == _listSeparator || (_structuredDepth > 0 && _formula[i] == ']')))
            {
                if (_formula[i] == ']')
                    _structuredDepth--;
                i++;
            }
            if (i >= _length)
                return false;
            t.Index = i;
            char c = _formula[i];
            if (c == ' ')
            {
                int j = i;
                while (j < _length && _formula[j] == ' ')
                    j++;
                t.Type = TokenType.StructuredSpecifier;
                t.SubType = TokenSubType.Space;
                t.Value = _structuredDepth;
                t.Length = j - i;
                return Emit(ref t, j);
            }
            if (c == ']')
            {
                t.Type = TokenType.StructuredReference;
                t.SubType = TokenSubType.Stop;
                t.Length = 1;
                return Emit(ref t, i + 1);
            }
            if (c == ':')
            {
                t.Type = TokenType.StructuredSpecifier;
                t.SubType = TokenSubType.TableColumnUnion;
                t.Length = 1;
                return Emit(ref t, i + 1);
            }
            if (c == '@')
            {
                t.Type = TokenType.StructuredSpecifier;
                t.SubType = TokenSubType.IS_ThisRow;
                t.Length = 1;
                return Emit(ref t, i + 1);
            }
            bool bracketed = c == '[';
            if (bracketed)
            {
                _structuredDepth++;
                i++;
                t.Index = i;
            }
            if (i < _length && _formula[i] == '#')
            {
                foreach (var specifier in new[] { "#All", "#Data", "#Headers", "#Totals", "#This Row" })
                {
                    if (i + specifier.Length <= _length && Matches(i, specifier) && (i + specifier.Length == _length || !char.IsLetter(_formula[i + specifier.Length])))
                    {
                        t.Type = TokenType.StructuredSpecifier;
                        t.SubType = specifier == "#All" ? TokenSubType.IS_All : specifier == "#Data" ? TokenSubType.IS_Data
                            : specifier == "#Headers" ? TokenSubType.IS_Headers : specifier == "#Totals" ? TokenSubType.IS_Totals : TokenSubType.IS_ThisRow;
                        t.Length = specifier.Length;
                        int after = i + specifier.Length;
                        if (bracketed && after < _length && _formula[after] == ']')
                        {
                            _structuredDepth--;
                            after++;
                        }
                        return Emit(ref t, after);
                    }
                }
                return false;
            }
            bool escaped = false;
            int k = i;
            while (k < _length)
            {
                char ch = _formula[k];
                if (ch == '\'' && k + 1 < _length)
                {
                    escaped = true;
                    k += 2;
                    continue;
                }
                if (ch == ']' || (!bracketed && (ch == _listSeparator || ch == ':')))
                    break;
                if (ch == '[')
                    return false;
                k++;
            }
            if (k >= _length)
                return false;
            t.Type = TokenType.StructuredSpecifier;
            t.SubType = TokenSubType.Table;
            t.Length = k - i;
            t.Value = bracketed ? (escaped ? 2 : 1) : (escaped ? -1 : 0);
            if (bracketed)
            {
                _structuredDepth--;
                k++;
            }
            return Emit(ref t, k);
        }

        /// <summary>
        /// A bare column name (outside its own brackets) may hold no character that has a meaning in
        /// structured references.
        /// </summary>
        internal bool IsValidStructuredColumnSpecifier(int index, int length, bool escaped)
        {
            if (length <= 0)
                return false;
            for (int i = index, end = index + length; i < end; i++)
            {
                switch (_formula[i])
                {
                    case ' ':
                    case '#':
                    case '[':
                    case ']':
                    case '\'':
                    case '@':
                    case ':':
                    case ',':
                        return false;
                }
            }
            return true;
        }

        #endregion
    }
}
