/*
 * Base template generator for a single report item, plus shared growth logic for item collections.
 * GenerateTemplate resolves and converts the item's style, then writes a placeholder string into
 * the item's merged cell region on the template page. The coordinate methods report the item's two
 * edges on each axis, and the growth hooks do nothing here so derived generators can override
 * them. GrowCollection lets each child report how far it outgrew its bounds and pushes siblings
 * lying beyond it right or down by that amount. It dispatches to each sibling's own generator
 * through TemplateGeneratorProcessor.GetGenerator.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators
{
    internal class ReportItemTemplateGenerator
    {
        private static float? _charactersPerInchX;
        private static readonly object _syncRoot = new object();

        /// <summary>
        /// The width is measured once from Arial at the default style's font size and then reused;
        /// the second HasValue check inside the lock keeps a thread that waited on the lock from
        /// measuring again.
        /// </summary>
        public static float SingleUnitWidth
        {
            get
            {
                if (!_charactersPerInchX.HasValue)
                {
                    lock (_syncRoot)
                    {
                        if (!_charactersPerInchX.HasValue)
                            _charactersPerInchX = Utils.CharactersPerInchX("Arial", Style.DefaultStyle.Font.SizeInPoints);
                    }
                }
                return _charactersPerInchX.Value;
            }
        }

        /// <summary>
        /// Placeholder text for an item's cell is the full name followed by the style string, so
        /// the name Sub1.TextBox1 with an empty style string gives &lt;#Sub1.TextBox1#&gt;.
        /// </summary>
        protected const string ContentFormat = "<#{0}{1}#>";
        public const int DefaultCellHeight = 18;
        protected const float ExcessEpsilon = 1E-06f;

        public virtual ItemRegion GenerateTemplate(ReportItem item, string namePrefix, TemplateGeneratorContext context)
        {
            var name = namePrefix + item.Name;
            string styleString = string.Empty;
            // The named style from the stylesheet is merged with the item's own style before
            // conversion. When Utils.SkipRangeStyle is true, no range style is built and
            // styleString stays empty, so the placeholder carries only the name.
            PageReportModel.Style namedStyle = context.Processor.StyleSheetService.GetStyle(item.Style.StyleName);
            PageReportModel.Style mergedStyle = PageReportModel.Style.Merge(item.Style, namedStyle);
            Style rangeStyle = Utils.SkipRangeStyle(item) ? null : StyleTransformer.Convert(mergedStyle, item, out styleString);
            var region = context.Processor.GetItemRegion(item);
            context.Page.SetMergedRegion(string.Format(ContentFormat, name, styleString), region, rangeStyle);
            return new ItemRegion(item, region);
        }

        public virtual ItemRegion GetItemRegion(ReportItem item, TemplateGeneratorContext context)
        {
            return new ItemRegion(item, context.Processor.GetItemRegion(item));
        }

        public virtual IEnumerable<float> GetHorizontalCoordinates(ReportItem item)
        {
            return new[] { CoordinatesResolver.GetItemLeftOffset(item), CoordinatesResolver.GetItemRight(item) };
        }

        public virtual IEnumerable<float> GetVerticalCoordinates(ReportItem item)
        {
            return new[] { CoordinatesResolver.GetItemTopOffset(item), CoordinatesResolver.GetItemBottom(item) };
        }

        /// <summary>
        /// A null accumulator is treated as empty, so the first region summed is returned as is.
        /// </summary>
        protected static Region SumRegion(Region toRegion, Region region)
        {
            return toRegion == null ? region : (toRegion + region);
        }

        /// <summary>
        /// By default the item reports no excess, so GrowCollection never pushes siblings on its
        /// account.
        /// </summary>
        public virtual SizeF GrowContainer(ReportItem item, GrowthWrapper growthWrapper)
        {
            return SizeF.Empty;
        }

        public virtual void OffsetContainer(ReportItem item, GrowthWrapper growthWrapper, SizeF offset)
        {
        }

        internal static SizeF GrowCollection(ReportItemCollection children, GrowthWrapper growthWrapper)
        {
            return GrowCollection(children, growthWrapper, null, null, true);
        }

        /// <summary>
        /// Returns the farthest right and bottom edges, in inches, that the children reach after
        /// growth, or SizeF.Empty when alwaysGrow is false and no child grew. growthAction runs
        /// once per child with that child's excess, and pushAction runs once per shifted sibling
        /// with the shift.
        /// </summary>
        internal static SizeF GrowCollection(ReportItemCollection children, GrowthWrapper growthWrapper, GrowthAction growthAction, GrowthAction pushAction, bool alwaysGrow)
        {
            var bounds = new SizeF();
            bool grew = false;
            foreach (ReportItem child in children)
            {
                growthWrapper.Normalize(child);
                // The rectangle is taken before the child's generator grows it, so siblings are
                // compared against the child's original right and bottom edges; the top adds the
                // page section vertical offset divided by 72.
                var childRect = new RectangleF(child.Left.ToInches(), Utils.GetPageSectionVerticalOffset(child) / 72f + child.Top.ToInches(), child.Width.ToInches(), child.Height.ToInches());
                var excess = TemplateGeneratorProcessor.GetGenerator(child).GrowContainer(child, growthWrapper);
                grew |= !excess.IsEmpty;
                // Pushing only applies when there are siblings; a lone child just contributes to
                // the bounds.
                if (!excess.IsEmpty && children.Count > 1)
                {
                    var growW = childRect.Width > 0f;
                    var growH = childRect.Height > 0f;
                    if (growW || growH)
                    {
                        foreach (ReportItem sibling in children)
                        {
                            if (sibling != child)
                            {
                                var siblingRect = new RectangleF(sibling.Left.ToInches(), Utils.GetPageSectionVerticalOffset(sibling) / 72f + sibling.Top.ToInches(), sibling.Width.ToInches(), sibling.Height.ToInches());
                                var shift = new SizeF();
                                // A sibling whose left edge is at or past the child's right is
                                // moved right by the excess width. With the child spanning 1 to 3
                                // inches and an excess of 0.5, a sibling starting at 3 moves to
                                // 3.5, while one starting at 2.5 stays put.
                                if (growW && siblingRect.Left >= childRect.Right)
                                {
                                    growthWrapper.GrowLeft(sibling, excess.Width);
                                    shift.Width = excess.Width;
                                }
                                if (growH && siblingRect.Top >= childRect.Bottom)
                                {
                                    growthWrapper.GrowTop(sibling, excess.Height);
                                    shift.Height = excess.Height;
                                }
                                if (!shift.IsEmpty)
                                {
                                    // The sibling's own generator handles its contents for the
                                    // same shift, and the sibling's new edges are folded into the
                                    // bounds.
                                    TemplateGeneratorProcessor.GetGenerator(sibling).OffsetContainer(sibling, growthWrapper, shift);
                                    pushAction?.Invoke(sibling, shift);
                                    bounds.Width = Math.Max(bounds.Width, CoordinatesResolver.GetItemRightInches(sibling));
                                    bounds.Height = Math.Max(bounds.Height, CoordinatesResolver.GetItemBottomInches(sibling));
                                }
                            }
                        }
                    }
                }
                bounds.Width = Math.Max(bounds.Width, CoordinatesResolver.GetItemRightInches(child));
                bounds.Height = Math.Max(bounds.Height, CoordinatesResolver.GetItemBottomInches(child));
                growthAction?.Invoke(child, excess);
            }
            return alwaysGrow || grew ? bounds : SizeF.Empty;
        }

        internal delegate void GrowthAction(ReportItem child, SizeF excess);
    }
}
