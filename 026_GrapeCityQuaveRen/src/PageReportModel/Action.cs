/*
 * Holds the link target of a report item as one of three forms: a hyperlink expression, a
 * drillthrough to another report, or a bookmark link. Validate collects expression warnings for
 * the bookmark link and hyperlink. It then adds an error when both a bookmark link and a
 * drillthrough report name are set, and last appends the drillthrough's own entries.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;

    /// <summary>
    ///  The Action element placed inside another report item defines a hyperlink for the report item parent. 
    ///  Expressions are permitted as actions defined in an action element. 
    /// </summary>
    [Serializable]
    public sealed class Action : IValidateable
    {
        /// <summary>
        /// The two expressions start as ExpressionInfo.EmptyString rather than null. Their setters
        /// still accept null.
        /// </summary>
        private ExpressionInfo _hyperlink = ExpressionInfo.EmptyString;
        /// <summary>
        /// The drillthrough is created once and has no setter, so callers change it in place.
        /// </summary>
        private readonly Drillthrough _drillThrough = new Drillthrough();
        private ExpressionInfo _bookmarkLink = ExpressionInfo.EmptyString;

        public Action()
        {
        }

        public ExpressionInfo Hyperlink
        {
            get { return _hyperlink; }
            set
            {
                _hyperlink = value;
            }
        }

        public Drillthrough Drillthrough
        {
            get { return _drillThrough; }
        }

        public ExpressionInfo BookmarkLink
        {
            get
            {
                return _bookmarkLink;
            }
            set
            {
                _bookmarkLink = value;
            }
        }

        #region Validation

        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            var entries = new List<ValidationEntry>();

            // The three object values fill in the message for the warning: element, property and
            // expression.
            ReportValidationHelpers.AddExpressionWarning(BookmarkLink, entries, context, "InvalidUnnamedElementExpression", new object[]
            {
               "Action", "BookmarkLink", BookmarkLink
            }, this);

            ReportValidationHelpers.AddExpressionWarning(Hyperlink, entries, context, "InvalidUnnamedElementExpression", new object[]
            {
                "Action", "Hyperlink", Hyperlink
            }, this);


            // The null check is needed because the BookmarkLink setter stores null as given.
            if (BookmarkLink != null && !BookmarkLink.IsEmptyString)
            {
                if (Drillthrough.ReportName.IsEmptyString == false)
                {
                    var errorText = Rdl.AssemblyResources.Resources.InvalidActionElement;

                    entries.Add(new ValidationEntry(Severity.Error, errorText, new InvalidOperationException(errorText),
                        this));
                }
            }

            // Drillthrough entries come after this action's own entries in the returned array.
            entries.AddRange(_drillThrough.Validate(context));
            return entries.ToArray();
        }
        #endregion
    }
}
