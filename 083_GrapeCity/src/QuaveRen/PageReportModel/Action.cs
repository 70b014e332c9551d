using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Action is used to hyperlink action to a text box or any data region like Table or Chart.
    /// The nodes of type ExpressionInfo in the DDL are maintained as ExpressionInfo instances to
    /// persist the default values.
    /// </summary>
    [Serializable]
    public sealed class Action : IValidateable
    {
        /// <summary>
        /// The default constructor initializes the hyperlink and bookmark link expressions to empty string
        /// </summary>
        public Action()
        {
        }

        /// <summary>
        /// The Hyperlink expression associated with a text box or data region. The Hyperlink is typically used with all
        /// types of report formats and resolves to a URL.
        /// </summary>
        public ExpressionInfo Hyperlink
        {
            get { return _hyperlink; }
            set { _hyperlink = value; }
        }

        /// <summary>
        /// Instance of drillthrough structure which is used to model characteristics related to traversing control from the
        /// current report to another report. An instance of drillthrough structure is populated when drill through action is defined
        /// as the action associated with a text box
        /// </summary>
        public Drillthrough Drillthrough { get { return _drillThrough; } }

        /// <summary>
        /// Using BookmarkLink we could produce a link to a bookmark inside the current report.
        /// </summary>
        public ExpressionInfo BookmarkLink
        {
            get { return _bookmarkLink; }
            set { _bookmarkLink = value; }
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();

            ContextualValidationTools.CheckIfExpressionIsBad(BookmarkLink, entries, context, DdrResources.ResourceKey.InvalidActionBookmarkLinkValue,
                "Action", "BookmarkLink", BookmarkLink, this);
            ContextualValidationTools.CheckIfExpressionIsBad(Hyperlink, entries, context, DdrResources.ResourceKey.InvalidActionBookmarkLinkValue,
                "Action", "Hyperlink", Hyperlink, this);

            // A bookmark link and a drillthrough report name exclude each other, so setting both
            // is an error. A null BookmarkLink counts as unset. Drillthrough is never null because
            // its field is readonly and created with the action.
            if (BookmarkLink != null && !BookmarkLink.IsEmptyString && !Drillthrough.ReportName.IsEmptyString)
            {
                string message = DdrResources.GetString(DdrResources.ResourceKey.InvalidActionElement);
                entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            // Drillthrough entries are appended after the action's own entries, whether or not a
            // drillthrough target is set.
            entries.AddRange(Drillthrough.Validate(context));

            return entries.ToArray();
        }

        /// <summary>
        /// Both link expressions start as ExpressionInfo.EmptyString. The setters accept null, so
        /// BookmarkLink is tested for null before IsEmptyString.
        /// </summary>
        private ExpressionInfo _hyperlink = ExpressionInfo.EmptyString;
        private readonly Drillthrough _drillThrough = new Drillthrough();
        private ExpressionInfo _bookmarkLink = ExpressionInfo.EmptyString;
    }
}
