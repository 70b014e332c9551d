/*
 * Holds the string and integer constants used for the bullet chart and sparkline designer commands
 * and property descriptions, plus helpers for those designers. GetClientRectangle trims a
 * designer's glyph bounds by its border widths and uses GetAdjustedWidth for the right and bottom
 * edges. CheckIfExpressionIsBad uses IsHostInType to let page-number references through only under
 * a PageHeaderFooter. GetBaseParent walks up the same Parent chain that IsHostInType follows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Dashboard.Tools
{
    internal static class Utils
    {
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

        public const string VSStandardMenuGroupGuidString = "5efc7975-14bc-11cf-9b2b-00aa00573819";
        public const string ReportsUICommandsGroupGuidString = "A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4";
        public const int cmdidCut = 16;
        public const int cmdidDelete = 17;
        public const int cmdidPaste = 26;

        public const string BulletUIContextGuidString = "ea2237e6-fad2-4c38-9786-96f743cf34aa";
        public const int cmdidEditRange = 353;
        public const int cmdidOrientation = 10;
        public const int cmdidHorzOrientation = 354;
        public const int cmdidVertOrientation = 355;
        public const string SparklineUIContextGuidString = "ea2237e6-fad2-4c38-9786-96f743cf34ab";
        public const int cmdidEditGroup = 356;
        public const int cmdidEditFilters = 61463;
        public const int cmdidSparklineType = 10;
        public const int cmdidSparklineLineType = 357;
        public const int cmdidSparklineAreaType = 358;
        public const int cmdidSparklineStackedBarType = 359;
        public const int cmdidSparklineColumnsType = 360;
        public const int cmdidSparklinewhiskersType = 361;
        /// <summary>
        /// Two double-quote characters, so this is the expression text of an empty string literal;
        /// IsEmptyExpression treats it the same as empty text.
        /// </summary>
        public const string EmptyExpression = "\"\"";

        /// <summary>
        /// Joins with a dot, so prefix "Range" and name "Value" give "Range.Value"; a null prefix
        /// gives ".Value" because concatenation treats null as empty.
        /// </summary>
        public static string CombinePropertyName(string prefix, string name)
        {
            return prefix + "." + name;
        }

        /// <summary>
        /// Returns the area inside the borders. Left and top shrink by half the border width
        /// rounded down, and right and bottom by half rounded up. Each side shrinks by at least 1
        /// pixel, even with no border.
        /// </summary>
        public static Rectangle GetClientRectangle(ReportComponentDesigner designer)
        {
            if (designer == null || designer.ControlGlyph == null)
            {
                // A null designer or glyph yields an empty rectangle at the origin instead of
                // throwing.
                return new Rectangle();
            }

            var clipRect = designer.ControlGlyph.ClipBounds;
            var leftSize = Math.Max(1, designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left) / 2);
            var topSize = Math.Max(1, designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top) / 2);
            var rightSize = GetAdjustedWidth(designer, ReportComponentDesigner.Border.Right);
            var bottomSize = GetAdjustedWidth(designer, ReportComponentDesigner.Border.Bottom);
            // Worked case with all borders 3 wide: left and top give 1, right and bottom give 2,
            // so bounds (0,0,100,50) become (1,1,97,47).
            clipRect.X += leftSize;
            clipRect.Width -= leftSize + rightSize;
            clipRect.Y += topSize;
            clipRect.Height -= topSize + bottomSize;

            return clipRect;
        }


        /// <summary>
        /// Half the border width rounded up, with a minimum of 1. Width 5 gives 2+1=3, width 4
        /// gives 2, and width 0 gives 1.
        /// </summary>
        private static int GetAdjustedWidth(ReportComponentDesigner designer,
            ReportComponentDesigner.Border border)
        {
            int width = designer.BorderStyles.GetWidth(border);
            return Math.Max(1, (width / 2) + (width % 2));
        }

        /// <summary>
        /// Null counts as empty, and so does any expression equal to one built from empty text or
        /// from the quoted empty literal.
        /// </summary>
        public static bool IsEmptyExpression(ExpressionInfo expression)
        {
            return expression == null
                   || expression == ExpressionInfo.FromString("")
                   || expression == ExpressionInfo.FromString(EmptyExpression);
        }

        /// <summary>
        /// Adds an Error entry when the expression uses Globals!PageNumber or Globals!TotalPages
        /// outside a page header or footer. Nothing is returned; callers read the result from
        /// entries.
        /// </summary>
        public static void CheckIfExpressionIsBad(
            ExpressionInfo expression,
            List<ValidationEntry> entries,
            ValidationContext validationContext,
            string propertyName,
            IReportComponent ownerComponent
        )
        {
            // Owners nested anywhere under a PageHeaderFooter are allowed these globals, so
            // validation stops here for them.
            if (ownerComponent == null || expression == null || IsHostInType(ownerComponent, typeof(PageHeaderFooter)))
            {
                return;
            }
            // PageNumber, TotalPages (page header/footer only)
            if (expression.Expression.Contains("Globals!PageNumber") || expression.Expression.Contains("Globals!TotalPages"))
            {
                // Owners that are not a ReportItem add no entry, even when a forbidden reference
                // is found.
                if (ownerComponent is ReportItem item)
                {
                    // The message is filled with the property name, the item's runtime type name
                    // and its Name.
                    string message = string.Format(Design.Resources.Dashboard.Resources.InvalidUsingPageNumberReference, propertyName, item.GetType().Name, item.Name);
                    entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), ownerComponent));
                }
            }
        }

        /// <summary>
        /// Defines when object has host type in its parents references
        /// </summary>
        /// <param name="parent">The reference object</param>
        /// <param name="type">The excepted type of host object</param>
        /// <returns>True if <paramref name="parent"/> has host type, otherwise false</returns>
        /// <exception cref="ArgumentNullException">In case when <paramref name="type"/> parameter is null</exception>
        internal static bool IsHostInType(IReportComponent parent, Type type)
        {
            // Checks the given component first and then each Parent in turn, recursively. A match
            // needs the exact runtime type, so a subclass of type does not count.
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            if (parent == null)
                return false;

            if (parent.GetType() == type)
                return true;

            var parentPage = parent.Parent;
            // The recursion ends at the first component whose Parent is null, and then returns
            // false.
            return parentPage != null && IsHostInType(parentPage, type);
        }

        /// <summary>
        /// Returns the nearest ancestor that is a ReportItem, skipping containers that are not
        /// items. It returns null when no such ancestor exists.
        /// </summary>
        public static IReportComponent GetBaseParent(ReportItem definition)
        {
            IReportComponent parent = definition.Parent;

            while (parent != null && !(parent is ReportItem))
            {
                parent = parent.Parent;
            }

            return parent;
        }
    }
}
