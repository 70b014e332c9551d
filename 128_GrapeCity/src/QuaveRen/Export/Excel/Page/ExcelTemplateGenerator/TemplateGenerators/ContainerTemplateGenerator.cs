/*
 * Handles report items that hold other report items when building an Excel template. Each
 * operation first deals with the container itself and then hands every child to the generator that
 * TemplateGeneratorProcessor picks for it, so nested containers are handled recursively. Template
 * generation builds the children before asking the processor for the container's region. Growth
 * enlarges the container only by how far its children reach past its own right and bottom edges.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators
{
    using System.Collections.Generic;
    using System.Drawing;

    using GrapeCity.QuaveRen.PageReportModel;

    internal sealed class ContainerTemplateGenerator : ReportItemTemplateGenerator
    {
        /// <summary>
        /// Items that are not containers produce no region. Otherwise the children are generated
        /// first so that the processor knows their placement before GetItemRegion computes the
        /// container's region, which is then registered under the prefixed item name.
        /// </summary>
        public override ItemRegion GenerateTemplate(ReportItem item, string namePrefix, TemplateGeneratorContext context)
        {
            var container = item as IRdlContainer;

            switch (container)
            {
                case null:
                    return null;
                default:
                    context.Processor.GenerateTemplateForCollection(container.ReportItems, namePrefix, context.Page, context.StartRow, context.StartColumn);
                    break;
            }

            var region1 = context.Processor.GetItemRegion(item);

            context.Page.AddRegion(namePrefix + item.Name, region1);
            return new ItemRegion(item, region1);
        }

        /// <summary>
        /// Combines the container's own horizontal edges with those of every child, recursing
        /// through nested containers; duplicates are not removed here.
        /// </summary>
        public override IEnumerable<float> GetHorizontalCoordinates(ReportItem item)
        {
            var list = new List<float>();
            list.AddRange(base.GetHorizontalCoordinates(item));

            var container = item as IRdlContainer;
            if (container == null)
                return list;

            foreach (var reportItem in container.ReportItems)
            {
                var gen = TemplateGeneratorProcessor.GetGenerator(reportItem);
                list.AddRange(gen.GetHorizontalCoordinates(reportItem));
            }

            return list;
        }

        /// <summary>
        /// Vertical counterpart of GetHorizontalCoordinates, built the same way.
        /// </summary>
        public override IEnumerable<float> GetVerticalCoordinates(ReportItem item)
        {
            var list = new List<float>();
            list.AddRange(base.GetVerticalCoordinates(item));

            var container = item as IRdlContainer;
            if (container == null)
                return list;

            foreach (var reportItem in container.ReportItems)
            {
                var gen = TemplateGeneratorProcessor.GetGenerator(reportItem);
                list.AddRange(gen.GetVerticalCoordinates(reportItem));
            }

            return list;
        }

        /// <summary>
        /// Grows the children first, then widens and heightens the container only by how far their
        /// extent passes its right and bottom edges. For example, children reaching 5 in against a
        /// right edge at 4 in widen it by 1 in, while a negative difference is ignored by GrowWidth
        /// and GrowHeight.
        /// </summary>
        public override SizeF GrowContainer(ReportItem item, GrowthWrapper growthWrapper)
        {
            if (!(item is IRdlContainer container))
                return SizeF.Empty;

            var items = container.ReportItems;
            if (items == null || items.Count == 0)
            {
                return SizeF.Empty;
            }

            var collectionSize = GrowCollection(items, growthWrapper);
            collectionSize.Width -= CoordinatesResolver.GetItemRightInches(item);
            growthWrapper.GrowWidth(item, collectionSize.Width);

            collectionSize.Height -= CoordinatesResolver.GetItemBottomInches(item);
            growthWrapper.GrowHeight(item, collectionSize.Height);

            return Utils.TrimExcess(collectionSize);
        }

        /// <summary>
        /// Passes the offset on to each child's generator; the container's own position is not
        /// changed here.
        /// </summary>
        public override void OffsetContainer(ReportItem item, GrowthWrapper growthWrapper, SizeF offset)
        {
            if (!(item is IRdlContainer container))
                return;

            var items = container.ReportItems;
            if (items == null || items.Count == 0)
                return;

            foreach (var reportItem in items)
            {
                TemplateGeneratorProcessor.GetGenerator(reportItem).OffsetContainer(reportItem, growthWrapper, offset);
            }
        }
    }
}
