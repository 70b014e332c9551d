/*
 * Provides the design-surface interaction for a chart report item: a body glyph that renders the
 * chart, or a chart-type picker while the report item still asks for one; a data adorner with
 * Values, Series and Categories strips around the chart; and invisible hit-test glyphs over the
 * rendered chart parts. ChartUI builds these adorners and glyphs, listens for selection changes
 * from the core notification service, and shows or hides the adorners from the designer's
 * selection status. ChartBehavior routes mouse clicks, and drops of report data onto the strips,
 * to the ChartDesigner. After a render, while UpdateGlypsBounds is set, the part glyph bounds are
 * reloaded from the design-time chart's part areas. Each part glyph owns a descriptor component
 * created in the designer host, and Dispose destroys these components.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    /// <summary>
    /// Glue between one ChartDesigner and the designer's BehaviorService. It owns the data adorner,
    /// the selectable-parts adorner and the selected-part adorner, plus the GDI objects used to
    /// paint the strips. These are created on demand and released in Dispose.
    /// </summary>
    internal sealed class ChartUI : IDisposable
    {
        /// <summary>
        /// Bit flags naming the areas of the chart. InvalidateChart repaints using the four glyph
        /// bits (body and the three strips). The remaining bits tag part glyphs, and their enum
        /// names form the keys looked up in the design-time chart's part map.
        /// </summary>
        [Flags]
        public enum ChartParts
        {
            Nothing = 0x0000,
            ControlBody = 0x0001,
            DataGlyph = 0x0002,
            SeriesGlyph = 0x0004,
            CategoriesGlyph = 0x0008,
            ChartArea = 0x0010,
            ChartTitle = 0x0020,
            ChartLegend = 0x0040,
            AxisXLine = 0x0080,
            AxisXLabel = 0x0100,
            AxisXTitle = 0x0200,
            AxisYLine = 0x0400,
            AxisYLabel = 0x0800,
            AxisYTitle = 0x1000,
            PlotArea = 0x2000,
            ReferenceLine = 0x4000,
            /// <summary>
            /// AllAdornments covers the three data strips but not the chart body. AllChart adds
            /// ControlBody, so invalidating AllChart repaints the rendered chart as well.
            /// </summary>
            AllAdornments = DataGlyph | SeriesGlyph | CategoriesGlyph,
            AllChart = ControlBody | DataGlyph | SeriesGlyph | CategoriesGlyph,
        }

        /// <summary>
        /// Cached copy of the report item's type-selector flag. While it is true, ControlGlyph
        /// returns the type picker instead of the chart body, and selection changes and drag-over
        /// are ignored.
        /// </summary>
        private bool _showChartTypeSelector;
        /// <summary>
        /// Width of the Series strip drawn to the right of the chart. It is converted once from one
        /// inch to unscaled display units and shared by all instances.
        /// </summary>
        static readonly int DataAdornerWidth = ConversionService.ToDisplayWidthUnscaled(new Length("1in"));

        /// <summary>
        /// Width of the strip border pen. Painting and hit tests shrink the strip by half of this
        /// on each side, because the pen straddles the rectangle's outline.
        /// </summary>
        static readonly int AdornerBorderWidth = ConversionService.ToDisplayWidthUnscaled(new Length("3pt"));
        static readonly int FieldItemsHorzSpace = ConversionService.ToDisplayWidthUnscaled(new Length("1pt"));
        static readonly int FieldItemsVertSpace = ConversionService.ToDisplayHeightUnscaled(new Length("1pt"));
        static readonly int FieldItemsHorzPadding = ConversionService.ToDisplayWidthUnscaled(new Length("2pt"));
        static readonly int FieldItemsVertPadding = ConversionService.ToDisplayHeightUnscaled(new Length("2pt"));
        /// <summary>
        /// Inset between an item button's edge and its text. MeasureStringsHorizontally adds it on
        /// both sides of each measured width, and painting removes it again before drawing the
        /// text.
        /// </summary>
        static readonly Size ItemTextPadding = new Size(ConversionService.ToDisplayWidthUnscaled(new Length("1pt")), ConversionService.ToDisplayHeightUnscaled(new Length("1pt")));

        private TypeSelectorGlyph chartTypeSelectorGlyph;
        private ChartBodyGlyph controlGlyph;
        /// <summary>
        /// Indices into dataAdorner.Glyphs. These must match the order in which the constructor
        /// adds the Values, Series and Categories glyphs, because DropChartData and
        /// GetChartGlyphsOutline pick strips by these numbers.
        /// </summary>
        private enum DataAdornderGlyph
        {
            Values = 0,
            Series = 1,
            Categories = 2
        }

        /// <summary>
        /// Part glyphs over the rendered chart. The same collection instance is handed to
        /// SelectedPartGlyph, so clearing and refilling it in CreateSelectablePartsGlyphs is seen
        /// there as well.
        /// </summary>
        readonly GlyphCollection chartPartsGlyphs = new GlyphCollection();
        private bool isDisposed = false;
        private readonly ChartDesigner designer;
        private readonly Adorner dataAdorner;
        private readonly Adorner selectedPartAdorner;
        private readonly Adorner chartPartsAdorner;
        private ChartPartGlyph _activePartGlyph = null;
        private readonly ChartBehavior behavior;
        private CoreNotificationService notificationService;
        /// <summary>
        /// Static cache for DataAdornerHeight. Zero means not yet computed, and once set the value
        /// is shared by every ChartUI.
        /// </summary>
        static int adornerHeight = 0;
        private Brush backgroundBrush;
        private Brush foregroundBrush;
        private Brush textBrush;
        private Brush itemTextBrush;
        private Font font;
        private Pen borderPen;
        private Pen selectedAdornerPen = null;
        /// <summary>
        /// Item highlighted in the strips: a static series, a dynamic series or category grouping,
        /// or the chart component itself. Null while the data adorner is hidden.
        /// </summary>
        private IComponent selectedItem;


        /// <summary>
        /// Construction order matters. The behavior must exist before any glyph is built, because
        /// each glyph constructor passes chartUI.Behavior to its base. The parts adorner must exist
        /// before CreateSelectablePartsGlyphs clears its glyphs. The selection event is attached
        /// last.
        /// </summary>
        public ChartUI(ChartDesigner designer, IDesignerHost host)
        {
            if (designer == null)
                throw new ArgumentNullException(nameof(designer));
            if (designer.BehaviorService == null)
                throw new ArgumentException("Behavior service is underfined for the designer", nameof(designer));
            this.designer = designer;
            _showChartTypeSelector = designer.ReportItem.DisplayTypeSelector();
            selectedItem = null;
            this.behavior = new ChartBehavior(this);
            this.dataAdorner = new Adorner(designer.BehaviorService);
            // Values, Series and Categories are added in this order so that the DataAdornderGlyph
            // values index them correctly.
            this.dataAdorner.Glyphs.Add(new ValuesGlyph(this));
            this.dataAdorner.Glyphs.Add(new SeriesGlyph(this));
            this.dataAdorner.Glyphs.Add(new CategoriesGlyph(this));
            this.selectedPartAdorner = new Adorner(designer.BehaviorService);
            // The selected-part glyph is given the live chartPartsGlyphs collection, so it
            // hit-tests whatever part glyphs currently exist.
            selectedPartAdorner.Glyphs.Add(new SelectedPartGlyph(this, chartPartsGlyphs));
            this.chartPartsAdorner = new Adorner(designer.BehaviorService);
            CreateSelectablePartsGlyphs();
            // Set so that the first RenderChart call computes the part glyph bounds from the
            // freshly rendered chart.
            UpdateGlypsBounds = true;
            AttachEvents();
        }

        /// <summary>
        /// Lazily creates the glyph for the chart body and registers it with the default adorner
        /// the first time it is requested. Which glyph is created depends on the type-selector flag
        /// at the time of the call. A glyph already created stays registered until the selector
        /// setter removes the picker.
        /// </summary>
        public Glyph ControlGlyph
        {
            get
            {
                if (_showChartTypeSelector)
                {
                    if (chartTypeSelectorGlyph == null)
                    {
                        chartTypeSelectorGlyph = CreateTypeSelectorGlyph();
                        designer.BehaviorService.AddToDefaultAdorner(chartTypeSelectorGlyph);
                    }
                    return chartTypeSelectorGlyph;
                }
                if (controlGlyph == null)
                {
                    controlGlyph = new ChartBodyGlyph(this);
                    designer.BehaviorService.AddToDefaultAdorner(controlGlyph);
                }
                return controlGlyph;
            }
        }

        /// <summary>
        /// Builds the picker offered for a new chart. It has five entries (Bar, Column, Scatter,
        /// Line, DotPlot), each with the Plain subtype and an icon passed through MakeTransparent.
        /// ChartBehavior.OnMouseDown applies the entry that is clicked.
        /// </summary>
        private TypeSelectorGlyph CreateTypeSelectorGlyph()
        {
            var types = new List<TypeInfo> {
                new TypeInfo(CommonResources.ChartSelectorBar,
                             Resources.Ddr.Resources.MakeTransparent(CommonResources.BarChartSelector),
                             ChartType.Bar, ChartSubtype.Plain),
                new TypeInfo(CommonResources.ChartSelectorColumn,
                             Resources.Ddr.Resources.MakeTransparent(CommonResources.ColumnChartSelector),
                             ChartType.Column, ChartSubtype.Plain),
                new TypeInfo(CommonResources.ChartSelectorScatter,
                             Resources.Ddr.Resources.MakeTransparent(CommonResources.ScatterChartSelector),
                             ChartType.Scatter, ChartSubtype.Plain),
                new TypeInfo(CommonResources.ChartSelectorLine,
                             Resources.Ddr.Resources.MakeTransparent(CommonResources.LineChartSelector),
                             ChartType.Line, ChartSubtype.Plain),
                new TypeInfo(CommonResources.ChartSelectorDotPlot,
                             Resources.Ddr.Resources.MakeTransparent(CommonResources.DotPlotChartSelector),
                             ChartType.DotPlot, ChartSubtype.Plain)
            };
            return new TypeSelectorGlyph(designer, behavior, types);
        }

        /// <summary>
        /// Returns the chart body bounds grown to include the strips, or an empty rectangle if the
        /// body glyph was never created.
        /// </summary>
        public Rectangle GetBounds()
        {
            if (controlGlyph == null)
                return new Rectangle();
            var bounds = controlGlyph.Bounds;
            if (dataAdorner != null && dataAdorner.Glyphs.Count > 0)
            {
                // Inflates by the Values strip's size on each side. That strip is as wide as the
                // client area and DataAdornerHeight tall, so the result covers the area where the
                // strips can appear around the body.
                bounds.Inflate(dataAdorner.Glyphs[0].Bounds.Width, dataAdorner.Glyphs[0].Bounds.Height);
            }
            return bounds;
        }


        /// <summary>
        /// Body glyph for a chart that already has a type. It renders the design-time chart inside
        /// the control bounds and uses ChartBehavior for mouse and drag handling.
        /// </summary>
        private sealed class ChartBodyGlyph : ControlBodyGlyph, IImageGlyph
        {
            private readonly ChartUI chartUI;
            public ChartBodyGlyph(ChartUI chartUI)
                : base(chartUI.designer.BehaviorService, chartUI.designer, chartUI.Behavior)
            {
                this.chartUI = chartUI;
                this.behavior = chartUI.Behavior;
            }

            Behavior behavior;

            public override Behavior Behavior
            {
                get { return behavior; }
            }

            override public Cursor GetHitTest(Point point)
            {
                return base.GetHitTest(point);
            }

            /// <summary>
            /// Clicking the body resets the strip highlight to the chart component itself before
            /// the base lookup runs.
            /// </summary>
            internal override object GetObjectAtPoint(Point point)
            {
                chartUI.SelectedItem = chartUI.designer.Component;
                return base.GetObjectAtPoint(point);
            }

            public override void Paint(PaintEventArgs pe)
            {
                Paint(pe, null);
            }

            /// <summary>
            /// The chart is drawn in unscaled coordinates under a scale transform, and the graphics
            /// state is restored even if rendering throws. A non-null colorMatrix recolors bitmaps
            /// only, through the ImageAttributes passed to RenderChart.
            /// </summary>
            public void Paint(PaintEventArgs pe, ColorMatrix colorMatrix)
            {
                if (!PaintSelectionOnly(pe))
                {
                    GraphicsState state = pe.Graphics.Save();
                    try
                    {
                        // Example: with ScalingFactor 2 and Bounds 200×100, ReverseScale yields a
                        // 100×50 rectangle. ScaleTransform(2, 2) then maps it back onto the same
                        // screen area.
                        var bounds = chartUI.designer.ConversionService.ReverseScale(this.Bounds);
                        float scaling = chartUI.designer.ConversionService.ScalingFactor;
                        pe.Graphics.ScaleTransform(scaling, scaling);
                        ImageAttributes imageAttributes = new ImageAttributes();
                        if (colorMatrix != null)
                        {
                            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                        }

                        chartUI.RenderChart(pe.Graphics, bounds, BackgroundBrush, imageAttributes);
                    }
                    finally
                    {
                        pe.Graphics.Restore(state);
                    }
                }
                // Runs after Restore, so the selection frame and borders are drawn without the
                // chart's scale transform.
                RenderSelectionAndBorders(pe, colorMatrix);
            }

            public override Guid UIContext => CommandConstants.ChartUIContext;
        }

        public bool DataAdornersVisible => designer.BehaviorService.Adorners.Contains(dataAdorner);

        /// <summary>
        /// Setting this writes the flag into the report item as well. Turning it off removes the
        /// picker glyph, so the next ControlGlyph access creates the chart body glyph instead.
        /// Setting the current value does nothing.
        /// </summary>
        internal bool ShowChartTypeSelector
        {
            get { return _showChartTypeSelector; }
            set
            {
                if (value == _showChartTypeSelector)
                    return;
                _showChartTypeSelector = value;
                designer.ReportItem.SetTypeSelectorVisibility(value);
                if (!value)
                    designer.BehaviorService.RemoveGlyph(chartTypeSelectorGlyph);
            }
        }

        /// <summary>
        /// Any change to the chart's Type or Subtype member hides the picker, so choosing a type
        /// through the property grid has the same effect as clicking the picker. Events with no
        /// member are ignored.
        /// </summary>
        public void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e == null || e.Member == null)
                return;
            if (e.Member.Name == "Type" || e.Member.Name == "Subtype")
                ShowChartTypeSelector = false;
        }

        /// <summary>
        /// Safe to call repeatedly because of the isDisposed guard. It takes the three adorners off
        /// the surface, destroys the part descriptor components in the host, unhooks the selection
        /// callback and disposes the lazily created fonts, brushes and pens.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
                return;
            if (designer != null)
            {
                designer.BehaviorService.Adorners.Remove(dataAdorner);
                designer.BehaviorService.Adorners.Remove(selectedPartAdorner);
                designer.BehaviorService.Adorners.Remove(chartPartsAdorner);
            }
            DestroyPartsDescriptors();
            DetachEvents();
            if (font != null)
            {
                font.Dispose();
                font = null;
            }
            if (backgroundBrush != null)
            {
                backgroundBrush.Dispose();
                backgroundBrush = null;
            }
            if (foregroundBrush != null)
            {
                foregroundBrush.Dispose();
                foregroundBrush = null;
            }
            if (borderPen != null)
            {
                borderPen.Dispose();
                borderPen = null;
            }
            if (textBrush != null)
            {
                textBrush.Dispose();
                textBrush = null;
            }
            if (itemTextBrush != null)
            {
                itemTextBrush.Dispose();
                itemTextBrush = null;
            }
            if (selectedAdornerPen != null)
            {
                selectedAdornerPen.Dispose();
                selectedAdornerPen = null;
            }
            isDisposed = true;
        }

        private ChartBehavior Behavior => behavior;

        /// <summary>
        /// Fetched lazily from the component's site and cached. Returns null while the designer or
        /// its component is missing, in which case AttachEvents and DetachEvents do nothing.
        /// </summary>
        private CoreNotificationService NotificationService
        {
            get
            {
                if (notificationService == null)
                {
                    if (designer == null || designer.Component == null)
                        return null;
                    notificationService = designer.Component.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
                }
                return notificationService;
            }
        }

        /// <summary>
        /// Height of the Values and Categories strips: one and a half lines of the default font,
        /// plus vertical padding above and below, plus one border width. The temporary font is
        /// disposed right after it is measured.
        /// </summary>
        private static int DataAdornerHeight
        {
            get
            {
                if (adornerHeight == 0)
                {
                    using (Font defaultFont = GetDefaultFont())
                    {
                        adornerHeight = defaultFont.Height * 3 / 2 + FieldItemsVertPadding * 2 + AdornerBorderWidth;
                    }
                }
                return adornerHeight;
            }
        }

        private static Font GetDefaultFont()
        {
            return new Font("Tahoma", 10f);
        }

        /// <summary>
        /// The strip brushes, font and pens are created on first use from system colors and kept
        /// until Dispose.
        /// </summary>
        private Brush AdornerBackgroundBrush
        {
            get
            {
                if (backgroundBrush == null)
                    backgroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Window));
                return backgroundBrush;
            }
        }

        private Brush AdornerForegroundBrush
        {
            get
            {
                if (foregroundBrush == null)
                    foregroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Control));
                return foregroundBrush;
            }
        }

        private Brush AdornerTextBrush
        {
            get
            {
                if (textBrush == null)
                    textBrush = new SolidBrush(Color.FromKnownColor(KnownColor.ControlDarkDark));
                return textBrush;
            }
        }

        private Brush AdornerItemTextBrush
        {
            get
            {
                if (itemTextBrush == null)
                    itemTextBrush = new SolidBrush(Color.FromKnownColor(KnownColor.WindowText));
                return itemTextBrush;
            }
        }

        private Font AdornerFont
        {
            get
            {
                if (font == null)
                    font = GetDefaultFont();
                return font;
            }
        }

        private Pen AdornerBorderPen
        {
            get
            {
                if (borderPen == null)
                    borderPen = new Pen(AdornerForegroundBrush, AdornerBorderWidth);
                return borderPen;
            }
        }

        /// <summary>
        /// Two-pixel dark-blue outline drawn around the item button that matches the current
        /// selection.
        /// </summary>
        private Pen SelectedAdornerPen
        {
            get
            {
                if (selectedAdornerPen == null)
                    selectedAdornerPen = new Pen(Brushes.DarkBlue, 2f);
                return selectedAdornerPen;
            }
        }

        /// <summary>
        /// Mouse and drag handler shared by the body glyph, the strips and the part glyphs. It
        /// inherits logical selection handling and adds picker clicks, data-adorner display and
        /// report-data drops.
        /// </summary>
        private sealed class ChartBehavior : LogicalSelectionBehavior
        {
            private readonly ChartUI chartUI;

            public ChartBehavior(ChartUI chartUI)
            {
                if (chartUI == null)
                    throw new ArgumentNullException(nameof(chartUI));

                this.chartUI = chartUI;
            }


            #region Behavior
            /// <summary>
            /// Returns true to mark the click as handled. Order of checks: picker clicks first,
            /// then glyphs from other designers go to the base, then the first click on an
            /// unfocused chart only focuses it. A later click that cannot start a move or resize
            /// opens the data strips.
            /// </summary>
            public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
            {
                if (chartUI.ShowChartTypeSelector)
                {
                    // While the picker is shown, the glyph under the mouse is taken to be the
                    // picker glyph. A click that hits no picker entry falls through to the base
                    // selection logic.
                    TypeInfo typeInfo = ((TypeSelectorGlyph)glyph).GetTypeAtPoint(mouseLoc);
                    if (typeInfo == null)
                        return base.OnMouseDown(glyph, button, mouseLoc);
                    // The selector is hidden and the type applied inside one ComponentUpdate scope
                    // on the report item.
                    using (new ComponentUpdate(chartUI.designer.ReportItem))
                    {
                        chartUI.ShowChartTypeSelector = false;
                        var chartType = (ChartType)typeInfo.Type;
                        var subtype = (ChartSubtype)typeInfo.Subtype;
                        chartUI.designer.SetChartType(chartType, subtype);
                    }

                    return true;
                }

                if (!(glyph.ComponentDesigner is ChartDesigner))
                    return base.OnMouseDown(glyph, button, mouseLoc);
                // process mouse clicks if chart designer is active  
                if (!glyph.ComponentDesigner.Focused)
                {
                    // The first click on an unfocused chart gives it focus and does the normal
                    // selection, without showing the strips.
                    glyph.ComponentDesigner.Focus();
                    return base.OnMouseDown(glyph, button, mouseLoc);
                }

                Cursor cursor = glyph.GetHitTest(mouseLoc);

                // Example: a click in the body interior, where the hit-test cursor allows no move
                // or resize in either direction, masks to zero and shows the data adorner. A click
                // on a resize handle keeps the adorner as it is.
                if ((glyph.Behavior.GetSizeMoveCapabilities(glyph, mouseLoc, cursor) & (SizeMoveCapabilities.CanMoveHorizontally | SizeMoveCapabilities.CanMoveVertically | SizeMoveCapabilities.CanSizeHorizontally | SizeMoveCapabilities.CanSizeVertically)) == 0)
                {
                    chartUI.AddDataAdorner();
                }

                return true;
            }

            /// <summary>
            /// The chart can be dragged only by its body glyph, and only while the data strips are
            /// hidden, so dragging on a strip never moves the chart.
            /// </summary>
            public override bool CanMoveGlyph(Glyph glyph)
            {
                return
                    base.CanMoveGlyph(glyph) &&
                    glyph == chartUI.ControlGlyph &&
                    !chartUI.designer.BehaviorService.Adorners.Contains(chartUI.dataAdorner);
            }

            /// <summary>
            /// True for the three data strips, the only drop targets accepted in OnDragOver.
            /// </summary>
            private static bool GlyphIsDataPart(Glyph glyph)
            {
                return
                    glyph is SeriesGlyph ||
                    glyph is CategoriesGlyph ||
                    glyph is ValuesGlyph;
            }

            #region Drag-n-Drop

            /// <summary>
            /// Refuses the drop (effect None) while the picker is shown, when no move tracking is
            /// active, over a non-strip glyph, or for data whose navigator is not in the ReportData
            /// category. Otherwise it stores the drag info for OnDragDrop and uses its effects.
            /// </summary>
            public override void OnDragOver(Glyph glyph, DragEventArgs e)
            {
                if (chartUI._showChartTypeSelector)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                if (!TrackingInfo.TrackMove || !GlyphIsDataPart(glyph) || e == null || e.Data == null)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                DragDropInfo dragInfo = new DragDropInfo(this, glyph, e, false);
                if (dragInfo.DataObjectNavigator == null || dragInfo.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
                // Kept in the behavior's DragDrop state so that OnDragDrop can check Dragging
                // before accepting the drop.
                DragDrop = dragInfo;
                e.Effect = DragDrop.Effects;
            }

            /// <summary>
            /// Only drops that arrive during a tracked drag, allow Copy or Move, and land on
            /// something other than the chart body are handled. All other cases go straight to the
            /// base.
            /// </summary>
            public override void OnDragDrop(Glyph glyph, DragEventArgs e)
            {
                DragDropInfo dragInfo = DragDrop;
                if (!dragInfo.Dragging || !TrackingInfo.TrackMove || e == null ||
                    (e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) == 0)
                {
                    base.OnDragDrop(glyph, e);
                    return;
                }

                if (glyph == null || glyph is ChartBodyGlyph ||
                    e.Data == null)
                {
                    base.OnDragDrop(glyph, e);
                    return;
                }

                // Rebuilt from the drop event so that DropChartData reads the final drop location
                // and data.
                DragDrop = new DragDropInfo(this, glyph, e, false);

                // try to drop data
                DropChartData();
                // Tracking and drag state are reset before the base call, so later mouse moves do
                // not continue the finished drag.
                TrackingInfo = new MouseTrackingInfo();
                DragDrop = new DragDropInfo();
                base.OnDragDrop(glyph, e);
            }

            /// <summary>
            /// Sends the dropped field to whichever strip contains the drop location, checked in
            /// the order Values, Series, Categories. A location outside all three, a non-ReportData
            /// object, or a data set the designer rejects adds nothing and only writes a trace
            /// warning.
            /// </summary>
            private void DropChartData()
            {
                if (DragDrop.DataObjectNavigator == null || DragDrop.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
                {
                    Trace.TraceWarning("Invalid data to drop");
                    return;
                }
                if (!chartUI.designer.IsDataSetCompatible(DragDrop.DataObjectNavigator.GetObject() as IDataSet))
                {
                    Trace.TraceWarning("DataSet is not compatible with chart");
                    return;
                }

                // Strip bounds are computed live from the designer's client rectangle, so they
                // match the positions where the strips are painted.
                var bounds = chartUI.dataAdorner.Glyphs[
                    (int)DataAdornderGlyph.Values].Bounds;
                if (bounds.Contains(DragDrop.Location))
                {
                    chartUI.designer.AddDataToValues(DragDrop.DataObjectNavigator);
                }
                else
                {
                    bounds = chartUI.dataAdorner.Glyphs[
                        (int)DataAdornderGlyph.Series].Bounds;
                    if (bounds.Contains(DragDrop.Location))
                    {
                        chartUI.designer.AddDataToSeries(DragDrop.DataObjectNavigator);
                    }
                    else
                    {
                        bounds = chartUI.dataAdorner.Glyphs[
                            (int)DataAdornderGlyph.Categories].Bounds;
                        if (bounds.Contains(DragDrop.Location))
                            chartUI.designer.AddDataToCategories(DragDrop.DataObjectNavigator);
                    }
                }
            }
            #endregion
            #endregion

        }

        /// <summary>
        /// Base for the three data strips. AddDataAdorner calls OnShow on each strip and
        /// RemoveDataAdorner calls OnHide.
        /// </summary>
        private abstract class ChartAdornerGlyph : Glyph
        {
            public abstract void OnHide();
            public abstract void OnShow();

            protected ChartAdornerGlyph(Behavior behavior)
                : base(behavior)
            {
            }
        }

        /// <summary>
        /// Strip above the chart listing the static series as buttons, followed by the localized
        /// caption for the data area. Clicking a button selects that series.
        /// </summary>
        private sealed class ValuesGlyph : ChartAdornerGlyph
        {
            private readonly ChartUI chartUI;
            private readonly string text;
            /// <summary>
            /// Button widths from the last Paint. Hit testing reuses them so clicks match the
            /// buttons the user sees. The array stays empty until the first paint that has items.
            /// </summary>
            private int[] itemWidths;

            public ValuesGlyph(ChartUI chartUI)
                : base(chartUI.Behavior)
            {
                this.chartUI = chartUI;
                this.text = CommonResources.ChartDataText;
                this.itemWidths = new int[0];
            }

            /// <summary>
            /// Client-area width, DataAdornerHeight tall, placed directly above the client
            /// rectangle. Example: client at Y 100 with height 30 gives a strip from Y 70 to 100.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (chartUI.designer == null)
                        return new Rectangle();

                    Rectangle r = Utils.GetClientRectangle(chartUI.designer);
                    Rectangle result = new Rectangle(r.Left, r.Top, r.Width, DataAdornerHeight);
                    result.Y -= result.Height;
                    return result;
                }
            }

            public override Control ComponentDesigner => chartUI.designer;

            public override System.ComponentModel.IComponent Component => chartUI.designer.Component;

            public override Cursor GetHitTest(Point p)
            {
                return Bounds.Contains(p) ? Behavior.Cursor : null;
            }

            /// <summary>
            /// Walks the buttons left to right using the cached widths. The first one containing
            /// the point selects its series through GetDesignChartSeriesAt. Any other point selects
            /// the chart itself. Either way the chart component is returned as the object under the
            /// point.
            /// </summary>
            internal override object GetObjectAtPoint(Point point)
            {
                int dataItemIndex = -1;
                Rectangle glyphBounds = Bounds;
                // Same inset and padding as Paint, so the hit rectangles line up with the drawn
                // buttons.
                glyphBounds.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);
                int left = glyphBounds.Left + FieldItemsHorzPadding;
                int top = glyphBounds.Top + FieldItemsVertPadding;
                int height = glyphBounds.Height - 2 * FieldItemsVertPadding;
                for (int i = 0; i < itemWidths.Length; i++)
                {
                    var itemBounds = new Rectangle(left, top, itemWidths[i], height);
                    if (itemBounds.Contains(point))
                    {
                        dataItemIndex = i;
                        break;
                    }
                    left += itemWidths[i] + FieldItemsHorzSpace;
                }
                if (dataItemIndex >= 0)
                {
                    chartUI.SelectedItem = chartUI.designer.GetDesignChartSeriesAt(dataItemIndex);
                    return chartUI.designer.Component;
                }
                chartUI.SelectedItem = chartUI.designer.Component;
                return chartUI.designer.Component;
            }

            /// <summary>
            /// Draws the border, fills the inner area and lays out one flat button per label from
            /// GetStaticSeriesLabels. The button whose index equals the returned selected index
            /// gets the blue outline. The caption is centered in the space left after the last
            /// button.
            /// </summary>
            public override void Paint(PaintEventArgs pe)
            {
                Rectangle glyphBounds = Bounds;
                pe.Graphics.DrawRectangle(chartUI.AdornerBorderPen, glyphBounds);

                // Paint refreshes itemWidths here, which later clicks depend on.
                glyphBounds.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);
                int selectedSeriesIndex;
                string[] itemTexts = chartUI.designer.GetStaticSeriesLabels(chartUI.SelectedItem, out selectedSeriesIndex);

                pe.Graphics.FillRectangle(chartUI.AdornerBackgroundBrush, glyphBounds);
                Rectangle textRectangle = glyphBounds;
                if (itemTexts != null && itemTexts.Length > 0)
                {
                    itemWidths = chartUI.GetItemWidths(itemTexts, glyphBounds.Width);
                    int left = glyphBounds.Left + FieldItemsHorzPadding;
                    int top = glyphBounds.Top + FieldItemsVertPadding;
                    int height = glyphBounds.Height - 2 * FieldItemsVertPadding;
                    for (int i = 0; i < itemWidths.Length; i++)
                    {
                        Rectangle itemBounds = new Rectangle(left, top, itemWidths[i], height);
                        ControlPaint.DrawButton(pe.Graphics, itemBounds, ButtonState.Flat);
                        if (selectedSeriesIndex == i)
                            pe.Graphics.DrawRectangle(chartUI.SelectedAdornerPen, itemBounds);
                        itemBounds.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
                        pe.Graphics.DrawString(itemTexts[i], chartUI.AdornerFont, chartUI.AdornerItemTextBrush, itemBounds, chartUI.HorizontalTextFormat);
                        left += itemWidths[i] + FieldItemsHorzSpace;
                    }
                    // The caption starts after the last button's trailing gap. With no items it
                    // keeps the full inner width.
                    textRectangle.X = left;
                    textRectangle.Width = glyphBounds.Width - (textRectangle.Left - glyphBounds.Left);
                }
                else
                {
                    itemWidths = new int[0];
                }
                // Trims the right padding and the top and bottom padding so the caption is
                // centered inside the padded area.
                textRectangle.Width -= FieldItemsHorzPadding;
                textRectangle.Y += FieldItemsVertPadding;
                textRectangle.Height -= FieldItemsVertPadding * 2;
                pe.Graphics.DrawString(text, chartUI.AdornerFont, chartUI.AdornerTextBrush, textRectangle, chartUI.TextFormat);
            }

            public override Guid UIContext => CommandConstants.ChartDataAdornerUIContext;

            public override void OnHide()
            {
            }

            public override void OnShow()
            {
            }
        }

        /// <summary>
        /// Strip to the right of the chart listing the dynamic series groupings as stacked buttons,
        /// above the series caption. Clicking a button selects that grouping.
        /// </summary>
        private sealed class SeriesGlyph : ChartAdornerGlyph
        {
            private readonly ChartUI chartUI;
            private readonly string text;
            /// <summary>
            /// Button count from the last Paint. Hit testing uses it together with GetItemHeight to
            /// rebuild the stacked layout. It is zero before the first paint with items.
            /// </summary>
            private int numberOfItems;

            public SeriesGlyph(ChartUI chartUI)
                : base(chartUI.Behavior)
            {
                this.chartUI = chartUI;
                this.text = CommonResources.ChartSeriesText;
                this.numberOfItems = 0;
            }
            /// <summary>
            /// DataAdornerWidth wide, client-area height, placed just past the right edge of the
            /// client rectangle.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (chartUI.designer == null)
                        return new Rectangle();
                    Rectangle r = Utils.GetClientRectangle(chartUI.designer);
                    Rectangle result = new Rectangle(r.Left, r.Top, DataAdornerWidth, r.Height);
                    result.X += r.Width;
                    return result;
                }
            }

            public override Control ComponentDesigner => chartUI.designer;

            public override IComponent Component => chartUI.designer.Component;

            public override Cursor GetHitTest(Point p)
            {
                return Bounds.Contains(p) ? Behavior.Cursor : null;
            }

            /// <summary>
            /// Buttons fill the padded inner width and are stacked top-down, each GetItemHeight
            /// tall with a one-point gap between them. The caption fills whatever height remains
            /// below the last button.
            /// </summary>
            public override void Paint(PaintEventArgs pe)
            {
                Rectangle glyphBounds = Bounds;
                pe.Graphics.DrawRectangle(chartUI.AdornerBorderPen, glyphBounds);

                glyphBounds.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);
                int selectedDynamicSeriesIndex;
                string[] itemTexts = chartUI.designer.GetSeriesGroupingNames(chartUI.SelectedItem, out selectedDynamicSeriesIndex);

                pe.Graphics.FillRectangle(chartUI.AdornerBackgroundBrush, glyphBounds);
                Rectangle textRectangle = glyphBounds;
                if (itemTexts != null && itemTexts.Length > 0)
                {
                    numberOfItems = itemTexts.Length;
                    // Uses the same height formula as GetObjectAtPoint, so painted and hit-tested
                    // rows match.
                    int itemHeight = chartUI.GetItemHeight(glyphBounds.Height, itemTexts.Length);

                    int left = glyphBounds.Left + FieldItemsHorzPadding;
                    int top = glyphBounds.Top + FieldItemsVertPadding;
                    int width = glyphBounds.Width - 2 * FieldItemsHorzPadding;
                    for (int i = 0; i < itemTexts.Length; i++)
                    {
                        Rectangle itemBounds = new Rectangle(left, top, width, itemHeight);
                        ControlPaint.DrawButton(pe.Graphics, itemBounds, ButtonState.Flat);
                        if (selectedDynamicSeriesIndex == i)
                            pe.Graphics.DrawRectangle(chartUI.SelectedAdornerPen, itemBounds);
                        itemBounds.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
                        pe.Graphics.DrawString(itemTexts[i], chartUI.AdornerFont, chartUI.AdornerItemTextBrush, itemBounds, chartUI.HorizontalTextFormat);
                        top += itemHeight + FieldItemsVertSpace;
                    }
                    // Caption begins below the last button. Its height is what is left of the
                    // inner strip.
                    textRectangle.Y = top;
                    textRectangle.Height = glyphBounds.Height - (textRectangle.Top - glyphBounds.Top);
                }
                else
                {
                    numberOfItems = 0;
                }
                textRectangle.Height -= FieldItemsVertPadding;
                textRectangle.X += FieldItemsHorzPadding;
                textRectangle.Width -= 2 * FieldItemsHorzPadding;
                pe.Graphics.DrawString(text, chartUI.AdornerFont, chartUI.AdornerTextBrush, textRectangle, chartUI.TextFormat);
            }

            /// <summary>
            /// Rebuilds the stacked rows from numberOfItems and returns the first row containing
            /// the point, selecting that grouping through GetDynamicSeriesAt. A miss selects the
            /// chart component. The chart component is returned in both cases.
            /// </summary>
            internal override object GetObjectAtPoint(Point point)
            {
                int selectedSeriesIndex = -1;
                Rectangle glyphBounds = Bounds;
                glyphBounds.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);
                int left = glyphBounds.Left + FieldItemsHorzPadding;
                int top = glyphBounds.Top + FieldItemsVertPadding;
                int width = glyphBounds.Width - 2 * FieldItemsHorzPadding;
                int height = chartUI.GetItemHeight(glyphBounds.Height, numberOfItems);
                for (int i = 0; i < numberOfItems; i++)
                {
                    var itemBounds = new Rectangle(left, top, width, height);
                    if (itemBounds.Contains(point))
                    {
                        selectedSeriesIndex = i;
                        break;
                    }
                    top += height + FieldItemsVertSpace;
                }
                if (selectedSeriesIndex >= 0)
                {
                    chartUI.SelectedItem = chartUI.designer.GetDynamicSeriesAt(selectedSeriesIndex);
                    return chartUI.designer.Component;
                }
                chartUI.SelectedItem = chartUI.designer.Component;
                return chartUI.designer.Component;
            }

            public override Guid UIContext => CommandConstants.ChartSeriesAdornerUIContext;

            public override void OnHide()
            {
            }

            public override void OnShow()
            {
            }
        }


        /// <summary>
        /// Strip below the chart listing the category groupings as buttons, with the same
        /// horizontal layout and hit testing as the Values strip.
        /// </summary>
        private sealed class CategoriesGlyph : ChartAdornerGlyph
        {
            private readonly ChartUI chartUI;
            private readonly string text;
            private int[] itemWidths;

            public CategoriesGlyph(ChartUI chartUI)
                : base(chartUI.Behavior)
            {
                this.chartUI = chartUI;
                this.text = CommonResources.ChartCategoriesText;
                this.itemWidths = new int[0];
            }

            #region Glyph overrides
            /// <summary>
            /// Client-area width, DataAdornerHeight tall, starting at the bottom edge of the client
            /// rectangle.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (chartUI.designer == null)
                        return new Rectangle();

                    Rectangle r = Utils.GetClientRectangle(chartUI.designer);
                    Rectangle result = new Rectangle(r.Left, r.Top, r.Width, DataAdornerHeight);
                    result.Y += r.Height;
                    return result;
                }
            }

            public override Control ComponentDesigner => chartUI.designer;

            public override System.ComponentModel.IComponent Component => chartUI.designer.Component;

            public override Cursor GetHitTest(Point p)
            {
                return Bounds.Contains(p) ? Behavior.Cursor : null;
            }

            /// <summary>
            /// Same left-to-right walk as the Values strip, but a hit selects the category grouping
            /// from GetDynamicCategoriesAt.
            /// </summary>
            internal override object GetObjectAtPoint(Point point)
            {
                int dataItemIndex = -1;
                Rectangle glyphBounds = Bounds;
                glyphBounds.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);
                int left = glyphBounds.Left + FieldItemsHorzPadding;
                int top = glyphBounds.Top + FieldItemsVertPadding;
                int height = glyphBounds.Height - 2 * FieldItemsVertPadding;
                for (int i = 0; i < itemWidths.Length; i++)
                {
                    var itemBounds = new Rectangle(left, top, itemWidths[i], height);
                    if (itemBounds.Contains(point))
                    {
                        dataItemIndex = i;
                        break;
                    }
                    left += itemWidths[i] + FieldItemsHorzSpace;
                }
                if (dataItemIndex >= 0)
                {
                    chartUI.SelectedItem = chartUI.designer.GetDynamicCategoriesAt(dataItemIndex);
                    return chartUI.designer.Component;
                }
                chartUI.SelectedItem = chartUI.designer.Component;
                return chartUI.designer.Component;
            }

            /// <summary>
            /// Labels come from GetCategoryGroupingNames. Widths are recomputed and cached for hit
            /// testing, and the caption is placed after the last button.
            /// </summary>
            public override void Paint(PaintEventArgs pe)
            {
                Rectangle glyphBounds = Bounds;
                pe.Graphics.DrawRectangle(chartUI.AdornerBorderPen, glyphBounds);

                glyphBounds.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);
                int selectedDynamicCategoriesIndex;
                string[] itemTexts = chartUI.designer.GetCategoryGroupingNames(chartUI.SelectedItem, out selectedDynamicCategoriesIndex);

                pe.Graphics.FillRectangle(chartUI.AdornerBackgroundBrush, glyphBounds);
                Rectangle textRectangle = glyphBounds;
                if (itemTexts != null && itemTexts.Length > 0)
                {
                    itemWidths = chartUI.GetItemWidths(itemTexts, glyphBounds.Width);
                    int left = glyphBounds.Left + FieldItemsHorzPadding;
                    int top = glyphBounds.Top + FieldItemsVertPadding;
                    int height = glyphBounds.Height - 2 * FieldItemsVertPadding;
                    for (int i = 0; i < itemWidths.Length; i++)
                    {
                        Rectangle itemBounds = new Rectangle(left, top, itemWidths[i], height);
                        ControlPaint.DrawButton(pe.Graphics, itemBounds, ButtonState.Flat);
                        if (selectedDynamicCategoriesIndex == i)
                            pe.Graphics.DrawRectangle(chartUI.SelectedAdornerPen, itemBounds);
                        itemBounds.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
                        pe.Graphics.DrawString(itemTexts[i], chartUI.AdornerFont, chartUI.AdornerItemTextBrush, itemBounds, chartUI.HorizontalTextFormat);
                        left += itemWidths[i] + FieldItemsHorzSpace;
                    }
                    textRectangle.X = left;
                    textRectangle.Width = glyphBounds.Width - (textRectangle.Left - glyphBounds.Left);
                }
                else
                {
                    itemWidths = new int[0];
                }
                textRectangle.Width -= FieldItemsHorzPadding;
                textRectangle.Y += FieldItemsVertPadding;
                textRectangle.Height -= FieldItemsVertPadding * 2;
                pe.Graphics.DrawString(text, chartUI.AdornerFont, chartUI.AdornerTextBrush, textRectangle, chartUI.TextFormat);
            }

            public override Guid UIContext => CommandConstants.ChartCategoriesAdornerUIContext;

            public override void OnHide()
            {
            }

            public override void OnShow()
            {
            }
            #endregion
        }

        /// <summary>
        /// Each access returns a new clone of GenericDefault, set to center the caption both ways
        /// and trim with an ellipsis.
        /// </summary>
        private StringFormat TextFormat
        {
            get
            {
                StringFormat format = StringFormat.GenericDefault.Clone() as StringFormat;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                return format;
            }
        }
        /// <summary>
        /// Same settings as TextFormat plus NoWrap. Used for button text and for measuring, so
        /// measured widths match single-line drawing.
        /// </summary>
        private StringFormat HorizontalTextFormat
        {
            get
            {
                StringFormat format = StringFormat.GenericDefault.Clone() as StringFormat;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                format.FormatFlags = StringFormatFlags.NoWrap;
                return format;
            }
        }
        /// <summary>
        /// Fills widths with each string's measured pixel width plus text padding on both sides,
        /// and returns their sum. Null or empty input, or a missing behavior service, gives an
        /// empty array and zero.
        /// </summary>
        private int MeasureStringsHorizontally(string[] strings, out int[] widths)
        {
            widths = new int[0];
            if (strings == null || strings.Length <= 0)
                return 0;
            if (designer.BehaviorService == null)
                return 0;
            widths = new int[strings.Length];
            int maxWidth = 0;
            Graphics graphics = designer.BehaviorService.AdornerWindowGraphics;
            // The adorner window's graphics are shared, so PageUnit is switched to pixels only for
            // measuring and the saved state is restored in finally.
            GraphicsState state = graphics.Save();
            try
            {
                graphics.PageUnit = GraphicsUnit.Pixel;
                for (int i = 0; i < strings.Length; i++)
                {
                    // Width is rounded up. Example: a measured 37.2 px becomes 38, plus twice
                    // ItemTextPadding.Width.
                    widths[i] = MeasureStringHorizontally(graphics, strings[i]) + ItemTextPadding.Width * 2;
                    maxWidth += widths[i];
                }
            }
            finally
            {
                graphics.Restore(state);
            }
            return maxWidth;
        }

        private int MeasureStringHorizontally(Graphics graphics, string itemText)
        {
            if (itemText == null || graphics == null)
                return 0;
            return (int)Math.Ceiling(graphics.MeasureString(itemText, AdornerFont, new PointF(), HorizontalTextFormat).Width);
        }

        /// <summary>
        /// Returns natural button widths when they fit; otherwise every button gets the same
        /// reduced width. Callers pass a non-empty label array.
        /// </summary>
        private int[] GetItemWidths(string[] itemTexts, int maxWidth)
        {
            int[] result;
            var requiredWidth = MeasureStringsHorizontally(itemTexts, out result);
            // Required width is the sum of the natural widths, plus one gap between each pair of
            // neighbours, plus one left padding.
            requiredWidth += (itemTexts.Length - 1) * FieldItemsHorzSpace + FieldItemsHorzPadding;
            if (requiredWidth >= maxWidth)
            {
                // Divides by count + 1 so that about one button's width is left for the caption.
                // Example: maxWidth 300, 4 items, gap 1, padding 3 gives (300 − 3 − 3) / 5 = 58
                // for each button.
                result[0] = (maxWidth - (itemTexts.Length - 1) * FieldItemsHorzSpace - FieldItemsHorzPadding) / (itemTexts.Length + 1);
                // Integer division can reach zero when the strip is very narrow. Falling back to
                // two gaps keeps each button visible.
                if (result[0] == 0)
                    result[0] = FieldItemsHorzSpace * 2;
                for (int i = 1; i < result.Length; i++)
                {
                    result[i] = result[0];
                }
            }
            return result;
        }

        /// <summary>
        /// Row height for the Series strip: one and a half lines of the adorner font. Paint and hit
        /// testing both call it, so rows line up.
        /// </summary>
        private int GetItemHeight(int maxHeight, int numberOfItems)
        {
            return AdornerFont.Height * 3 / 2;
        }

        /// <summary>
        /// Must unhook the same NotificationService instance that AttachEvents hooked. The cached
        /// field makes sure of this.
        /// </summary>
        void DetachEvents()
        {
            if (NotificationService != null)
                NotificationService.SelectionChanged -= SelectionChangedCallback;
        }

        void AttachEvents()
        {
            if (NotificationService != null)
                NotificationService.SelectionChanged += SelectionChangedCallback;
        }

        /// <summary>
        /// Inserts the strips at the front of the adorner list if they are not already present,
        /// then notifies the designer-action selection with the report item and repaints the body
        /// together with the strips.
        /// </summary>
        private void AddDataAdorner()
        {
            if (!designer.BehaviorService.Adorners.Contains(dataAdorner))
            {
                designer.BehaviorService.Adorners.Insert(0, dataAdorner);
                foreach (ChartAdornerGlyph glyph in dataAdorner.Glyphs)
                {
                    glyph.OnShow();
                }
                designer.NotificationService.OnDesignerActionSelectionChanged(designer, designer.ReportItem);
                InvalidateChart(ChartParts.AllChart);
            }
        }

        /// <summary>
        /// Clears the highlighted item first, which raises its own notification and repaint, then
        /// hides and removes the strips. Strip bounds are still computed from the designer after
        /// removal, so the invalidation covers the area they occupied.
        /// </summary>
        internal void RemoveDataAdorner()
        {
            if (designer.BehaviorService.Adorners.Contains(dataAdorner))
            {
                SelectedItem = null;
                foreach (ChartAdornerGlyph glyph in dataAdorner.Glyphs)
                {
                    glyph.OnHide();
                }
                designer.BehaviorService.Adorners.Remove(dataAdorner);
                InvalidateChart(ChartParts.AllAdornments);
            }
        }

        /// <summary>
        /// Reference comparison. Assigning the same object again raises no notification and no
        /// repaint.
        /// </summary>
        public IComponent SelectedItem
        {
            get { return selectedItem; }

            set
            {
                if (!ReferenceEquals(selectedItem, value))
                {
                    selectedItem = value;
                    // inform design manager that selected series changed
                    designer.NotificationService.OnDesignerActionSelectionChanged(designer, selectedItem);
                    InvalidateChart(ChartParts.AllAdornments);
                }
            }
        }

        /// <summary>
        /// Translates part flags into one screen region and asks the behavior service to repaint
        /// it.
        /// </summary>
        public void InvalidateChart(ChartParts whatParts)
        {
            designer.BehaviorService.Invalidate(GetChartGlyphsOutline(whatParts));
        }

        /// <summary>
        /// Unions the selection-frame-inflated bounds of each glyph whose flag is fully set in
        /// whatParts. Nothing yields a new empty Region.
        /// </summary>
        private Region GetChartGlyphsOutline(ChartParts whatParts)
        {
            if (whatParts == ChartParts.Nothing)
                return new Region();

            Region invalidRegion = null;
            // Reading ControlGlyph here can create and register the body glyph if it does not
            // exist yet.
            AddIfIncluded(ref invalidRegion, whatParts, ChartParts.ControlBody, ControlGlyph);
            AddIfIncluded(ref invalidRegion, whatParts, ChartParts.DataGlyph, dataAdorner.Glyphs[(int)DataAdornderGlyph.Values]);
            AddIfIncluded(ref invalidRegion, whatParts, ChartParts.SeriesGlyph, dataAdorner.Glyphs[(int)DataAdornderGlyph.Series]);
            AddIfIncluded(ref invalidRegion, whatParts, ChartParts.CategoriesGlyph, dataAdorner.Glyphs[(int)DataAdornderGlyph.Categories]);

            return invalidRegion;
        }

        /// <summary>
        /// Creates the region from the first matching glyph and unions later ones into it. The ref
        /// parameter lets the caller chain calls starting from null.
        /// </summary>
        static private void AddIfIncluded(ref Region invalidRegion, ChartParts requestedPart, ChartParts glyphPart, Glyph glyph)
        {
            if ((requestedPart & glyphPart) == glyphPart)
            {
                Rectangle glyphBounds = glyph.Bounds;
                // Inflated by the selection frame size so that frames drawn outside the glyph are
                // repainted as well.
                glyphBounds.Inflate(ControlBodyGlyph.SelectionFrameSize);
                if (invalidRegion == null)
                    invalidRegion = new Region(glyphBounds);
                else
                    invalidRegion.Union(glyphBounds);
            }
        }
        /// <summary>
        /// Changing the active part updates the selected-part glyph's target and repaints the whole
        /// chart area. Setting the same glyph again does nothing.
        /// </summary>
        private void SetActiveChartPart(ChartPartGlyph chartPartGlyph)
        {
            if (!ReferenceEquals(_activePartGlyph, chartPartGlyph))
            {
                _activePartGlyph = chartPartGlyph;
                if (selectedPartAdorner != null && selectedPartAdorner.Glyphs.Count > 0)
                {
                    ((SelectedPartGlyph)selectedPartAdorner.Glyphs[0]).SetSelectedPartGlyph(_activePartGlyph);
                }
                InvalidateChart(ChartParts.AllChart);
            }
        }

        /// <summary>
        /// Rebuilds the part glyphs and their descriptor components from the current number of
        /// value axes. Each value axis gets label, line and title glyphs with its index, followed
        /// by single X-axis, reference-line, title and legend glyphs.
        /// </summary>
        internal void CreateSelectablePartsGlyphs()
        {
            // The adorner's copy is cleared and old descriptors destroyed first, so components
            // from a previous build are not left in the host.
            chartPartsAdorner.Glyphs.Clear();
            DestroyPartsDescriptors();
            // The plot area glyph is created first but added last, after the parts drawn over it.
            var glyph = new ChartPartGlyph(this, ChartParts.PlotArea, typeof(PlotAreaDescriptor));
            int yAxesCount = designer.ReportItem.ChartValueAxes.Count;
            for (int i = 0; i < yAxesCount; i++)
            {
                chartPartsGlyphs.Add(new AxisLabelsGlyph(this, ChartParts.AxisYLabel, typeof(AxisLabelDescriptor), i));
                chartPartsGlyphs.Add(new AxisLineGlyph(this, ChartParts.AxisYLine, typeof(AxisLineDesciptor), i));
                chartPartsGlyphs.Add(new ChartPartGlyph(this, ChartParts.AxisYTitle, typeof(AxisTitleDescriptor), i));
            }
            chartPartsGlyphs.Add(new AxisLabelsGlyph(this, ChartParts.AxisXLabel, typeof(AxisLabelDescriptor)));
            chartPartsGlyphs.Add(new AxisLineGlyph(this, ChartParts.AxisXLine, typeof(AxisLineDesciptor)));
            chartPartsGlyphs.Add(new AxisLineGlyph(this, ChartParts.ReferenceLine, typeof(ReferenceLineDescriptor)));
            chartPartsGlyphs.Add(new ChartPartGlyph(this, ChartParts.AxisXTitle, typeof(AxisTitleDescriptor)));
            chartPartsGlyphs.Add(new ChartPartGlyph(this, ChartParts.ChartTitle, typeof(ChartTitleDescriptor)));
            chartPartsGlyphs.Add(new ChartPartGlyph(this, ChartParts.ChartLegend, typeof(LegendAreaDescriptor)));
            chartPartsGlyphs.Add(glyph);
            // The same glyph objects go into the adorner, which hit-tests them, and stay in
            // chartPartsGlyphs for bound updates and selection checks.
            chartPartsAdorner.Glyphs.AddRange(chartPartsGlyphs);
        }

        /// <summary>
        /// Each glyph reloads its rectangle from the design-time chart's current part areas.
        /// </summary>
        private void UpdatePartsGlyphsBounds()
        {
            foreach (ChartPartGlyph glyph in chartPartsGlyphs)
                glyph.UpdateBounds();
        }

        /// <summary>
        /// Renders the chart, then refreshes the part glyph bounds if a refresh was requested. The
        /// flag is cleared so later paints skip the lookup until it is set again.
        /// </summary>
        public void RenderChart(Graphics graphics, Rectangle bounds, Brush brush, ImageAttributes attributes)
        {
            designer.DesignTimeChart.Render(graphics, bounds, brush, attributes);
            if (UpdateGlypsBounds)
            {
                UpdatePartsGlyphsBounds();
                UpdateGlypsBounds = false;
            }
        }
        /// <summary>
        /// Request flag for a part-bounds refresh. It is set in the constructor and may be set
        /// again by other code when the layout changes.
        /// </summary>
        public bool UpdateGlypsBounds { get; set; }

        /// <summary>
        /// Destroys each glyph's host component, then empties the shared list, which
        /// SelectedPartGlyph also sees as empty.
        /// </summary>
        private void DestroyPartsDescriptors()
        {
            foreach (ChartPartGlyph glyph in chartPartsGlyphs)
                glyph.DestroyDescriptor();
            chartPartsGlyphs.Clear();
        }

        /// <summary>
        /// Makes the first glyph whose descriptor is selected in the selection service the active
        /// part, scanning in list order. With no match it clears the active part. Returns whether
        /// any part is selected.
        /// </summary>
        private bool IsChartPartSelected()
        {
            foreach (ChartPartGlyph glyph in chartPartsGlyphs)
            {
                if (glyph.PartDescriptor != null && designer.SelectionService.GetComponentSelected(glyph.PartDescriptor))
                {
                    SetActiveChartPart(glyph);
                    return true;
                }
            }
            SetActiveChartPart(null);
            return false;
        }

        /// <summary>
        /// Insert at index 0 happens for the parts adorner first and the selected-part adorner
        /// second, which leaves the selected-part adorner ahead of it in the list.
        /// </summary>
        private void AddSelectablePartsAdorner()
        {
            if (!designer.BehaviorService.Adorners.Contains(chartPartsAdorner))
                designer.BehaviorService.Adorners.Insert(0, chartPartsAdorner);
            if (!designer.BehaviorService.Adorners.Contains(selectedPartAdorner))
                designer.BehaviorService.Adorners.Insert(0, selectedPartAdorner);
        }

        /// <summary>
        /// Removes both part adorners if present. Calling it when they are already gone does
        /// nothing.
        /// </summary>
        private void RemoveSelectablePartsAdorners()
        {
            if (designer.BehaviorService.Adorners.Contains(chartPartsAdorner))
                designer.BehaviorService.Adorners.Remove(chartPartsAdorner);
            if (designer.BehaviorService.Adorners.Contains(selectedPartAdorner))
                designer.BehaviorService.Adorners.Remove(selectedPartAdorner);
        }

        /// <summary>
        /// Part type of the active part glyph, or Nothing when no part is selected.
        /// </summary>
        internal ChartParts ActivePartType
        {
            get
            {
                if (_activePartGlyph != null)
                    return _activePartGlyph.PartType;
                return ChartParts.Nothing;
            }
        }

        /// <summary>
        /// Called on every selection change. A selected chart gets the part adorners, and also the
        /// strips when the designer asks for them. When neither the chart nor one of its parts is
        /// selected, all adorners are removed.
        /// </summary>
        private void SelectionChangedCallback(object sender, EventArgs e)
        {
            // While the picker is visible none of the adorners are shown, so the picker is the
            // only thing to click.
            if (_showChartTypeSelector)
                return;
            bool showDataAdorner;
            bool chartSelected = designer.GetSelectionStatus(out showDataAdorner);
            if (chartSelected)
            {
                AddSelectablePartsAdorner();
                if (showDataAdorner)
                    AddDataAdorner();
            }
            // Always evaluated because it also updates the active part highlight, including
            // clearing it when the chart itself is selected.
            bool partSelected = IsChartPartSelected();
            if (!chartSelected && !partSelected)
            {
                RemoveDataAdorner();
                RemoveSelectablePartsAdorners();
            }
        }


        /// <summary>
        /// Draws the dashed frame with round handles around the active chart part and forwards hit
        /// tests to the part glyphs. Its Component is the active part's descriptor.
        /// </summary>
        private sealed class SelectedPartGlyph : Glyph
        {
            private readonly ChartUI _chartUI;
            private readonly GlyphCollection _chartPartsGlyphs;
            private ChartPartGlyph _chartPartGlyph;


            /// <summary>
            /// Handle radius in pixels. Handles are circles of twice this diameter centered on the
            /// frame corners.
            /// </summary>
            private const int CORNER_CIRCLE_RADIUS = 3;

            public SelectedPartGlyph(ChartUI chartUI, GlyphCollection chartPartsGlyphs)
                : base(chartUI.Behavior)
            {
                _chartUI = chartUI;
                _chartPartsGlyphs = chartPartsGlyphs;
            }

            public void SetSelectedPartGlyph(ChartPartGlyph chartPartGlyph)
            {
                _chartPartGlyph = chartPartGlyph;
            }


            public override Behavior Behavior => _chartUI.Behavior;

            /// <summary>
            /// A part glyph under the point wins, scanned in collection order, so clicks can move
            /// to another part. Otherwise the active part answers. Null when neither applies.
            /// </summary>
            override internal object GetObjectAtPoint(Point point)
            {
                foreach (Glyph glyph in _chartPartsGlyphs)
                {
                    if (glyph.GetHitTest(point) != null)
                        return glyph.GetObjectAtPoint(point);
                }
                if (_chartPartGlyph != null)
                {
                    return _chartPartGlyph.GetObjectAtPoint(point);
                }
                return null;
            }

            public override Rectangle Bounds
            {
                get
                {
                    if (_chartPartGlyph != null)
                        return _chartPartGlyph.Bounds;
                    return Rectangle.Empty;
                }
            }

            public override Cursor GetHitTest(Point point)
            {
                if (_chartPartGlyph != null)
                    return _chartPartGlyph.GetHitTest(point);
                return null;
            }

            /// <summary>
            /// Dashed edges stop a radius short of each corner so they do not run through the
            /// handles. An empty Bounds, meaning no active part, draws nothing.
            /// </summary>
            public override void Paint(PaintEventArgs pe)
            {
                if (Bounds == Rectangle.Empty)
                    return;

                int radius = CORNER_CIRCLE_RADIUS;
                // Handles are drawn from the top-left of their box, so moving back by the radius
                // centers them on the frame. Example: Bounds.X 10 gives a circle from x 7 to 13.
                float xPixPos = Bounds.X - radius;
                float yPixPos = Bounds.Y - radius;

                using (Brush brush = new SolidBrush(Color.Black))
                using (Pen pen = new Pen(brush))
                using (Pen dashPen = new Pen(brush))
                {
                    dashPen.DashStyle = DashStyle.Dash;
                    pe.Graphics.DrawLine(dashPen,
                    Bounds.X + radius,
                    Bounds.Y,
                    Bounds.X + Bounds.Width - radius,
                    Bounds.Y);

                    pe.Graphics.DrawLine(dashPen,
                        Bounds.X + radius,
                        Bounds.Y + Bounds.Height,
                        Bounds.X + Bounds.Width - radius,
                        Bounds.Y + Bounds.Height);

                    pe.Graphics.DrawLine(dashPen,
                        Bounds.X,
                        Bounds.Y + radius,
                        Bounds.X,
                        Bounds.Y + Bounds.Height - radius);
                    pe.Graphics.DrawLine(dashPen,
                        Bounds.X + Bounds.Width,
                        Bounds.Y + radius,
                        Bounds.X + Bounds.Width,
                        Bounds.Y + Bounds.Height - radius);

                    // For a frame narrower than two radii, such as a vertical axis line, handles
                    // go at the top and bottom middle. For one shorter than two radii, at the left
                    // and right middle. Otherwise one handle sits at each corner.
                    if (Bounds.Width < 2 * radius)
                    {
                        DrawCornerCircle(pe.Graphics, pen, xPixPos + Bounds.Width / 2, yPixPos);
                        DrawCornerCircle(pe.Graphics, pen, xPixPos + Bounds.Width / 2, yPixPos + Bounds.Height);
                    }
                    else if (Bounds.Height < 2 * radius)
                    {
                        DrawCornerCircle(pe.Graphics, pen, xPixPos, yPixPos + Bounds.Height / 2);
                        DrawCornerCircle(pe.Graphics, pen, xPixPos + Bounds.Width, yPixPos + Bounds.Height / 2);
                    }
                    else
                    {
                        DrawCornerCircle(pe.Graphics, pen, xPixPos, yPixPos);
                        DrawCornerCircle(pe.Graphics, pen, xPixPos + Bounds.Width, yPixPos);
                        DrawCornerCircle(pe.Graphics, pen, xPixPos, yPixPos + Bounds.Height);
                        DrawCornerCircle(pe.Graphics, pen, xPixPos + Bounds.Width, yPixPos + Bounds.Height);
                    }
                }
            }

            /// <summary>
            /// White fill first, then the outline, so the handle hides the chart beneath it.
            /// </summary>
            private static void DrawCornerCircle(Graphics graphics, Pen pen, float xPixPos, float yPixPos)
            {
                graphics.FillEllipse(Brushes.White, xPixPos, yPixPos, CORNER_CIRCLE_RADIUS * 2, CORNER_CIRCLE_RADIUS * 2);
                graphics.DrawEllipse(pen, xPixPos, yPixPos, CORNER_CIRCLE_RADIUS * 2, CORNER_CIRCLE_RADIUS * 2);
            }

            public override Control ComponentDesigner => _chartUI.designer;

            /// <summary>
            /// The selection service works with the part descriptor, not the chart, whenever a part
            /// is active.
            /// </summary>
            public override System.ComponentModel.IComponent Component
            {
                get
                {
                    if (_chartPartGlyph != null)
                        return _chartPartGlyph.PartDescriptor;
                    return null;
                }
            }

            public override Guid UIContext => CommandConstants.ChartUIContext;
        }

        /// <summary>
        /// Invisible hit area over one rendered chart part. It owns a descriptor component created
        /// in the designer host, and its click returns that descriptor so the part can be selected
        /// and edited on its own.
        /// </summary>
        private class ChartPartGlyph : Glyph
        {
            protected readonly ChartUI _chartUI;
            protected readonly ChartParts _partType;
            private ChartPartDescriptor _partDescriptor = null;
            private readonly Type _descriptorType;
            private readonly string _name;
            /// <summary>
            /// Index of the axis the part belongs to. It is zero for parts that occur once, and it
            /// forms the numeric suffix of both the component name and the part-map key.
            /// </summary>
            protected readonly int _numberGliph;
            /// <summary>
            /// Part rectangle relative to the chart's client area, already scaled. Empty until
            /// UpdateBounds finds the part.
            /// </summary>
            private Rectangle _bounds = Rectangle.Empty;

            public ChartPartGlyph(ChartUI chartUI, ChartParts partType, Type partDescriptorType, int numberGliph = 0)
                : base(chartUI.Behavior)
            {
                _numberGliph = numberGliph;
                _chartUI = chartUI;
                _partType = partType;
                _descriptorType = partDescriptorType;
                // Component name, e.g. Chart1_AxisYLabel_0 for the first value axis labels of a
                // chart named Chart1, so names stay unique per chart, part and axis.
                _name = chartUI.designer.ReportItem.Name + "_" + Enum.GetName(typeof(ChartParts), partType) + "_" + numberGliph.ToString();

                IDesignerHost host = _chartUI.designer.GetDesignerHost();
                if (host != null)
                {
                    // No descriptor is created when the designer has no host. PartDescriptor then
                    // stays null and IsChartPartSelected skips this glyph.
                    _partDescriptor = host.CreateComponent(_descriptorType, _name) as ChartPartDescriptor;
                    _partDescriptor.Initialize(_chartUI.designer, _partType, numberGliph);
                }
            }

            internal ChartParts PartType => _partType;

            public override Rectangle Bounds
            {
                get
                {
                    // An empty rectangle means the part was not found and is returned as is.
                    // Otherwise it is shifted by the client rectangle's origin.
                    if (_bounds == Rectangle.Empty)
                        return _bounds;
                    if (_chartUI.designer == null)
                        return Rectangle.Empty;

                    Rectangle r = Utils.GetClientRectangle(_chartUI.designer);

                    Rectangle result = new Rectangle(_bounds.Left, _bounds.Top, _bounds.Width, _bounds.Height);
                    result.X += r.X;
                    result.Y += r.Y;

                    return result;
                }
            }

            public override Cursor GetHitTest(Point point)
            {
                return !Bounds.Contains(point) ? null : Behavior.Cursor;
            }

            public override void Paint(PaintEventArgs pe)
            {
                // do nothing here
            }

            public override Control ComponentDesigner => _chartUI.designer;

            public override IComponent Component => _chartUI.designer.Component;

            /// <summary>
            /// Clicking the part yields its descriptor, not the chart, so the descriptor becomes
            /// the selected component.
            /// </summary>
            override internal object GetObjectAtPoint(Point point)
            {
                return PartDescriptor;
            }

            public ChartPartDescriptor PartDescriptor => _partDescriptor;

            /// <summary>
            /// Reads the part map of the last rendered design-time chart. The key omits the report
            /// item name: the first value-axis title is looked up as AxisYTitle_0. Any mismatch or
            /// non-rectangle shape leaves the bounds empty.
            /// </summary>
            public virtual void UpdateBounds()
            {
                // Reset first, so a part missing from this render stops being hit-testable.
                _bounds = Rectangle.Empty;
                if (_chartUI.designer == null || _chartUI.designer.DesignTimeChart == null)
                    return;
                var chartParts = _chartUI.designer.DesignTimeChart.GetChartParts();
                string reqiredPartName = Enum.GetName(typeof(ChartParts), _partType) + "_" + _numberGliph.ToString();
                ChartPartArea partArea;
                if (!chartParts.TryGetValue(reqiredPartName, out partArea))
                    return;
                if (partArea == null)
                    return;
                if (partArea.shape != ImageMapShape.Rectangle)
                    return;
                float[] coordinates = partArea.Coordinates;
                // Coordinates come as groups of left, top, right, bottom. A length that is not a
                // multiple of four is rejected as a whole.
                if (coordinates == null || coordinates.Length % 4 != 0)
                    return;

                RectangleF bounds = new RectangleF();
                for (int j = 0; j < coordinates.Length; j += 4)
                {
                    // Example: 10, 20, 110, 40 gives x 10, y 20, width 100, height 20. Several
                    // groups are merged into their enclosing rectangle.
                    RectangleF r = new RectangleF(coordinates[j], coordinates[j + 1], coordinates[j + 2] - coordinates[j], coordinates[j + 3] - coordinates[j + 1]);
                    bounds = bounds.IsEmpty ? r : RectangleF.Union(bounds, r);
                }
                // Scaled to the current zoom and rounded to whole pixels, which matches the
                // coordinates used for hit testing.
                _bounds = Rectangle.Round(_chartUI.designer.ConversionService.Scale(bounds));
            }
            /// <summary>
            /// Skipped when there is no descriptor, the designer is already disposed or no host is
            /// available. Otherwise the component is removed from the host and the reference
            /// cleared.
            /// </summary>
            public void DestroyDescriptor()
            {
                if (_partDescriptor == null || _chartUI.designer.IsDisposed)
                    return;
                IDesignerHost host = _chartUI.designer.GetDesignerHost();
                if (host == null)
                    return;
                host.DestroyComponent(_partDescriptor);
                _partDescriptor = null;
            }
        }

        /// <summary>
        /// Part glyph for axis and reference lines. It keeps two end points instead of a rectangle
        /// and accepts clicks only close to the line through them.
        /// </summary>
        private sealed class AxisLineGlyph : ChartPartGlyph
        {
            Point _firstEnd = Point.Empty;
            Point _secondEnd = Point.Empty;
            /// <summary>
            /// Maximum perpendicular distance, in pixels, at which a point still counts as on the
            /// line.
            /// </summary>
            private const float EPSILON = 2.0f;


            public AxisLineGlyph(ChartUI chartUI, ChartParts partType, Type partDescriptorType, int numberGliph = 0)
                : base(chartUI, partType, partDescriptorType, numberGliph)
            {
            }

            /// <summary>
            /// Box spanned by the two ends shifted into client coordinates. The ends are passed
            /// through Utils.ConvertToLTRB before Rectangle.FromLTRB builds the box.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (_chartUI.designer == null)
                        return Rectangle.Empty;
                    Rectangle clientRect = Utils.GetClientRectangle(_chartUI.designer);
                    Point firstEnd = new Point(this._firstEnd.X + clientRect.X, this._firstEnd.Y + clientRect.Y);
                    Point secondEnd = new Point(this._secondEnd.X + clientRect.X, this._secondEnd.Y + clientRect.Y);
                    Utils.ConvertToLTRB(ref firstEnd, ref secondEnd);
                    return Rectangle.FromLTRB(firstEnd.X, firstEnd.Y, secondEnd.X, secondEnd.Y);
                }
            }

            /// <summary>
            /// Points inside the box are tested against the line through both ends. Points outside
            /// the box never hit, so the ends bound the clickable segment.
            /// </summary>
            public override Cursor GetHitTest(Point point)
            {
                if (Bounds.Contains(point))
                {
                    if (_chartUI.designer == null)
                        return null;
                    Rectangle clientRect = Utils.GetClientRectangle(_chartUI.designer);
                    Point firstEnd = new Point(this._firstEnd.X + clientRect.X, this._firstEnd.Y + clientRect.Y);
                    Point secondEnd = new Point(this._secondEnd.X + clientRect.X, this._secondEnd.Y + clientRect.Y);
                    int lineX1 = firstEnd.X;
                    int lineY1 = firstEnd.Y;
                    int lineX2 = secondEnd.X;
                    int lineY2 = secondEnd.Y;
                    // Coefficients of the line A·x + B·y + C = 0 through both ends. Dividing A·x +
                    // B·y + C by sqrt(A² + B²) gives the signed distance of the point.
                    float divideA = lineY2 - lineY1;
                    float divideB = lineX1 - lineX2;
                    float divideC = lineY1 * lineX2 - lineX1 * lineY2;

                    double divideD = Math.Sqrt(divideA * divideA + divideB * divideB);
                    // Both ends coincide, so no line exists. Any point inside the box then counts
                    // as a hit.
                    if (divideD == 0)
                        return this.Behavior.Cursor;

                    // Example: ends (0,0) and (100,0) give A 0, B −100, C 0, divisor 100. The
                    // point (50,1) has distance −1, whose magnitude is under 2, so it hits.
                    float dist = (float)((divideA * point.X + divideB * point.Y + divideC) / divideD);
                    if (Math.Abs(dist) < AxisLineGlyph.EPSILON)
                        return this.Behavior.Cursor;
                }
                return null;
            }

            /// <summary>
            /// Same lookup and rectangle merge as the base class, but the result is kept as its
            /// top-left corner and its right-bottom corner.
            /// </summary>
            public override void UpdateBounds()
            {
                _firstEnd = Point.Empty;
                _secondEnd = Point.Empty;

                if (_chartUI.designer == null || _chartUI.designer.DesignTimeChart == null)
                    return;
                var chartParts = _chartUI.designer.DesignTimeChart.GetChartParts();
                string reqiredPartName = Enum.GetName(typeof(ChartParts), _partType) + "_" + _numberGliph.ToString();
                ChartPartArea partArea;
                if (!chartParts.TryGetValue(reqiredPartName, out partArea))
                    return;
                if (partArea == null)
                    return;
                if (partArea.shape != ImageMapShape.Rectangle)
                    return;
                float[] coordinates = partArea.Coordinates;
                if (coordinates == null || coordinates.Length % 4 != 0)
                    return;

                RectangleF bounds = new RectangleF();
                for (int j = 0; j < coordinates.Length; j += 4)
                {
                    RectangleF r = new RectangleF(coordinates[j], coordinates[j + 1], coordinates[j + 2] - coordinates[j], coordinates[j + 3] - coordinates[j + 1]);
                    bounds = bounds.IsEmpty ? r : RectangleF.Union(bounds, r);
                }
                var rectangle = Rectangle.Round(_chartUI.designer.ConversionService.Scale(bounds));
                _firstEnd = rectangle.Location;
                // The second end is stored from the rounded rectangle's Right and Bottom, and
                // Bounds and GetHitTest then treat it as a point. Keep that pairing in mind when
                // changing either side.
                _secondEnd = new Point(rectangle.Right, rectangle.Bottom);
            }
        }

        /// <summary>
        /// Part glyph for axis labels. It keeps one rectangle per label so that clicks in the gaps
        /// between labels do not select the axis.
        /// </summary>
        private sealed class AxisLabelsGlyph : ChartPartGlyph
        {
            /// <summary>
            /// Label rectangles relative to the client area, scaled and rounded, in the order of
            /// the part area's coordinate groups.
            /// </summary>
            readonly List<Rectangle> _labelsBounds = new List<Rectangle>();

            public AxisLabelsGlyph(ChartUI chartUI, ChartParts partType, Type partDescriptorType, int numberGliph = 0)
                : base(chartUI, partType, partDescriptorType, numberGliph)
            {
            }

            /// <summary>
            /// The frame is the union of the first and last label rectangles only.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    Rectangle[] adjustedBounds = GetAdjustedBounds();
                    return adjustedBounds.Length == 0
                        ? Rectangle.Empty
                        : Rectangle.Union(adjustedBounds[0], adjustedBounds[adjustedBounds.Length - 1]);
                }
            }

            /// <summary>
            /// Shifts each stored label rectangle by the client rectangle's origin, giving screen
            /// positions that match the other glyphs.
            /// </summary>
            private Rectangle[] GetAdjustedBounds()
            {
                if (_chartUI.designer == null)
                    return new Rectangle[0];
                Rectangle clientRect = Utils.GetClientRectangle(_chartUI.designer);
                var result = new Rectangle[_labelsBounds.Count];
                for (int i = 0; i < _labelsBounds.Count; i++)
                {
                    Rectangle labelBounds = _labelsBounds[i];
                    result[i] = new Rectangle(labelBounds.X + clientRect.X, labelBounds.Y + clientRect.Y, labelBounds.Width, labelBounds.Height);
                }
                return result;
            }

            /// <summary>
            /// Reads the label part's coordinate groups and stores each one as its own scaled,
            /// rounded rectangle rather than merging them.
            /// </summary>
            public override void UpdateBounds()
            {
                if (_chartUI.designer == null || _chartUI.designer.DesignTimeChart == null)
                    return;
                var chartParts = _chartUI.designer.DesignTimeChart.GetChartParts();
                string reqiredPartName = Enum.GetName(typeof(ChartParts), _partType) + "_" + _numberGliph.ToString();
                ChartPartArea partArea;
                if (!chartParts.TryGetValue(reqiredPartName, out partArea))
                    return;
                if (partArea == null)
                    return;
                if (partArea.shape != ImageMapShape.Rectangle)
                    return;
                float[] coordinates = partArea.Coordinates;
                if (coordinates == null || coordinates.Length % 4 != 0)
                    return;

                // The list is cleared only after the part has been found and validated.
                _labelsBounds.Clear();
                for (int j = 0; j < coordinates.Length; j += 4)
                {
                    RectangleF r = new RectangleF(coordinates[j], coordinates[j + 1], coordinates[j + 2] - coordinates[j], coordinates[j + 3] - coordinates[j + 1]);
                    _labelsBounds.Add(Rectangle.Round(_chartUI.designer.ConversionService.Scale(r)));
                }
            }

            /// <summary>
            /// A hit needs the point inside one of the individual label rectangles.
            /// </summary>
            public override Cursor GetHitTest(Point point)
            {
                foreach (Rectangle labelBounds in GetAdjustedBounds())
                {
                    if (labelBounds.Contains(point))
                        return Behavior.Cursor;
                }
                return null;
            }
        }
    }
}
