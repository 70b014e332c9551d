/*
 * Computes the cell region covered by a collection of report items and, when asked, writes each
 * item's template into it. RelocateItems asks the processor for each item's region relative to the
 * context's start row and column. It then seeds a parent region at that start cell and widens it
 * with SetNewBounds. GetItemCollectionRegion stops there, while GenerateTemplateForCollection also
 * generates every child into its own region.
 */
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators;
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators
{
    internal sealed class ReportItemCollectionTemplateGenerator
    {
        /// <summary>
        /// The returned list keeps the items' order and pairs each item with its region; the out
        /// parameter receives the combined bounds.
        /// </summary>
        private static List<ItemRegion> RelocateItems(ReportItemCollection items, out ItemRegion region, TemplateGeneratorContext context)
        {
            var siblings = new List<ItemRegion>();
            foreach (ReportItem item in items)
            {
                var itemRegion = context.Processor.GetItemRegion(item, context.Page, context.StartRow, context.StartColumn);
                siblings.Add(itemRegion);
            }
            region = new ItemRegion(null, new Region(context.StartColumn, context.StartRow));
            SetNewBounds(region, siblings);
            return siblings;
        }

        public static ItemRegion GetItemCollectionRegion(ReportItemCollection items, TemplateGeneratorContext context)
        {
            ItemRegion region;
            RelocateItems(items, out region, context);
            return region;
        }

        public static ItemRegion GenerateTemplateForCollection(ReportItemCollection items, string namePrefix, TemplateGeneratorContext context)
        {
            ItemRegion region;
            var siblings = RelocateItems(items, out region, context);
            foreach (ItemRegion itemRegion in siblings)
                context.Processor.GenerateTemplate(itemRegion.ReportItem, namePrefix, context.Page, itemRegion.Region);
            // A zero width or height is raised to 1, so the collection always claims at least one
            // cell each way.
            if (region.Region.Width == 0)
                region.Region.Width = 1;
            if (region.Region.Height == 0)
                region.Region.Height = 1;
            return region;
        }

        /// <summary>
        /// This only ever extends the parent: its Bottom and Right become the largest of its own
        /// and every child's values, while Left and Top stay put. For example, a parent right edge
        /// of 3 with children at 5 and 7 ends at 7.
        /// </summary>
        public static void SetNewBounds(ItemRegion parent, List<ItemRegion> childs)
        {
            int bottom = parent.Region.Bottom;
            int right = parent.Region.Right;
            foreach (ItemRegion child in childs)
            {
                if (child.Region.Bottom > bottom)
                    bottom = child.Region.Bottom;
                if (child.Region.Right > right)
                    right = child.Region.Right;
            }
            parent.Region.Bottom = bottom;
            parent.Region.Right = right;
        }
    }
}
