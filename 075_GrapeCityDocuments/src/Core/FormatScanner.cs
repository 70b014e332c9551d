/*
 * Validates a format span with a table-driven state machine and reports the result together with
 * how far it got. The span must begin with ':' or '}'; each ':' must be followed by an identifier
 * key, a key may take one parenthesized argument in which a backslash escapes the next character,
 * trailing spaces are allowed, and one '}' must end the span. ScanFormat is the entry point: for
 * each character it looks up the handler for the current state in the transitions table, and that
 * handler returns a result and the next state.
 */
namespace GrapeCity.Documents.Core
{
    using System;
    using System.Collections.Generic;

    internal static class FormatScanner
    {
        /// <summary>
        /// States of the scan; each has exactly one handler in transitions, so the lookup in
        /// ScanFormat cannot miss.
        /// </summary>
        enum FormatScanState : int
        {
            Start, AfterColon, Key, Argument, Escaped, Parenthesized, Spaced, Closed,
        }

        /// <summary>
        /// Returns the first result other than a, with the count of characters accepted before it,
        /// which is also the index of the rejected character; if every character is accepted, the
        /// count is the span length. Example, assuming the letters pass IdentifierRules: ":k(x)}"
        /// moves through AfterColon, Key, Argument, Argument, Parenthesized and Closed, and returns
        /// (a, 6).
        /// </summary>
        public static (FormatScanResult, int) ScanFormat(ReadOnlySpan<char> format)
        {
            var result = FormatScanResult.a;
            var state = FormatScanState.Start;
            var nestLevel = 0;

            var expr = format;

            for (int i = 0; i < expr.Length; i++)
            {
                // The state paired with a result other than a is never used, because the loop
                // breaks right after it.
                var ch = expr[i];
                (result, state) = transitions[state](ch);

                if (result != FormatScanResult.a)
                {
                    break;
                }

                nestLevel++;
            }

            if (result != FormatScanResult.a)
            {
                return (result, nestLevel);
            }

            // An empty span, or one that ends before its '}', finishes in a state other than
            // Closed and is reported as g with the full length: "" gives (g, 0) and ":k" gives (g,
            // 2).
            if (state != FormatScanState.Closed)
            {
                return (FormatScanResult.g, nestLevel);
            }

            return (result, nestLevel);
        }

        /// <summary>
        /// The first character must be ':' or '}'; a lone "}" is accepted as an empty format.
        /// </summary>
        private static (FormatScanResult, FormatScanState) HandleStart(char ch)
        {
            var state = FormatScanState.Start;

            switch (ch)
            {
                case ':':
                    return (FormatScanResult.a, FormatScanState.AfterColon);
                case '}':
                    return (FormatScanResult.a, FormatScanState.Closed);
                default:
                    return (FormatScanResult.b, state);
            }
        }

        /// <summary>
        /// An identifier must start right after ':'; a second ':' gives c and an immediate '}'
        /// gives h.
        /// </summary>
        private static (FormatScanResult, FormatScanState) HandleAfterColon(char ch)
        {
            FormatScanState state = FormatScanState.AfterColon;
            switch (ch)
            {
                case ':':
                    return (FormatScanResult.c, state);
                case '}':
                    return (FormatScanResult.h, state);
                default:
                    if (IdentifierRules.IsIdentifierStart(ch))
                    {
                        return (FormatScanResult.a, FormatScanState.Key);
                    }
                    return (FormatScanResult.e, state);
            }
        }

        /// <summary>
        /// Identifier characters extend the key; '(' opens an argument, ':' starts another key, and
        /// a space allows only spaces until '}'.
        /// </summary>
        private static (FormatScanResult, FormatScanState) HandleKey(char ch)
        {
            FormatScanState state = FormatScanState.Key;

            switch (ch)
            {
                case '(':
                    return (FormatScanResult.a, FormatScanState.Argument);
                case ')':
                    return (FormatScanResult.f, FormatScanState.Argument);
                case '}':
                    return (FormatScanResult.a, FormatScanState.Closed);
                case ':':
                    return (FormatScanResult.a, FormatScanState.AfterColon);
                case ' ':
                    return (FormatScanResult.a, FormatScanState.Spaced);
                default:
                    if (IdentifierRules.IsIdentifierChar(ch))
                    {
                        return (FormatScanResult.a, FormatScanState.Key);
                    }
                    return (FormatScanResult.e, state);
            }
        }

        /// <summary>
        /// Any character other than '(', ':', '{', '}' or a backslash is taken as argument text;
        /// ')' ends the argument, and a '}' before ')' gives g.
        /// </summary>
        private static (FormatScanResult, FormatScanState) HandleArgument(char ch)
        {
            FormatScanState state = FormatScanState.Argument;

            switch (ch)
            {
                case '\\':
                    return (FormatScanResult.a, FormatScanState.Escaped);
                case ')':
                    return (FormatScanResult.a, FormatScanState.Parenthesized);
                case '(':
                case ':':
                case '{':
                    return (FormatScanResult.d, state);
                case '}':
                    return (FormatScanResult.g, state);
                default:
                    return (FormatScanResult.a, FormatScanState.Argument);
            }
        }

        /// <summary>
        /// The character after a backslash is taken as argument text whatever it is, so an escaped
        /// ')' or '}' does not end the argument.
        /// </summary>
        private static (FormatScanResult, FormatScanState) HandleEscaped(char ch)
        {
            return (FormatScanResult.a, FormatScanState.Argument);
        }

        /// <summary>
        /// After ')' only ':', '}' or a space may follow; anything else gives b.
        /// </summary>
        private static (FormatScanResult, FormatScanState) HandleParenthesized(char ch)
        {
            switch (ch)
            {
                case ':':
                    return (FormatScanResult.a, FormatScanState.AfterColon);
                case '}':
                    return (FormatScanResult.a, FormatScanState.Closed);
                case ' ':
                    return (FormatScanResult.a, FormatScanState.Spaced);
                default:
                    return (FormatScanResult.b, FormatScanState.Argument);
            }
        }

        /// <summary>
        /// Once a space is seen, only more spaces and then '}' may follow.
        /// </summary>
        private static (FormatScanResult, FormatScanState) HandleSpaced(char ch)
        {
            FormatScanState state = FormatScanState.Spaced;
            switch (ch)
            {
                case ' ':
                    return (FormatScanResult.a, state);
                case '}':
                    return (FormatScanResult.a, FormatScanState.Closed);
                default:
                    return (FormatScanResult.e, state);
            }
        }

        /// <summary>
        /// Any character after the closing '}' gives e, so '}' must be the last character.
        /// </summary>
        private static (FormatScanResult, FormatScanState) HandleClosed(char ch)
        {
            return (FormatScanResult.e, FormatScanState.Closed);
        }

        /// <summary>
        /// Static table that maps every FormatScanState to its handler.
        /// </summary>
        private static Dictionary<FormatScanState, Func<char, (FormatScanResult, FormatScanState)>> transitions = new Dictionary<FormatScanState, Func<char, (FormatScanResult, FormatScanState)>>{
                {FormatScanState.Start, HandleStart},
                {FormatScanState.AfterColon, HandleAfterColon},
                {FormatScanState.Key, HandleKey},
                {FormatScanState.Argument, HandleArgument},
                {FormatScanState.Escaped, HandleEscaped},
                {FormatScanState.Parenthesized, HandleParenthesized},
                {FormatScanState.Spaced, HandleSpaced},
                {FormatScanState.Closed, HandleClosed},
            };
    }
}
