/*
 * Holds rendered pages and the data items found on them. A Page keeps a size, an interactivity
 * object and a list of items. It renders by forwarding the Graphics and device kind to the draw
 * delegate given at construction. A PageDataItem marks a text or image region by its bounds and
 * optional layout area. Its text is either a fixed string or is produced by a callback on every
 * read, and instances are made only through the static factory methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    internal class Page : IGraphicsPage
    {
        private readonly Action<Graphics, TargetDeviceKind> _draw;
        private readonly IReadOnlyList<IPageDataItem> _items;

        public IPageInteractivity Interactivity { get; }

        public Page(Action<Graphics, TargetDeviceKind> draw, SizeF size, IPageInteractivity interactivity, IReadOnlyList<IPageDataItem> items)
        {
            _draw = draw;
            Size = size;
            Interactivity = interactivity;
            _items = items;
        }

        public SizeF Size { get; }

        public IReadOnlyList<IPageDataItem> Items => _items;

        public void Render(Graphics graphics, TargetDeviceKind deviceKind)
        {
            _draw(graphics, deviceKind);
        }
    }

    internal class PageDataItem : IPageDataItem
    {
        private string _text;
        private Func<string> _getText;
        /// <summary>
        /// The callback wins over the stored string. When neither is set, reading throws
        /// InvalidOperationException rather than returning null.
        /// </summary>
        private string Text => _getText != null ? _getText() : _text ?? throw new InvalidOperationException();
        private Func<float, float, IDisposable> _img;

        public RectangleF Bounds { get; }
        public ILayoutArea Area { get; }

        private PageDataItem(PageDataItemTypes type, RectangleF rect, string text, ILayoutArea area)
        {
            Type = type;
            _text = text;
            Area = area;
            Bounds = rect;
        }
        /// <summary>
        /// This chains to the string constructor with null text and then stores the callback. As a
        /// result _text stays null and Text always reads from the callback.
        /// </summary>
        private PageDataItem(PageDataItemTypes type, RectangleF rect, Func<string> getText, ILayoutArea area) : this(type, rect, (string)null, area)
        {
            _getText = getText;
        }

        /// <summary>
        /// This creates a text item with no layout area whose text is computed anew on each GetText
        /// call and is not cached.
        /// </summary>
        public static IPageDataItem CreateText(RectangleF area, Func<string> getText)
        {
            return new PageDataItem(PageDataItemTypes.Text, area, getText, null);
        }

        public static IPageDataItem CreateText(RectangleF bounds, string text, ILayoutArea area)
        {
            return new PageDataItem(PageDataItemTypes.Text, bounds, text, area);
        }

        /// <summary>
        /// Image items store no text, so GetText on them throws.
        /// </summary>
        public static IPageDataItem CreateImage(RectangleF bounds, ILayoutArea area)
        {
            return new PageDataItem(PageDataItemTypes.Image, bounds, (string)null, area);
        }

        public PageDataItemTypes Type { get; }

        public string GetText()
        {
            // Any non-text item is rejected here before Text is read, so the exception does not
            // depend on whether text happens to be null.
            if (Type != PageDataItemTypes.Text)
                throw new InvalidOperationException();
            return Text;
        }
    }
}
