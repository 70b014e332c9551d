/*
 * Adds type validation and a switch for tag parsing to the data template engine. With IsValidating
 * false, ParsePrefix and ParsePostfix do nothing, so the tag position, TagOutcome and Formatter
 * are left as they were.
 */
using C1.CalcEngine.ExpressionEngine;
using System.Collections.Generic;
using GrapeCity.Documents.Word;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Core
{
    class ValidatingExpressionEngine : DataTemplateExpressionEngine
    {
        private readonly static string[] AggregateNames = new[] { "sum", "average", "min", "max", "first", "last", "count" };
        private readonly static string[] SpecialNames = new[] { "isfirst", "islast", "index" };
        private ExpressionValidator validator;
        private bool isValidating = true;
        public ValidatingExpressionEngine(IDictionary<string, object> dataSources, DataTemplateOptions templateOptions, CultureInfo sourceCulture = null, bool validating = true) : base(dataSources, templateOptions, sourceCulture)
        {
            this.IsValidating = validating;
            // The validator is created after the base constructor has set up the sources and
            // options, which it reads through this engine.
            this.validator = new ExpressionValidator(this);
        }

        public bool IsValidating
        {
            get { return isValidating; }
            set { isValidating = value; }
        }

        public bool Validate(TemplateNode node, FieldReference field)
        {
            return this.validator.Validate(node, field);
        }

        /// <summary>
        /// Hides the base RemoveSource only for calls made through this type. It removes nothing
        /// and reports whether the lowercased name is an aggregate name, so "SUM" gives true.
        /// </summary>
        public static new bool RemoveSource(string name)
        {
            return (AggregateNames).Contains(name.ToLower());
        }

        public static bool IsSpecialName(string name)
        {
            // The match ignores case, so "IsFirst" counts as special.
            return (SpecialNames).Contains(name.ToLower());
        }

        protected override void ParsePostfix(string s, int index)
        {
            if (this.IsValidating)
            {
                base.ParsePostfix(s, index);
            }
        }

        protected override void ParsePrefix(string s, int index)
        {
            if (this.IsValidating)
            {
                base.ParsePrefix(s, index);
            }
        }
    }
}
