/*
 * Builds the chart legend as a region whose children are legend items laid out in columns. Prepare
 * asks each visible series' layer renderer for items, grouping them by layer. It then appends
 * wrapped custom items, gives every item the legend font and prepares it. Finally it nests the
 * items into a horizontal LayoutMgr of vertical column regions. The legend stretches only along
 * its orientation.
 */
using System;
using System.Collections;
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Axes;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Serie;
using GrapeCity.QuaveRen.Chart.Core.Draw;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// Legend is layoutable region which displays legends for customLegendItems and for SeriesViewCollection items.
	/// </summary>
	internal class Legend : Region
    {
        #region MaxColumnCount property

        private int _maxColumnCount = 1;
        private CustomLegendItemCollection _customLegendItems;
        private ArrayList _legendItems;
        private SeriesViewCollection _seriesViews;
        private int _maxRowCount;
        private bool _isHorizontal;

        public int MaxColumnCount {
            get {
                return _maxColumnCount;
            }
            set {
                // Values of zero or less are stored as 0, which lets layoutLegendItems derive the
                // column count.
                _maxColumnCount = value>0 ? value : 0;
            }
        }
        #endregion
        #region MaxRowCount property

        public int MaxRowCount {
            get {
                return _maxRowCount;
            }
            set {
                // 0 means no row limit; layoutLegendItems only uses this when MaxColumnCount is 0.
                _maxRowCount = value>0 ? value : 0;
            }
        }
        #endregion

        #region CustomLegendItems property

        public CustomLegendItemCollection CustomLegendItems {
            get {
                return _customLegendItems;
            }
            set {
                _customLegendItems = value;
            }
        }

        #endregion
        #region SeriesViews property

        public SeriesViewCollection SeriesViews {
            get {
                if( _seriesViews == null) {
                    // Created on first access, so callers can always add to it.
                    _seriesViews = new SeriesViewCollection();
                }
                return _seriesViews;
            }
        }
        #endregion
        #region IsHorizontal property

        public bool IsHorizontal
        {
            get
            {
                return _isHorizontal;
            }
            set
            {
                _isHorizontal = value;
            }
        }
        #endregion

        #region elasticities overrides

        public override float VerticalElasticity
        {
            get
            {
                // A vertical legend stretches vertically, and a horizontal one stretches
                // horizontally.
                if (!IsHorizontal)
                    return 1;

                return 0;
            }
        }

        public override float HorizontalElasticity
        {
            get
            {
                if (IsHorizontal)
                    return 1;

                return 0;
            }
        }

        #endregion

        #region Prepare routine
        public override void Prepare(Device device)
        {
            // Rebuilt on every Prepare, so items from an earlier pass never accumulate.
            _legendItems = new ArrayList( SeriesViews.Count);
            //Put legend marks:

            ChartLayer currentLayer = null;
            ArrayList layerItems = new ArrayList();

            foreach( SeriesView seriesView in SeriesViews) {
                #region Skipping series without Visible Property, or with Visible ChartLayer or invisible DisplayInLegend property

                // Series hidden, without a layer, on a hidden layer or opted out of the legend
                // produce no item.
                if ( (!seriesView.Visible) 
                    || (seriesView.Layer == null)
                    || (!seriesView.Layer.Visible) || (!seriesView.DisplayInLegend))
                    continue;
                #endregion
                #region Create Appropriate groups: collect series data for the appropriate ChartLayer
                // Items of consecutive series on the same layer are buffered and flushed when the
                // layer changes. On the first series, currentLayer is null but the buffer is
                // empty, so the flush touches nothing.
                if( currentLayer != seriesView.Layer) {
                    //Insert those legendItems in array
                    FlushLayerLegendItems(currentLayer, layerItems);
                    currentLayer = seriesView.Layer;
                }
                #endregion
                #region Adding
                // A renderer may return null, in which case the series adds nothing.
                AbstractLegendItem[] legendItems = seriesView.Layer.Renderer.CreateLegendItems(seriesView);
                if( legendItems != null) {
                    layerItems.AddRange( legendItems);
                }
                #endregion
            }
            #region Flushing remaining items
            // Flushes the last layer's buffer; when no series qualified, the buffer is empty and
            // the null layer is not used.
            FlushLayerLegendItems( currentLayer, layerItems);
            #endregion
            #region adding custom legend items
            if(_customLegendItems!=null) {
                foreach(CustomLegendItem customLegendItem in _customLegendItems) {
                    // Custom items always follow all series items.
                    _legendItems.Add( new StdLegendItem( customLegendItem));
                }
            }
            #endregion
            foreach(AbstractLegendItem item in _legendItems) {
                // The font is set before Prepare because StdLegendItem measures its text with
                // Font.
                item.Font = this.Font;
                item.Prepare( device);
            }
            #region layoutLegendItems

            layoutLegendItems();
            #endregion
            base.Prepare(device);
        }
        #endregion

        private void FlushLayerLegendItems(ChartLayer layer, ArrayList layerItems) {

            //Insert those legendItems in array
            if(layerItems.Count > 0) {
                //Stacked layers list their items in reverse order
                if(layer.Renderer is StackedBase) {
                    // Reversed in place, so the order only changes within this layer's group.
                    layerItems.Reverse();
                }
                _legendItems.AddRange( layerItems);
                // Cleared so the same buffer can collect the next layer.
                layerItems.Clear();
            }
        }

        private void layoutLegendItems() {
            // create layout items:
            /*
             * Layout Legend Items performs in two phases:
             * 1. Create Default Column Layout with default columns count
             * 2. Insert legend items in this layout.
             * 
             */
            this.Layout = new LayoutMgr( LayoutMgr.Orientation.Horizontal);

            int i;

            if( _legendItems.Count == 0)
            {
                return;
            }

            int columnCount;
            // An explicit column count wins. Otherwise a row limit gives ceil(count / rows); for
            // example, 7 items with 3 rows gives 3 columns. With neither set there is one column.
            if( _maxColumnCount == 0) {
                if( _maxRowCount == 0) {
                    columnCount = 1;
                } else {
                    columnCount = (int)Math.Ceiling((double)_legendItems.Count / (double)_maxRowCount);
                }
            } else {
                columnCount = _maxColumnCount;
            }
            /*
             * Calculate default layout in columns.
             * 1. Create an appropriate columns and store it in local array. 
             * 2. Insert this columns in layout.
             */
            Region[] columnRegionCollection = new Region[ columnCount];
            // Every column is created even if it ends up empty, such as 2 items with
            // MaxColumnCount 3 in vertical mode.
            for( i = 0; i < columnCount; ++i) {
                Region column = new Region();
                column.Layout = new LayoutMgr( LayoutMgr.Orientation.Vertical);
                columnRegionCollection[ i] = column;
                this.Layout.AddComponent( column, LayoutMgr.Alignment.Near);
            }
            /*
             * Insert legend items into columns
             */
            if( IsHorizontal) {
                // Round-robin: item i goes to column i % columnCount. For example, 5 items in 2
                // columns puts items 0, 2 and 4 in column 0.
                int column = 0;
                foreach(AbstractLegendItem item in _legendItems) {
                    columnRegionCollection[ column].Layout.AddComponent( item, LayoutMgr.Alignment.Near);
                    if( ++column >= columnCount) {
                        column = 0;
                    }
                }
            } else {
                int row = 0;
                // Fills each column with maxRow items before moving on; 7 items in 3 columns gives
                // maxRow 3 and columns of 3, 3 and 1. Because maxRow × columnCount is at least the
                // item count, the column index stays in range.
                int maxRow = (int)Math.Ceiling((double)_legendItems.Count / (double)columnCount);
                int column = 0;
                foreach(AbstractLegendItem item in _legendItems) {
                    columnRegionCollection[ column].Layout.AddComponent( item, LayoutMgr.Alignment.Near);
                    if( ++row >= maxRow) {
                        ++column;
                        row = 0;
                    }
                }
            }
        }
    }
}
