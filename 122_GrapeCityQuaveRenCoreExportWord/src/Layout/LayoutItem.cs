/*
 * Builds a concrete layout item, applying fixed sizes and clearing the text indent on every item
 * except TOC items.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal class LayoutItem : AbstractLayoutItem
    {
        public LayoutItem(IReportItem item)
            : base(item)
        {
            // Fixed sizes apply only when both are nonzero. They replace the copied size,
            // including the added border width.
            if (item is IFixedSizeItem fix && fix.FixedHeight.ToTwips() != 0 && fix.FixedWidth.ToTwips() != 0)
            {
                Width = fix.FixedWidth;
                Height = fix.FixedHeight;
            }

            if (!(item is ITocItem))
                OverrideStyle().TextIndent = (Length)"0pt";
        }
    }
}
