/*
 * Builds a chart legend: Prepare collects entries from series views shown in the legend and from
 * custom items, prepares each with the legend's font, and arranges them into columns. The columns
 * are vertical ItemLayouts placed side by side in a horizontal ItemLayout hosted by the legend,
 * and InnerLayout with MaxItemsPerColRow decides how many there are. Draw records the legend's
 * area in pixels in the measurement context when one is supplied. The legend and its entries
 * report zero elasticity, so a parent layout keeps them at their minimum sizes.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using LayoutDevice = GrapeCity.QuaveRen.Core.Rendering.Charts.ChartPlane;
    #region Legend
    internal class LegendBlock : ChartBlock
    {
        public LegendBlock()
        {
        }
        public enum ItemsLayout
        {
            Column,
            Row,
            Table
        }
        public ItemsLayout InnerLayout { get; set; }

        /// <summary>
        /// PrepareItems uses this as the column count for Column, and divides the entry count by it
        /// for Row.
        /// </summary>
        public int MaxItemsPerColRow {
            get { return _maxItemsPerColRow; }
            set { _maxItemsPerColRow = value; }
        }
        private int _maxItemsPerColRow = 1;
        public LegendItemCollection CustomLegendItems {
            get
            {
                return _customLegendItems;
            }

            set
            {
                _customLegendItems = value;
            }
        }
        /// <summary>
        /// Created on first access, so callers can add views without assigning a collection.
        /// </summary>
        public SeriesViewCollection2 SeriesViews
        {
            get
            {
                if (_seriesViews == null)
                    _seriesViews = new SeriesViewCollection2();
                return _seriesViews;
            }
        }
        public bool IsHorizontal { get { return _isHorizontal; } set { _isHorizontal = value; } }

        private LegendItemCollection _customLegendItems;
        private ArrayList _legendItems;
        private SeriesViewCollection2 _seriesViews;
        private bool _isHorizontal;

        /// <summary>
        /// Zero in both directions keeps the legend at its minimum size when a parent ItemLayout
        /// distributes space.
        /// </summary>
        public override float VerticalElasticity
        {
            get { return 0; }
        }
        public override float HorizontalElasticity
        {
            get { return 0; }
        }

        /// <summary>
        /// The entry list is rebuilt on every call, reusing the same list object.
        /// </summary>
        public override void Prepare(LayoutDevice device)
        {
            if (_legendItems != null)
                _legendItems.Clear();
            else
                _legendItems = new ArrayList(SeriesViews.Count);
            foreach (SeriesView2 view in SeriesViews)
                if (view.Visible && view.ParentLayer != null && view.ParentLayer.Visible && view.DisplayInLegend)
                {
                    var items = view.ParentLayer.Renderer.CreateLegendItems(view);
                    if (items == null)
                        continue;
                    foreach (var item in items)
                        _legendItems.Add(item);
                }

            // Custom items are appended after the series entries, each wrapped in a
            // ChartLegendItem.
            if (_customLegendItems != null)
                foreach (LegendItem3 crit in _customLegendItems)
                    _legendItems.Add(new ChartLegendItem(crit));

            // Entries get the legend's font before they are prepared, so their measured sizes use
            // it.
            foreach (LegendItem4 item in _legendItems)
            {
                item.Font = Font;
                item.Prepare(device);
            }
            // PrepareItems runs before base.Prepare, so Layout already holds the new columns at
            // that point.
            PrepareItems();
            base.Prepare(device);
        }

        private void PrepareItems()
        {
            // A new horizontal layout replaces the legend's Layout on each call, dropping the
            // columns from the previous Prepare; with no entries it stays empty.
            ItemLayout layout = ItemLayout.CreateLayout(this, ItemLayout.Orientation.Horizontal);

            if (_legendItems.Count == 0)
                return;

            ChartBlock[] cols;
            int itemsInLegend;
            // Chooses the column count. With 10 entries and MaxItemsPerColRow 3, Row gives
            // ceil(10/3) = 4, Column gives 3 and Table gives ceil(sqrt 10) = 4.
            switch (InnerLayout)
            {
                case ItemsLayout.Row:
                    itemsInLegend = (int)Math.Ceiling(1d * _legendItems.Count / _maxItemsPerColRow);
                    break;
                case ItemsLayout.Column:
                    itemsInLegend = _maxItemsPerColRow;
                    break;
                default:
                    itemsInLegend = (int)Math.Ceiling(Math.Sqrt(_legendItems.Count));
                    break;
            }

            cols = new ChartBlock[itemsInLegend];

            // Each column is a plain ChartBlock with a vertical layout, added Near to the legend's
            // horizontal layout.
            for (int i = 0; i < itemsInLegend; i++)
            {
                //  add vertical layout
                ChartBlock host = new ChartBlock();
                ItemLayout.CreateLayout(host, ItemLayout.Orientation.Vertical);
                // save
                cols[i] = host;
                // add host to main layout
                Layout.AddComponent(host, ItemLayout.Alignment.Near);
            }
            // Horizontal order deals entries round robin, so entry k goes to column k mod n and
            // the list reads across rows.
            if (IsHorizontal)
            {
                int ic = 0;
                foreach (LegendItem4 item in _legendItems)
                {
                    cols[ic].Layout.AddComponent(item, ItemLayout.Alignment.Near);
                    if (++ic >= itemsInLegend)
                        ic = 0;
                }
            }
            else
            {
                // Otherwise columns are filled top to bottom with ceil(count/n) entries each: 10
                // entries in 4 columns give 3, 3, 3, 1. With fewer entries than columns, the
                // trailing columns stay empty.
                int ic = 0;
                int col = 0;
                int itemsInCol = (int)Math.Ceiling(1d * _legendItems.Count / itemsInLegend);
                foreach (LegendItem4 item in _legendItems)
                {
                    cols[col].Layout.AddComponent(item, ItemLayout.Alignment.Near);
                    if (++ic >= itemsInCol)
                    {
                        col++;
                        ic = 0;
                    }
                }
            }
        }

        public override void Draw(ProjectedDeviceBase device, MeasurementContext measurementsContext)
        {
            base.Draw(device, measurementsContext);

            if (measurementsContext == null)
                return;

            // Fill ChartPartArea Measures
            float bw = 0;
            // The border weight is added on every side only when a border is drawn.
            if (Border.Line.Style != LineStyle.None)
                bw = Border.Line.Weight;
            var rectangle = BoundRect;
            rectangle.Inflate(bw, bw);
            var twipsPerPixelX = measurementsContext.TwipsPerPixelX;
            var twipsPerPixelY = measurementsContext.TwipsPerPixelY;
            // Converted from twips to pixels by dividing by the context's twips-per-pixel factors.
            var pixelRect = new RectangleF(rectangle.X / twipsPerPixelX, rectangle.Y / twipsPerPixelY, rectangle.Width / twipsPerPixelX, rectangle.Height / twipsPerPixelY);
            measurementsContext.AddMeasure(new ChartPartArea(ChartParts.ChartLegend, pixelRect, 0));
        }
    }

    /// <summary>
    /// Base for legend entries; zero elasticity keeps each entry at its minimum size inside its
    /// column.
    /// </summary>
    internal abstract class LegendItem4 : ChartBlock
    {
        public override float VerticalElasticity
        {
            get { return 0; }
        }
        public override float HorizontalElasticity
        {
            get { return 0; }
        }
    }
    #endregion
}
