/*
 * Holds interactive sort settings: an expression plus scope and target names, with both names
 * coerced from null to empty. Validate skips an unset sort and otherwise checks the expression and
 * whether its aggregates have a scope.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;


namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class UserSort : IValidateable
    {
		private ExpressionInfo _sortExpression = ExpressionInfo.EmptyString;
		private string _sortExpressionScope = string.Empty;
		private string _sortTarget = string.Empty;

        public UserSort()
        { }


        public ExpressionInfo SortExpression
        {
            get { return _sortExpression; }
            set
            {
	            // Unlike the two strings, null is stored as given, and Validate treats it as no
	            // sort at all.
	            _sortExpression = value;
            }
        }

        public string SortExpressionScope
        {
            get { return _sortExpressionScope; }
            set { _sortExpressionScope = value ?? string.Empty; }
        }

        public string SortTarget
        {
            get { return _sortTarget; }
            set { _sortTarget = value ?? string.Empty; }
        }

        #region IValidate implementation

        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            List<ValidationEntry> entries = new List<ValidationEntry>();

            if (SortExpression == null)
            {
                return entries.ToArray();
            }

            // An empty expression with no scope and no target is the default, unused state; if
            // either name is set, the empty expression is still checked.
            if (SortExpression == ExpressionInfo.EmptyString)
            {
                if (SortExpressionScope.Length == 0 && SortTarget.Length == 0)
                {
                    return entries.ToArray();
                }
            }

            GrapeCity.QuaveRen.Core.Rdl.Serialization.ExpressionValidator.von(
                    SortExpression, entries, context, "InvalidUnnamedElementExpression",
                    new object[] { "UserSort", "SortExpression", SortExpression }, this);

            // An aggregate needs a scope, either inside the expression or from
            // SortExpressionScope. For example, an aggregate without its own scope and an empty
            // SortExpressionScope adds one Error, and setting SortExpressionScope removes it.
            if (SortExpression.ContainsAggregates() && !SortExpression.ContainsAggregatesWithScope() &&
                SortExpressionScope.Length == 0)
            {
                string msg = string.Format(Rdl.AssemblyResources.Resources.bchs, "UserSort", "SortExpression");
                entries.Add(
                    new ValidationEntry(Severity.Error,
                        msg,
                        new InvalidOperationException(msg),
                        this));
            }

            return entries.ToArray();
        }

        #endregion IValidate implementation            

    }
}
