/*
 * Supplies Sprache parser pieces for dotted attribute names whose segments may be wrapped in
 * square brackets. It also has a helper that joins parsed segments back together with dots.
 * Derived parsers combine these stateless building blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SemanticModelDataProvider.Resources;
using Sprache;

namespace SemanticModelDataProvider.Parsers.Bases
{
    internal abstract class AttributeParser
    {
        protected const char LeftSquareBracketSymbol = '[';
        protected const char RightSquareBracketSymbol = ']';
        protected const char DotSymbol = '.';
        protected const string Separator = ".";

        /// <summary>
        /// Bare segments stop at a dot or a closing bracket, so parsing Table.Column bare yields
        /// Table and leaves the dot for Dot.
        /// </summary>
        private static readonly char[] NameSeparators = { RightSquareBracketSymbol, DotSymbol };

        protected virtual Parser<string> NameWithBrackets
        {
            get
            {
                // Inside brackets only ] ends the name, so [My.Col] yields My.Col with its dot
                // kept.
                return from open in Parse.Char(LeftSquareBracketSymbol)
                       from nameInBrackets in AttributeChar
                       from close in Parse.Char(RightSquareBracketSymbol)
                       select nameInBrackets;
            }
        }

        protected Parser<string> AttributeChar
        {
            get
            {
                // Many also accepts zero characters, so [] parses to an empty string.
                return from symbol in Parse.Many(Parse.CharExcept(RightSquareBracketSymbol)).Text()
                       select symbol;
            }
        }

        protected Parser<char> Dot
        {
            get { return Parse.Char(DotSymbol); }
        }

        protected Parser<string> NameWithoutBrackets
        {
            get
            {
                return from nameWithoutBrackets in Parse.CharExcept(NameSeparators).Many().Text()
                       select nameWithoutBrackets;
            }
        }

        protected string GetFullName(IEnumerable<string> fullName)
        {
            if (fullName == null)
            {
                throw new ArgumentNullException("fullName");
            }

            // The sequence is materialised once so the emptiness check and Join see the same
            // items; a single part comes back without any dot.
            var parts = fullName.ToArray();
            if (parts.Length == 0)
            {
                throw new ArgumentException(Resources.SemanticModelDataProvider.FullNameIsEmptyMessage);
            }

            return string.Join(Separator, parts);
        }
    }
}
