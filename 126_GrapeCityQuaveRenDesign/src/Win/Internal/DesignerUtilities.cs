/*
 * Shared helpers for report designers: text and descriptions for bullet chart and sparkline
 * commands and properties, command-group identifiers and command ids, and routines for layout,
 * expression checks and walking the component tree. GetClientRectangle shrinks a designer's glyph
 * clip bounds by its border widths. CheckIfExpressionIsBad uses IsHostInType to climb Parent links
 * and reports page-number references found outside a page header or footer. GetBaseParent climbs
 * the same Parent chain to reach the nearest enclosing report item.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal static class DesignerUtilities
    {
        public const String BulletChartEditRangeCommand = "Edit Range...";
        public const String BulletChartOrientationCommand = "Orientation";
        public const String BulletChartHorizontalOrientationCommand = "Horizontal";
        public const String BulletChartVerticalOrientationCommand = "Vertical";

        public const String BulletChartRange1ValuePropertyDescription = "Gets or sets the bad/satisfactory boundary.";
        public const String BulletChartRange2ValuePropertyDescription = "Gets or sets the satisfactory/good boundary.";

        public const String SparklineEditGroupCommand = "Edit Group...";
        public const String SparklineTypeCommand = "Sparkline Type";
        public const String SparklineLineTypeCommand = "Line";
        public const String SparklineAreaTypeCommand = "Area";
        public const String SparklineStackedBarTypeCommand = "Stacked Bar";
        public const String SparklineColumnsTypeCommand = "Columns";
        public const String SparklineWhiskersTypeCommand = "Whiskers";

        public const String SparklineDataSetPropertyDescription = "The dataset to use for this data region.";
        public const String SparklineSeriesValuePropertyDescription = "Gets or sets the expression to use for series values.";
        public const String SparklineDataSetParametersPropertyDescription = "The collection of parameters to pass to the dataset.";
        public const String SparklineFiltersPropertyDescription = "A collection of filters to apply to the data region.";

        /// <summary>
        /// Command-group identifiers kept as strings; each pairs with the numeric command ids
        /// declared below it.
        /// </summary>
        public const String VSStandardMenuGroupGuidString = "5efc7975-14bc-11cf-9b2b-00aa00573819";
        public const String ReportsUICommandsGroupGuidString = "15A1F97F-378D-43FA-BF6C-171F3B473B29";

        public const int cmdidCut = 16;
        public const int cmdidDelete = 17;
        public const int cmdidPaste = 26;

        public const String BulletUIContextGuidString = "ea2237e6-fad2-4c38-9786-96f743cf34aa";
        public const int cmdidEditRange = 353;
        /// <summary>
        /// Same value as cmdidSparklineType, so the number alone does not tell the two commands
        /// apart; the separate context GUID strings are listed with each.
        /// </summary>
        public const int cmdidOrientation = 10;
        public const int cmdidHorzOrientation = 354;
        public const int cmdidVertOrientation = 355;

        public const String SparklineUIContextGuidString = "ea2237e6-fad2-4c38-9786-96f743cf34ab";
        public const int cmdidEditGroup = 356;
        public const int cmdidEditFilters = 61463;
        public const int cmdidSparklineType = 10;
        public const int cmdidSparklineLineType = 357;
        public const int cmdidSparklineAreaType = 358;
        public const int cmdidSparklineStackedBarType = 359;
        public const int cmdidSparklineColumnsType = 360;
        public const int cmdidSparklinewhiskersType = 361;

        /// <summary>
        /// Verbatim literal holding two double-quote characters, the text form of an empty string
        /// literal in an expression.
        /// </summary>
        public const String EmptyExpression = @"""""";

        /// <summary>
        /// Joins with a dot, e.g. prefix "Range" and name "Value" give "Range.Value"; a null part
        /// becomes empty text.
        /// </summary>
        public static String CombinePropertyName(String prefix, String name)
        {
            return prefix + "." + name;
        }

        public static Rectangle GetClientRectangle(ReportComponentDesigner designer)
        {
            // A missing designer or glyph yields an empty rectangle rather than throwing.
            if (designer?.ControlGlyph == null)
                return new Rectangle();

            var clipBounds = designer.ControlGlyph.ClipBounds;
            // Left and top insets take the rounded-down half of the border width, but never less
            // than 1 pixel.
            int X = Math.Max(1, designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left) / 2);
            int Y = Math.Max(1, designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top) / 2);
            // Right and bottom use the rounded-up half, so a 3-pixel border on both sides trims 1
            // on the left and 2 on the right, 3 in total.
            var rectRight = GetAdjustedWidth(designer, ReportComponentDesigner.Border.Right);
            var rectBottom = GetAdjustedWidth(designer, ReportComponentDesigner.Border.Bottom);

            clipBounds.X += X;
            clipBounds.Width -= X + rectRight;
            clipBounds.Y += Y;
            clipBounds.Height -= Y + rectBottom;
            return clipBounds;
        }

        /// <summary>
        /// Rounded-up half of the border width with a floor of 1: width 0 gives 1, width 5 gives 2
        /// + 1 = 3.
        /// </summary>
        private static int GetAdjustedWidth(ReportComponentDesigner designer, ReportComponentDesigner.Border border)
        {
            int width = designer.BorderStyles.GetWidth(border);
            return Math.Max(1, width / 2 + width % 2);
        }

        public static bool IsEmptyExpression(ExpressionInfo expression)
        {
            // True for null, or for a value that compares equal to an expression built from empty
            // text or from EmptyExpression.
            return expression == null || expression == ExpressionInfo.FromString(String.Empty) || expression == ExpressionInfo.FromString(EmptyExpression);
        }

        public static void CheckIfExpressionIsBad(ExpressionInfo expression, List<ValidationEntry> entries, ValidationContext validationContext, String propertyName, IReportComponent ownerComponent)
        {
            // Nothing is reported without an owner, so callers passing null get no entries.
            if (ownerComponent != null)
            {
                // Page-number and total-pages globals are allowed only when the owner or one of
                // its ancestors is a PageHeaderFooter; the match is plain substring search on the
                // expression text.
                if (expression != null && !IsHostInType(ownerComponent, typeof(PageHeaderFooter)) && (expression.Expression.Contains("Globals!PageNumber") || expression.Expression.Contains("Globals!TotalPages")))
                {
                    var owner = ownerComponent as ReportItem;
                    // Owners that are not report items get no entry, since the message needs an
                    // item name.
                    if (owner == null)
                        return;
                    var message = String.Format(Resources.Dashboard.Resources.InvalidUsingPageNumberReference, propertyName, owner.GetType().Name, owner.Name);
                    entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), ownerComponent));
                }
            }
        }

        /// <summary>
        /// Checks the start component itself first, then each ancestor; matching is by exact
        /// runtime type, so subclasses of type do not count.
        /// </summary>
        internal static bool IsHostInType(IReportComponent parent, Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));

            while (parent != null)
            {
                if (parent.GetType() == type)
                    return true;
                parent = parent.Parent;
            }
            return false;
        }

        /// <summary>
        /// Skips ancestors that are not ReportItem and returns the first that is, or null when the
        /// chain ends; definition must not be null.
        /// </summary>
        public static IReportComponent GetBaseParent(ReportItem definition)
        {
            var baseParent = definition.Parent;
            while (baseParent != null && !(baseParent is ReportItem))
                baseParent = baseParent.Parent;
            return baseParent;
        }
    }
}
