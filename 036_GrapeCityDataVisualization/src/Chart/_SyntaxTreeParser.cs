using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Parses a script-like expression into a syntax tree: the conditional "a ? b : c", "||",
    /// "&amp;&amp;", equality ("==", "!=", "===", "!=="), comparison, "+", "-", "*", "/", "%",
    /// unary "!", "-", "+", member access (".name", "[expression]"), parentheses, numbers, quoted
    /// texts, true, false, null, identifiers and "@" (the point the expression is evaluated for).
    /// Text it cannot read is a runtime error (UnexpectedValue) carrying the expression.
    /// </summary>
    public class _SyntaxTreeParser : ISyntaxTreeParser
    {
        public static readonly _SyntaxTreeParser _defaultParser = new _SyntaxTreeParser();

        public IExpressionSyntaxTree _parse(string expression)
        {
            if (expression == null)
            {
                return null;
            }
            var reader = new Reader(expression);
            var tree = reader.conditional();
            reader.skipSpaces();
            if (!reader.atEnd)
            {
                throw new RuntimeError(ErrorCode.UnexpectedValue, expression);
            }
            return tree;
        }

        sealed class Reader
        {
            private readonly string _text;
            private int _position;

            public Reader(string text)
            {
                _text = text;
            }

            public bool atEnd => _position >= _text.Length;

            public void skipSpaces()
            {
                while (!atEnd && char.IsWhiteSpace(_text[_position]))
                {
                    _position++;
                }
            }

            bool take(string token)
            {
                skipSpaces();
                if (string.CompareOrdinal(_text, _position, token, 0, token.Length) == 0)
                {
                    _position += token.Length;
                    return true;
                }
                return false;
            }

            RuntimeError error() => new RuntimeError(ErrorCode.UnexpectedValue, _text);

            public IExpressionSyntaxTree conditional()
            {
                var condition = orElse();
                if (take("?"))
                {
                    var whenTrue = conditional();
                    if (!take(":"))
                    {
                        throw error();
                    }
                    var whenFalse = conditional();
                    return new _ConditionalExpressionSyntaxTree(condition, whenTrue, whenFalse);
                }
                return condition;
            }

            IExpressionSyntaxTree orElse()
            {
                var left = andAlso();
                while (take("||"))
                {
                    left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.OrElse, left, andAlso());
                }
                return left;
            }

            IExpressionSyntaxTree andAlso()
            {
                var left = equality();
                while (take("&&"))
                {
                    left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.AndAlso, left, equality());
                }
                return left;
            }

            IExpressionSyntaxTree equality()
            {
                var left = comparison();
                while (true)
                {
                    if (take("===") || take("=="))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Equal, left, comparison());
                    }
                    else if (take("!==") || take("!="))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.NotEqual, left, comparison());
                    }
                    else
                    {
                        return left;
                    }
                }
            }

            IExpressionSyntaxTree comparison()
            {
                var left = additive();
                while (true)
                {
                    if (take("<="))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.LessThanOrEqual, left, additive());
                    }
                    else if (take(">="))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.GreaterThanOrEqual, left, additive());
                    }
                    else if (take("<"))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.LessThan, left, additive());
                    }
                    else if (take(">"))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.GreaterThan, left, additive());
                    }
                    else
                    {
                        return left;
                    }
                }
            }

            IExpressionSyntaxTree additive()
            {
                var left = multiplicative();
                while (true)
                {
                    if (take("+"))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Add, left, multiplicative());
                    }
                    else if (take("-"))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Subtract, left, multiplicative());
                    }
                    else
                    {
                        return left;
                    }
                }
            }

            IExpressionSyntaxTree multiplicative()
            {
                var left = unary();
                while (true)
                {
                    if (take("*"))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Multiply, left, unary());
                    }
                    else if (take("/"))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Divide, left, unary());
                    }
                    else if (take("%"))
                    {
                        left = new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Modulo, left, unary());
                    }
                    else
                    {
                        return left;
                    }
                }
            }

            IExpressionSyntaxTree unary()
            {
                if (take("!"))
                {
                    return new _UnaryExpressionSyntaxTree(SyntaxTreeKind.Not, unary());
                }
                if (take("-"))
                {
                    return new _UnaryExpressionSyntaxTree(SyntaxTreeKind.Negate, unary());
                }
                if (take("+"))
                {
                    return new _UnaryExpressionSyntaxTree(SyntaxTreeKind.UnaryPlus, unary());
                }
                return member();
            }

            IExpressionSyntaxTree member()
            {
                var target = primary();
                while (true)
                {
                    if (take("."))
                    {
                        target = new _PropertyAccessExpressionSyntaxTree(target, name() ?? throw error());
                    }
                    else if (take("["))
                    {
                        var argument = conditional();
                        if (!take("]"))
                        {
                            throw error();
                        }
                        target = new _ElementAccessExpressionSyntaxTree(target, argument);
                    }
                    else
                    {
                        return target;
                    }
                }
            }

            string name()
            {
                skipSpaces();
                int start = _position;
                while (!atEnd && (char.IsLetterOrDigit(_text[_position]) || _text[_position] == '_' || _text[_position] == '$'))
                {
                    _position++;
                }
                return _position > start && !char.IsDigit(_text[start]) ? _text.Substring(start, _position - start) : null;
            }

            IExpressionSyntaxTree primary()
            {
                skipSpaces();
                if (atEnd)
                {
                    throw error();
                }
                char c = _text[_position];
                if (take("("))
                {
                    var inner = conditional();
                    if (!take(")"))
                    {
                        throw error();
                    }
                    return new _ParenthesizedExpressionSyntaxTree(inner);
                }
                if (take("@"))
                {
                    return new _AtExpressionSyntaxTree();
                }
                if (c == '"' || c == '\'')
                {
                    return new _LiteralExpressionSyntaxTree(SyntaxTreeKind.StringLiteral, text(c));
                }
                if (char.IsDigit(c) || (c == '.' && _position + 1 < _text.Length && char.IsDigit(_text[_position + 1])))
                {
                    return new _LiteralExpressionSyntaxTree(SyntaxTreeKind.NumericLiteral, number());
                }
                var word = name();
                if (word == null)
                {
                    throw error();
                }
                switch (word)
                {
                    case "true":
                        return new _LiteralExpressionSyntaxTree(SyntaxTreeKind.TrueLiteral, true);
                    case "false":
                        return new _LiteralExpressionSyntaxTree(SyntaxTreeKind.FalseLiteral, false);
                    case "null":
                        return new _LiteralExpressionSyntaxTree(SyntaxTreeKind.NullLiteral, null);
                    default:
                        return new _IdentifierExpressionSyntaxTree(word);
                }
            }

            string text(char quote)
            {
                var result = new System.Text.StringBuilder();
                _position++;
                while (!atEnd && _text[_position] != quote)
                {
                    if (_text[_position] == '\\' && _position + 1 < _text.Length)
                    {
                        _position++;
                    }
                    result.Append(_text[_position]);
                    _position++;
                }
                if (atEnd)
                {
                    throw error();
                }
                _position++;
                return result.ToString();
            }

            double number()
            {
                int start = _position;
                while (!atEnd && (char.IsDigit(_text[_position]) || _text[_position] == '.'))
                {
                    _position++;
                }
                if (!atEnd && (_text[_position] == 'e' || _text[_position] == 'E'))
                {
                    _position++;
                    if (!atEnd && (_text[_position] == '+' || _text[_position] == '-'))
                    {
                        _position++;
                    }
                    while (!atEnd && char.IsDigit(_text[_position]))
                    {
                        _position++;
                    }
                }
                if (!double.TryParse(_text.Substring(start, _position - start), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value))
                {
                    throw error();
                }
                return value;
            }
        }
    }
}
