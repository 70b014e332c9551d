/*
 * Splits an expression string into tokens on demand: each call to _nextToken scans forward from a
 * shared cursor, _index, and stores one token that _token then returns. The text is read as
 * UTF-16, and surrogate pairs are joined into code points so that a character is never split
 * across tokens. Brackets, parentheses, arithmetic signs, comparison and logical operators, quoted
 * strings, decimal numbers, identifiers and the words true, false and null each become their own
 * token. Whitespace between tokens is skipped. Any character it cannot place becomes an Unknown
 * token, and the end of the text yields EOF.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _Lexer : ILexer
    {
        /// <summary>
        /// The source text never changes after construction, so _length stays valid for every
        /// bounds check.
        /// </summary>
        readonly private string _text;
        readonly private int _length;
        /// <summary>
        /// Cursor into _text, counted in UTF-16 units rather than code points. Every reader moves
        /// it forward, except _readUnicodeEscape, which puts it back.
        /// </summary>
        private int _index;
        /// <summary>
        /// Holds default until the first _nextToken call, so a caller must advance once before
        /// reading _token.
        /// </summary>
        private IToken _currentToken;
        public _Lexer(string text)
        {
            _text = text;
            _currentToken = default;
            _length = _text.Length;
            _index = 0;
        }
        /// <summary>
        /// Returns the token from the last _nextToken call without scanning, so it can be called
        /// any number of times.
        /// </summary>
        public IToken _token()
        {
            return _currentToken;
        }
        /// <summary>
        /// Scans one token and makes it current. Once the text is used up, each further call yields
        /// EOF again.
        /// </summary>
        public void _nextToken()
        {
            _currentToken = _NextToken();
        }
        /// <summary>
        /// The shift is truncated to int. Callers pass 1, 2, 6 or a _charSize result, so no
        /// fraction is lost.
        /// </summary>
        private void _advance(double shift)
        {
            _index += (int)shift;
        }
        private bool _hasNext()
        {
            return _index >= 0 && _index < _length;
        }
        /// <summary>
        /// Skips whitespace and returns the next token. Each branch moves _index past exactly the
        /// characters it consumed, so the next call resumes right after them.
        /// </summary>
        private IToken _NextToken()
        {
            while (_hasNext())
            {
                var code = _codeAt(_index);
                switch (code)
                {
                    case 91:
                        {
                            _advance(1);
                            return _Token.OpenBracket;
                        }
                    case 93:
                        {
                            _advance(1);
                            return _Token.CloseBracket;
                        }
                    case 92:
                        {
                            var escaped = _readUnicodeEscape();
                            if (escaped >= 0 && _isIdentifierStart(escaped))
                            {
                                var start = _index;
                                // Skips the six characters of the escape. The token text is the
                                // raw source slice, so an escape stays undecoded in the value. As
                                // a result, an escaped spelling of true is still an Identifier.
                                _advance(6);
                                _identifierRun();
                                var str = GrapeCity.DataVisualization.TypeScript.StringExtension.substring(_text, start, _index);
                                return _handleIdentifierLiteral(str);
                            }
                            _advance(1);
                            return new _Token(_TokenKind.Unknown, "");
                        }
                    case 34:
                    case 39:
                        return _readStringLiteral();
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                        return _readNumericLiteral();
                    case 46:
                        {
                            _advance(1);
                            return _Token.Dot;
                        }
                    case 64:
                        {
                            _advance(1);
                            return _Token.At;
                        }
                    case 40:
                        {
                            _advance(1);
                            return _Token.OpenParen;
                        }
                    case 41:
                        {
                            _advance(1);
                            return _Token.CloseParen;
                        }
                    case 43:
                        {
                            _advance(1);
                            return _Token.Plus;
                        }
                    case 45:
                        {
                            _advance(1);
                            return _Token.Minus;
                        }
                    case 42:
                        {
                            _advance(1);
                            return _Token.Asterisk;
                        }
                    case 47:
                        {
                            _advance(1);
                            return _Token.Slash;
                        }
                    // Two-character operators look one unit ahead. Past the end, _charCodeAt gives
                    // 0, which matches no second character, so a trailing ! becomes Exclamation.
                    case 33:
                        {
                            if (_charCodeAt(_index + 1) == 61)
                            {
                                _advance(2);
                                return _Token.ExclamationEqual;
                            }
                            else
                            {
                                _advance(1);
                                return _Token.Exclamation;
                            }
                        }
                    // A lone = has no token of its own. It becomes Unknown with an empty value, as
                    // a lone & or | does below.
                    case 61:
                        {
                            if (_charCodeAt(_index + 1) == 61)
                            {
                                _advance(2);
                                return _Token.EqualEqual;
                            }
                            else
                            {
                                _advance(1);
                                return new _Token(_TokenKind.Unknown, "");
                            }
                        }
                    case 62:
                        {
                            if (_charCodeAt(_index + 1) == 61)
                            {
                                _advance(2);
                                return _Token.GreaterThanEqual;
                            }
                            else
                            {
                                _advance(1);
                                return _Token.GreaterThan;
                            }
                        }
                    case 60:
                        {
                            if (_charCodeAt(_index + 1) == 61)
                            {
                                _advance(2);
                                return _Token.LessThanEqual;
                            }
                            else
                            {
                                _advance(1);
                                return _Token.LessThan;
                            }
                        }
                    case 38:
                        {
                            if (_charCodeAt(_index + 1) == 38)
                            {
                                _advance(2);
                                return _Token.AmpersandAmpersand;
                            }
                            else
                            {
                                _advance(1);
                                return new _Token(_TokenKind.Unknown, "");
                            }
                        }
                    case 63:
                        {
                            _advance(1);
                            return _Token.Question;
                        }
                    case 58:
                        {
                            _advance(1);
                            return _Token.Colon;
                        }
                    case 124:
                        {
                            if (_charCodeAt(_index + 1) == 124)
                            {
                                _advance(2);
                                return _Token.BarBar;
                            }
                            else
                            {
                                _advance(1);
                                return new _Token(_TokenKind.Unknown, "");
                            }
                        }
                    // Characters with no fixed token fall through to three checks in order:
                    // identifier, whitespace, and finally Unknown.
                    default: break;
                }
                var next = _readIdentifierToken(code);
                if (next != null)
                {
                    return next;
                }
                if (_isWhitespace(code))
                {
                    _advance(1);
                    continue;
                }
                // Advances two units for a code point above the BMP, so the token text built from
                // the code point covers the whole surrogate pair.
                _advance(_charSize(code));
                return new _Token(_TokenKind.Unknown, GrapeCity.DataVisualization.TypeScript.String.fromCodePoint(code));
            }
            return _Token.EOF;
        }
        /// <summary>
        /// Returns null when c cannot start an identifier, which tells _NextToken to try its other
        /// checks.
        /// </summary>
        private IToken _readIdentifierToken(int c)
        {
            if (_isIdentifierStart(c))
            {
                var start = _index;
                _advance(_charSize(c));
                _identifierRun();
                var value = GrapeCity.DataVisualization.TypeScript.StringExtension.substring(_text, start, _index);
                return _handleIdentifierLiteral(value);
            }
            return null;
        }
        private string _identifierRun()
        {
            var value = "";
            var start = _index;
            while (_hasNext())
            {
                var code = _codeAt(_index);
                if (_isIdentifierChar(code))
                {
                    _advance(_charSize(code));
                    continue;
                }
                if (code != 92)
                {
                    break;
                }
                code = _readUnicodeEscape();
                if (code < 0 || !_isIdentifierChar(code))
                {
                    break;
                }
                _advance(6);
                value += GrapeCity.DataVisualization.TypeScript.StringExtension.substring(_text, start, _index);
                start = _index;
            }
            value += GrapeCity.DataVisualization.TypeScript.StringExtension.substring(_text, start, _index);
            return value;
        }
        /// <summary>
        /// Only exact lowercase spellings become literal tokens. For example, True or NULL stay
        /// Identifier tokens.
        /// </summary>
        private IToken _handleIdentifierLiteral(string value)
        {
            if (value == "true")
            {
                return _Token.True;
            }
            if (value == "false")
            {
                return _Token.False;
            }
            if (value == "null")
            {
                return _Token.Null;
            }
            return new _Token(_TokenKind.Identifier, value);
        }
        /// <summary>
        /// Reads digits, then an optional fraction, then an optional exponent with a sign. Example:
        /// for "1.5e-3" it reads 1, the dot, 5, the e, the minus and 3, giving a NumberLiteral of
        /// "1.5e-3". A leading minus sign is a separate Minus token, and a number cannot begin with
        /// a dot, because a lone dot becomes Dot.
        /// </summary>
        private IToken _readNumericLiteral()
        {
            var start = _index;
            _readDigits();
            if (_charCodeAt(_index) == 46)
            {
                _advance(1);
                _readDigits();
            }
            // The exponent marker is taken even when no digits follow, so "2e" yields a
            // NumberLiteral of "2e".
            if (_charCodeAt(_index) == 101 || _charCodeAt(_index) == 69)
            {
                _advance(1);
                if (_charCodeAt(_index) == 43 || _charCodeAt(_index) == 45)
                {
                    _advance(1);
                }
                _readDigits();
            }
            var value = GrapeCity.DataVisualization.TypeScript.StringExtension.substring(_text, start, _index);
            return new _Token(_TokenKind.NumberLiteral, value);
        }
        /// <summary>
        /// Callers use it only to advance. The slice it returns is ignored.
        /// </summary>
        private string _readDigits()
        {
            var start = _index;
            while (_isDigit(_charCodeAt(_index)))
            {
                _advance(1);
            }
            return GrapeCity.DataVisualization.TypeScript.StringExtension.substring(_text, start, _index);
        }
        /// <summary>
        /// The opening quote, either kind, must also close the string. Only \&lt;quote&gt; and \\
        /// are skipped as pairs, and the value is the raw text between the quotes with no escapes
        /// translated. Example: 'it\'s' gives the value it\'s.
        /// </summary>
        private IToken _readStringLiteral()
        {
            string str = null;
            var quote = _charCodeAt(_index);
            _advance(1);
            var start = _index;
            while (_hasNext())
            {
                var char_ = _charCodeAt(_index);
                if (char_ == quote)
                {
                    str = GrapeCity.DataVisualization.TypeScript.StringExtension.substring(_text, start, _index);
                    _advance(1);
                    break;
                }
                if (char_ == 92)
                {
                    var nextChar = _charCodeAt(_index + 1);
                    if (nextChar == quote || nextChar == 92)
                    {
                        _advance(2);
                        continue;
                    }
                }
                _advance(1);
            }
            // With no closing quote, the loop ran to the end of the text, so an unterminated
            // string consumes the rest of the input and returns an empty Unknown token.
            if (str == null)
            {
                return new _Token(_TokenKind.Unknown, "");
            }
            return new _Token(_TokenKind.StringLiteral, str);
        }
        private int _readUnicodeEscape()
        {
            if (_index + 5 < _length && _charCodeAt(_index + 1) == 117)
            {
                var start = _index;
                _advance(2);
                var hex = _readHexDigits(4, false);
                int result;
                if (hex == null || hex == "")
                {
                    result = -1;
                }
                else
                {
                    result = (int)GrapeCity.DataVisualization.TypeScript.Functions.parseInt(hex, 16);
                }
                _index = start;
                return result;
            }
            return -1;
        }
        /// <summary>
        /// Collects hex digits one by one, lowercasing A to F by adding 32. It stops at the first
        /// non-hex unit, and the 0 that _charCodeAt returns past the end counts as one. With
        /// scanAsManyAsPossible false, the loop stops after minLength digits. Fewer digits than
        /// minLength give an empty string, which the caller treats as failure.
        /// </summary>
        private string _readHexDigits(double minLength, bool scanAsManyAsPossible)
        {
            var result = new System.Collections.Generic.List<int>();
            while (result.Count < minLength || scanAsManyAsPossible)
            {
                var nextChar = _charCodeAt(_index);
                if (nextChar >= 65 && nextChar <= 70)
                {
                    nextChar += 32;
                }
                else if ((nextChar < 48 || nextChar > 57) && (nextChar < 97 || nextChar > 102))
                {
                    break;
                }
                result.Add(nextChar);
                _advance(1);
            }
            if (result.Count < minLength)
            {
                result = new System.Collections.Generic.List<int>();
            }
            return GrapeCity.DataVisualization.TypeScript.String.fromCharCode(result.ToArray());
        }
        /// <summary>
        /// Code points from 65536 up are stored as two UTF-16 units, so the cursor must skip both.
        /// </summary>
        private int _charSize(int value)
        {
            if (value >= 65536)
            {
                return 2;
            }
            return 1;
        }
        /// <summary>
        /// Returns 0 for any index outside the text. Lookahead code relies on this to probe past
        /// the end without a bounds check, since 0 matches no character it tests for.
        /// </summary>
        private int _charCodeAt(int index)
        {
            var text = _text;
            if (index < 0)
                return 0;
            if (index < text.Length)
                return GrapeCity.DataVisualization.TypeScript.StringExtension.charCodeAt(text, index);
            return 0;
        }
        /// <summary>
        /// Like _charCodeAt, but it joins a high surrogate with a following low surrogate into one
        /// code point. An unpaired surrogate is returned as-is. Example: 55357 followed by 56832
        /// gives (55357 - 55296) * 1024 + (56832 - 56320) + 65536 = 128512.
        /// </summary>
        private int _codeAt(int index)
        {
            var text = _text;
            var length = text.Length;
            if (index < 0 || index >= length)
                return 0;
            var first = GrapeCity.DataVisualization.TypeScript.StringExtension.charCodeAt(text, index);
            if (first < 55296 || first > 56319 || length <= index + 1)
                return first;
            var second = GrapeCity.DataVisualization.TypeScript.StringExtension.charCodeAt(text, index + 1);
            if (second < 56320 || second > 57343)
                return first;
            return (first - 55296) * 1024 + second - 56320 + 65536;
        }
        /// <summary>
        /// Treats space-like characters and line breaks alike, so a line break separates tokens
        /// exactly as a space does.
        /// </summary>
        private bool _isWhitespace(int code)
        {
            return code == 32
                || code == 9
                || code == 11
                || code == 12
                || code == 160
                || code == 133
                || code == 5760
                || (code >= 8192 && code <= 8203)
                || code == 8239
                || code == 8287
                || code == 12288
                || code == 65279
                || code == 10
                || code == 13
                || code == 8232
                || code == 8233;
        }
        private bool _isDigit(int code)
        {
            return code >= 48 && code <= 57;
        }
        /// <summary>
        /// Only ASCII letters and underscore can start an identifier. Other letters, such as
        /// accented ones, become Unknown tokens one code point at a time.
        /// </summary>
        private bool _isIdentifierStart(int code)
        {
            return (code >= 65 && code <= 90) || (code >= 97 && code <= 122) || code == 95;
        }
        /// <summary>
        /// Same as the start set plus ASCII digits, so digits may follow the first character but
        /// never lead. A leading digit is routed to _readNumericLiteral instead.
        /// </summary>
        private bool _isIdentifierChar(int code)
        {
            return (code >= 65 && code <= 90) || (code >= 97 && code <= 122) || (code >= 48 && code <= 57) || code == 95;
        }
    }
}
