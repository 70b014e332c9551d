/*
 * Lays legend items out in rows and measures them. Each LegendItemLayoutRow keeps item rectangles
 * in its inherited items list. After every insert, push or pop it recomputes its width, height and
 * tallest symbol, then calls its parent's onRowChange. LegendItemLayoutRows keeps the ordered
 * rows, their summed height, the greatest row width and the index of the row holding it. enlarge
 * uses that index to keep pushing the last item of the widest row down into the following rows,
 * taking a snapshot of the layout each time the overall width drops.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
public class LegendItemLayoutRow : LegendItemLayoutBar
    {
        /// <summary>
        /// Owning collection; each change to this row's items makes it recompute its totals.
        /// </summary>
        private LegendItemLayoutRows _parent_;

        /// <summary>
        /// Tallest symbol among the items; _height adds it to the row height when the parent says
        /// symbols are not contained.
        /// </summary>
        double _maxSymbolHeight_;
        public LegendItemLayoutRow(LegendItemLayoutRows parent){
            _maxSymbolHeight_ = 0;
            this.parent = parent;
        }
        public LegendItemLayoutRows parent {
            get{
                return _parent_;
            }
            private set {
                _parent_ = value;
            }            
        }
        public double maxSymbolHeight {
            get{
                return _maxSymbolHeight_;
            }
            set {
                _maxSymbolHeight_ = value;
            }
        }        
        /// <summary>
        /// Returns the margin from _itemMargin when there is one. Otherwise it builds a default and
        /// sets a side to 34 only where the legend title sits next to this element: the last item
        /// for a right title, the last row for a bottom title, the first item for a left title, the
        /// first row for a top title. The first row's top and the first item's left are then zeroed
        /// unless the title is on that side.
        /// </summary>
        public IMargin margin(_LegendItemLayoutRect element){
            var margin =  _itemMargin(element);

            if(margin == null){
                    //default 
                    margin = new _Margin(34, 34, 0, 0);

                    var titlePosition = parent.titlePosition;

                    var list = parent.list;

                    if(titlePosition == Position.right && Equals(items.get(items.Count - 1), element)){
                        margin.right = 34;
                    }
                    if(titlePosition == Position.bottom && Equals(list.get(list.Count - 1), this)){
                        margin.bottom = 34;
                    }
                    if(titlePosition == Position.left && Equals(items.get(0), element)){
                        margin.left = 34;
                    }
                    if(titlePosition == Position.top && Equals(list.get(0), this)){
                        margin.top = 34;
                    }
                    if(titlePosition != Position.top && Equals(list.get(0), this)){
                        margin.top = 0;
                    }
                    
                    if(titlePosition != Position.left && Equals(items.get(0), element)){
                        margin.left = 0;
                    }
            }
            return margin;
        }

        /// <summary>
        /// Height of the tallest item counting its top and bottom margin, so a short item with
        /// large margins can set the row height.
        /// </summary>
        private double maxItemHeight() {
            IMargin itemMargin = default;
            double maxHeight = 0;
            double itemHeight = 0;

            foreach(var item in items) {
                itemMargin = margin(item);
                itemHeight = item.height + itemMargin.top + itemMargin.bottom;

                if(itemHeight > maxHeight) {
                    maxHeight = itemHeight;
                }
            }

            return maxHeight;
        }

        /// <summary>
        /// Sums each item's width plus its left and right margin. Because margin depends on an
        /// item's place in the row, moving an item between rows changes both rows' widths by more
        /// than its own width.
        /// </summary>
        private double totalItemWidth() {
            double totalWidth = 0;

            foreach(var item in items) {
                var margin = this.margin(item);
                totalWidth += item.width + margin.left + margin.right;
            }

            return totalWidth;
        }

        /// <summary>
        /// Uses only symbolSize.height of each item's view and ignores margins; an empty row gives
        /// 0.
        /// </summary>
        private double maxItemSymbolHeight() {
            double maxHeight = 0;
            double symbolHeight = 0;

            foreach(var item in items) {
                symbolHeight = item.view.symbolSize.height;

                if(symbolHeight > maxHeight) {
                    maxHeight = symbolHeight;
                }
            }

            return maxHeight;
        }
        /// <summary>
        /// Copies the measured sizes as they are rather than recomputing them, so the clone reports
        /// the same totals without calling updateSize or notifying the parent.
        /// </summary>
        public override object _clone(){
            return new LegendItemLayoutRow(parent){                   
                 items = items.slice(0),
                 width = this.width,
                 height = this.height,
                 maxSymbolHeight = this.maxSymbolHeight
            };
        }
        /// <summary>
        /// Must run after every change to items, before the parent is told, because onRowChange
        /// reads width and _height from each row.
        /// </summary>
        private void updateSize() {
            width = this.totalItemWidth();
            height = this.maxItemHeight();
            maxSymbolHeight = this.maxItemSymbolHeight();
        }

        /// <summary>
        /// Adds at the front of the row; moveOverflow relies on this so items moved down keep their
        /// order.
        /// </summary>
        public override void insert(_LegendItemLayoutRect rect){
            items.splice(0, 0, rect);
            updateSize();
            parent.onRowChange();
        }  
        
        public override void push(_LegendItemLayoutRect rect){
            items.push(rect);
            updateSize();
            parent.onRowChange();
        }

        /// <summary>
        /// Takes the last item off the row; returns null when the row is empty, with no resize or
        /// notification.
        /// </summary>
        public override _LegendItemLayoutRect pop(){
            if(this != null && items.Count > 0){
                var rect = items.pop();
                updateSize();
                parent.onRowChange();
                return rect;
            }
            return null;
        }

        /// <summary>
        /// Example: height 20 and maxSymbolHeight 12 give 32 when symbols are not contained and 20
        /// when they are.
        /// </summary>
        public double _height(){
            if(parent.symbolContained){
                return height;
            }
            return height + maxSymbolHeight;
        }       
    }


    /// <summary>
    /// Stack of legend rows with their combined size.
    /// </summary>
    public class LegendItemLayoutRows  {
        bool _symbolContained_;
        Position _titlePosition_;
        List<LegendItemLayoutRow> _list_;
        double _width_;
        double _height_;
        /// <summary>
        /// Position of the widest row in list; null until some row has been wider than the current
        /// width.
        /// </summary>
        double? _index_;        

        public LegendItemLayoutRows(bool symbolContained, Position titlePosition){        
            list = new List<LegendItemLayoutRow>();
            
            width = 0;
            height = 0;
            this.symbolContained = false;
            this.symbolContained = symbolContained;
            this.titlePosition = titlePosition;
        }

        public  bool symbolContained {
            get{
                return _symbolContained_;
            }
            private set {
                _symbolContained_ = value;
            }
        }

        public Position titlePosition {
            get{
                return _titlePosition_;
            }
            private set {
                _titlePosition_ = value;
            }
        }

        public List<LegendItemLayoutRow> list {
            get{
                return _list_;
            }
            set {
                _list_ = value;
            }
        }

        public double width {
            get{
                return _width_;
            }
            set {
                _width_ = value;
            }
        }

        public double height {
            get{
                return _height_;
            }
            set {
                _height_ = value;
            }
        }

        public double? index {
            get{
                return _index_;
            }
            set {
                _index_ = value;
            }
        }

        /// <summary>
        /// Appends without rescanning: height grows by the row's _height, and width and index move
        /// only when the new row is strictly wider, so the first of equally wide rows stays the
        /// widest.
        /// </summary>
        public void push(LegendItemLayoutRow row) {
            var rowHeight = row._height();
            var rowWidth = row.width;

            height = height + rowHeight;

            if(rowWidth > width) {
                width = rowWidth;
                index = list.Count;
            }

            list.push(row);
        }

        /// <summary>
        /// Rebuilds height and width from every row. index is written only when a row is strictly
        /// wider than the running width, so it keeps its old value if every row has width 0.
        /// </summary>
        public void onRowChange() {
            double i = 0;
            height = 0;
            width = 0;
            i = 0;

            while(i < list.Count) {
                var row = list.get(i);
                var rowHeight = row._height();

                if(row.width > width) {
                    width = row.width;
                    index = i;
                }

                if(i == 0) {
                    height = height + rowHeight;
                }
                else {
                    height = height + rowHeight;
                }

                i += 1;
            }
        }
    
        /// <summary>
        /// Clones each row so the snapshot keeps its own measured sizes while list keeps changing.
        /// </summary>
        public List<LegendItemLayoutRow> copy(List<LegendItemLayoutRow> group) {  
            var rows = new List<LegendItemLayoutRow>();            
            foreach(var row in group) {
                rows.push(row._clone() as LegendItemLayoutRow);                            
            }    
            return rows;
        }

        /// <summary>
        /// Narrows the legend by moving items out of the widest row. It stops when a single-item
        /// row is as wide as the whole legend, since that row can't shrink. The layout restored is
        /// the last snapshot taken after the width fell.
        /// </summary>
        public void enlarge() {
            var widestIndex = this.index;
            if(!widestIndex.HasValue) {
                
                return;
            }

            var previousWidth = width;
            var list = this.list;
            double rowCount = list.Count;
            var snapshot = copy(list);
            var grown = false;

            while(true) {
                 // The previous pass made the legend narrower, so that layout becomes the one to
                 // keep.
                 if(width < previousWidth) {
                    snapshot = copy(list);                    
                 }

                for(var i = 0; i < list.Count; i += 1) {
                    if(list.get(i).items.Count == 1 && list.get(i).width == width) {
                        this.list = snapshot;
                        return;
                    }
                }

                previousWidth = width;
                widestIndex = this.index;
                moveOverflow(widestIndex.Value, width);

                // Once the legend has narrowed while holding more rows than at the start, a layout
                // with two or more extra rows ends the search.
                if(grown && list.Count > rowCount + 1) {
                    break ;
                }

                if(!grown) {
                    if(list.Count > rowCount) {
                        if(width < previousWidth) {
                            grown = true;
                        }
                    }
                }
            }

            this.list = snapshot;
            onRowChange();
        }
        /// <summary>
        /// Moves the last item of the row at rowIndex to the front of the next row when the row is
        /// at least maxWidth wide. It adds a row at the end if needed, then repeats the check on
        /// the next row. Example, ignoring margin changes, with maxWidth 300 and rows 300 and 200:
        /// an 80-wide item moves down and leaves 220 and 280, and the recursion stops there. Each
        /// call moves one item out of the starting row.
        /// </summary>
        void moveOverflow(double rowIndex, double maxWidth) {
            var list = this.list;

            if(list.get(rowIndex).width < maxWidth) {
                return;
            }

            if(list.Count == rowIndex + 1) {
                list.push(new LegendItemLayoutRow(this));
            }
            else if(list.get(rowIndex + 1) == null) {
                list.set(rowIndex + 1, new LegendItemLayoutRow(this));
            }

            var row = list.get(rowIndex);

            list.get(rowIndex + 1).insert(row.pop());
            moveOverflow(rowIndex + 1, maxWidth);
        }
    }
}
