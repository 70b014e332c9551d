/*
 * Wraps a report SortBy so that its sort expression can be edited as a property and shown as short
 * text. Each get and set of SortExpression reads or writes the wrapped SortBy directly, so edits
 * land in that object and no copy is kept here.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class DesignSorting
    {
        /// <summary>
        /// Starts from a fresh SortBy, so the wrapper always has an object to forward to.
        /// </summary>
        public DesignSorting()
            : this(new SortBy())
        {
        }

        public DesignSorting(SortBy sortBy)
        {
            SortBy = sortBy;
        }

        internal SortBy SortBy { get; private set; }

        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo SortExpression
        {
            get { return SortBy.SortExpression; }
            set { SortBy.SortExpression = value; }
        }

        public override string ToString()
        {
            // Casts the expression to string through ExpressionInfo's explicit conversion, then
            // passes the result to DesignerHelpers.ShortenDisplayText for list display.
            return DesignerHelpers.ShortenDisplayText((string)SortExpression);
        }
    }
}
