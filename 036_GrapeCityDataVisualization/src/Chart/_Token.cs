using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A token of the expression lexer: its kind and its text.
    /// </summary>
    public class _Token : IToken
    {
        public _Token(_TokenKind kind, string text)
        {
            this._kind = kind;
            this._text = text;
        }

        public _TokenKind _kind { get; private set; }
        public string _text { get; private set; }

        public static readonly _Token EOF = new _Token(_TokenKind.EOF, "");
        public static readonly _Token True = new _Token(_TokenKind.True, "true");
        public static readonly _Token False = new _Token(_TokenKind.False, "false");
        public static readonly _Token Null = new _Token(_TokenKind.Null, "null");
        public static readonly _Token At = new _Token(_TokenKind.At, "@");
        public static readonly _Token OpenParen = new _Token(_TokenKind.OpenParen, "(");
        public static readonly _Token CloseParen = new _Token(_TokenKind.CloseParen, ")");
        public static readonly _Token OpenBracket = new _Token(_TokenKind.OpenBracket, "[");
        public static readonly _Token CloseBracket = new _Token(_TokenKind.CloseBracket, "]");
        public static readonly _Token Dot = new _Token(_TokenKind.Dot, ".");
        public static readonly _Token LessThan = new _Token(_TokenKind.LessThan, "<");
        public static readonly _Token GreaterThan = new _Token(_TokenKind.GreaterThan, ">");
        public static readonly _Token LessThanEqual = new _Token(_TokenKind.LessThanEqual, "<=");
        public static readonly _Token GreaterThanEqual = new _Token(_TokenKind.GreaterThanEqual, ">=");
        public static readonly _Token EqualEqual = new _Token(_TokenKind.EqualsEqual, "==");
        public static readonly _Token ExclamationEqual = new _Token(_TokenKind.ExclamationEqual, "!=");
        public static readonly _Token Plus = new _Token(_TokenKind.Plus, "+");
        public static readonly _Token Minus = new _Token(_TokenKind.Minus, "-");
        public static readonly _Token Asterisk = new _Token(_TokenKind.Asterisk, "*");
        public static readonly _Token Slash = new _Token(_TokenKind.Slash, "/");
        public static readonly _Token Percent = new _Token(_TokenKind.Percent, "%");
        public static readonly _Token Exclamation = new _Token(_TokenKind.Exclamation, "!");
        public static readonly _Token AmpersandAmpersand = new _Token(_TokenKind.AmpersandAmpersand, "&&");
        public static readonly _Token BarBar = new _Token(_TokenKind.BarBar, "||");
        public static readonly _Token Question = new _Token(_TokenKind.Question, "?");
        public static readonly _Token Colon = new _Token(_TokenKind.Colon, ":");
    }
}
