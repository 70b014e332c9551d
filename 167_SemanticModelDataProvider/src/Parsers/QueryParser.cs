/*
 * Parses a multi-line query text into a base entity name, a list of select items and at most one
 * combined filter. The text is split on CRLF with blank lines dropped and each line trimmed: the
 * line at position 1 is the base entity, lines after position 2 and before a "where" line are
 * select items, and every line after "where" becomes part of one filter. Results accumulate in the
 * lists, so Clear must run between queries or earlier items remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SemanticModelDataProvider.Parsers.Bases;
using SemanticModelDataProvider.Parsers.Models;
using SemanticModelDataProvider.Resources;
using Sprache;

namespace SemanticModelDataProvider.Parsers
{
    internal sealed class QueryParser : AttributeParser
    {
        private const string WhereKeyword = "where";
        private const string FiltersSeparator = " And ";
        private const string NewLine = "\r\n";
        private const int BaseEntityIndex = 1;
        private const int SelectKeywordIndex = 2;
        /// <summary>
        /// With fewer than this many non-empty lines, only the base entity is read and no select or
        /// filter lines are looked at.
        /// </summary>
        private const int MinLength = 4;
        private readonly List<SelectItem> _selectItems;
        private readonly List<WhereItem> _whereItems;
        private readonly FilterParser _filterParser;

        private string _baseEntity;
        public string BaseEntity => _baseEntity;

        public List<SelectItem> SelectItems => _selectItems;

        public List<WhereItem> WhereItems => _whereItems;

        internal QueryParser()
        {
            _filterParser = new FilterParser();
            _selectItems = new List<SelectItem>();
            _whereItems = new List<WhereItem>();
        }

        internal void Clear()
        {
            _baseEntity = null;
            _selectItems.Clear();
            _whereItems.Clear();
        }

        public void ParseQuery(string queryText)
        {
            if (string.IsNullOrEmpty(queryText))
                throw new ArgumentNullException(nameof(queryText));

            // Positions are counted after empty lines are removed, so blank lines do not shift the
            // base entity or select positions.
            var tokens = queryText.Split(new[] {NewLine}, StringSplitOptions.RemoveEmptyEntries)
                .Select((token, index) => new {Token = token.Trim(), Index = index}).ToArray();

            if (tokens.Length < MinLength)
            {
                _baseEntity = GetFullName(FullName.Parse(tokens.Where(t => t.Index == BaseEntityIndex)
                    .Select(t => t.Token).FirstOrDefault()));
            }
            else
            {
                // The match ignores case; with no "where" line, whereIndex equals the token count,
                // so every line after position 2 is a select item and the filter stays empty.
                var whereIndex = tokens.FirstOrDefault(t => t.Token.ToLower() == WhereKeyword)?.Index ?? tokens.Length;
                _baseEntity = GetFullName(FullName.Parse(tokens.Where(t => t.Index == BaseEntityIndex)
                    .Select(t => t.Token).FirstOrDefault()));
                _selectItems.AddRange(tokens.Where(t => t.Index > SelectKeywordIndex && t.Index < whereIndex)
                    .Select(t => ParseSelectItem(t.Token)));
                // Each filter line is wrapped in parentheses and joined, so lines a and b give
                // "(a) And (b)", which is parsed as a single WhereItem.
                var filterToken = string.Join(FiltersSeparator,
                    tokens.Where(t => t.Index > whereIndex).Select(t => $"({t.Token})").ToArray());
                if (!string.IsNullOrEmpty(filterToken.Trim()))
                {
                    _whereItems.Add(_filterParser.ParseFilter(filterToken));
                }
            }
        }

        public SelectItem ParseSelectItem(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            // For segments a, b, c, the path is [a, b] and the last segment c is the item's field;
            // a single segment gives an empty path.
            var fullName = FullName.Parse(name).ToList();

            return new SelectItem(name.Trim(), GetPath(fullName), fullName.LastOrDefault());
        }

        /// <summary>
        /// Accepts surrounding whitespace and one or more bracketed or plain segments separated by
        /// Dot.
        /// </summary>
        private Parser<IEnumerable<string>> FullName =>
            from leading in Parse.WhiteSpace.Many()
            from fullName in Parse.Or(NameWithBrackets, NameWithoutBrackets).DelimitedBy(Dot)
            from trailing in Parse.WhiteSpace.Many()
            select fullName;

        private IEnumerable<string> GetPath(IEnumerable<string> fullName)
        {
            if (fullName == null)
                throw new ArgumentNullException(nameof(fullName));

            var fields = fullName.ToList();

            // An empty segment list has no last element to split off, so it is rejected before
            // GetRange is called.
            if (fields.Count == 0)
                throw new ArgumentException(Resources.SemanticModelDataProvider.FullNameIsEmptyMessage);

            return fields.GetRange(0, fields.Count - 1);
        }
    }
}
