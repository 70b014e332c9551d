/*
 * Validates the body of a tag with a table-driven state machine. ScanTag skips the first two
 * characters, cuts the span off after the first '}', and feeds each character to the handler for
 * the current state in transitions, stopping at the first result other than a. The accepted body
 * is optional leading spaces, an optional '#' or '/', then a name made of identifier characters
 * with single dots between its parts, optional trailing spaces, and '}'.
 */
namespace GrapeCity.Documents.Core
{
    using System;
    using System.Collections.Generic;

    internal static class TagScanner
    {
        /// <summary>
        /// The tag must contain a '}' at index 1 or later; otherwise the computed length is
        /// negative and Slice throws. Example: "{{a.b}}" has its first '}' at 5, so expr is "a.b}"
        /// (start 2, length 4); assuming the letters pass IdentifierRules, the states go Name,
        /// Dotted, Name, Closed and the result is (a, 4).
        /// </summary>
        public static (TagScanResult, int) ScanTag(ReadOnlySpan<char> tag)
        {
            var result = TagScanResult.a;
            var state = TagScanState.Start;
            var nestedLevcel = 0;

            var remain = tag.IndexOf('}');

            // The first two characters are skipped without being checked, and the first '}' is
            // kept as the last character of expr.
            var expr = tag.Slice(("{{").Length, remain - ("{{").Length + 1);

            for (int i = 0; i < expr.Length; i++) 
            {
                var ch = expr[i];
                (result, state) = transitions[state](ch);

                // After a break, nestedLevcel is the offset of the rejected character within expr;
                // otherwise it equals expr's length.
                if (result != TagScanResult.a)
                {
                    break;
                }

                nestedLevcel++;
            }

            // There is no final-state check: expr always ends with '}', which either moves to
            // Closed with a or yields h or f, so an a result here always means the tag was closed.
            return (result, nestedLevcel);
        }

        /// <summary>
        /// Leading spaces are skipped; '#' or '/' moves to Open, an identifier character starts the
        /// name, and '{', '.', '}' and other characters each give their own result.
        /// </summary>
        private static (TagScanResult, TagScanState) HandleStart(char ch)
        {
            TagScanState state = TagScanState.Start;
            switch (ch)
            {
                case ' ':
                    return (TagScanResult.a, state);
                case '{':
                    return (TagScanResult.b, state);
                case '.':
                    return (TagScanResult.e, state);
                case '}':
                    return (TagScanResult.h, state);
                case '#':
                case '/':
                    return (TagScanResult.a, TagScanState.Open);
                default:
                    if (IdentifierRules.IsIdentifierChar(ch))
                    {
                        return (TagScanResult.a, TagScanState.Name);
                    }
                    return (TagScanResult.d, state);
            }
        }

        /// <summary>
        /// After '#' or '/' the name must start at once: a space gives c, and a second '#' or '/'
        /// gives d.
        /// </summary>
        private static (TagScanResult, TagScanState) HandleOpen(char ch)
        {
            var state = TagScanState.Open;

            switch (ch)
            {
                case ' ':
                    return (TagScanResult.c, state);
                case '{':
                    return (TagScanResult.b, state);
                case '.':
                    return (TagScanResult.e, state);
                case '}':
                    return (TagScanResult.h, state);
                case '#':
                case '/':
                    return (TagScanResult.d, state);
                default:
                    if (IdentifierRules.IsIdentifierChar(ch))
                    {
                        return (TagScanResult.a, TagScanState.Name);
                    }
                    return (TagScanResult.d, state);
            }
        }

        /// <summary>
        /// A name ends at a space or '}', and '.' starts its next part.
        /// </summary>
        private static (TagScanResult, TagScanState) HandleName(char ch)
        {
            var state = TagScanState.Name;

            switch (ch)
            {
                case ' ':
                    return (TagScanResult.a, TagScanState.Spaced);
                case '.':
                    return (TagScanResult.a, TagScanState.Dotted);
                case '}':
                    return (TagScanResult.a, TagScanState.Closed);
                default:
                    if (IdentifierRules.IsIdentifierChar(ch))
                    {
                        return (TagScanResult.a, TagScanState.Name);
                    }
                    return (TagScanResult.d, state);
            }
        }

        /// <summary>
        /// A dot must be followed by an identifier character; a space or '}' gives f, and a second
        /// dot gives g.
        /// </summary>
        private static (TagScanResult, TagScanState) HandleDotted(char ch)
        {
            var state = TagScanState.Dotted;

            switch (ch)
            {
                case ' ':
                    return (TagScanResult.f, state);
                case '.':
                    return (TagScanResult.g, state);
                case '}':
                    return (TagScanResult.f, state);
                default:
                    if (IdentifierRules.IsIdentifierChar(ch))
                    {
                        return (TagScanResult.a, TagScanState.Name);
                    }
                    return (TagScanResult.d, state);
            }
        }

        /// <summary>
        /// Only more spaces and then '}' may follow; any other character gives c.
        /// </summary>
        private static (TagScanResult, TagScanState) HandleSpaced(char ch)
        {
            var state = TagScanState.Spaced;
            switch (ch)
            {
                case ' ':
                    return (TagScanResult.a, state);
                case '}':
                    return (TagScanResult.a, TagScanState.Closed);
                default:
                    return (TagScanResult.c, state);
            }
        }

        /// <summary>
        /// Closed is entered only by the '}' that is the last character of expr, so no character is
        /// ever scanned in this state.
        /// </summary>
        private static (TagScanResult, TagScanState) HandleClosed(char ch)
        {
            throw new InvalidOperationException("unreachable.");
        }

        private static Dictionary<TagScanState, Func<char, (TagScanResult, TagScanState)>> transitions = new Dictionary<TagScanState, Func<char, (TagScanResult, TagScanState)>>{
                {TagScanState.Start, HandleStart},
                {TagScanState.Open, HandleOpen},
                {TagScanState.Name, HandleName},
                {TagScanState.Dotted, HandleDotted},
                {TagScanState.Spaced, HandleSpaced},
                {TagScanState.Closed, HandleClosed},
            };

        /// <summary>
        /// States of the tag scan; each has exactly one entry in transitions.
        /// </summary>
        private enum TagScanState: int
        {
            Start, Open, Name, Dotted, Spaced, Closed,
        }
    }
}
