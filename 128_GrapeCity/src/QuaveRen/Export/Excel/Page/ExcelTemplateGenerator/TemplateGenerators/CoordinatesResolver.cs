/*
 * Maps report items onto the export's coordinate space, with vertical values in points (72 per
 * inch) and horizontal values in ReportItemTemplateGenerator.SingleUnitWidth units per inch. An
 * item inside a Table or Matrix takes its rectangle from the cell map of that container's
 * generator, which is looked up through TemplateGeneratorProcessor. Other items walk up the chain
 * from Utils.GetParentReportItem and add up their own Top or Left along the way. Bottom and right
 * edges use the first positive extent found on that walk, or else a cell size, a calculated table
 * size, or the size of the enclosing section or report.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators
{
    internal static class CoordinatesResolver
    {
        /// <summary>
        /// Extra vertical offset that a BandedList parent's wrapper gives the child. It is 0 when
        /// either argument is null, when the parent's Type is not "BandedList", or when its
        /// generator is not a BandedListTemplateGenerator.
        /// </summary>
        private static float GetBandedListOffset(CustomReportItem parentItem, ReportItem childItem)
        {
            if (parentItem != null)
            {
                if (childItem != null)
                {
                    if (parentItem.Type == "BandedList" && TemplateGeneratorProcessor.GetGenerator(parentItem) is BandedListTemplateGenerator.BandedListTemplateGenerator tg)
                            return tg.WrapperPool[parentItem].GetItemTopOffset(childItem);
                    else
                        return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Resolves the parent itself and passes it to the two-argument overload.
        /// </summary>
        internal static RectangleF GetItemRect(ReportItem childItem)
        {
            return GetItemRect(Utils.GetParentReportItem(childItem), childItem);
        }

        private static RectangleF GetItemRect(ReportItem parentItem, ReportItem childItem)
        {
            switch (parentItem)
            {
                case Table _:
                    {
                        // If the generator is not a TableTemplateGenerator, control falls through
                        // to the generic calculation below.
                        if (TemplateGeneratorProcessor.GetGenerator(parentItem) is TableTemplateGenerator tg)
                        {
                            // The map is keyed by TableCell, so childItem must be a
                            // ReportComponent whose Parent is the cell holding it.
                            return tg.GetTableMap(parentItem as Table)[((ReportComponent)childItem).Parent as TableCell];
                        }

                        break;
                    }

                case Matrix _:
                    {
                        if (TemplateGeneratorProcessor.GetGenerator(parentItem) is MatrixTemplateGenerator tg)
                        {
                            return tg.GetMatrixMap(parentItem as Matrix)[childItem];
                        }

                        break;
                    }
            }

            // Left and width are scaled by SingleUnitWidth, while top and height use 72 points per
            // inch.
            float left = childItem.Left.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth;
            float top = childItem.Top.ToInches() * 72;
            // A top-level item in a Body or PageHeaderFooter gets the report's width and the
            // section's height, whatever its own size is. Example: a 144 pt section in a 6 in
            // report gives height 144 and width 6 * SingleUnitWidth.
            if (parentItem == null)
            {
                Report report = null;
                float height = 0;
                if (((ReportComponent)childItem).Parent is Body body)
                {
                    report = body.Parent as Report;
                    height = body.Height.ToPoints();
                }
                else
                {
                    if (((ReportComponent)childItem).Parent is PageHeaderFooter pageHeaderFooter)
                    {
                        report = pageHeaderFooter.Parent as Report;
                        height = pageHeaderFooter.Height.ToPoints();
                    }
                }
                if (report != null)
                {
                    var width = report.Width.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth;
                    return new RectangleF(left, top, width, height);
                }
            }

            // Reached for nested items, and for top-level items whose container is neither a Body
            // nor a PageHeaderFooter under a Report.
            float width2 = childItem.Width.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth;
            float height2 = childItem.Height.ToInches() * 72;
            // A zero or negative width or height means the item stretches to its parent, so the
            // parent's rect is resolved recursively and the missing extent runs from this item's
            // own edge to the parent's right or bottom edge. Example: left 10, parent width 100,
            // width 0 gives width 90.
            RectangleF parentRect = width2 <= 0 || height2 <= 0 ? GetItemRect(Utils.GetParentReportItem(parentItem), parentItem) : RectangleF.Empty;
            return new RectangleF(left, top, width2 > 0 ? width2 : parentRect.Width - left, height2 > 0 ? height2 : parentRect.Height - top);
        }

        /// <summary>
        /// Climbs the parent chain, adding each level's Top in points plus any BandedList offset.
        /// It stops at the first Table or Matrix parent and adds that cell's Y from the map.
        /// Example: Top 10 inside a rectangle with Top 20, in a section with offset 0, gives 30.
        /// </summary>
        public static float GetItemTopOffset(ReportItem item)
        {
            float result = 0;
            while (item != null)
            {
                var parentItem = Utils.GetParentReportItem(item);
                switch (parentItem)
                {
                    case Table _:
                    case Matrix _:
                        {
                            result += GetItemRect(parentItem, item).Y;
                            return result;
                        }
                    default:
                        {
                            // A null parent marks the outermost item, so the page section's offset
                            // is added once, at the top of the chain.
                            if (parentItem == null)
                                result += Utils.GetPageSectionVerticalOffset(item);
                            result += item.Top.ToPoints();
                            result += GetBandedListOffset(parentItem as CustomReportItem, item);
                            break;
                        }
                }
                item = parentItem;
            }
            return result;
        }

        /// <summary>
        /// Horizontal version of GetItemTopOffset. It adds no section or BandedList offset, and
        /// each Left is scaled and passed to Utils.RoundPoints with 4.
        /// </summary>
        public static float GetItemLeftOffset(ReportItem item)
        {
            float result = 0;
            while (item != null)
            {
                var parentItem = Utils.GetParentReportItem(item);
                switch (parentItem)
                {
                    case Table _:
                    case Matrix _:
                        {
                            result += GetItemRect(parentItem, item).X;
                            return result;
                        }
                    default:
                        {
                            result += Utils.RoundPoints(item.Left.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth, 4);
                            break;
                        }
                }
                item = parentItem;
            }
            return result;
        }

        /// <summary>
        /// Returns SizeF of (0,0) when the parent is not a Table or Matrix, or when its generator
        /// has an unexpected type. Callers then see a non-positive extent and keep climbing.
        /// </summary>
        private static SizeF GetCellSize(ReportItem parentItem, ReportItem childItem)
        {
            switch (parentItem)
            {
                case Table _:
                    {
                        if (TemplateGeneratorProcessor.GetGenerator(parentItem) is TableTemplateGenerator tg)
                        {
                            RectangleF cell = tg.GetTableMap(parentItem as Table)[((ReportComponent)childItem).Parent as TableCell];
                            return cell.Size;
                        }

                        break;
                    }

                case Matrix _:
                    {
                        if (TemplateGeneratorProcessor.GetGenerator(parentItem) is MatrixTemplateGenerator tg)
                        {
                            RectangleF cell = tg.GetMatrixMap(parentItem as Matrix)[childItem];
                            return cell.Size;
                        }

                        break;
                    }
            }
            return new SizeF();
        }

        /// <summary>
        /// Walks upward until some level has a positive height. With useCellSize true, children of
        /// a Table or Matrix always take the cell height. With false, they take it only when their
        /// own height is zero.
        /// </summary>
        private static float GetItemBottom(ReportItem item, bool useCellSize)
        {
            float result = 0;
            while (item != null)
            {
                var parentItem = Utils.GetParentReportItem(item);
                Length length = item.Height;
                float light = length.ToPoints();
                if ((parentItem is Table || parentItem is Matrix) && (useCellSize || light == 0))
                    light = GetCellSize(parentItem, item).Height;
                if (light > 0)
                {
                    // Bottom is the top offset of the level found plus its height. Example: offset
                    // 30 and height 20 give 50.
                    result = GetItemTopOffset(item) + light;
                    break;
                }
                // A Table without a positive height uses the table height computed by its
                // generator.
                if (item is Table table)
                    return GetItemTopOffset(item) + TableTemplateGenerator.CalculateTableHeight(table);
                // A top-level item in a Body ends at the section offset plus the body height.
                if (parentItem == null && ((ReportComponent)item).Parent is Body body)
                {
                    return Utils.GetPageSectionVerticalOffset(item) + body.Height.ToPoints();
                }
                // Any other level climbs to its parent. If the chain runs out, the result stays 0.
                if (!(parentItem == null && ((ReportComponent)item).Parent is PageHeaderFooter pageHeaderFooter))
                {
                    item = parentItem;
                    continue;
                }
                return Utils.GetPageSectionVerticalOffset(item) + pageHeaderFooter.Height.ToPoints();
            }
            return result;
        }

        public static float GetItemBottom(ReportItem item)
        {
            return GetItemBottom(item, true);
        }

        /// <summary>
        /// Prefers the item's own height over the cell height, and converts points to inches by
        /// dividing by 72.
        /// </summary>
        public static float GetItemBottomInches(ReportItem item)
        {
            return GetItemBottom(item, false) / 72f;
        }

        /// <summary>
        /// Same climb as GetItemBottom, done horizontally. Here the Body and PageHeaderFooter cases
        /// return the report width alone, with no left offset added.
        /// </summary>
        private static float GetItemRight(ReportItem item, bool useCellSize)
        {
            float result = 0;
            while (item != null)
            {
                var parentItem = Utils.GetParentReportItem(item);
                Length length = item.Width;
                float light = Utils.RoundPoints(length.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth, 4);
                if ((parentItem is Table || parentItem is Matrix) && (useCellSize || light == 0))
                    light = GetCellSize(parentItem, item).Width;
                if (light > 0)
                {
                    result = Utils.RoundPoints(GetItemLeftOffset(item) + light, 4);
                    break;
                }
                if (item is Table table)
                    return GetItemLeftOffset(item) + TableTemplateGenerator.CalculateTableWidth(table);
                // This test does not require a null parent, so any item directly in a Body under a
                // Report ends at the report width.
                if (((ReportComponent)item).Parent is Body body)
                {
                    if (body.Parent is Report report1)
                        return report1.Width.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth;
                    item = parentItem;
                    continue;
                }
                if (!(((ReportComponent)item).Parent is PageHeaderFooter pageHeaderFooter) || !(pageHeaderFooter.Parent is Report report2))
                {
                    item = parentItem;
                    continue;
                }
                return report2.Width.ToInches() * ReportItemTemplateGenerator.SingleUnitWidth;
            }
            return result;
        }

        public static float GetItemRight(ReportItem item)
        {
            return GetItemRight(item, true);
        }

        /// <summary>
        /// Dividing by SingleUnitWidth undoes the per-inch scaling used throughout.
        /// </summary>
        public static float GetItemRightInches(ReportItem item)
        {
            return GetItemRight(item, false) / ReportItemTemplateGenerator.SingleUnitWidth;
        }
    }
}
