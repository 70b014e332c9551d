/*
 * Describes a subreport report item: the name of the report to embed, the parameters passed to it,
 * NoRows and PageName expressions, and flags for merging transactions, substituting the theme and
 * inheriting the style sheet. GetExpressions and Validate each extend the base ReportItem results
 * with the subreport's own expressions and parameters.
 */
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{ 
    [ResourceDisplayName("SubreportDisplayName")]
    [ToolboxItem(false)]
    public sealed class Subreport : ReportItem
    {
        /// <summary>
        /// PageName and NoRows start as ExpressionInfo.EmptyString rather than null, so
        /// GetExpressions adds real entries for them unless they are set to null.
        /// </summary>
        public ExpressionInfo PageName { get; set; } = ExpressionInfo.EmptyString;

        private bool _mergeTransactions;
        private bool _substituteTheme;
        private string _reportName = "";
        /// <summary>
        /// Starts as true to match the DefaultValue(true) on InheritStyleSheet.
        /// </summary>
        private bool _inheritStyleSheet = true;
        private ExpressionInfo _noRows = ExpressionInfo.EmptyString;
        private readonly ParameterCollection _parameters = new ParameterCollection();

        public Subreport()
        {
        }

        /// <summary>
        /// A null value is turned into an empty string, so ReportName is never null and Validate
        /// can read its Length directly.
        /// </summary>
        public string ReportName
        {
            get { return _reportName; }
            set
            {
                if (value == null)
                {
                    value = "";
                }
                _reportName = value;
            }
        }

        public bool MergeTransactions
        {
            get { return _mergeTransactions; }
            set { _mergeTransactions = value; }
        }

        public bool SubstituteThemeOnSubreport
        {
            get { return _substituteTheme; }
            set { _substituteTheme = value; }
        }

        [DefaultValue(true)]
        public bool InheritStyleSheet
        {
            get { return _inheritStyleSheet; }
            set { _inheritStyleSheet = value; }
        }

        public ExpressionInfo NoRows
        {
            get { return _noRows; }
            set { _noRows = value; }
        }

        /// <summary>
        /// Get-only: the collection is created once per item, and callers change its contents, not
        /// the reference.
        /// </summary>
        public ParameterCollection Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// The result lists the base expressions first, then Omit and Value for each parameter in
        /// collection order, then NoRows and PageName. With two parameters that makes the base
        /// entries plus six more.
        /// </summary>
        public override ExpressionInfo[] GetExpressions()
        {
            ArrayList list = new ArrayList();

            foreach (ExpressionInfo item in base.GetExpressions())
            {
                list.Add(item);
            }
            foreach (Parameter p in Parameters)
            {
                list.Add(p.Omit);
                list.Add(p.Value);
            }
            list.Add(NoRows);
            list.Add(PageName);

            return (ExpressionInfo[])list.ToArray(typeof(ExpressionInfo));
        }

        public string OverflowName { get; set; }

        /// <summary>
        /// An empty ReportName yields an Error entry. The method then adds NoRows and PageName
        /// warnings, each parameter's own entries, and finally the base item's entries, in that
        /// order.
        /// </summary>
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new System.ArgumentNullException(nameof(context));

            var list = new ArrayList();

            if (ReportName.Length < 1)
            {
                var errorString = string.Format(Resources.MissingRequiredElement, "Subreport", "ReportName");
                list.Add(new ValidationEntry(Severity.Error, errorString, new System.InvalidOperationException(errorString), this));
            }

            ReportValidationHelpers.AddExpressionWarning(NoRows, list, context, "InvalidSubreportNoRowsExpression", new object[] { "Subreport,", Name, NoRows }, this);
            ReportValidationHelpers.AddExpressionWarning(PageName, list, context, "InvalidSubreportPageNameExpression", new object[] { "Subreport,", Name, PageName }, this);

            foreach (Parameter item in Parameters)
            {
                list.AddRange(item.Validate(context));
            }

            list.AddRange(base.Validate(context));

            return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
        }
    }
}
