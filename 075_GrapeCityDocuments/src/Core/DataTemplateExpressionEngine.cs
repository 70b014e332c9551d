/*
 * Parses template tags such as "{{calc ...}}" with the C1 expression parser and evaluates field
 * references against a DataSourceManager. ParsePrefix finds "{{" and the tag name and moves
 * CurrentPosition past them. The base parser then reads the expression up to a '}', and
 * ParsePostfix records the tag end and any formatter text, with TagOutcome telling which case was
 * found. Identifiers the base parser can't resolve become ComparableExpression paths whose values
 * GetValue reads at CurrentIndex. ParseFields lists each field with the function scope it sits in,
 * for validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.CalcEngine.ExpressionEngine;
using C1.CalcEngine;
using GrapeCity.Documents.Word;
using System.Globalization;

namespace GrapeCity.Documents.Core
{
    class DataTemplateExpressionEngine:ExpressionEngine, IEngine
    {
        /// <summary>
        /// These hold the start of "{{" and the position one past the tag's closing brace in the
        /// parsed string, and stay -1 until a tag is found.
        /// </summary>
        private int tagStart = -1;
        private int tagEnd = -1;
        private readonly string[] tagNames = new string[] { "calc", "if" };
        private readonly DataSourceManager sources = new DataSourceManager();
        private DataTemplateOptions options;
        /// <summary>
        /// Item index used for every value lookup; -1 keeps the indices written in the field path.
        /// </summary>
        private int currentIndex = -1;
        private CultureInfo culture;

        public DataTemplateExpressionEngine(IDictionary<string, object> dataSources, DataTemplateOptions templateOptions, CultureInfo sourceCulture = null)
        {
            culture = sourceCulture;
            // The base CultureInfo stays invariant for parsing expressions, while Culture holds
            // the source culture.
            CultureInfo = CultureInfo.InvariantCulture;
            if (templateOptions != null)
            {
                options = templateOptions;
            }
            else
            {
                options = new DataTemplateOptions();
            }
            if (dataSources != null)
            {

                sources = new DataSourceManager(dataSources);
            }
            else
            {
                sources = new DataSourceManager();

            }
            var registry = new FunctionRegistry();
            registry.Register(Syntax);

        }

        

        public CultureInfo Culture
        {
            get
            {
                return culture;
            }
            set
            {
                culture = value;
            }
        }

        protected override IExpression GetFunctionExpression(string name, FunctionDefinition functionDefinition, List<IExpression> parameters)
        {
            return new CustomFunctionExpression(this, name, functionDefinition, parameters);
        }

        public DataTemplateOptions Options
        {
            get { return options; }
        }

        public string TagExpression
        {
            get
            {
                // Both ends must be set and in order; otherwise the getter itself sets TagOutcome
                // to TagNotFound and returns null.
                if (tagStart > -1 && tagEnd >= tagStart)
                    return Expression.Trim().Substring(tagStart, tagEnd - tagStart);
                this.TagOutcome = TagResult.TagNotFound;
                return null;
            }
        }

        private string formatter;

        public string Formatter
        {
            get { return formatter; }
            private set { formatter = value; }
        }

        private TagResult tagOutcome;

        public TagResult TagOutcome
        {
            get { return tagOutcome; }
            private set { tagOutcome = value; }
        }

        protected override void ParsePrefix(string s, int index)
        {
            // This is the default outcome, which later steps change to a not-found, non-calc or
            // with-formatter outcome.
            TagOutcome = TagResult.TagWithoutFormatter;
            var str = "{{";
            tagStart = s.IndexOf(str);
            if (tagStart == -1)
            {
                this.TagOutcome = TagResult.TagNotFound;
            }
            else
            {
                index = this.tagStart + str.Length;
                // Spaces after "{{" are skipped, then a run of letters is taken as the tag name.
                for (; index < s.Length && s[index] == ' '; ++index) ;
                int startIndex = index;
                for (; index < s.Length && char.IsLetter(s[index]); ++index) ;
                // A tag name needs at least one letter and must not run to the end of the string.
                if (index < s.Length && startIndex < index)
                {
                    string tagName = s.Substring(startIndex, index - startIndex);
                    // Names other than calc or if, compared in lowercase, are flagged, but parsing
                    // still moves past them.
                    if (!tagNames.Any((name) => name == tagName.ToLower()))
                        this.TagOutcome = TagResult.TagIsntExprOrCalc;
                    // One character after the name is skipped unless it is the closing brace; for
                    // "{{calc x}}" this leaves the position at "x".
                    if (s[index] != '}')
                        ++index;
                }
                else
                    this.TagOutcome = TagResult.TagNotFound;
                // The position after the tag name is handed to the base parser so the expression
                // starts there.
                CurrentPosition = index;
            }
        }

        protected override bool IsExpressionEnd(char chr)
        {
            return chr == '}';
        }

        protected override void ParsePostfix(string s, int index)
        {
            // When errors are already logged, index first moves to the next '}' that no backslash
            // precedes.
            for (int length = GetErrors().Count(); length > 0 && index < s.Length && (s[index] != '}' || s[index] == '}' && index > 0 && s[index - 1] == '\\'); ++index)
            { }
            // Steps over the character at index, which is the brace that ended the expression or
            // the one just found.
            ++index;
            int startIndex = index;
            // Everything up to the next unescaped '}' is formatter text. For example, with s =
            // "{{calc x}:N2}" and index at the brace after x, Formatter becomes ":N2" and tagEnd
            // points one past the final brace.
            for (; index < s.Length && (s[index] != '}' || s[index] == '}' && index > 0 && s[index - 1] == '\\'); ++index) ;
            if (index < s.Length && s[index] == '}')
            {
                this.tagEnd = index + 1;
                // tagEnd is still recorded for non-calc or not-found tags, but no formatter is
                // taken for them.
                if (this.TagOutcome == TagResult.TagIsntExprOrCalc || this.TagOutcome == TagResult.TagNotFound)
                    return;
                this.Formatter = s.Substring(startIndex, index - startIndex);
                // An empty formatter, as in "{{calc x}}", is stored as null and the outcome stays
                // TagWithoutFormatter.
                if (this.Formatter.Length > 0)
                    this.TagOutcome = TagResult.TagWithFormatter;
                else
                    this.Formatter = null;
            }
            else
            {
                // Without a closing brace the tag counts as not found, and a syntax error is
                // logged at index.
                this.TagOutcome = TagResult.TagNotFound;
                AddError(index, 0, ErrorType.Syntax);
            }
        }

        protected override IExpression ParseIdentifier(string id)
        {
            // Only identifiers the base parser doesn't resolve are treated as data field paths.
            var expression = base.ParseIdentifier(id);
            if (expression == null)
            {
                List<KeyValuePair<string, int>> keys = new List<KeyValuePair<string, int>>();
                int index = GetIndex();
                keys.Add(new KeyValuePair<string,int>(id,index));
                // Each further dotted name adds one key with its own index, and a missing name
                // after a dot makes the identifier fail to parse.
                while (IsDot())
                {
                    string name = GetObjectName();
                    if (name == null)
                        return null;
                    index = GetIndex();
                    keys.Add(new KeyValuePair<string,int>(name,index));
                }
                string path = DataSourceManager.FormatPath(keys, true);
                string fieldName = Syntax.GetFieldName(path);

                // When Syntax maps the index-free path to a different field name, the path is
                // rebuilt from that name with every index set to -1, discarding the indices read
                // above.
                if (fieldName != path)
                {
                    var parts = fieldName.Split('.');
                    keys = parts.Select(part => new KeyValuePair<string,int>(part, -1)).ToList();
                }
                return new ComparableExpression(this, keys);
            }
            return expression;
        }

        public void AddSource(string name, object source)
        {
            sources.Add(name, source);
        }

        public void RemoveSource(string name)
        {
            sources.Remove(name);
        }

        public void ClearSources()
        {
            sources.Clear();
        }

        public override object DataSource
        {
            get { return sources.DefaultSource; }
            set
            {
                sources.DefaultSource = value;
            }
        }

        public override int CurrentIndex
        {
            get { return currentIndex; }
            set { currentIndex = value; }
        }

        public int GetMinItemCount(IExpression expression, bool countValues)
        {
            var fields = CollectFields(expression);
            // Every field outside aggregate calls is counted and the smallest count wins, so
            // fields with 3 and 5 items give 3; an expression without such fields gives 1.
            if (fields.Count() > 0)
            {
                return fields.Min((field) => sources.CountItems(field,countValues));
            }
            return 1;
        }

        public override int GetItemsCount(IExpression a)
        {
            return GetMinItemCount(a, false);
        }

        public CultureInfo GetSourceCulture(string name)
        {
            return sources.GetCulture(name);
        }

        private IEnumerable<ComparableExpression> CollectFields(IExpression expression)
        {
            var field = expression as ComparableExpression;
            if (field != null)
            {
                return new List<ComparableExpression>() { field };
            }
            // Fields inside an AggregateFunctions node are not collected, so they never limit the
            // item count.
            if (expression is AggregateFunctions)
            {
                return new List<ComparableExpression>();
            }
            List<ComparableExpression> fields = new List<ComparableExpression>();
            foreach (var child in expression.Expressions)
            {
                fields.AddRange(CollectFields(child));
            }
            return fields;

        }

        public override object GetValue(IEnumerable<object> keys)
        {
            // Every key must be a KeyValuePair<string,int> or the cast throws; CurrentIndex and
            // the options' missing-field handling decide the lookup.
            return sources.GetValue(keys.Cast<KeyValuePair<string, int>>().ToList(), this.CurrentIndex,this.Options.MissingFieldsHandling);
        }

        public override IEnumerable<string> GetFieldNames()
        {
            return sources.GetFieldNames();
        }

        public List<FieldReference> ParseFields()
        {
            var fields = new List<FieldReference>();
            var parsed = Parse();
            if (parsed == null)
            {
                return fields;
            }

            // A bare field has no enclosing function, so its scope is empty and the validator
            // accepts it without a check.
            if (parsed is ComparableExpression)
            {
                fields.Add(new FieldReference((ComparableExpression)parsed, ""));
                return fields;
            }
            CustomFunctionExpression function = null;
            string scopeName = "";
            bool isLeaf = true;
            // A top-level function becomes the first scope, and isLeaf is false only when it
            // reports a single argument.
            if (parsed is CustomFunctionExpression)
            {
                function = (CustomFunctionExpression)parsed;
                scopeName = function.Id;
                isLeaf = !function.HasSingleArgument();
            }
            CollectFieldReferences(parsed, fields, isLeaf, scopeName, function);
            return fields;

        }

        /// <summary>
        /// Walks the tree depth first; scope and leaf-flag changes made while visiting one child
        /// carry over to its later siblings and pass down into each child's subtree.
        /// </summary>
        private void CollectFieldReferences(IExpression expression, List<FieldReference> fields, bool isLeaf, string scopeName, CustomFunctionExpression function)
        {
            if (expression.Expressions == null)
            {
                return;
            }
            foreach (var child in expression.Expressions)
            {
                var current = expression as CustomFunctionExpression;
                if (current != null)
                {
                    function = current;

                    // A single-argument function always takes over the scope and marks the fields
                    // below it as non-leaf.
                    if (function != null && function.HasSingleArgument())
                    {
                        scopeName = function.Id;
                        isLeaf = !function.HasSingleArgument();
                    }
                }
                var field = child as ComparableExpression;
                if (field != null)
                {
                    // While the flag is still true, a field takes the nearest function's Id as its
                    // scope. Example: if pow(x, y) reports HasSingleArgument false, x and y get
                    // scope pow with isLeaf true; if sum(x) reports true, x gets scope sum with
                    // isLeaf false.
                    if (function != null && isLeaf)
                    {
                        scopeName = function.Id;
                        isLeaf = !function.HasSingleArgument();
                    }
                    fields.Add(new FieldReference(field, scopeName, isLeaf));
                }
                CollectFieldReferences(child, fields, isLeaf, scopeName, function);
            }
        }
    }
}
