/*
 * Base for a bar of legend item rectangles. It holds the rectangles placed so far and the bar's
 * accumulated width and height. Subclasses decide how rectangles are pushed, popped, inserted and
 * cloned, and can read each item's margin through the shared helper.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class LegendItemLayoutBar
    {
        private List<_LegendItemLayoutRect> _items;
        private double _width;
        private double _height;
        public List<_LegendItemLayoutRect> items { get => _items; set => _items = value; }
        public double width { get => _width; set => _width = value; }
        public double height { get => _height; set => _height = value; }
        /// <summary>
        /// A new bar starts with no rectangles and zero width and height, so any size a subclass
        /// grows starts from nothing.
        /// </summary>
        public LegendItemLayoutBar()
        {
            this.items = new List<_LegendItemLayoutRect>();
            this.width = 0.0;
            this.height = 0.0;
        }
        public abstract object _clone();
        public abstract _LegendItemLayoutRect pop();
        public abstract void push(_LegendItemLayoutRect rect);
        public abstract void insert(_LegendItemLayoutRect rect);
        /// <summary>
        /// Reads the margin from the rectangle's view, so a null element or a null view throws.
        /// </summary>
        protected IMargin _itemMargin(_LegendItemLayoutRect element)
        {
            return element.view._itemMargin();
        }
    }
}
