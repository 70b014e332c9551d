using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

using GrapeCity.QuaveRen.Chart.Exchange;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Represents an QuaveRen Chart (Core part).
    /// </summary>
    public sealed class SharpGraphCore : ISharpGraph, ISupportInitialize, IDisposable
    {
        private SharpGraphPropertyHolder _propertyHolder;

        private ICustomBorderDrawer _chartCustomBorderDrawer;

        private ICustomBorderDrawer _areaCustomBorderDrawer;

        private object _dataSource;

        private SqlCredentials _dbCredentials;

        private Func<CultureInfo> _getCultureInfo;

        private Bitmap _bitmap;

        /// <summary>
        /// Gets the CultureInfo used to produce strings.
        /// </summary>
        public CultureInfo GetCultureInfo()
        {
            // When no provider is set, or the provider returns null, the current thread culture is
            // used.
            return _getCultureInfo?.Invoke() ?? CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// Sets the method that provides the CultureInfo for the Localization Resource into the Chart.
        /// </summary>
        [Browsable(false)]
        public void SetCultureProvider(Func<CultureInfo> provider)
        {
            _getCultureInfo = provider;
        }

        private readonly Rendering.DataSeries2 _core = new Rendering.DataSeries2();
        /// <summary>
        /// Generation counter passed to every render-element getter. Starting at 1 and only ever
        /// incrementing, it changes whenever cached layout must be discarded.
        /// </summary>
        private int _refreshToken = 1;

        /// <summary>
        /// A collection to store registered items.
        /// Data cell and related tables are stored in this storage.
        /// The key is an object which uniquely specify a data cell or a related table,
        /// and the value is a string type value which describes the name of the data cell in DataSource.
        /// </summary>
        private readonly IDictionary<object, string> _registeredComponents;

        /// <summary>
        /// Initializes a new instance of the SharpGraphCore class.
        /// </summary>
        public SharpGraphCore()
        {
            ResetContent();
            _registeredComponents = new Dictionary<object, string>();
        }

        /// <summary>
        /// Gets or sets the data source to apply to ISharpGraph. DataSource without any references in ICustomEditor.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object DataSourceDirect
        {
            get => ReportDataSource ?? _dataSource;
            set
            {
                if (_dataSource == value) return;
                _dataSource = value;
                // Replacing the source drops the saved credentials, so they never carry over to a
                // different command.
                _dbCredentials.Clear();
            }
        }

        /// <summary>
        /// Gets the item list to register data cell.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [GraphXmlNonSerializable]
        public IDictionary<object, string> RegisteredComponents => _registeredComponents;

        private bool _isLocked;

        #region Dispose

        /// <summary>
        /// Releases the unmanaged resources used by the ISharpGraph and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        public void Dispose(bool disposing)
        {
            if (!disposing) return;
            // The cached draw buffer is the only resource this class disposes.
            _bitmap?.Dispose();
        }

        /// <summary>
        /// Releases the resources used by the ISharpGraph.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion Dispose

        /// <summary>
        /// Resets ISharpGraph to its default settings.
        /// </summary>
        public void ResetContent()
        {
            _propertyHolder = new SharpGraphPropertyHolder(this);
            _propertyHolder.Titles = new TitlesCollection();
            Backdrop = new BackdropItem();
            Border = new Border();
            _propertyHolder.Series = new SeriesCollection();
            _propertyHolder.ChartAreas = new ChartAreasCollection();
            _propertyHolder.Legends = new LegendsCollection();
            AutoRefresh = true;
            GridLayout = new GridLayout();

            UIOptions = UIOptions.None;
            DeviceMode = DeviceModes.None;

            ColorPalette = ColorPalette.Default;
        }

        /// <summary>
        /// Forces the Chart to clear all it's buffers and refetch the Data Source.
        /// </summary>
        public void RefreshData()
        {
            // Bumping the token makes every GetRenderElement(_refreshToken) and BuildRenderCache
            // call see a new generation, so cached render elements are rebuilt.
            _refreshToken++;

            foreach (Series series in Series)
            {
                series.UpdateBindGeneration(false);
            }
            IsDirty = true;
        }

        /// <summary>
        /// Draws QuaveRen Chart on the supplied System.Drawing.Graphics object.
        /// </summary>
        /// <param name="graphics">The destination System.Drawing.Graphics object.</param>
        /// <param name="rectangle">The size of the Chart's image.</param>
        public void DrawContent(System.Drawing.Graphics graphics, Rectangle rectangle)
        {
            Rendering.ChartRendererBase engine = new Rendering.ProjectedRenderer(new Rendering.GdiCanvas(graphics));
            engine.Transformer = (DeviceMode & DeviceModes.BlackWhite) != 0 ? new Rendering.StyleCache() : null;

            RenderToEngine(engine, rectangle, Core.DrawParts.Chart);
        }

        internal void RenderToEngine(Rendering.ChartRendererBase engine, Rectangle rect, Core.DrawParts drawItemsP)
        {
            // Both the bar and the clip bounds are relative to the target size, with the origin at
            // (0,0) rather than at rect's own offset.
            engine.CurrentBar = new Graphics.Bar(rect.Width, rect.Height, 100);
            engine.ClipBounds = new Rectangle(0, 0, rect.Width, rect.Height);

            _core.PaintGraphics = engine;
            try
            {
                // The layout tree is rebuilt only when dirty. Otherwise the previous build in
                // _core is redrawn as is.
                if (((IGraphItem)_propertyHolder).IsDirty)
                {
                    BuildChartLayout(_core);
                    ((IGraphItem)_propertyHolder).IsDirty = false;
                }
                _core.Render(rect, drawItemsP);
            }
            catch (Exception ex)
            {
                _core.DrawError(ex, rect);
            }
        }

        private Graphics.ImageMap _imageMap;

        /// <summary>
        /// Draws QuaveRen Chart on the supplied System.Drawing.Graphics object.
        /// </summary>
        /// <param name="graphics">The destination System.Drawing.Graphics object.</param>
        /// <param name="rectangle">The size of the Chart's image.</param>
        /// <param name="drawItems">The parts of the chart to draw.</param>
        /// <returns>The image map of the drawn chart.</returns>
        public Graphics.ImageMap SgDrawContent(System.Drawing.Graphics graphics, Rectangle rectangle, Core.DrawParts drawItems)
        {
            Rendering.ProjectedRenderer engine = new Rendering.ProjectedRenderer(new Rendering.GdiCanvas(graphics));
            // The hit map is cleared and refilled only when points are drawn. Other draw passes
            // leave the previous map intact, so HitTest keeps working after a tooltip-only pass.
            if ((drawItems & Core.DrawParts.Chart) != 0)
            {
                if (_imageMap != null)
                    _imageMap.Clear();
                else
                    _imageMap = new Graphics.ImageMap();
                engine.HitMap = _imageMap;
            }
            engine.Transformer = (DeviceMode & DeviceModes.BlackWhite) != 0 ? new Rendering.StyleCache() : null;

            RenderToEngine(engine, rectangle, drawItems);

            return _imageMap;
        }

        // Variant of SgDrawContent that uses an intermediate buffer
        public Graphics.ImageMap SgDrawContentWithBuffer(System.Drawing.Graphics graphics, Rectangle clientRectangle, Color backColor)
        {
            // The buffer is redrawn only when dirty or missing. Otherwise the cached bitmap is
            // copied as is, including when it is larger than the current client area.
            if (IsDirty || _bitmap == null)
            {
                // do redraw into bitmap
                if (_bitmap == null ||
                    clientRectangle.Width > _bitmap.Width ||
                    clientRectangle.Height > _bitmap.Height)
                {
                    if (_bitmap != null)
                    {
                        _bitmap.Dispose();
                    }
                    _bitmap = new Bitmap(clientRectangle.Width, clientRectangle.Height, graphics);
                }
                System.Drawing.Graphics bitmap = System.Drawing.Graphics.FromImage(_bitmap);
                // With a picture backdrop that has no image, or one that neither stretches nor
                // tiles, parts of the surface stay uncovered. The background is prefilled with
                // backColor, or a fixed grey when backColor is empty.
                if (Backdrop.Style == Graphics.BackdropStyle.Picture &&
                    (Backdrop.Picture == null ||
                     (Backdrop.PictureAlignment != Graphics.PicturePutStyle.Stretched &&
                      Backdrop.PictureAlignment != Graphics.PicturePutStyle.Tiled)))
                    using (Brush brush =
                        new SolidBrush(!backColor.IsEmpty ? backColor : Color.FromArgb(236, 233, 216)))
                    {
                        bitmap.FillRectangle(brush, clientRectangle);
                    }
                SgDrawContent(bitmap, clientRectangle, Core.DrawParts.Chart);
                bitmap.Dispose();
            }
            graphics.DrawImage(_bitmap, 0, 0);
            // Custom tooltips are drawn straight onto the target after the buffered image, so they
            // are not baked into the cached bitmap.
            if ((UIOptions & UIOptions.UseCustomTooltips) != 0)
            {
                SgDrawContent(graphics, clientRectangle, Core.DrawParts.Tooltips);
            }
            return _imageMap;
        }

        internal void BuildChartLayout(Rendering.DataSeries2 engine)
        {
            Rendering.ElementWrapper drawData = engine.Bounds;

            // Backdrop and border are attached to the root before docking, so titles and legends
            // lay out inside the bordered area.
            drawData.Background = (Rendering.BackdropElement)Backdrop.GetRenderElement(_refreshToken);
            ((Rendering.ChartElement)engine.Bounds).Layout = Border.GetSnapshot(_refreshToken);
            if (ChartCustomBorderDrawer != null)
            {
                engine.Bounds.Host = new Rendering.CustomBorderDrawerAdapter(ChartCustomBorderDrawer);
            }

            Rendering.ChartElement gridArea = null;
            // Chart-level titles dock first and legends then dock into the remaining inner area.
            // This order puts titles outermost. Chart areas fill whatever is left.
            GroupDockedItems(Titles, null, engine.Bounds, out gridArea);
            GroupDockedItems(Legends, null, gridArea, out gridArea);
            LayoutChartAreas(gridArea);
            LayoutLegends(null, gridArea);

            // Series lists on plot areas and legend marker groups are emptied before re-adding,
            // because the render elements may be cached across builds for the same token.
            foreach (ChartArea area in ChartAreas)
            {
                ((Rendering.PlotArea2)area.GetRenderElement(_refreshToken)).Series.Clear();
            }
            foreach (Legend legend in Legends)
            {
                Rendering.LegendMarkerGroup areas = (Rendering.LegendMarkerGroup)FindChildOfType(legend.GetRenderElement(_refreshToken) as Rendering.ChartElement,
                    typeof(Rendering.LegendMarkerGroup));

                // This assumes every legend's render element holds a LegendMarkerGroup child. A
                // missing one would throw here.
                areas.Series.Clear();
            }

            foreach (ChartArea area in ChartAreas)
            {
                ApplyChartAreaSeries(area);
            }

            engine.SuppressOverlayText = true;
        }

        internal static bool IsFunnelOrPyramid(ChartType ct)
        {
            return ct == ChartType.Doughnut || ct == ChartType.Doughnut3D
                   || ct == ChartType.Funnel3D || ct == ChartType.Pyramid || ct == ChartType.Funnel
                   || ct == ChartType.Pyramid3D;
        }

        internal void LayoutChartAreas(Rendering.ChartElement alAreasLayout)
        {
            ArrayList seriesAreas = new ArrayList();

            // This collects areas whose visible series are all funnel, pyramid or doughnut types.
            // The next loop removes any area that also hosts another visible type, and only the
            // remaining areas get layout disabled.
            foreach (Series series in Series)
            {
                if (!series.Visible ||
                    series.ChartArea == null ||
                    !IsFunnelOrPyramid(series.Type) ||
                    seriesAreas.Contains(series.ChartArea))
                    continue;
                seriesAreas.Add(series.ChartArea);
            }
            foreach (Series series in Series)
            {
                if (series.Visible && series.ChartArea != null && !IsFunnelOrPyramid(series.Type) &&
                    seriesAreas.Contains(series.ChartArea))
                    seriesAreas.Remove(series.ChartArea);
            }

            // With no chart areas, a centred "no data" text is placed between two spacer elements
            // instead of a grid.
            if (ChartAreas.Count == 0)
            {
                alAreasLayout.DataSource = new Rendering.LegendLayout2(Rendering.LegendLayout2.Orientation.Horizontal);

                Rendering.TextAnnotation noData = new Rendering.TextAnnotation();
                noData.Text = Globalization.strings.LocalizedText379;
                noData.IsInverted = false;
                noData.IsVisible = true;
                noData.Alignment = Core.Objects.Alignment.Center;

                alAreasLayout.DataSource.AddAligned(new Rendering.ScaledChartElement(), Rendering.LegendLayout2.Alignment.Start);
                alAreasLayout.DataSource.AddAligned(noData, Rendering.LegendLayout2.Alignment.Start);
                alAreasLayout.DataSource.AddAligned(new Rendering.ScaledChartElement(), Rendering.LegendLayout2.Alignment.Start);
                return;
            }

            alAreasLayout.DataSource = new Rendering.LegendLayout2(Rendering.LegendLayout2.Orientation.Vertical);

            // Areas fill the grid column by column. With 2 rows, index = j*2+k, so area 3 goes to
            // column 1, row 1. Cells beyond ChartAreas.Count stay as empty spacers, and areas
            // beyond Columns*Rows are not laid out.
            for (int j = 0; j < GridLayout.Columns; j++)
            {
                Rendering.ChartElement columnArea = new Rendering.ScaledChartElement();
                alAreasLayout.DataSource.AddAligned(columnArea, Rendering.LegendLayout2.Alignment.Start);
                columnArea.DataSource = new Rendering.LegendLayout2(Rendering.LegendLayout2.Orientation.Horizontal);

                for (int k = 0; k < GridLayout.Rows; k++)
                {
                    Rendering.ChartElement rowArea = new Rendering.ScaledChartElement();
                    int index = j * GridLayout.Rows + k;
                    if (index < ChartAreas.Count)
                    {
                        ChartArea a = ChartAreas[index];

                        rowArea.DataSource = new Rendering.LegendLayout2(Rendering.LegendLayout2.Orientation.Horizontal);

                        Rendering.ChartElement areaLayout = (Rendering.ChartElement)a.GetRenderElement(_refreshToken);
                        Rendering.PlotArea2 chartAreaLayout = areaLayout as Rendering.PlotArea2;

                        chartAreaLayout.IsLayoutDisabled = seriesAreas.Contains(a);
                        bool isDougnutArea = GetSingleSeriesAreaType(a, out ChartType ct);
                        // Fixed bounds apply only when every visible series in the area is a
                        // doughnut type.
                        chartAreaLayout.IsBoundsFixed = isDougnutArea && (ct == ChartType.Doughnut || ct == ChartType.Doughnut3D);
                        if (isDougnutArea && IsFunnelOrPyramid(ct))
                        {
                            // A doughnut ends up with a bar width ratio of 0, while funnels and
                            // pyramids get 1. RotationX is flipped when its sign matches the
                            // area's vertical rotation, so the two end up with opposite signs.
                            chartAreaLayout.BarWidthRatio = chartAreaLayout.IsBoundsFixed ? 0 : 1;
                            if (Math.Sign(chartAreaLayout.RotationX) == Math.Sign(a.Projection.VerticalRotation))
                                chartAreaLayout.RotationX *= -1;
                        }

                        Rendering.ChartElement alItemsLayout = new Rendering.ChartElement();
                        Rendering.ChartElement alItems;
                        GroupDockedItems(Titles, a, alItemsLayout, out alItems);
                        GroupDockedItems(Legends, a, alItems, out alItems);

                        // When nothing docks to this area and no legend sits inside it, the plot
                        // is added directly without a wrapper.
                        if (alItemsLayout == alItems && HasInsideLegendFor(a) == false)
                        {
                            rowArea.DataSource.AddAligned(areaLayout, Rendering.LegendLayout2.Alignment.Start);
                        }
                        else
                        {
                            alItems.DataSource = new Rendering.LegendLayout2(Rendering.LegendLayout2.Orientation.Horizontal);
                            alItems.DataSource.AddAligned(areaLayout, Rendering.LegendLayout2.Alignment.Start);
                            rowArea.DataSource.AddAligned(alItemsLayout, Rendering.LegendLayout2.Alignment.Start);
                        }

                        LayoutLegends(a, alItems);
                    }

                    columnArea.DataSource.AddAligned(rowArea, Rendering.LegendLayout2.Alignment.Start);
                }
            }
        }

        internal Rendering.StyledElement CreateLegendNode(Legend legend, Rendering.ChartElement alLegendParentLayout, bool vertical)
        {
            Rendering.LegendMarkerGroup alLegendLayout = FindChildOfType(alLegendParentLayout, typeof(Rendering.LegendMarkerGroup)) as Rendering.LegendMarkerGroup;
            alLegendLayout.Stacked = vertical;
            // A legend's Columns value sets RowCount and Rows sets ColumnCount; the names are
            // crossed here. If neither is set, two columns are used when stacked and two rows
            // otherwise.
            if (legend.GridLayout.Columns > 0)
            {
                alLegendLayout.RowCount = legend.GridLayout.Columns;
                alLegendLayout.ColumnCount = 0;
            }
            else if (legend.GridLayout.Rows > 0)
            {
                alLegendLayout.ColumnCount = legend.GridLayout.Rows;
                alLegendLayout.RowCount = 0;
            }
            else
            {
                alLegendLayout.ColumnCount = alLegendLayout.Stacked ? 2 : 0;
                alLegendLayout.RowCount = alLegendLayout.Stacked ? 0 : 2;
            }

            // Inside-docked legends are returned without alignment spacers. Their position is set
            // later through SetLayout in LayoutLegends.
            if (legend.DockInsideArea)
            {
                return alLegendParentLayout;
            }
            else
            {
                Rendering.ChartElement alLegend = new Rendering.ChartElement();
                // A legend docked at the top or bottom runs along that edge, between its spacers.
                alLegend.DataSource = new Rendering.LegendLayout2(vertical ? Rendering.LegendLayout2.Orientation.Horizontal : Rendering.LegendLayout2.Orientation.Vertical);
                // A 50-unit spacer goes before the legend unless it is top-aligned and one goes
                // after it unless it is bottom-aligned, so a centred legend sits between two equal
                // spacers.
                if (legend.Alignment != Alignment.TopRight &&
                    legend.Alignment != Alignment.TopLeft)
                    alLegend.DataSource.AddAligned(new Rendering.ScaledChartElement(50.0f), Rendering.LegendLayout2.Alignment.Start);
                alLegend.DataSource.AddAligned(alLegendParentLayout, Rendering.LegendLayout2.Alignment.Start);
                if (legend.Alignment != Alignment.BottomRight &&
                    legend.Alignment != Alignment.BottomLeft)
                    alLegend.DataSource.AddAligned(new Rendering.ScaledChartElement(50.0f), Rendering.LegendLayout2.Alignment.Start);
                alLegend.IsVisible = legend.Visible;
                return alLegend;
            }
        }

        internal bool HasInsideLegendFor(ChartArea area)
        {
            foreach (Legend legend in Legends)
            {
                if (legend.DockInsideArea && legend.DockArea == area)
                    return true;
            }
            return false;
        }

        internal void LayoutLegends(ChartArea area, Rendering.ChartElement alLegendsLayout)
        {
            foreach (Legend legend in Legends)
            {
                if (legend.DockInsideArea)
                {
                    ChartArea dockArea = legend.DockArea;
                    ChartArea area1 = area;
                    if (dockArea == area1)
                    {
                        Rendering.StyledElement alLegend = (Rendering.StyledElement)legend.GetRenderElement(_refreshToken);
                        IDockable dockable = legend;
                        alLegend = CreateLegendNode(legend, alLegend as Rendering.ChartElement,
                            dockable.Docking == DockType.Top || dockable.Docking == DockType.Bottom);
                        alLegendsLayout.DataSource.SetLayout(alLegend as Rendering.ChartElement,
                            new Rendering.LegendItemLayout((Core.Objects.Alignment)legend.Alignment, legend.MarginX,
                                legend.MarginY));
                    }
                }
            }
        }

        /// <summary>
        /// This groups docked items that share an orientation into one layout. Whenever orientation
        /// changes, the group closes around a new inner element, and later items nest inside it. On
        /// return, alItems is the innermost element left for content. If nothing docks, it is
        /// alItemsLayout with a null DataSource.
        /// </summary>
        internal void GroupDockedItems(ICollection items, ChartArea area, Rendering.ChartElement alItemsLayout, out Rendering.ChartElement alItems)
        {
            int itemsOrien = -1;
            alItems = alItemsLayout;
            alItems.DataSource = null;
            ArrayList layoutItems = new ArrayList();
            Hashtable positions = new Hashtable();
            foreach (IDockable dockable in items)
            {
                // Legends docked inside an area are skipped here and handled by LayoutLegends.
                if (dockable.DockArea != area || dockable is Legend legend1 && legend1.DockInsideArea)
                    continue;

                // Items docked at the top or bottom are stacked above and below the rest, those
                // docked left or right side by side with it.
                Rendering.LegendLayout2.Orientation currOrien =
                    (dockable.Docking == DockType.Top || dockable.Docking == DockType.Bottom)
                        ? Rendering.LegendLayout2.Orientation.Vertical
                        : Rendering.LegendLayout2.Orientation.Horizontal;
                Rendering.StyledElement layout =
                    (Rendering.StyledElement)((dockable as DrawCustomizableItem).GetRenderElement(_refreshToken));
                if (layout is Rendering.TextAnnotation noData)
                {
                    noData.IsInverted = currOrien == Rendering.LegendLayout2.Orientation.Horizontal;
                }
                else if (dockable is Legend)
                {
                    layout = CreateLegendNode(dockable as Legend, layout as Rendering.ChartElement,
                        currOrien == Rendering.LegendLayout2.Orientation.Vertical);
                }

                if (itemsOrien != (int)currOrien)
                {
                    if (alItems.DataSource != null)
                    {
                        Rendering.ChartElement alNewItemsLayout = new Rendering.ChartElement();
                        layoutItems.Add(alNewItemsLayout);
                        // Within each group, top/left items take position 0, the inner remainder
                        // takes 1, and bottom/right items take 2. AddAlignedItems emits them in
                        // that order.
                        positions[alNewItemsLayout] = 1;
                        AddAlignedItems(alItems.DataSource, layoutItems, positions);
                        layoutItems.Clear();
                        positions.Clear();
                        alItems = alNewItemsLayout;
                    }

                    alItems.DataSource = new Rendering.LegendLayout2(currOrien);
                    itemsOrien = (int)currOrien;
                }

                layoutItems.Add(layout);
                positions[layout] = dockable.Docking == DockType.Top || dockable.Docking == DockType.Left ? 0 : 2;
            }

            // This closes the last open group so the returned alItems is the new inner element.
            if (alItems.DataSource != null)
            {
                Rendering.ChartElement alNewItemsLayout = new Rendering.ChartElement();
                layoutItems.Add(alNewItemsLayout);
                positions[alNewItemsLayout] = 1;
                AddAlignedItems(alItems.DataSource, layoutItems, positions);
                layoutItems.Clear();
                positions.Clear();
                alItems = alNewItemsLayout;
            }
        }

        internal void ApplyChartAreaSeries(ChartArea area)
        {
            Rendering.PlotArea2 chartAreaLayout = (Rendering.PlotArea2)area.GetRenderElement(_refreshToken);

            Hashtable layers = new Hashtable();

            // This only tells whether all visible series in the area share one type; it does not
            // check for polar. When they differ, horizontal bars are mapped to vertical bar types.
            bool isPolarArea = GetSingleSeriesAreaType(area, out ChartType areaSeriesType);

            Rendering.FormattedAxis areaAxisX = chartAreaLayout.XAxis as Rendering.FormattedAxis;
            if (areaAxisX != null && areaAxisX.LabelProvider != null)
                areaAxisX.LabelProvider = null;

            // An area whose series are all horizontal bar or Gantt types flips its axis direction,
            // and SwapAxesDirection toggles it again.
            area.ApplyAxisDirections(area.SwapAxesDirection ^ IsHorizontalBarArea(area));

            for (int seriesIndex = 0; seriesIndex < Series.Count; seriesIndex++)
            {
                Series series = Series[seriesIndex];
                if (!series.Visible)
                {
                    ((IGraphItem)series).IsDirty = false;
                    continue;
                }
                if (series.ChartArea != area)
                    continue;

                ChartType ct = series.Type;

                if (!isPolarArea)
                {
                    if (ct == ChartType.HorizontalBar)
                        ct = ChartType.Bar2D;
                    else if (ct == ChartType.HorizontalBar3D)
                        ct = ChartType.Bar3D;
                }

                // With layout disabled, all series share one layer position of 0.5, so same-type
                // series on the same axes merge into one layer regardless of ZOrder.
                float seriesValue = chartAreaLayout.IsLayoutDisabled ? 0.5f : series.ZOrder;
                SeriesGroupKey layerKey = new SeriesGroupKey(series.AxisX, series.AxisY, ct, seriesValue);

                Rendering.ChartLayer brLayer = (Rendering.ChartLayer)layers[layerKey];

                // Series on the same axes, type and position share a layer. ClusteredBar always
                // gets its own layer.
                if (brLayer == null || series.Type == ChartType.ClusteredBar)
                {
                    brLayer = series.CreateRenderer(this, _refreshToken, area.SeriesLine);
                    brLayer.Position = seriesValue;
                    chartAreaLayout.Series.Add(brLayer);
                    layers[layerKey] = brLayer;
                }

                series.HookCustomDrawing(brLayer);

                if (series.Annotations != null)
                {
                    Rendering.ElementRenderer annotation = series.Annotations.GetRenderItems(_refreshToken);
                    if (annotation != null)
                    {
                        // The first annotation set becomes the layer painter. Later series append
                        // their elements to it.
                        if (brLayer.Painter == null)
                            brLayer.Painter = annotation;
                        else
                            brLayer.Painter.Elements.AddRange(annotation.Elements.ToArray());
                    }
                }

                Rendering.DataSeries seriesLayout = series.BuildRenderCache(_refreshToken, seriesIndex, brLayer);

                brLayer.DataView.Add(seriesLayout);

                // The first series that binds to an axis supplies its labels. The reset near the
                // top of the method applies only to the area's own X axis.
                if (series.AxisX.GetRenderElement(_refreshToken) is Rendering.FormattedAxis xAxis && xAxis.LabelProvider == null)
                {
                    xAxis.LabelProvider = seriesLayout.Labels;
                }

                // Graphics plus Text becomes Both. Otherwise the layer keeps the highest mode by
                // enum value among its series.
                if (((Rendering.RenderElement)brLayer).AntiAlias == Graphics.AntiAliasMode.Graphics &&
                    series.AntiAliasMode == Graphics.AntiAliasMode.Text)
                    ((Rendering.RenderElement)brLayer).AntiAlias = Graphics.AntiAliasMode.Both;
                else if ((int)series.AntiAliasMode > (int)((Rendering.RenderElement)brLayer).AntiAlias)
                    ((Rendering.RenderElement)brLayer).AntiAlias = series.AntiAliasMode;
            }
            // After positions are assigned, each series render cache is matched back to its Series by reference
            // so its legend receives the marker. This is O(layers x items x series).
            chartAreaLayout.Series.NormalizePositions();
            for (int i = 0; i < chartAreaLayout.Series.Count; i++)
            {
                Rendering.ChartLayer brLayer = chartAreaLayout.Series.GetLayer(i);
                foreach (Rendering.DataSeries seriesLayout in brLayer.IndexMap.GetSeries())
                {
                    Series series = null;
                    bool seriesFound = false;
                    for (int j = 0; j < Series.Count; j++)
                    {
                        series = Series[j];
                        Rendering.DataSeries layout = series.BuildRenderCache(_refreshToken, j, brLayer);
                        if (seriesLayout == layout)
                        {
                            seriesFound = true;
                            break;
                        }
                    }
                    if (!seriesFound || series.Legend == null)
                        continue;
                    ((Rendering.LegendMarkerGroup)FindChildOfType((series.Legend.GetRenderElement(_refreshToken) as Rendering.ChartElement),
                            typeof(Rendering.LegendMarkerGroup)))
                        .Series.Add(seriesLayout);
                }
            }
        }

        /// <summary>
        /// Items are added in three passes by position: 0 first, then 1, then 2. Each pass keeps
        /// insertion order. Every item must have an int entry in pos.
        /// </summary>
        internal void AddAlignedItems(Rendering.LegendLayout2 row, ArrayList alItems, Hashtable pos)
        {
            for (int i = 0; i < 3; ++i)
            {
                foreach (Rendering.ChartElement alItem in alItems)
                {
                    if (((int)pos[alItem] == i))
                        row.AddAligned(alItem, Rendering.LegendLayout2.Alignment.Start);
                }
            }
        }

        /// <summary>
        /// Only the direct children of the layout are searched, matched by exact type, so
        /// subclasses do not match. It returns null when the element has no layout.
        /// </summary>
        internal object FindChildOfType(Rendering.ChartElement a, Type t)
        {
            if (a.DataSource == null)
                return null;
            foreach (object o in a.DataSource.Items)
            {
                if (o.GetType() == t)
                    return o;
            }
            return null;
        }

        /// <summary>
        /// Returns true if all visible series of the area share one horizontal bar or Gantt type.
        /// </summary>
        private bool IsHorizontalBarArea(ChartArea area)
        {
            return GetSingleSeriesAreaType(area, out ChartType areaSeriesType) &&
                   (areaSeriesType == ChartType.HorizontalBar || areaSeriesType == ChartType.HorizontalBar3D ||
                    areaSeriesType == ChartType.Gantt || areaSeriesType == ChartType.Gantt3D);
        }

        private bool GetSingleSeriesAreaType(ChartArea a, out ChartType ct)
        {
            // An area with no visible series still counts as single-type and returns ct as -1.
            // Every ChartType comparison then fails.
            bool onePerAreaType = true;
            ct = (ChartType)(-1);
            for (int i = 0; i < Series.Count; ++i)
            {
                var s = Series[i];
                if (!s.Visible || s.ChartArea != a)
                    continue;
                if (ct < 0)
                    ct = s.Type;
                else if (ct != s.Type)
                {
                    onePerAreaType = false;
                    break;
                }
            }
            return onePerAreaType;
        }

        /// <summary>
        /// Determines the area where the Chart must be drawn.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(BackdropItem), "(Default)")]
        public BackdropItem Backdrop
        {
            get => _propertyHolder.Backdrop;
            set => _propertyHolder.Backdrop = value;
        }

        /// <summary>
        /// Determines if any borders are visible around the rendered XML or if the border size is set to 0.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Border), "(Default)")]
        public Border Border
        {
            get => _propertyHolder.Border;
            set => _propertyHolder.Border = value;
        }

        /// <summary>
        /// Gets the collection of titles for title entity.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TitlesCollection Titles => _propertyHolder.Titles;

        /// <summary>
        /// Gets the collection of series.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SeriesCollection Series => _propertyHolder.Series;

        /// <summary>
        /// Gets or sets the data source used to supply data.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null)]
        [TypeConverter(typeof(DataSourceConverter))]
        [GraphXmlNonSerializable]
        public object DataSource
        {
            get => ReportDataSource ?? _dataSource;
            set
            {
                if (_dataSource == value) return;
                // During BeginInit/EndInit the source is stored without validation, because series
                // may not yet be configured.
                if (_propertyHolder.IsInitializing)
                {
                    _dataSource = value;
                }
                else
                {
                    // Outside initialization the new source is validated, and every series is
                    // re-checked against it. If any check throws ArgumentException, the old source
                    // is restored and the exception is rethrown.
                    BindingUtil.CheckDataSource(value);
                    object oldDataSource = _dataSource;
                    try
                    {
                        _dataSource = value;
                        foreach (Series series in Series)
                        {
                            series.CheckPropertiesValidity();
                        }
                    }
                    catch (ArgumentException e)
                    {
                        _dataSource = oldDataSource;
                        throw e;
                    }
                    // Tooltip and marker label formats that no longer fit the accepted source are
                    // reset to a default format instead of rejecting the source.
                    foreach (Series series in Series)
                    {
                        if (series.Tooltip != null)
                        {
                            try
                            {
                                series.Tooltip.CheckPropertiesValidity();
                            }
                            catch (ArgumentException)
                            {
                                // valid datasource + invalid properties = reset invalid properties
                                series.Tooltip.Format = Rendering.StringTable.GetString(36680);
                            }
                        }
                        if (series.Marker != null && series.Marker.Label != null)
                        {
                            try
                            {
                                series.Marker.Label.CheckPropertiesValidity();
                            }
                            catch (ArgumentException)
                            {
                                // valid datasource + invalid properties = reset invalid properties
                                series.Marker.Label.Format = Rendering.StringTable.GetString(36680);
                            }
                        }
                    }
                }
                RefreshData();
                // Credentials are cleared after every accepted source change, including during
                // initialization. SaveCredentials must therefore be called after DataSource is
                // set.
                _dbCredentials.Clear();
            }
        }

        /// <summary>
        /// Sets SQL credentials programmatically.
        /// </summary>
        /// <param name="username">The username to use while authorizing to SQL server.</param>
        /// <param name="password">The password to use while authorizing to SQL server.</param>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SaveCredentials(string username, string password)
        {
            _dbCredentials = new SqlCredentials(username, password);
        }

        /// <summary>
        /// Gets the collection of chart areas.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartAreasCollection ChartAreas => _propertyHolder.ChartAreas;

        /// <summary>
        /// Gets or sets the grid layout for chart areas.
        /// </summary>
        [DefaultValue(typeof(GridLayout), "1; 1")]
        public GridLayout GridLayout
        {
            get => _propertyHolder.GridLayout;
            set => _propertyHolder.GridLayout = value;
        }

        /// <summary>
        /// Gets the collection of legends.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LegendsCollection Legends => _propertyHolder.Legends;

        /// <summary>
        /// Determines whether the chart must automatically refresh itself when data source is changed.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        public bool AutoRefresh
        {
            get => _propertyHolder.AutoRefresh;
            set => _propertyHolder.AutoRefresh = value;
        }

        /// <summary>
        /// Determines which types of the UI options are allowed while running a report.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(UIOptions.None)]
        public UIOptions UIOptions
        {
            get => _propertyHolder.UIOptions;
            set
            {
                var oldUIOptions = _propertyHolder.UIOptions;
                // The token only advances on a real change, so setting the same options keeps the
                // render caches.
                if (oldUIOptions != value)
                    _refreshToken++;
                _propertyHolder.UIOptions = value;
            }
        }

        /// <summary>
        /// Determines the output device and display mode.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(DeviceModes.None)]
        public DeviceModes DeviceMode
        {
            get => _propertyHolder.DeviceMode;
            set => _propertyHolder.DeviceMode = value;
        }

        /// <summary>
        /// Determines a special interface to draw a chart borders.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [GraphXmlNonSerializable]
        public ICustomBorderDrawer ChartCustomBorderDrawer
        {
            get => _chartCustomBorderDrawer;
            set
            {
                ((IGraphItem)_propertyHolder).IsDirty = true;
                _chartCustomBorderDrawer = value;
            }
        }

        /// <summary>
        /// Determines a special interface to draw a chart area border.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [GraphXmlNonSerializable]
        public ICustomBorderDrawer AreaCustomBorderDrawer
        {
            get => _areaCustomBorderDrawer;
            set
            {
                ((IGraphItem)_propertyHolder).IsDirty = true;
                _areaCustomBorderDrawer = value;
            }
        }

        /// <summary>
        /// Determines which color palette to use.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(ColorPalette), "Default")]
        [TypeConverter(typeof(ColorPaletteTypeConverter))]
        public ColorPalette ColorPalette
        {
            get => _propertyHolder.ColorPalette;
            set
            {
                var oldColorPalette = _propertyHolder.ColorPalette;
                // A palette change invalidates cached render elements through a new token.
                // Reassigning the same palette does not.
                if (oldColorPalette != value)
                    _refreshToken++;
                _propertyHolder.ColorPalette = value;
            }
        }

        /// <summary>
        /// Determines whether the chart must behave as a designer-time object (i.e. can be selected,
        /// moved, resized by a user).
        /// </summary>
        [Browsable(false)]
        public bool IsDesignMode
        {
            get => _propertyHolder.IsDesignMode;
            set => _propertyHolder.IsDesignMode = value;
        }

        /// <summary>
        /// Writes the chart settings to the specified XML element.
        /// </summary>
        /// <param name="controlNode">The XML element to write the XML serialization of current <see cref="SharpGraphCore"/> instance.</param>
        public void WriteXml(XmlElement controlNode)
        {
            Exchange.Persistence.ToXml(this, controlNode, true);
        }

        /// <summary>
        /// Loads the configuration for the chart from the specified XML element.
        /// </summary>
        /// <param name="controlNode">The XML element to be used to deserialize the chart configuration for this <see cref="SharpGraphCore"/>.</param>
        public void ReadXml(XmlElement controlNode)
        {
            Exchange.Persistence.FromXml(this, controlNode);
        }

        /// <summary>
        /// Saves the current ISharpGraph into the specified BinaryWriter object.
        /// </summary>
        /// <param name="binWriter">The BinaryWriter to save data.</param>
        public void QuickSave(BinaryWriter binWriter)
        {
            // The XML is written with a leading Int32 length. GetBuffer may be longer than the
            // content, so only stream.Length bytes are written.
            var doc = new XmlDocument();
            var root = doc.CreateElement(Rendering.StringTable.GetString(36688));
            doc.AppendChild(root);
            Exchange.Persistence.ToXml(this, root, true);
            MemoryStream stream = new MemoryStream();
            doc.Save(stream);
            byte[] buffer = stream.GetBuffer();
            int bufferLen = (int)stream.Length;

            binWriter.Write(bufferLen);
            binWriter.Write(buffer, 0, bufferLen);
        }

        /// <summary>
        /// Loads ISharpGraph from the specified BinaryWriter object.
        /// </summary>
        /// <param name="binReader">The BinaryReader to load data.</param>
        public void QuickLoad(BinaryReader binReader)
        {
            var doc = new XmlDocument();
            // This reads the same length-prefixed format QuickSave writes. The first child node
            // must be the root element, or FromXml receives null.
            int bufferLen = binReader.ReadInt32();
            MemoryStream stream = new MemoryStream(binReader.ReadBytes(bufferLen));
            doc.Load(stream);
            XmlElement root = doc.FirstChild as XmlElement;

            Exchange.Persistence.FromXml(this, root);
        }

        /// <summary>
        /// Removes invalid bindings from the series.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearInvalidBindings()
        {
            foreach (Series series in Series)
            {
                try
                {
                    // Bindings that throw ArgumentException on a test bind are reset, and label
                    // and tooltip formats that no longer validate are replaced with a default.
                    series.BindData(this, 0);
                }
                catch (ArgumentException)
                {
                    series.ResetValueMembers();
                }
                LabelInfo tooltip = series.Tooltip;
                if (tooltip != null)
                {
                    try
                    {
                        series.Tooltip.CheckPropertiesValidity();
                    }
                    catch (ArgumentException)
                    {
                        series.Tooltip.Format = Rendering.StringTable.GetString(36701);
                    }
                }
                if (series.Marker == null)
                    continue;
                if (series.Marker.Label != null)
                {
                    try
                    {
                        series.Marker.Label.CheckPropertiesValidity();
                    }
                    catch (ArgumentException)
                    {
                        series.Marker.Label.Format = Rendering.StringTable.GetString(36701);
                    }
                }
            }
        }

        internal bool IsLocked
        {
            get => _isLocked;
            set => _isLocked = value;
        }

        /// <summary>
        /// When a SqlCommand with a connection is the source and credentials are saved, a copy of
        /// the command is built whose connection string carries the saved user and password. Otherwise
        /// this is null and callers fall back to the raw source. Each read builds a fresh command
        /// and connection, and nothing here disposes them.
        /// </summary>
        private object ReportDataSource
        {
            get
            {
                if (!(_dataSource is SqlCommand dataSource) || dataSource.Connection == null || _dbCredentials.IsEmpty)
                    return null;
                SqlCommand command = dataSource.Clone();
                command.Connection = new SqlConnection(
                    new SqlConnectionStringBuilder(dataSource.Connection.ConnectionString)
                    {
                        UserID = _dbCredentials.UserName, Password = _dbCredentials.Password,
                    }.ConnectionString);
                return command;
            }
        }

        /// <summary>
        /// Determines whether the chart requires refreshing. Use <see cref="Invalidate"/> method to actually refresh it.
        /// </summary>
        public bool IsDirty
        {
            get => ((IGraphItem)_propertyHolder).IsDirty;
            set => ((IGraphItem)_propertyHolder).IsDirty = value;
        }

        /// <summary>
        /// Gets a <see cref="HitTest"/> object by the specified pixel coordinates.
        /// </summary>
        /// <param name="x">The X pixel coordinate of a hit test point.</param>
        /// <param name="y">The Y pixel coordinate of a hit test point.</param>
        /// <returns>A <see cref="HitTest"/> object.</returns>
        public HitTest HitTest(int x, int y)
        {
            // This returns null when nothing has been drawn with points, when no shape is hit, or
            // when the shape's handler is not an Item. The index stays -1 without draw params.
            HitTest result = null;
            if (_imageMap != null)
            {
                Graphics.ShapeArea area = _imageMap.FindArea(x, y);
                if (area != null)
                {
                    int index = -1;
                    Item item = area.Handler as Item;
                    if (area.DrawParams != null)
                    {
                        index = area.DrawParams.ItemIndex;
                    }
                    if (item != null)
                    {
                        result = new HitTest(item, index);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Occurs when the <see cref="SetDirty"/> method is called.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler SetDirtyFired;

        /// <summary>
        /// Raises <see cref="SetDirtyFired"/> event when the specified value is true.
        /// </summary>
        /// <param name="f">A specified <see cref="IsDirty"/> value.</param>
        public void SetDirty(bool f)
        {
            // This only fires the event. The dirty flag itself is not changed here.
            if (f && SetDirtyFired != null)
            {
                SetDirtyFired(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Signals the object that initialization is starting.
        /// </summary>
        public void BeginInit()
        {
            _propertyHolder.IsInitializing = true;
        }

        /// <summary>
        /// Signals the object that initialization is complete and marks the chart for refreshing.
        /// </summary>
        public void EndInit()
        {
            // Ending initialization always forces a full layout rebuild on the next draw.
            _propertyHolder.IsInitializing = false;
            ((IGraphItem)_propertyHolder).IsDirty = true;
        }

        /// <summary>
        /// Restores broken references to the legends, chart areas and axis after serialization/deserialization.
        /// </summary>
        public void FixReferences()
        {
            // After deserialization, objects may be copies. References are re-resolved by name
            // against the live collections. A series whose area cannot be found loses both axes.
            foreach (Legend legend in Legends)
            {
                ChartArea dockArea = legend.DockArea;
                if (dockArea != null && !ChartAreas.Contains(legend.DockArea))
                {
                    legend.DockArea = ChartAreas[legend.DockArea.Name];
                }
            }
            foreach (Title title in Titles)
            {
                if (title.DockArea != null && !ChartAreas.Contains(title.DockArea))
                {
                    title.DockArea = ChartAreas[title.DockArea.Name];
                }
            }
            foreach (Series series in Series)
            {
                if (series.ChartArea != null && !ChartAreas.Contains(series.ChartArea))
                {
                    AxisBase axisX = series.AxisX;
                    AxisBase axisY = series.AxisY;
                    series.ChartArea = ChartAreas[series.ChartArea.Name];
                    if (series.ChartArea != null)
                    {
                        if (!series.ChartArea.Axes.Contains(axisX))
                        {
                            series.AxisX = series.ChartArea.Axes[axisX.Name];
                        }
                        if (!series.ChartArea.Axes.Contains(axisY))
                        {
                            series.AxisY = series.ChartArea.Axes[axisY.Name];
                        }
                    }
                    else
                    {
                        series.AxisY = series.AxisX = null;
                    }
                }
                if (series.Legend != null && !Legends.Contains(series.Legend))
                {
                    series.Legend = Legends[series.Legend.Name];
                }
            }

            foreach (ChartArea area in ChartAreas)
            {
                foreach (WallRange range in area.WallRanges)
                {
                    AxisBase axis = range.PrimaryAxis;
                    if (range.PrimaryAxis != null && !area.Axes.Contains(axis))
                    {
                        range.PrimaryAxis = area.Axes[axis.Name];
                    }
                    // Iterating backwards lets unresolved adjacent axes be removed without
                    // skipping entries.
                    int index = range.AdjacentAxes.Count;
                    while (--index >= 0)
                    {
                        axis = range.AdjacentAxes[index];
                        if (!area.Axes.Contains(axis))
                        {
                            if (area.Axes[axis.Name] != null)
                            {
                                range.AdjacentAxes[index] = area.Axes[axis.Name];
                            }
                            else
                            {
                                range.AdjacentAxes.RemoveAt(index);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Transfers engine properties from <see cref="SharpGraphCore"/> to the specified engine object.
        /// </summary>
        /// <param name="engine">The engine object to transfer data to; the chart's own engine is used when it is not an engine.</param>
        public void TransferToCore(object engine)
        {
            // If the argument is not a DataSeries2, the chart's own engine is rebuilt instead.
            BuildChartLayout(engine as Rendering.DataSeries2 ?? _core);
        }

        /// <summary>
        /// Invalidates the entire chart surface and causes the control to be redrawn.
        /// </summary>
        public void Invalidate()
        {
            SetDirtyFired?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Specifies a tooltip which must be shown next time.
        /// </summary>
        /// <param name="tooltipText">A string storing the tooltip's text.</param>
        public void SetTooltipText(string tooltipText)
        {
        }

        internal ChartArea GetMainArea()
        {
            return ChartAreas.Count > 0 ? ChartAreas[0] : null;
        }

        internal Legend GetMainLegend()
        {
            return Legends.Count > 0 ? Legends[0] : null;
        }

        private class SeriesGroupKey
        {
            private AxisBase _axisX;

            /// <summary>
            /// Primarily used in combination with the series' type to provide unique key for series layer.
            /// </summary>
            private AxisBase _axisY;

            /// <summary>
            /// A type of a series owning the key.
            /// </summary>
            private ChartType _seriesType;

            private float _zOrder;

            public SeriesGroupKey(AxisBase axisX, AxisBase axisY, ChartType seriesType, float zOrder)
            {
                _axisX = axisX;
                _axisY = axisY;
                _seriesType = seriesType;
                _zOrder = zOrder;
            }

            public override bool Equals(object obj)
            {
                // Keys compare by axis reference, type and z-order. Two NaN z-orders count as
                // equal so such series still share a layer.
                SeriesGroupKey k = obj as SeriesGroupKey;
                if (obj == null)
                    return base.Equals(obj);
                return _axisX == k._axisX && _axisY == k._axisY && _seriesType == k._seriesType
                       && (_zOrder == k._zOrder || float.IsNaN(_zOrder) && float.IsNaN(k._zOrder));
            }

            /// <summary>
            /// The hash XORs in type and z-order, but only _axisY. Equal keys still hash equally,
            /// because X is checked in Equals.
            /// </summary>
            public override int GetHashCode()
            {
                int hashCode = _seriesType.GetHashCode() ^ _zOrder.GetHashCode();
                if (_axisY != null)
                    hashCode ^= _axisY.GetHashCode();
                if (_axisY != null)
                    hashCode ^= _axisY.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Selects the right Data Source type automatically by default.
        /// </summary>
        public sealed class DataSourceConverter : TypeConverter
        {
            /// <summary>
            /// Determines whether a representation of data can be converted from a specific type into QuaveRen Chart.
            /// </summary>
            /// <param name="context">An object that provides a format context.</param>
            /// <param name="sourceType">A Type object that represents the type you want to convert from.</param>
            /// <returns>true if conversion can be converted; otherwise, false.</returns>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            /// Determines whether a representation of data can be converted from QuaveRen Chart into the specified destination type.
            /// </summary>
            /// <param name="context">An object that provides a format context.</param>
            /// <param name="destinationType">A Type object that represents the type you want to convert to.</param>
            /// <returns>true if conversion can be converted; otherwise, false.</returns>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            /// <summary>
            /// Converts the specified culture-specific string representation of data into data QuaveRen Chart.
            /// </summary>
            /// <param name="context">An object that provides a format context.</param>
            /// <param name="culture">A CultureInfo object that represents the cultural context in which to do the translation.</param>
            /// <param name="value">The string representation of data to convert.</param>
            /// <returns>An object that represents the converted value.</returns>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string s)
                {
                    // An empty string, or the none keyword compared case-insensitively, means no
                    // data source.
                    if (s.Length == 0 || string.Compare(s, Rendering.StringTable.GetString(36968), true, culture) == 0)
                    {
                        return null;
                    }
                    // A name containing the separator is read as dataset then table. Anything else
                    // is looked up as a container component and validated.
                    int dotPos = s.IndexOf(Rendering.StringTable.GetString(36977));
                    if (dotPos == -1)
                    {
                        string dataSourceName = s.Trim();
                        IComponent source = context.Container.Components[dataSourceName];
                        if (source == null)
                        {
                            throw new ArgumentException(Rendering.StringTable.GetString(36983) + dataSourceName);
                        }
                        BindingUtil.CheckDataSource(source);
                        return source;
                    }
                    else
                    {
                        string dataSetName = s.Substring(0, dotPos).Trim();
                        string tableName = s.Substring(dotPos + 1).Trim();
                        DataSet source = context.Container.Components[dataSetName] as DataSet;
                        if (source == null)
                        {
                            throw new ArgumentException(Rendering.StringTable.GetString(37263) + dataSetName);
                        }
                        DataTable table = source.Tables[tableName];
                        if (table == null)
                        {
                            throw new ArgumentException(Rendering.StringTable.GetString(37283) + tableName);
                        }
                        return table;
                    }
                }
                return base.ConvertFrom(context, culture, value);
            }

            /// <summary>
            /// Converts a representation of data from QuaveRen Chart into the specified culture-specific string representation.
            /// </summary>
            /// <param name="context">An object that provides a format context.</param>
            /// <param name="culture">A CultureInfo object that represents the cultural context in which to do the translation.</param>
            /// <param name="value">The object representation of data to convert.</param>
            /// <param name="destinationType">A Type object that represents the type you want to convert to.</param>
            /// <returns>The converted value.</returns>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    if (value == null)
                    {
                        return Rendering.StringTable.GetString(37301);
                    }
                    if (value is DataTable)
                    {
                        DataTable table = (DataTable)value;
                        // This assumes the table belongs to a sited DataSet. Otherwise DataSet or
                        // Site is null.
                        return table.DataSet.Site.Name + Rendering.StringTable.GetString(37310) + table.TableName;
                    }
                    if (value is IComponent)
                    {
                        var source = value as IComponent;
                        if (source?.Site == null)
                            return "";
                        return source.Site.Name;
                    }
                    return "";
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        /// <summary>
        /// Defines the method signatures for IChartDesigner.
        /// </summary>
        public interface IChartDesigner : IDesigner
        {
            /// <summary>
            /// Raises the ComponentChanging event.
            /// </summary>
            void RaiseChanging();

            /// <summary>
            /// Raises the ComponentChanged event.
            /// </summary>
            void RaiseChanged();
        }

        private struct SqlCredentials
        {
            public string UserName { get; private set; }

            public string Password { get; private set; }

            public SqlCredentials(string username, string password)
            {
                // Assigning to this inside a struct constructor sets both auto-properties
                // together. Their setters are private, so they cannot be assigned one by one here.
                this = new SqlCredentials
                {
                    UserName = username,
                    Password = password
                };
            }

            /// <summary>
            /// Credentials count as empty only when both parts are null or empty. A user name with
            /// a blank password is still applied to the connection string.
            /// </summary>
            public bool IsEmpty => string.IsNullOrEmpty(UserName) && string.IsNullOrEmpty(Password);

            /// <summary>
            /// Clear mutates the struct in place. It only affects the stored credentials because
            /// _dbCredentials is a field and not a copy.
            /// </summary>
            public void Clear()
            {
                UserName = string.Empty;
                Password = string.Empty;
            }
        }
    }
}
