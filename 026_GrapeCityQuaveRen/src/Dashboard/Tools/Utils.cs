/*
 * Holds the shared constants and static helpers used by the dashboard bullet chart and sparkline
 * designers. The constants are menu command text, property descriptions, command group identifiers
 * and command ids. GetClientRectangle shrinks a designer glyph's clip bounds by its border widths.
 * CheckIfExpressionIsBad reports page number and total pages references, but only for components
 * that IsHostInType does not find inside a PageHeaderFooter. GetBaseParent walks up the parent
 * chain to the nearest ReportItem. Every member is static and no state is shared between calls.
 */
namespace GrapeCity.QuaveRen.Dashboard.Tools {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
    using Enterprise.Data.Expressions;
    using PageReportModel;

    internal static class Utils {
        public const string BulletChartEditRangeCommand = "Edit Range...";
        public const string BulletChartOrientationCommand = "Orientation";
        public const string BulletChartHorizontalOrientationCommand = "Horizontal";
        public const string BulletChartVerticalOrientationCommand = "Vertical";

        public const string BulletChartRange1ValuePropertyDescription = "Gets or sets the bad/satisfactory boundary.";
        public const string BulletChartRange2ValuePropertyDescription = "Gets or sets the satisfactory/good boundary.";

        public const string SparklineEditGroupCommand = "Edit Group...";
        public const string SparklineTypeCommand = "Sparkline Type";
        public const string SparklineLineTypeCommand = "Line";
        public const string SparklineAreaTypeCommand = "Area";
        public const string SparklineStackedBarTypeCommand = "Stacked Bar";
        public const string SparklineColumnsTypeCommand = "Columns";
        public const string SparklineWhiskersTypeCommand = "Whiskers";

        public const string SparklineDataSetPropertyDescription = "The dataset to use for this data region.";
        public const string SparklineSeriesValuePropertyDescription = "Gets or sets the expression to use for series values.";
        public const string SparklineDataSetParametersPropertyDescription = "The collection of parameters to pass to the dataset.";
        public const string SparklineFiltersPropertyDescription = "A collection of filters to apply to the data region.";

        #region Constants
        public const string VSStandardMenuGroupGuidString = "5efc7975-14bc-11cf-9b2b-00aa00573819";
        public const string ReportsUICommandsGroupGuidString = "5A7F6AA2-6474-4897-AB24-DEAA14C3926F";
        public const int cmdidCut = 0x010;
        public const int cmdidDelete = 0x011;
        public const int cmdidPaste = 0x01a;
        #endregion

        #region Bullet chart
        public const string BulletUIContextGuidString = "ea2237e6-fad2-4c38-9786-96f743cf34aa";
        public const int cmdidEditRange = 0x161;
        public const int cmdidOrientation = 0x00a;
        public const int cmdidHorzOrientation = 0x162;
        public const int cmdidVertOrientation = 0x163;
        #endregion

        #region Sparkline
        public const string SparklineUIContextGuidString = "ea2237e6-fad2-4c38-9786-96f743cf34ab";
        public const int cmdidEditGroup = 0x164;
        public const int cmdidEditFilters = 0xf017;
        public const int cmdidSparklineType = 0x00a;
        public const int cmdidSparklineLineType = 0x165;
        public const int cmdidSparklineAreaType = 0x166;
        public const int cmdidSparklineStackedBarType = 0x167;
        public const int cmdidSparklineColumnsType = 0x168;
        public const int cmdidSparklinewhiskersType = 0x169;
        #endregion

        /// <summary>
        /// This is expression text made of two double-quote characters, an empty string literal.
        /// IsEmptyExpression treats it as empty, like an expression with no text.
        /// </summary>
        public const string EmptyExpression = "\"\"";

        /// <summary>
        /// Joins the two parts with a dot, so ("Range1", "Value") gives "Range1.Value". C#
        /// concatenation turns a null part into empty text.
        /// </summary>
        public static string CombinePropertyName(string prefix, string name) {
            return prefix + "." + name;
        }

        /// <summary>
        /// If the designer or its glyph is null, this returns an all-zero Rectangle. Otherwise the
        /// left and top insets are half the border width rounded down, and the right and bottom
        /// insets are half rounded up. Each inset is at least 1. For a border of width 5, the left
        /// inset is 2 and the right is 3, so the width shrinks by the full 5. For width 0, each
        /// side still takes 1.
        /// </summary>
        public static Rectangle GetClientRectangle(ReportComponentDesigner designer) {
            if (designer == null || designer.ControlGlyph == null)
                return new Rectangle();

            var result = designer.ControlGlyph.ClipBounds;
            var widthLeft = Math.Max(1, designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left) / 2);
            var widthTop = Math.Max(1, designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top) / 2);
            var widthRight = GetAdjustedWidth(designer, ReportComponentDesigner.Border.Right);
            var widthBottom = GetAdjustedWidth(designer, ReportComponentDesigner.Border.Bottom);

            result.X += widthLeft;
            result.Width -= widthLeft + widthRight;
            result.Y += widthTop;
            result.Height -= widthTop + widthBottom;

            return result;
        }

        /// <summary>
        /// For a non-negative width, value / 2 + value % 2 rounds half the width up. So 3 gives 1 +
        /// 1 = 2 and 4 gives 2.
        /// </summary>
        private static int GetAdjustedWidth(ReportComponentDesigner designer, ReportComponentDesigner.Border border) {
            var value = designer.BorderStyles.GetWidth(border);
            return Math.Max(1, (value / 2 + value % 2));
        }

        /// <summary>
        /// Returns true for null. It also returns true for an expression equal, under
        /// ExpressionInfo's == operator, to one built from empty text or from EmptyExpression.
        /// </summary>
        public static bool IsEmptyExpression(ExpressionInfo expression) {
            return expression == null
                   || expression == ExpressionInfo.FromString("")
                   || expression == ExpressionInfo.FromString(EmptyExpression);
        }

        /// <summary>
        /// Adds an Error entry when the expression text contains Globals!PageNumber or
        /// Globals!TotalPages and the owner has no PageHeaderFooter in its parent chain. The
        /// Contains match is ordinal and case-sensitive. An entry is added only for ReportItem
        /// owners, and its message uses propertyName, the item's runtime type name and its Name. A
        /// null owner or expression adds nothing.
        /// </summary>
        public static void CheckIfExpressionIsBad(ExpressionInfo expression, List<ValidationEntry> entries, ValidationContext validationContext, string propertyName, IReportComponent ownerComponent) {
            if (ownerComponent != null && expression != null) {
                if (!IsHostInType(ownerComponent, typeof(PageHeaderFooter)))
                    if (expression.Expression.Contains("Globals!PageNumber") || expression.Expression.Contains("Globals!TotalPages")) {
                        var reportItem = ownerComponent as ReportItem;
                        if (reportItem != null) {
                            var message = string.Format(QuaveRen.Design.Resources.Dashboard.Resources.InvalidUsingPageNumberReference, propertyName, reportItem.GetType().Name, reportItem.Name);
                            entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), ownerComponent));
                        }
                    }
            }
        }

        /// <summary>
        /// Checks the component itself first, then each Parent in turn by recursion. The match is
        /// an exact runtime type, so a subclass of the given type does not count. A null type
        /// throws before the null parent check.
        /// </summary>
        internal static bool IsHostInType(IReportComponent parent, Type type) {
            if (type == null)
                throw new ArgumentNullException("type");
            if (parent == null)
                return false;
            if (parent.GetType() == type)
                return true;
            var topParent = parent.Parent;
            return topParent != null && IsHostInType(topParent, type);
        }

        /// <summary>
        /// Starts at the definition's Parent, so definition must not be null. It skips ancestors
        /// that are not ReportItems and returns the nearest ReportItem, or null when the chain ends
        /// without one.
        /// </summary>
        public static IReportComponent GetBaseParent(ReportItem definition) {
            var parent = definition.Parent;
            while (parent != null && !(parent is ReportItem)) {
                parent = parent.Parent;
            }

            return parent;
        }
    }
}
