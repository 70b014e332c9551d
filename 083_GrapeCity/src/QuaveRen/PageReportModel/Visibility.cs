using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specifies the Visibility property of an item.
    /// </summary>
    [Serializable]
    public sealed class Visibility : IValidateable
    {
        /// <summary>
        /// Left null until set; the getter returns "" in that case, so callers never see null.
        /// </summary>
        private string _toggleItem;
        private ExpressionInfo _hidden = ExpressionInfo.Parse("false");

        ///<summary>
        /// Default constructor
        ///</summary>
        public Visibility()
        {}

        /// <summary>
        /// Specifies the value of the Hidden property used to control visibility of the items. 
        /// </summary>
        /// <remarks>
        /// <para>Only true and false values are valid.</para>
        /// </remarks>
        public ExpressionInfo Hidden
        {
            get { return _hidden; }
            set
            {
                // Only boolean expressions are accepted, as the remarks on Hidden state.
                ValidationUtils.ValidateBoolean(value);
                _hidden = value;
            }
        }

        /// <summary>
        /// Specifies the identifier of the report item whose clicking controls the visibility of current report item (toggled report item). The value of <b>ToggleItem</b> property must be a valid name of a toggled report item within the same report scope.
        /// </summary>
        public String ToggleItem
        {
            get { return _toggleItem ?? ""; }
            set { _toggleItem = value; }
        }

        #region IValidateable Members

        /// <include file='DocComments\ValidateInternal.xml' path='docs/method[@name="Validate(ValidationContext context)"]/*'/>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            var answer = new List<ValidationEntry>();
            // The item owning this Visibility is taken from the top of the validation component
            // stack; when that is not a ReportItem, the header/footer and reference checks are
            // skipped.
            var ri = context.ComponentStack.Current as ReportItem;
            // Whether the item sits in a page header or footer decides both how Hidden is checked
            // and whether it may refer to other report items.
            var isLocatedInHeaderFooter = ri != null && ri.Parent != null && ContextualValidationTools.IsControlInPageHeaderOrFooter(ri.Parent, context, ri.Name);
            // The header/footer flag is passed on so the expression check can treat Hidden by
            // page-section rules.
            ContextualValidationTools.CheckIfExpressionIsBad(Hidden, answer, context, DdrResources.ResourceKey.VisibilityValueIsBadExpression, new object[] { "Visibility", "Hidden", Hidden },
                                                             this, isLocatedInHeaderFooter);
            // Outside a page header or footer, a Hidden expression that refers to ReportItems is
            // an error, even though the expression itself may be valid.
            if (ri != null && !isLocatedInHeaderFooter && Enterprise.Data.DataEngine.Expressions.ExpressionHelperReports.GetExpressionReferences(Hidden,
                                                                        Enterprise.Data.DataEngine.Expressions.ExpressionReferenceType.ReportItems).Length > 0)
            {
                var report = DdrResources.GetString(DdrResources.ResourceKey.ConditionalHidingIsAllowedOnlyInHeaderFooter, ri.Name);
                answer.Add(new ValidationEntry(Severity.Error, report, new InvalidOperationException(report), this));
            }
            return answer.ToArray();
        }

        #endregion
    }
}
