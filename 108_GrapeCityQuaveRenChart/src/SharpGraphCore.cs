/*
 * Holds a chart's object model (titles, legends, series, chart areas, backdrop, border) and turns
 * it into a tree of layout elements that a ChartRenderer draws. DrawContent and SgDrawContent go
 * through DrawCore, which rebuilds the model with BuildChartModel only while the property holder
 * is flagged dirty. BuildChartModel nests docked titles and legends, lays out the area grid, and
 * then groups each area's series into layers and legend entries. The counter m_id is passed to
 * every GetRenderElement and BuildRenderContext call and is raised by RefreshData and by palette
 * or UI option changes. The DataSource setter validates series bindings, saved credentials can
 * yield a cloned SQL command, and persistence runs through XML, with QuickSave and QuickLoad
 * writing it as a length-prefixed byte block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Exchange;
using GrapeCity.QuaveRen.Chart.Graphics;
using Microsoft.Data.SqlClient;

namespace GrapeCity.QuaveRen.Chart
{
  /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore"]/*' />
  public sealed class SharpGraphCore : ISharpGraph, ISupportInitialize, IDisposable
  {
    /// <summary>
    /// Holds every chart property plus the dirty and initializing flags; ResetContent replaces the
    /// whole holder, so references to the old collections stop being the chart's.
    /// </summary>
    private SharpGraphPropertyHolder m_shg;
    
    /// <summary>
    /// Backs ChartCustomBorderDrawer; m_abd below backs AreaCustomBorderDrawer, and setting either
    /// one flags the model dirty.
    /// </summary>
    private ICustomBorderDrawer m_bd;
    private ICustomBorderDrawer m_abd;
    /// <summary>
    /// The data source exactly as assigned; both DataSource getters may hand back a
    /// credential-merged substitute instead of this value.
    /// </summary>
    private object m_ds;

    /// <summary>
    /// A mutable struct field, so it is never null; its default has null strings, which IsEmpty
    /// counts as empty, and it is cleared whenever the data source changes and on Dispose.
    /// </summary>
    private DataSourceCredentials m_cr;
    private Func<CultureInfo> m_cultureInfoProvider;
    /// <summary>
    /// Backs HasPendingChanges; within this class it is only read and written through that
    /// property.
    /// </summary>
    private bool m_hasPendingChanges;

    public CultureInfo GetCultureInfo()
    {
      // With no provider set, falls back to the current thread's culture.
      return m_cultureInfoProvider != null ? m_cultureInfoProvider() : CultureInfo.CurrentCulture;
    }

    [Browsable(false)]
    public void SetCultureProvider(Func<CultureInfo> provider)
    {
      // Passing null restores the CurrentCulture fallback.
      m_cultureInfoProvider = provider;
    }

    /// <summary>
    /// One renderer is reused for every draw; DrawCore gives it a new Context on each call.
    /// </summary>
    private readonly Rendering.ChartRenderer m_eng = new Rendering.ChartRenderer();

    /// <summary>
    /// Starts at 1 and is raised by RefreshData and by real changes to UIOptions or ColorPalette,
    /// so later render-element requests carry a new stamp.
    /// </summary>
    private int m_id = 1;

    private readonly IDictionary<object, string> m_registeredComponents;

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.SharpGraphCore"]/*' />
    public SharpGraphCore()
    {
      // ResetContent does not touch m_registeredComponents, so it can run before the dictionary is
      // created.
      ResetContent();
      m_registeredComponents = new Dictionary<object, string>();
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.DataSourceDirect"]/*' />
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public object DataSourceDirect
    {
      get
      {
        // Returns a cloned command with the saved user and password when m_cr_fake_DataSource can
        // build one, otherwise the raw m_ds.
        return m_cr_fake_DataSource ?? m_ds;
      }
      set
      {
        // Compared by reference; unlike DataSource, this setter skips validation and RefreshData
        // and only drops the saved credentials.
        if (m_ds != value)
        {
          m_ds = value;
          m_cr.Clear();
        }
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GraphXmlNonSerializable]
    public IDictionary<object, string> RegisteredComponents
    {
      // The live dictionary is returned, so callers add and remove entries on it directly.
      get { return m_registeredComponents; }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.Dispose"]/*' />
    public void Dispose(bool disposing)
    {
      // With disposing false nothing is released.
      if (disposing)
      {
        m_registeredComponents.Clear();
        // Because m_cr is a non-readonly struct field, Clear changes the stored value in place.
        m_cr.Clear();
      }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.ResetContent"]/*' />
    public void ResetContent()
    {
      // A new holder bound to this chart, with fresh collections and defaults; the following
      // assignments go through the public setters into this new holder.
      m_shg = new SharpGraphPropertyHolder(this);
      m_shg.Titles = new TitlesCollection();
      Backdrop = new BackdropItem();
      Border = new Border();
      m_shg.Series = new SeriesCollection();
      m_shg.ChartAreas = new ChartAreasCollection();
      m_shg.Legends = new LegendsCollection();
      AutoRefresh = true;
      GridLayout = new GridLayout();
      // The UIOptions setter compares against the new holder's value, so m_id is raised only if
      // that value differs from None.
      UIOptions = UIOptions.None;
      DeviceMode = DeviceModes.None;
      ColorPalette = ColorPalette.Default;
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.RefreshData"]/*' />
    public void RefreshData()
    {
      // Raising m_id makes the next build ask every item for render elements under a new stamp.
      m_id++;
      // Each series is told its bound data is stale, and the holder is flagged dirty so the next
      // DrawCore rebuilds the model.
      foreach (Series s in Series)
        s.MarkBindDataDirty(false);
      ((IGraphItem)m_shg).IsDirty = true;
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.DrawContent"]/*' />
    public void DrawContent(Canvas canvas, Rectangle rectangle)
    {
      // No ImageMapTarget is set here, unlike SgDrawContent, so no hit regions are collected.
      Rendering.ChartRendererBase args = new Rendering.ProjectionRenderer(canvas);
      // The BlackWhite bit of DeviceMode selects the monochrome style resolver; without it the
      // resolver is null.
      args.Resolver = ((DeviceMode & DeviceModes.BlackWhite)!=0) ? new Rendering.MonochromeStyleResolver() : null;
      DrawCore(args, rectangle, DrawParts.Chart);
    }

    /// <summary>
    /// Sizes the renderer to the target, rebuilds the model if it is dirty, then draws the
    /// requested parts into the rectangle.
    /// </summary>
    private void DrawCore(Rendering.ChartRendererBase a, Rectangle b, DrawParts e)
    {
      // Both BarArea and Viewport take only the rectangle's width and height; the Viewport origin
      // is always 0,0, and b itself is passed on to DrawParts and DrawError.
      a.BarArea = new Bar(b.Width, b.Height, 100);
      a.Viewport = new Rectangle(0, 0, b.Width, b.Height);

      // The shared engine takes this call's renderer as its context before anything is built or
      // drawn.
      m_eng.Context = a;
      try
      {
        // The dirty flag is cleared only after BuildChartModel returns, so when the build throws
        // the flag stays set and the next draw tries again.
        if (((IGraphItem)m_shg).IsDirty)
        {
          BuildChartModel(m_eng);
          ((IGraphItem)m_shg).IsDirty = false;
        }
        m_eng.DrawParts(b, e);
      }
      catch (Exception ex)
      {
        // Any exception from building or drawing is drawn into the rectangle through DrawError
        // instead of reaching the caller.
        m_eng.DrawError(ex, b);
      }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public ImageMap SgDrawContent(Canvas canvas, Rectangle rectangle, DrawParts drawItems)
    {
      // The image map is filled only when drawItems includes DrawParts.Chart; otherwise an empty
      // map is returned.
      Rendering.ProjectionRenderer args = new Rendering.ProjectionRenderer(canvas);
      ImageMap im = new ImageMap();
      if ((drawItems & DrawParts.Chart) != 0)
        args.ImageMapTarget = im;

      args.Resolver = ((DeviceMode & DeviceModes.BlackWhite)!=0) ? new Rendering.MonochromeStyleResolver() : null;
      DrawCore(args, rectangle, drawItems);
      return im;
    }

    /// <summary>
    /// Builds the element tree in order: backdrop and frame, chart-level titles and legends, the
    /// area grid, then per-area series layers and legend entries.
    /// </summary>
    internal void BuildChartModel(Rendering.ChartRenderer a)
    {
      a.Painter.Border = (Rendering.BackdropElement)Backdrop.GetRenderElement(m_id);
      ((Rendering.ChartElement2)a.Painter).Frame = Border.GetCachedItem(m_id);

      // With no custom drawer, ChartStyle keeps whatever value it already has.
      if (ChartCustomBorderDrawer != null)
        a.Painter.ChartStyle = new Rendering.BorderDrawerAdapter(ChartCustomBorderDrawer);

      // Titles docked to the whole chart (DockArea null) are arranged first and return an inner
      // box; legends are nested inside that box, and the area grid fills the innermost one.
      Rendering.ChartElement2 ch = null;
      ArrangeDockedItems(Titles, null, a.Painter, out ch);
      ArrangeDockedItems(Legends, null, ch, out ch);
      ArrangeChartAreaGrid(ch);
      ArrangeInsideLegends(null, ch);

      // Series lists and legend entries are emptied before BuildSeriesForArea refills them, so
      // repeated builds do not pile up entries.
      foreach (ChartArea ca in ChartAreas)
        ((Rendering.PlotAreaLayout)ca.GetRenderElement(m_id)).SeriesList.Clear();

      // Each legend's LegendLayout is found by exact type among the children of its render
      // element.
      foreach (Legend l in Legends)
        ((Rendering.LegendLayout)FindChildOfType((object)l.GetRenderElement(m_id) as Rendering.ChartElement2, typeof (Rendering.LegendLayout))).Entries.Clear();

      foreach (ChartArea ca in ChartAreas)
        BuildSeriesForArea(ca);

      a.ChartReady = true;
    }

    /// <summary>
    /// Lays the chart areas out in a column-major grid of fixed-size cells, each cell wrapping its
    /// area with titles and legends docked to that area.
    /// </summary>
    internal void ArrangeChartAreaGrid(Rendering.ChartElement2 a)
    {
      // Collects areas whose visible series are all radial: the first loop adds each area holding
      // a visible radial series and the second removes each area that also holds a visible
      // non-radial one. For example, an area with only a Funnel stays in the list, while one with
      // a Doughnut and a Bar is removed.
      ArrayList o = new ArrayList();
      foreach (Series s in Series)
        if (s.Visible && s.ChartArea != null && IsRadialChartType(s.Type))
          if (!o.Contains(s.ChartArea))
            o.Add(s.ChartArea);

      foreach (Series s in Series)
        if (s.Visible && s.ChartArea != null && !IsRadialChartType(s.Type))
          if (o.Contains(s.ChartArea))
            o.Remove(s.ChartArea);

      // With no chart areas, the grid becomes a vertical stack of spacer, localized message title
      // and spacer.
      if (ChartAreas.Count == 0)
      {
        a.Items = new Rendering.ItemCollection(Rendering.ItemCollection.Orientation.Vertical);

        Rendering.TitleElement tt = new Rendering.TitleElement();
        tt.Text = Globalization.strings.LocalizedString379;
        tt.IsVertical = false;
        tt.Visible = true;
        tt.TextAlignment = Core.Objects.Alignment.Center;

        a.Items.Add(new Rendering.FixedSizeElement(), Rendering.ItemCollection.Alignment.Near);

        a.Items.Add(tt, Rendering.ItemCollection.Alignment.Near);

        a.Items.Add(new Rendering.FixedSizeElement(), Rendering.ItemCollection.Alignment.Near);

        return;
      }

      a.Items = new Rendering.ItemCollection(Rendering.ItemCollection.Orientation.Horizontal);

      // split area into columnar cells
      for (int i = 0; i < GridLayout.Columns; i++)
      {
        Rendering.ChartElement2 box = new Rendering.FixedSizeElement();
        Rendering.ItemCollection box_vLayouter = new Rendering.ItemCollection(Rendering.ItemCollection.Orientation.Vertical);
        box.Items = box_vLayouter;
        a.Items.Add(box, Rendering.ItemCollection.Alignment.Near);

        // split each column vertically

        for (int j = 0; j < GridLayout.Rows; j++)
        {
          Rendering.ChartElement2 cell = new Rendering.FixedSizeElement();
          // Column-major index: with 2 columns and 3 rows, column 1 row 0 gives 1*3+0 = 3. Cells
          // past ChartAreas.Count stay empty, and areas past Columns*Rows are never placed.
          int idx = i * GridLayout.Rows + j;
          if (idx < ChartAreas.Count)
          {
            ChartArea ca = ChartAreas[idx];

            cell.Items = new Rendering.ItemCollection(Rendering.ItemCollection.Orientation.Vertical);

            Rendering.ChartElement2 caEx = (Rendering.ChartElement2)ca.GetRenderElement(m_id);
            Rendering.PlotAreaLayout ca_e = caEx as Rendering.PlotAreaLayout;
            // Areas whose series are all radial skip normal layout; BuildSeriesForArea also uses
            // this flag to give all their series one shared z.
            ca_e.SkipLayout = o.Contains(ca);

            ChartType areaType;
            bool singleType = HasSingleChartType(ca, out areaType);
            // Only an area whose series are all Doughnut or all Doughnut3D uses outer bounds.
            ca_e.UseOuterBounds = singleType &&
              (areaType == ChartType.Doughnut ||
               areaType == ChartType.Doughnut3D);
            if (singleType && IsRadialChartType(areaType))
            {
              // Doughnut areas get a bar width ratio of 0 and the other radial types 1.
              ca_e.BarWidthRatio = ca_e.UseOuterBounds ? 0 : 1;

              // ViewScaleX is negated when its sign matches that of VerticalRotation: with scale 1
              // and rotation 30 it becomes -1, and with rotation -30 it stays 1. Once flipped, the
              // signs differ, so a later build with the same rotation leaves it alone.
              if (Math.Sign(ca_e.ViewScaleX) == Math.Sign(ca.Projection.VerticalRotation))
                ca_e.ViewScaleX *= -1f;
            }

            // Wrapper for this cell's area-docked titles and legends; ArrangeDockedItems returns
            // the inner box where the area itself must go.
            Rendering.ChartElement2 ti_le = new Rendering.ChartElement2();

            Rendering.ChartElement2 parent;
            ArrangeDockedItems(Titles, ca, ti_le, out parent);
            ArrangeDockedItems(Legends, ca, parent, out parent);
            // When nothing is docked to the area, ArrangeDockedItems returns ti_le itself, and
            // with no inside legend the area element goes straight into the cell.
            if (ti_le == parent && !HasInsideLegendForArea(ca))
              cell.Items.Add(caEx, Rendering.ItemCollection.Alignment.Near);
            else
            {

              // The innermost box gets a fresh vertical collection holding the area element, and
              // the whole ti_le wrapper goes into the cell.
              parent.Items = new Rendering.ItemCollection(Rendering.ItemCollection.Orientation.Vertical);
              parent.Items.Add(caEx, Rendering.ItemCollection.Alignment.Near);
              cell.Items.Add(ti_le, Rendering.ItemCollection.Alignment.Near);
            }

            // Inside legends need parent.Items, which the else branch has just created; in the
            // direct branch there are no inside legends, so nothing is added.
            ArrangeInsideLegends(ca, parent);

          }

          // Every cell is added, including empty ones, so each column keeps the full row count.
          box_vLayouter.Add(cell, Rendering.ItemCollection.Alignment.Near);

        }

      }

    }

    /// <summary>
    /// Configures a legend's LayoutGrid and, for legends not docked inside an area, wraps it with
    /// spacers. sh selects row layout; explicit Columns wins over Rows, and if neither is set the
    /// layout is 2 rows in row mode or 2 columns otherwise.
    /// </summary>
    internal Rendering.IAxis CreateDockedLegendContainer(Legend l, Rendering.ChartElement2 d, bool sh)
    {
      Rendering.LegendLayout a = FindChildOfType(d, typeof (Rendering.LegendLayout)) as Rendering.LegendLayout;
      a.IsRowLayout = sh;
      if (l.GridLayout.Columns>0)
      {
        a.Columns = l.GridLayout.Columns;
        a.Rows = 0;
      }
      else if (l.GridLayout.Rows>0)
      {
        a.Rows = l.GridLayout.Rows;
        a.Columns = 0;
      }
      else
      {
        a.Rows = a.IsRowLayout ? 2 : 0;
        a.Columns = a.IsRowLayout ? 0 : 2;
      }

      // Inside legends are placed by ArrangeInsideLegends with their own alignment, so they get no
      // spacer wrapper.
      if (l.DockInsideArea)
        return d;

      // Orientation value 1 is used in row layout and 0 otherwise. A 50-unit spacer goes before
      // the legend unless it is top-aligned and after it unless it is bottom-aligned, so TopLeft
      // gets only the trailing spacer and a centered legend gets both.
      Rendering.ChartElement2 k = new Rendering.ChartElement2();
      k.Items = new Rendering.ItemCollection((Rendering.ItemCollection.Orientation)(sh ? 1 : 0));

      if (l.Alignment != Alignment.TopRight &&
          l.Alignment != Alignment.TopLeft)
        k.Items.Add(new Rendering.FixedSizeElement(50), Rendering.ItemCollection.Alignment.Near);

      k.Items.Add(d, Rendering.ItemCollection.Alignment.Near);

      if (l.Alignment != Alignment.BottomRight &&
          l.Alignment != Alignment.BottomLeft)
        k.Items.Add(new Rendering.FixedSizeElement(50), Rendering.ItemCollection.Alignment.Near);

      // The wrapper takes the legend's visibility, so a hidden legend also hides its spacers.
      k.Visible = l.Visible;
      return k;
    }

    internal bool HasInsideLegendForArea(ChartArea a)
    {
      foreach (Legend l in Legends)
        if (l.DockInsideArea && (object)l.DockArea == (object)a)
          return true;
      return false;
    }

    internal void ArrangeInsideLegends(ChartArea a, Rendering.ChartElement2 b)
    {
      foreach (Legend l in Legends)
        if (l.DockInsideArea && (object)l.DockArea == (object)a)
        {
          Rendering.IAxis x = (Rendering.IAxis)l.GetRenderElement(m_id);
          IDockable dockable = l;
          x = CreateDockedLegendContainer(l, x as Rendering.ChartElement2,
            dockable.Docking == 0 ||
            dockable.Docking == DockType.Bottom);
          b.Items.AddAligned(x as Rendering.ChartElement2, new Rendering.AlignmentPlacement((Core.Objects.Alignment)l.Alignment, l.MarginX, l.MarginY));

        }
    }

    /// <summary>
    /// Nests docked items around a content box. Items whose DockArea differs from b, and inside
    /// legends, are skipped. Consecutive items with the same orientation share one box; when the
    /// orientation changes, the box is closed by inserting a fresh empty element in the middle
    /// slot, which becomes the next box. f is the innermost box, or d itself with null Items when
    /// nothing matched.
    /// </summary>
    internal void ArrangeDockedItems(ICollection a, ChartArea b, Rendering.ChartElement2 d, out Rendering.ChartElement2 f)
    {
      // -1 matches no real orientation, so the first accepted item always opens a box.
      Rendering.ItemCollection.Orientation hLayouter = (Rendering.ItemCollection.Orientation)(-1);
      Rendering.ChartElement2 box = d;
      // Any children d already had are dropped here.
      box.Items = null;


      ArrayList boxList = new ArrayList();
      Hashtable boxAsInt = new Hashtable();

      foreach (IDockable l in a)
      {
        if ((object)l.DockArea != (object)b)
          continue;


        if ((object)l is Legend && ((Legend)l).DockInsideArea)
          continue;

        // Orientation value 0 is used for the zero DockType value and Bottom, and 1 for every
        // other docking.
        Rendering.ItemCollection.Orientation hLayouter_n = (Rendering.ItemCollection.Orientation)(((l.Docking == 0 || l.Docking == DockType.Bottom) ? 0 : 1));
        Rendering.IAxis ex = (Rendering.IAxis)(l as DrawCustomizableItem).GetRenderElement(m_id);
        if (ex is Rendering.TitleElement)
          ((Rendering.TitleElement)ex).IsVertical = hLayouter_n == Rendering.ItemCollection.Orientation.Horizontal;
        else if (l is Legend)
          ex = CreateDockedLegendContainer(l as Legend, ex as Rendering.ChartElement2, hLayouter_n == Rendering.ItemCollection.Orientation.Vertical);

        if (hLayouter != hLayouter_n)
        {
          if (box.Items != null)
          {
            Rendering.ChartElement2 ni = new Rendering.ChartElement2();
            boxList.Add(ni);
            // boxAsInt maps each element to slot 0 (before), 1 (middle) or 2 (after); the middle
            // is always the new inner box.
            boxAsInt[ni] = 1;

            AddItemsByAlignment(box.Items, boxList, boxAsInt);
            boxList.Clear();
            boxAsInt.Clear();

            box = ni;
          }

          box.Items = new Rendering.ItemCollection(hLayouter_n);
          hLayouter = hLayouter_n;

        }

        boxList.Add(ex);
        // Items with the zero DockType value or Left go before the middle box and all others after
        // it, keeping their order within each side.
        boxAsInt[ex] = (l.Docking == 0 || l.Docking == DockType.Left) ? 0 : 2;
      }

      // Closes the last open box the same way, so f is always a new, empty inner element unless no
      // item matched.
      if (box.Items != null)
      {
        Rendering.ChartElement2 ni = new Rendering.ChartElement2();
        boxList.Add(ni);
        boxAsInt[ni] = 1;

        AddItemsByAlignment(box.Items, boxList, boxAsInt);
        boxList.Clear();
        boxAsInt.Clear();

        box = ni;
      }

      f = box;
    }

    /// <summary>
    /// Groups an area's visible series into shared layers, feeds axis labels and annotations,
    /// merges anti-alias modes, sorts the layers, and then adds each layer item to its series'
    /// legend.
    /// </summary>
    internal void BuildSeriesForArea(ChartArea a)
    {
      Rendering.PlotAreaLayout ca = (Rendering.PlotAreaLayout)a.GetRenderElement(m_id);
      Hashtable hs = new Hashtable();

      // axes can have one or none backdrops
      // since all series share them, we have to clean them
      ChartType areaType;
      bool singleType = HasSingleChartType(a, out areaType);
      // The area's X category axis loses its label source so the first series below can supply a
      // new one.
      Rendering.AxisLabelLayout sampleAxis = ca.XCategoryAxis as Rendering.AxisLabelLayout;
      if (sampleAxis != null && sampleAxis.LabelSource != null)
        sampleAxis.LabelSource = null;

      // XOR flips the configured swap for horizontal areas: SwapAxesDirection true with only
      // HorizontalBar series gives false.
      a.ApplySwapAxes(a.SwapAxesDirection ^ IsHorizontalArea(a));

      for (int i = 0; i < Series.Count; ++i)
      {
        Series s = Series[i];

        // Hidden series are marked clean but get no layer or legend entry.
        if (!s.Visible)
        {
          ((IGraphItem)s).IsDirty = false;
          continue;
        }

        if ((object)s.ChartArea != (object)a)
          continue;

        ChartType type = s.Type;
        // In mixed-type areas, horizontal bars are grouped as their vertical counterparts.
        if (!singleType)
        {
          if (type == ChartType.HorizontalBar)
            type = ChartType.Bar2D;
          else if (type == ChartType.HorizontalBar3D)
            type = ChartType.Bar3D;
        }

        // All series in a skip-layout area share z 0.5, so they group by axes and type only.
        float z = ca.SkipLayout ? 0.5f : s.ZOrder;

        // can join series into a common list?

        SeriesGroupKey joinSer = new SeriesGroupKey(
          s.AxisX, s.AxisY, type, z
          );
        // Series with the same X axis, Y axis, grouping type and z share one layer; ClusteredBar
        // series always get a layer of their own.
        Rendering.SeriesLayer cSer = (Rendering.SeriesLayer)hs[joinSer];

        if (cSer == null || s.Type == ChartType.ClusteredBar)
        {
          // no parallel series; add us to the list
          cSer = s.CreateLayoutItem(this, m_id, a.SeriesLine);
          // The layer records the z that was used for grouping.
          cSer.Position = z;

          ca.SeriesList.Add(cSer);
          hs[joinSer] = cSer;
        }

        s.AttachLayer(cSer);

        if (s.Annotations != null)
        {
          // The first annotated series in a layer supplies the label painter, and later ones
          // append their annotation items to it.
          Rendering.AnnotationLayer l = s.Annotations.BuildLayer(m_id);
          if (l != null)
          {
            if (cSer.labelPainter == null)
              cSer.labelPainter = l;
            else
              cSer.labelPainter.Items.AddRange(l.Items.ToArray());
          }
        }

        Rendering.LegendItem3 ser = s.BuildRenderContext(m_id, i, cSer);

        cSer.Series.Add(ser);

        Rendering.AxisLabelLayout sAx = s.AxisX.GetRenderElement(m_id) as Rendering.AxisLabelLayout;
        // A series' X axis takes its labels from the first series that reaches it while its label
        // source is empty.
        if (sAx != null && sAx.LabelSource == null)
          sAx.LabelSource = ser.Labels;

        // Graphics joined with Text becomes Both; otherwise the layer takes the larger of the two
        // enum values.
        if (((Rendering.SeriesLayerBase)cSer).AntiAliasMode == AntiAliasMode.Graphics &&
            s.AntiAliasMode == AntiAliasMode.Text)
          ((Rendering.SeriesLayerBase)cSer).AntiAliasMode = AntiAliasMode.Both;

        else if (s.AntiAliasMode > ((Rendering.SeriesLayerBase)cSer).AntiAliasMode)
          ((Rendering.SeriesLayerBase)cSer).AntiAliasMode = s.AntiAliasMode;

      }

      ca.SeriesList.Sort();

      // Finds each layer item's series by rebuilding every series' context for that layer and
      // comparing references, which costs items times series calls; a match needs
      // BuildRenderContext to return the same object it gave for that stamp, index and layer.
      for (int k = 0; k < ca.SeriesList.Count; ++k)
      {
        Rendering.SeriesLayer q = ca.SeriesList.GetAt(k);
        foreach (Rendering.LegendItem3 ser in q.Renderer.GetItems())
        {
          Series seri = null;
          bool found = false;
          for (int n = 0; n < Series.Count; ++n)
          {
            seri = Series[n];
            Rendering.LegendItem3 ef = seri.BuildRenderContext(m_id, n, q);
            if ((object)ser == (object)ef)
            {
              found = true;
              break;
            }

          }

          // found guards this, because seri is left at the last series when no match occurs.
          if (found && seri.Legend != null)
            ((Rendering.LegendLayout)FindChildOfType((object)seri.Legend.GetRenderElement(m_id) as Rendering.ChartElement2, typeof (Rendering.LegendLayout))).Entries.Add(ser);

        }

      }
    }

    /// <summary>
    /// Three passes add slot 0, then slot 1, then slot 2 items, keeping insertion order within a
    /// slot; every element in b must have an entry in e for the cast to succeed.
    /// </summary>
    internal void AddItemsByAlignment(Rendering.ItemCollection a, ArrayList b, Hashtable e)
    {
      for (int i = 0; i < 3; ++i)   // 0-left/front, 1-middle, 2-right/back
        foreach (Rendering.ChartElement2 q in b)
          if ((int)e[q] == i)
            a.Add(q, Rendering.ItemCollection.Alignment.Near);
    }

    /// <summary>
    /// Returns the first child whose runtime type equals b exactly, so subclasses do not match;
    /// returns null when there are no items or no match.
    /// </summary>
    internal object FindChildOfType(Rendering.ChartElement2 a, Type b)
    {
      if (a.Items == null)
        return null;

      foreach (object o in a.Items.Children)
        if (o.GetType() == b)
          return o;

      return null;
    }

    /// <summary>
    /// An area counts as horizontal only when all its visible series share one type: HorizontalBar,
    /// HorizontalBar3D, Gantt or Gantt3D.
    /// </summary>
    private bool IsHorizontalArea(ChartArea a)
    {
      ChartType type;
      return HasSingleChartType(a, out type) &&
        (type == ChartType.HorizontalBar ||
         type == ChartType.HorizontalBar3D ||
         type == ChartType.Gantt ||
         type == ChartType.Gantt3D);
    }

    /// <summary>
    /// Returns false at the first visible series in the area whose type differs, with b set to the
    /// first type seen, so Bar then Line gives false and Bar. An area with no visible series
    /// returns true with b equal to (ChartType)(-1).
    /// </summary>
    private bool HasSingleChartType(ChartArea a, out ChartType b)
    {
      bool noRepeats = true;
      ChartType type = (ChartType)(-1);
      for (int i = 0; i < Series.Count; ++i)
      {
        Series s = Series[i];
        if (s.Visible && (object)s.ChartArea == (object)a)
        {
          if ((int)type < 0)
            type = s.Type;
          else if (type != s.Type)
          {
            noRepeats = false;
            break;
          }

        }

      }

      b = type;
      return noRepeats;
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.Backdrop"]/*' />
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(BackdropItem), "(Default)")]
    public BackdropItem Backdrop 
    { 
      get { return m_shg.Backdrop; } 
      set { m_shg.Backdrop = value; }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.Border"]/*' />
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(Border), "(Default)")]
    public Border Border 
    { 
      get { return m_shg.Border; } 
      set { m_shg.Border = value; }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.Titles"]/*' />
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TitlesCollection Titles
    {
        get { return m_shg.Titles; }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.Series"]/*' />
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public SeriesCollection Series
    {
        get { return m_shg.Series; }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.DataSource"]/*' />
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue((string)null)]
    [TypeConverter(typeof (DataSourceConverter))]
    [GraphXmlNonSerializable]
    public object DataSource
    {
      get
      {
        return m_cr_fake_DataSource ?? m_ds;
      }
      set
      {
        // Compared by reference. Outside initialization the new value is checked first, then
        // assigned and each series validated; an ArgumentException restores the previous source
        // and is rethrown, while other exception types propagate with the new value kept.
        if (m_ds != value)
        {
          if (!m_shg.IsInitializing)          // not initializing?
          {
            BindingUtil.CheckDataSource(value);
            object curr = m_ds;
            try
            {
              m_ds = value;

              // throw on exception
              foreach (Series s in Series)
                s.CheckPropertiesValidity();
            }
            catch (ArgumentException ae)
            {
              m_ds = curr;
              throw ae;
            }

            // Tooltip and marker-label formats that fail validation are replaced by a resource
            // format instead of throwing.
            foreach (Series s in Series)
            {
              if (s.Tooltip != null)
              {
                try
                {
                  s.Tooltip.CheckPropertiesValidity();
                }
                catch (ArgumentException) // silent fix
                {
                  s.Tooltip.Format = Rendering.ResourceStrings.GetString(32320);
                }
              }
              if (s.Marker != null && s.Marker.Label != null)
              {
                try
                {
                  s.Marker.Label.CheckPropertiesValidity();
                }
                catch (ArgumentException) // silent fix
                {
                  s.Marker.Label.Format = Rendering.ResourceStrings.GetString(32320);
                }
              }
            }
          }
          else
          {
            // During BeginInit/EndInit, the value is stored without any checks.
            m_ds = value;
          }
          // Both branches refresh data and drop the saved credentials, so credentials must be
          // saved after the data source is set.
          RefreshData();
          m_cr.Clear();
        }
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SaveCredentials(string username, string password)
    {
      // Replaces both values at once; a later DataSource or DataSourceDirect change clears them.
      m_cr = new DataSourceCredentials(username, password);
    }

    private struct DataSourceCredentials
    {
      public string UserName{get; private set;}
      public string Password{get; private set;}

      public DataSourceCredentials(string username, string password):this()
      {
        UserName = username;
        Password = password;
      }

      public bool IsEmpty
      {
        get
        {
          // Empty only when both the user name and the password are null or empty.
          return String.IsNullOrEmpty(UserName) && String.IsNullOrEmpty(Password);
        }
      }

      public void Clear()
      {
        UserName = String.Empty;
        Password = String.Empty;
      }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.ChartAreas"]/*' />
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ChartAreasCollection ChartAreas
    {
        get { return m_shg.ChartAreas; }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.GridLayout"]/*' />
    [DefaultValue(typeof(GridLayout), "1; 1")]
    public GridLayout GridLayout 
    {
      get { return m_shg.GridLayout; }
      set { m_shg.GridLayout = value; }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.Legends"]/*' />
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public LegendsCollection Legends
    {
        get { return m_shg.Legends; }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.AutoRefresh"]/*' />
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(true)]
    public Boolean AutoRefresh 
    { 
      get { return m_shg.AutoRefresh; } 
      set { m_shg.AutoRefresh = value; }
    }
    
    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.UIOptions"]/*' />
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(UIOptions.None)]
    public UIOptions UIOptions 
    { 
      get { return m_shg.UIOptions; } 
      set
      {
        // m_id is raised only when the value really changes.
        if (m_shg.UIOptions != value)
          m_id++;
        m_shg.UIOptions = value;
      }
    }
    
    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.DeviceMode"]/*' />
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(DeviceModes.None)]
    public DeviceModes DeviceMode 
    { 
      get { return m_shg.DeviceMode; } 
      set { m_shg.DeviceMode = value; }
    }
    
    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.ChartCustomBorderDrawer"]/*' />
    [Browsable(false)]
    [DefaultValue((string)null)]
    [GraphXmlNonSerializable]
    public ICustomBorderDrawer ChartCustomBorderDrawer
    {
      get { return m_bd; }
      set
      {
        ((IGraphItem)m_shg).IsDirty = true;
        m_bd = value;
      }
    }
    
    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.AreaCustomBorderDrawer"]/*' />
    [Browsable(false)]
    [DefaultValue((string)null)]
    [GraphXmlNonSerializable]
    public ICustomBorderDrawer AreaCustomBorderDrawer
    {
      get { return m_abd; }
      set
      {
        ((IGraphItem)m_shg).IsDirty = true;
        m_abd = value;
      }
    }
    
    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.ColorPalette"]/*' />
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(ColorPalette), "Default")]
    [TypeConverter(typeof(ColorPaletteTypeConverter))]
    public ColorPalette ColorPalette 
    { 
      get { return m_shg.ColorPalette; } 
      set
      {
        // Like UIOptions, m_id moves only on a real change.
        if (m_shg.ColorPalette != value)
          m_id++;
        m_shg.ColorPalette = value;
      }
    } 

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.IsDesignMode"]/*' />
    [Browsable(false)]
    public bool IsDesignMode 
    { 
      get { return m_shg.IsDesignMode; } 
      set { m_shg.IsDesignMode = value; } 
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.WriteXml"]/*' />
    public void WriteXml(XmlElement controlNode)
    {
      Persistence.ToXml(this, controlNode, true);
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.ReadXml"]/*' />
    public void ReadXml(XmlElement controlNode)
    {
      Persistence.FromXml(this, controlNode);
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.QuickSave"]/*' />
    public void QuickSave(BinaryWriter binWriter)
    {
      // Serialize the chart into the save file
      XmlDocument xmlDoc = new XmlDocument();
      // The root element's name comes from a resource string, and QuickLoad reads back whatever
      // element is first.
      XmlElement chartNode = xmlDoc.CreateElement(Rendering.ResourceStrings.GetString(32376));
      xmlDoc.AppendChild(chartNode);

      Persistence.ToXml(this, chartNode, true);

      // Save to a memory stream
      System.IO.MemoryStream mem = new System.IO.MemoryStream();
      xmlDoc.Save(mem);
      // GetBuffer returns the stream's whole backing array, which can be longer than the data, so
      // only Length bytes are written after a 32-bit length prefix.
      byte[] bitBuf = mem.GetBuffer();
      int iBufLen = (int)mem.Length;

      // Save the length of the buffer and the buffer
      binWriter.Write(iBufLen);
      binWriter.Write(bitBuf, 0, iBufLen);
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.QuickLoad"]/*' />
    public void QuickLoad(BinaryReader binReader)
    {
      XmlDocument xmlDoc = new XmlDocument();
      // With a null resolver, external references in the loaded XML are not resolved.
      xmlDoc.XmlResolver = null;

      // Get the length of the data buffer
      int iBufLen = binReader.ReadInt32();

      // Load the xml document from a memory stream
      System.IO.MemoryStream mem = new System.IO.MemoryStream(binReader.ReadBytes(iBufLen));
      xmlDoc.Load(mem);
      XmlElement chartNode = xmlDoc.FirstChild as XmlElement;

      // Desrialize the chart now
      Persistence.FromXml(this, chartNode);
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.ClearInvalidBindings"]/*' />
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ClearInvalidBindings()
    {
      // Series whose bindings fail are reset to no value members, and tooltip and label formats
      // that fail get a resource default, so an ArgumentException never escapes.
      foreach (Series s in Series)
      {
        try
        {
          s.BindDataMembers(this, 0);
        }
        catch (ArgumentException) // silent fix
        {
          s.ResetValueMembers();
        }

        if (s.Tooltip != null)
        {
          try
          {
            s.Tooltip.CheckPropertiesValidity();
          }
          catch (ArgumentException) // silent fix
          {
            s.Tooltip.Format = Rendering.ResourceStrings.GetString(32373);
          }
        }
        if (s.Marker != null && s.Marker.Label != null)
        {
          try
          {
            s.Marker.Label.CheckPropertiesValidity();
          }
          catch (ArgumentException) // silent fix
          {
            s.Marker.Label.Format = Rendering.ResourceStrings.GetString(32373);
          }
        }
      }

    }

    internal bool HasPendingChanges
    {
      get { return m_hasPendingChanges; }
      set {m_hasPendingChanges = value;}
    }

    // uses the saved user name and password for a SQL command data source
    object m_cr_fake_DataSource 
    {

      // Only when m_ds is a SqlCommand with a connection and credentials are saved, parses its
      // connection string, overrides the user and password, and returns a clone on a new
      // SqlConnection. Each read builds a new clone and connection, and m_ds stays untouched;
      // otherwise null makes the getters fall back to m_ds.
      get
      {
        SqlCommand con = m_ds as SqlCommand;
        if (con != null && con.Connection != null && !m_cr.IsEmpty)
        {
          SqlConnectionStringBuilder un = new SqlConnectionStringBuilder(
            con.Connection.ConnectionString);
          un.UserID = m_cr.UserName;
          un.Password = m_cr.Password;

          SqlCommand cmd = con.Clone();
          cmd.Connection = new SqlConnection(un.ConnectionString);
          return cmd;
        }

        return null;
      }

    }


    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.IsDirty"]/*' />
    public bool IsDirty
    {
      get { return ((IGraphItem)m_shg).IsDirty; }
      set { ((IGraphItem)m_shg).IsDirty = value; }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.SetDirtyFired"]/*' />
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public event EventHandler SetDirtyFired;

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.SetDirty"]/*' />
    public void SetDirty(bool f)
    {
      // Raises SetDirtyFired only when f is true and never changes the dirty flag itself.
      if (f && SetDirtyFired != null)
        SetDirtyFired(this, EventArgs.Empty);
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.BeginInit"]/*' />
    public void BeginInit()
    {
      // While set, the DataSource setter skips validation.
      m_shg.IsInitializing = true;
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.EndInit"]/*' />
    public void EndInit()
    {
      // Flagging dirty makes the next draw rebuild from the properties loaded during
      // initialization.
      m_shg.IsInitializing = false;
      ((IGraphItem)m_shg).IsDirty = true;
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.FixReferences"]/*' />
    public void FixReferences()
    {
      // Any legend, title, series, axis or wall reference to an object not in its owning
      // collection is replaced by whatever that collection's name indexer returns for the same
      // name.
      foreach (Legend l in Legends)
      {
        if (l.DockArea != null &&
            !ChartAreas.Contains(l.DockArea))
        {
          l.DockArea = ChartAreas[l.DockArea.Name];
        }
      }

      foreach (Title t in Titles)
      {
        if (t.DockArea != null &&
            !ChartAreas.Contains(t.DockArea))
        {
          t.DockArea = ChartAreas[t.DockArea.Name];
        }
      }

      foreach (Series s in Series)
      {
        if (s.ChartArea != null &&
            !ChartAreas.Contains(s.ChartArea))
        {
          // The old axes are kept before the area is reassigned, so they can be looked up by name
          // in the new area; if no area is found, both axes become null.
          AxisBase ox = s.AxisX;
          AxisBase oy = s.AxisY;
          s.ChartArea = ChartAreas[s.ChartArea.Name];
          if (s.ChartArea != null)
          {
            if (!s.ChartArea.Axes.Contains(ox))
              s.AxisX = s.ChartArea.Axes[ox.Name];

            if (!s.ChartArea.Axes.Contains(oy))
              s.AxisY = s.ChartArea.Axes[oy.Name];
          }
          else
            s.AxisY = s.AxisX = null;
        }

        if (s.Legend != null &&
            !Legends.Contains(s.Legend))
        {
          s.Legend = Legends[s.Legend.Name];
        }
      }

      foreach (ChartArea ca in ChartAreas)
      {
        foreach (WallRange wr in ca.WallRanges)
        {
          AxisBase ax = wr.PrimaryAxis;
          if (wr.PrimaryAxis != null &&
              !ca.Axes.Contains(ax))
          {
            wr.PrimaryAxis = ca.Axes[ax.Name];
          }

          // remove unused wall adjacentAxis
          int adx = wr.AdjacentAxes.Count;

          // Walking backwards lets RemoveAt drop an entry without shifting the ones still to
          // visit.
          while (--adx >= 0)
          {
            ax = wr.AdjacentAxes[adx];
            if (!ca.Axes.Contains(ax))
            {
              if (ca.Axes[ax.Name] != null)
              {
                wr.AdjacentAxes[adx] = ca.Axes[ax.Name];
              }
              else
              {
                wr.AdjacentAxes.RemoveAt(adx);
              }
            }
          }
        }
      }
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.TransferToCore"]/*' />
    public void TransferToCore(object engine)
    {
      // Uses the given object if it is a ChartRenderer, otherwise the internal engine; unlike
      // DrawCore, it leaves the dirty flag unchanged.
      BuildChartModel((engine as Rendering.ChartRenderer) ?? m_eng);
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.Invalidate"]/*' />
    public void Invalidate()
    {
      // Raises the event unconditionally, unlike SetDirty(false).
      if (SetDirtyFired!=null)
        SetDirtyFired(this, EventArgs.Empty);
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.SetTooltipText"]/*' />
    public void SetTooltipText(String tooltipText)
    {
    }

    internal ChartArea GetFirstChartArea()
    {
      return ChartAreas.Count > 0 ? ChartAreas[0] : null;
    }

    internal Legend GetFirstLegend()
    {
      return Legends.Count > 0 ? Legends[0] : null;
    }

    /// <summary>
    /// Checks the same references FixReferences repairs and appends a resource message for each
    /// mismatch; the Conditional attribute removes calls to it outside DEBUG builds.
    /// </summary>
    [Conditional("DEBUG")]
    private void ValidateReferences()
    {
      StringBuilder sb = new StringBuilder();

      foreach (Legend l in Legends)
      if (l.DockArea != null && !ChartAreas.Contains(l.DockArea))
        sb.Append(Rendering.ResourceStrings.GetString(32365));

      foreach (Title t in Titles)
        if (t.DockArea != null && !ChartAreas.Contains(t.DockArea))
          sb.Append(Rendering.ResourceStrings.GetString(32268));

      foreach (Series s in Series)
      {
        if (s.ChartArea != null)
        {
          if (!ChartAreas.Contains(s.ChartArea))
            sb.Append(Rendering.ResourceStrings.GetString(32300));

          if (s.AxisX != null && !s.ChartArea.Axes.Contains(s.AxisX))
            sb.Append(Rendering.ResourceStrings.GetString(32462));
          if (s.AxisY != null && !s.ChartArea.Axes.Contains(s.AxisY))
            sb.Append(Rendering.ResourceStrings.GetString(32492));
        }
        if (s.Legend != null && !Legends.Contains(s.Legend))
          sb.Append(Rendering.ResourceStrings.GetString(32394));
      }

      foreach (ChartArea ca in ChartAreas)
      {
        foreach (WallRange wr in ca.WallRanges)
        {
          if (wr.PrimaryAxis != null && !ca.Axes.Contains(wr.PrimaryAxis))
            sb.Append(Rendering.ResourceStrings.GetString(32427));

          foreach (Axis axis in wr.AdjacentAxes)
            if (!ca.Axes.Contains(axis))
              sb.Append(Rendering.ResourceStrings.GetString(32588));
        }
      }

      StringBuilder m = sb;
      int length = m.Length;
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.Dispose1"]/*' />
    public void Dispose()
    {
      Dispose(true);
    }

    /// <include file='doc\SharpGraphCore.uex' path='docs/doc[@for="SharpGraphCore.DataSourceConverter"]/*' />
    public sealed class DataSourceConverter 
      : TypeConverter
    {

      /// <summary>
      /// Lets design-time property grids edit the data source as text naming a component or a
      /// DataSet table.
      /// </summary>
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
        if (sourceType == typeof(String))
          return true;
        return base.CanConvertFrom(context, sourceType);
      }

      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        if (destinationType == typeof(String))
          return true;
        return base.CanConvertTo(context, destinationType);
      }

      public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
      {
        if (value is String)
        {
          String s = (String)value;
          // Empty text, or text equal to the resource sentinel ignoring case under the given
          // culture, means no data source.
          if (s.Length == 0 ||
              String.Compare(s, Rendering.ResourceStrings.GetString(32608), true, culture)==0)
            return null;

          int dot = s.IndexOf(Rendering.ResourceStrings.GetString(32537));
          IComponent comp;

          // Without a separator, the trimmed text names a container component, which must exist
          // and pass CheckDataSource.
          if (dot == -1)
          {
            string t = s.Trim();
            comp = context.Container.Components[t];
            if (comp == null)
              throw new ArgumentException(Rendering.ResourceStrings.GetString(32539) + t);

            BindingUtil.CheckDataSource(comp);

            return comp;
          }

          // With a separator, the text before it names a DataSet component and the text after it
          // names a table in that set; either one missing throws ArgumentException.
          string i = s.Substring(0, dot).Trim();
          string j = s.Substring(dot+1).Trim();

          DataSet set = context.Container.Components[i] as DataSet;
          if (set == null)
            throw new ArgumentException(Rendering.ResourceStrings.GetString(32515) + i);
          
          DataTable table = set.Tables[j];
          if (table == null)
            throw new ArgumentException(Rendering.ResourceStrings.GetString(32567) + j);

          return table;
        }

        return base.ConvertFrom(context, culture, value);
      }

      public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
      {
        if (destinationType == typeof(String))
        {
          // null gives the resource text for no data source.
          if (value == null)
            return Rendering.ResourceStrings.GetString(32733);

          if (value is DataTable)
          {
            DataTable table = (DataTable)value;
            // Mirrors ConvertFrom: the DataSet's site name, the separator, then the table name.
            return table.DataSet.Site.Name + Rendering.ResourceStrings.GetString(32722) + table.TableName;
          }

          // Unsited or non-component values give an empty string, which ConvertFrom turns back
          // into null.
          return value is IComponent && ((IComponent)value).Site != null 
            ? ((IComponent)value).Site.Name 
            : "";
        }

        return base.ConvertTo(context, culture, value, destinationType);
      }

    }


    // In order to get two of the same object in the data set, we need
    // a helper class SeriesGroupKey to set as the key for the hash table.
    // SeriesGroupKey overrides the Equals function to check for type and values.
    private class SeriesGroupKey
    {
      /// <summary>
      /// Grouping key fields: X axis, Y axis, grouping chart type and z order.
      /// </summary>
      private AxisBase m_xm;
      private AxisBase m_ym;
      private ChartType m_ct;
      private float m_cm;

      // override object.Equals
      public override bool Equals(object obj)
      {
        SeriesGroupKey dm = obj as SeriesGroupKey;
        if (obj == null)
        {
          return base.Equals(obj);
        }

        // Axes match by reference, and two NaN z values count as equal, which plain float
        // comparison would not allow.
        return ((object)m_xm == (object)dm.m_xm) &&
          ((object)m_ym == (object)dm.m_ym) &&
          (m_ct == dm.m_ct) &&
          ((m_cm == dm.m_cm) ||
          (float.IsNaN(m_cm) &&
          float.IsNaN(dm.m_cm)));

      }

      public override int GetHashCode()
      {
        // Built only from fields that Equals compares, so keys that are equal get equal hash
        // codes.
        int dd = m_ct.GetHashCode() ^ m_cm.GetHashCode();
        if (m_ym != null)
          dd ^= m_ym.GetHashCode();

        if (m_ym != null)
          dd ^= m_ym.GetHashCode();

        return dd;
      }

      /// <summary>
      /// Private, so every key is built with all four values.
      /// </summary>
      private SeriesGroupKey()
      {
      }

      public SeriesGroupKey(AxisBase x, AxisBase y, ChartType s, float zo)
      {
        m_xm = x;
        m_ym = y;
        m_ct = s;
        m_cm = zo;
      }
    }
  
#region Designer support
  /// <summary>
  /// Lets a chart designer announce changes through a RaiseChanging and RaiseChanged pair, on top
  /// of IDesigner and IDisposable.
  /// </summary>
  public interface IChartDesigner : IDesigner, IDisposable
  {
    void RaiseChanging();
    void RaiseChanged();
  }
#endregion
    internal static bool IsRadialChartType(ChartType a)
    {
      // Doughnut, funnel and pyramid, in 2D and 3D, count as radial; the grid uses this to mark
      // areas that skip layout and to choose bar width ratios.
      return (a == ChartType.Doughnut ||
        a == ChartType.Doughnut3D ||
        a == ChartType.Funnel ||
        a == ChartType.Funnel3D ||
        a == ChartType.Pyramid ||
        a == ChartType.Pyramid3D);
    }
  }
}
