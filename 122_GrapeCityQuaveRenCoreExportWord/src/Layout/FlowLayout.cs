/*
 * Holds layout items stacked in reading order. It sorts them by Top and becomes their Parent, so
 * their undefined sizes resolve against it. Its own width and height fall back to its Parent's
 * when unset.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal sealed class FlowLayout : ILayoutItem
    {
        private readonly List<ILayoutItem> _items;

        private Length _width;
        private Length _height;

        public FlowLayout(IEnumerable<ILayoutItem> items)
        {
            _items = items.ToList();
            // List.Sort is not stable, so items with equal Top may change order.
            _items.Sort((i1, i2) => i1.Top > i2.Top ? 1 : i1.Top < i2.Top ? -1 : 0);
            _items.ForEach(item => item.Parent = this);
        }

        public IEnumerable<ILayoutItem> Items => _items;

        public Length Left { get; set; }

        public Length Top { get; set; }

        public Length Width
        {
            get { return _width.IsUndefined && Parent != null ? Parent.Width : _width; }
            set { _width = value; }
        }

        public Length Height
        {
            get { return _height.IsUndefined && Parent != null ? Parent.Height : _height; }
            set { _height = value; }
        }

        /// <summary>
        /// The rightmost item edge, or zero when there are no items.
        /// </summary>
        public Length ContentWidth => _items.Count > 0 ? _items.Max(x => x.Right()) : Length.Zero;

        public ILayoutItem Parent { get; set; }
    }
}
