/*
 * Keeps one vertical stack of legend entries and its measured size. Every insert, push or pop
 * recalculates the stack's width, height and widest symbol, then calls the owning
 * LegendItemLayoutColumns so its totals follow. Per-entry margins from margin feed both size sums,
 * and _width lets the owner add symbol space when symbols are not counted inside entries.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class LegendItemLayoutColumn : LegendItemLayoutBar {
        private LegendItemLayoutColumns _parent;

        public LegendItemLayoutColumn(LegendItemLayoutColumns parent) {
            maxSymbolWidth = 0;
            this.parent = parent;
        }

        public LegendItemLayoutColumns parent {
            get {
                return this._parent;
            }
            private set {
                this._parent = value;
            }
        }

        private double _maxSymbolWidth;
        public double maxSymbolWidth {
            get {
                return this._maxSymbolWidth;
            }
            set {
                this._maxSymbolWidth = value;
            }
        }

        /// <summary>
        /// A default is built only when _itemMargin gives null: 34 on two sides to start with. The
        /// column or entry at the outer edge facing the title gets 34 on that side. The first
        /// column loses its left gap unless the title is on the left, and the first entry loses its
        /// top gap unless the title is on top.
        /// </summary>
        public IMargin margin(_LegendItemLayoutRect element) {
            var itemMargin = this._itemMargin(element);
            if (itemMargin == null) {
                itemMargin = new _Margin(34, 34, 0, 0);
                var titlePos = this.parent.titlePosition;
                var columns = this.parent.list;
                if (titlePos == GrapeCity.DataVisualization.Options.Position.Right && ArrayExtension.@get(columns, columns.Count - 1) == this) {
                    itemMargin.right = 34;
                }
                if (titlePos == GrapeCity.DataVisualization.Options.Position.Bottom && ArrayExtension.@get(this.items, this.items.Count - 1) == element) {
                    itemMargin.bottom = 34;
                }
                if (titlePos == GrapeCity.DataVisualization.Options.Position.Left && ArrayExtension.@get(columns, 0) == this) {
                    itemMargin.left = 34;
                }
                if (titlePos == GrapeCity.DataVisualization.Options.Position.Top && ArrayExtension.@get(this.items, 0) == element) {
                    itemMargin.top = 34;
                }
                if (titlePos != GrapeCity.DataVisualization.Options.Position.Left && ArrayExtension.@get(columns, 0) == this) {
                    itemMargin.left = 0;
                }
                if (titlePos != GrapeCity.DataVisualization.Options.Position.Top && ArrayExtension.@get(this.items, 0) == element) {
                    itemMargin.top = 0;
                }
            }
            return itemMargin;
        }

        /// <summary>
        /// Sums each entry's height with its own top and bottom margins. For example, entries 10
        /// and 20 high, each with 5 above and 5 below, give 50. An empty column gives 0.
        /// </summary>
        private double _height() {
            double height = 0;
            foreach (var item in this.items) {
                var itemMargin = this.margin(item);
                height = height + item.height + itemMargin.top + itemMargin.bottom;
            }
            return height;
        }

        /// <summary>
        /// Width is the widest single entry including its left and right margins, not a sum, and is
        /// 0 when there are no entries.
        /// </summary>
        private double _calcWidth() {
            IMargin itemMargin = default(IMargin);
            double width = 0;
            double tempW = 0;
            foreach (var item in this.items) {
                itemMargin = this.margin(item);
                tempW = item.width + itemMargin.left + itemMargin.right;
                if (tempW > width) {
                    width = tempW;
                }
            }
            return width;
        }

        private double _calcMaxSymbolWidth() {
            double result = 0;
            double temp = 0;
            foreach (var item in this.items) {
                // get the width of symbol part.
                temp = item.view.symbolSize.width;
                if (temp > result) {
                    result = temp;
                }
            }
            return result;
        }

        /// <summary>
        /// This must run after every change to items, because the owner reads width, height and
        /// maxSymbolWidth straight afterwards.
        /// </summary>
        private void update() {
            this.width = this._calcWidth();
            this.height = this._height();
            this.maxSymbolWidth = this._calcMaxSymbolWidth();
        }

        public override object _clone() {
            // The clone keeps the same parent, so changes to it still make that owner recompute.
            return new LegendItemLayoutColumn(this.parent) {
                items = ArrayExtension.slice(this.items, 0),
                width = this.width,
                height = this.height,
                maxSymbolWidth = this.maxSymbolWidth
            };
        }

        public override void insert(_LegendItemLayoutRect rect) {
            // Inserting at index 0 puts the entry on top, which is where _enlarge places entries
            // moved in from the previous column.
            ArrayExtension.splice(this.items, 0, 0, rect);
            this.update();
            this.parent.onColumChange();
        }

        public override void push(_LegendItemLayoutRect rect) {
            ArrayExtension.push(this.items, rect);
            this.update();
            this.parent.onColumChange();
        }

        public override _LegendItemLayoutRect pop() {
            // An empty column returns null without touching sizes or the owner.
            if (this != null && this.items.Count > 0) {
                var item = ArrayExtension.pop(this.items);
                this.update();

                this.parent.onColumChange();
                return item;
            } else {
                return null;
            }
        }

        /// <summary>
        /// For example, a width of 50 with a widest symbol of 12 gives 62 when symbols are not
        /// contained, and 50 otherwise.
        /// </summary>
        public double _width() {
            if (this.parent.symbolContained) {
                return this.width;
            }
            return this.width + this.maxSymbolWidth;
        }
    }
}
