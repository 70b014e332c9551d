/*
 * Turns a line-based query text into a base entity name, select items and at most one combined
 * filter per parse. ParseQuery splits the text into trimmed, indexed lines and reads the base
 * entity from a fixed position. Lines between that position and a where line go through
 * ParseSelectItem, and the lines after where are joined into one expression for the FilterParser.
 * Results build up in the shared lists until Clear is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SemanticModelDataProvider.Parsers.Bases;
using SemanticModelDataProvider.Parsers.Models;
using SemanticModelDataProvider.Resources;
using SemanticModelDataProvider.Sprache;

namespace SemanticModelDataProvider.Parsers
{
    /// <summary>
    /// Represents a parser for the query.
    /// </summary>
    internal sealed class QueryParser : AttributeParser
    {
        private const string WhereKeyword = "where";
        private const string FiltersSeparator = " And ";
        private const string NewLine = "\r\n";
        /// <summary>
        /// Positions count lines after empty ones are dropped; index 1 holds the base entity and
        /// select items start after index 2.
        /// </summary>
        private const int BaseEntityIndex = 1;
        private const int SelectKeywordIndex = 2;
        private const int MinLength = 4;

        private readonly List<SelectItem> _selectItems;
        private readonly List<WhereItem> _whereItems;
        private readonly FilterParser _filterParser;

        private string _baseEntity;

        internal string BaseEntity
        {
            get
            {
                return _baseEntity;
            }
        }

        internal List<SelectItem> SelectItems
        {
            get
            {
                return _selectItems;
            }
        }

        internal List<WhereItem> WhereItems
        {
            get
            {
                return _whereItems;
            }
        }

        internal QueryParser()
        {
            _filterParser = new FilterParser();
            _selectItems = new List<SelectItem>();
            _whereItems = new List<WhereItem>();
        }

        /// <summary>
        /// Needed between queries, since ParseQuery only adds to the lists and never empties them.
        /// </summary>
        internal void Clear()
        {
            _baseEntity = null;
            _selectItems.Clear();
            _whereItems.Clear();
        }

        internal void ParseQuery(string queryText)
        {
            if (string.IsNullOrEmpty(queryText))
                throw new ArgumentNullException("queryText");

            var queryTokens = queryText.Split(new string[] { NewLine }, StringSplitOptions.RemoveEmptyEntries);
            var items = queryTokens.Select((token, index) => new { Token = token.Trim(), Index = index }).ToArray();

            // With fewer than four lines only the base entity is read, and no select or where
            // items are added.
            if (items.Length < MinLength)
                _baseEntity = GetFullName(FullName.Parse(items.Where(t => t.Index == BaseEntityIndex).Select(t => t.Token).FirstOrDefault()));
            else
            {
                var where = items.FirstOrDefault(t => t.Token.ToLower() == WhereKeyword);
                // Without a where line, every line after index 2 counts as a select item and no
                // filter is built.
                var whereIndex = where == null ? items.Length : where.Index;
                _baseEntity = GetFullName(FullName.Parse(items.Where(t => t.Index == BaseEntityIndex).Select(t => t.Token).FirstOrDefault()));

                _selectItems.AddRange(items.Where(t => t.Index > SelectKeywordIndex && t.Index < whereIndex).Select(t => ParseSelectItem(t.Token)));
                var filters = string.Join(FiltersSeparator, items.Where(t => t.Index > whereIndex)
                                                                 .Select(t => string.Format("({0})", t.Token))
                                                                 .ToArray());

                if (!string.IsNullOrEmpty(filters.Trim()))
                    _whereItems.Add(_filterParser.ParseFilter(filters));
            }
        }

        internal SelectItem ParseSelectItem(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            var fullName = FullName.Parse(name).ToList();
            return new SelectItem(name.Trim(), GetPath(fullName), fullName.LastOrDefault());
        }

        private Parser<IEnumerable<string>> FullName
        {
            get
            {
                // Leading and trailing white space is allowed around a dot-separated list of
                // bracketed or plain names.
                return from leading in Parse.WhiteSpace.Many()
                       from fullName in NameWithBrackets.Or(NameWithoutBrackets).DelimitedBy(Dot)
                       from trailing in Parse.WhiteSpace.Many()
                       select fullName;
            }
        }

        private IEnumerable<string> GetPath(IEnumerable<string> fullName)
        {
            if (fullName == null)
                throw new ArgumentNullException("fullName");

            var names = fullName.ToList();
            if (names.Count == 0)
                throw new ArgumentException(SemanticModelDataProvider.Resources.SemanticModelDataProvider.FullNameIsEmptyMessage);

            // Drops the last segment, so A.B.C gives the path A, B, while ParseSelectItem keeps C
            // as the item name.
            return names.GetRange(0, names.Count - 1);
        }
    }
}
