/*
 * Adapts a rendered page to the viewer's page model, converting page sizes from twips to inches.
 * Items are converted again on each call rather than cached. Image items become area items. All
 * other items become text items: their bounds are scaled to inches, and they receive the source
 * item's GetText method rather than its text.
 */
using System;
using System.Linq;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.QuaveRen.Viewer.Common.Rdlx;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    internal sealed class PageAdapter : GrapeCity.Viewer.Common.Model.DocumentModel.IPage
    {
        private readonly IRenderedPage _page;
        /// <summary>
        /// 1440 twips make an inch, so multiplying by 1 / 1440 converts to inches: 11520 twips
        /// become 8 inches.
        /// </summary>
        public const double TwipsPerInch = 1440d;

        public PageAdapter(IRenderedPage page)
        {
            _page = page;
        }

        /// <summary>
        /// Builds a new list on each call and passes each item's position as its index, so indexes
        /// agree with GetItem.
        /// </summary>
        public IList<IPageItem> GetItems()
        {
            return _page.Items
                .Select((item, index) => ConvertItem(item, index))
                .ToList();
        }

        private static IPageItem ConvertItem(IPageDataItem item, int index)
        {
            // Image items get their Area as given, without the twip-to-inch scaling applied to
            // text bounds below.
            if (item.Type == PageDataItemTypes.Image)
            {
                return new LayoutAreaItem(index, item.Area);
            }

            var itemBounds = new Rect(item.Bounds.Left, item.Bounds.Top, item.Bounds.Width, item.Bounds.Height);
            return new LazyTextItem(index, itemBounds.Scale(1 / TwipsPerInch), item.GetText);
        }

        public IPageItem GetItem(int itemIndex)
        {
            // Converts only the requested item, using the same index it would get from GetItems.
            return ConvertItem(_page.Items[itemIndex], itemIndex);
        }

        public PaperInfo PaperInfo
        {
            get
            {
                // For example, 12240 x 15840 twips gives 8.5 x 11 inches; the orientation flag is
                // true only for Landscape.
                var size = new Size(_page.Size.Width, _page.Size.Height) * (1 / TwipsPerInch);
                return new PaperInfo(size, _page.PaperOrientation == Extensibility.Rendering.Components.PaperOrientation.Landscape);
            }
        }

        public Color BodyBgColor => ColorConverter.ToGcColor(ColorExtension.ToColor(_page.BodyBgColor));
    }
}
